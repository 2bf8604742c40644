/*
 * Groups the constants shared by the license code: enums nested in a COM-visible class, plus
 * integer key-type constants. LicenseReader imports them with using static, so it names the
 * KEYTYPE constants, WorkcenterID and CompanyCodeEnum without qualification.
 * CompanyDataType.KeyType is a short, and the KEYTYPE constants assigned to it are compile-time
 * int constants within short range, so C# converts them implicitly.
 */
using System;
using System.Runtime.InteropServices;

namespace CyvaNix
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("C691A137-061A-4403-876B-EA6DF24B6CDC")]
    public class SharedEnums
    {
        /// <summary>
        /// ERPSystemMax reuses the value of the last real member. Because two names then share 12,
        /// converting that value to text may yield either name.
        /// </summary>
        public enum ERPSystemEnum
        {
            ERPSystemNone = 0,
            ERPSystemPROFITKEY = 1,
            ERPSystemE2 = 2,
            ERPSystemJobboss = 3,
            ERPSystemEstiTrack = 4,
            ERPSystemEpicor = 5,
            ERPSystemINFOR = 6,
            ERPSystemM1 = 7,
            ERPSystemGlobalshop = 8,
            ERPSystemRealtrac = 9,
            ERPSystemVisualMFG = 10,
            ERPSystemOracleMFG = 11,
            ERPSystemMIETrak = 12,
            ERPSystemMax = 12
        }

        /// <summary>
        /// Compared against CompanyDataType.Code, a short, so every value here must stay within
        /// short range; all of them do.
        /// </summary>
        public enum CompanyCodeEnum
        {
            VelveVelCompanyCode = 1,
            DalvaZaCompanyCode = 3269,
            JalsatoCompanyCode = 3317,
            PelvavelCompanyCode = 3272,
            GarvaliaCompanyCode = 3366,
            VALVOTRACompanyCode = 3556,
            MelriLorCompanyCode = 8145,
            MelviviaCompanyCode = 3512,
            GarbeRaCompanyCode = 2207,
            IXRANOCompanyCode = 8191,
            BelvotraCompanyCode = 2138
        }

        /// <summary>
        /// Numbering starts at 2, so casting 0 or 1 gives no named member.
        /// </summary>
        public enum SystemOptionIDEnum
        {
            CNCMachinesSystemOptionID = 2,
            ScrewMachinesSystemOptionID = 3,
            GeneralManufacturingSystemOptionID = 4,
            FabricationSystemOptionID = 5
        }

        /// <summary>
        /// The values are sparse and run from 0 to 87, within the 101-slot WC arrays used as bit
        /// sets. Two names share 49, and WorkcenteridMax repeats 87, so converting those values to
        /// text may yield either name. LicenseReader fills slots up to 100, beyond the highest
        /// named value.
        /// </summary>
        public enum WorkcenterID
        {
            WorkcenteridNONE = 0,
            WorkcenteridACME = 1,
            WorkcenteridBROACH = 3,
            WorkcenteridBORE = 4,
            WorkcenteridHARDINGE = 5,
            WorkcenteridDRILLPRESS = 6,
            WorkcenteridEDM = 8,
            WorkcenteridWARNERANDSWAYSEY = 9,
            WorkcenteridDAVENPORT = 10,
            WorkcenteridGREENLEE = 11,
            WorkcenteridCONOMATIC = 12,
            WorkcenteridGEARCUTTING = 13,
            WorkcenteridGUNDRILL = 14,
            WorkcenteridHONE = 15,
            WorkcenteridINSPECTION = 17,
            WorkcenteridBRIDGEPORT = 18,
            WorkcenteridMANUALLATHE = 19,
            WorkcenteridLAP = 20,
            WorkcenteridCNCMILL = 21,
            WorkcenteridMANUALMILL = 22,
            WorkcenteridBROWNANDSHARPE = 23,
            WorkcenteridCNCLATHE = 24,
            WorkcenteridPAINT = 25,
            WorkcenteridCOILPUNCH = 28,
            WorkcenteridSAW = 29,
            WorkcenteridSTAMP = 30,
            WorkcenteridSTRAIGHTEN = 31,
            WorkcenteridWICKMAN = 32,
            WorkcenteridSTANDARDS = 35,
            WorkcenteridCAMSWISS = 36,
            WorkcenteridCNCSWISS = 37,
            WorkcenteridNEWBRITTAIN = 38,
            WorkcenteridANGLEGRIND = 39,
            WorkcenteridCOLLETGRIND = 40,
            WorkcenteridRECIPROCALSURFACEGRIND = 41,
            WorkcenteridROTARYSURFACEGRIND = 42,
            WorkcenteridCENTERLESSGRIND = 43,
            WorkcenteridTHREAD = 44,
            WorkcenteridINLINETRANSFER = 45,
            WorkcenteridROTARYTRANSFER = 46,
            WorkcenteridINTERNALGRIND = 49,
            WorkcenteridGRINDINGMACHINES = 49,
            WorkcenteridPLUNGEGRIND = 50,
            WorkcenteridTRAVERSEGRIND = 51,
            WorkcenteridCASTING = 52,
            WorkcenteridMOLDING = 53,
            WorkcenteridTIMEANDMATERIALS = 55,
            WorkcenteridKMX = 56,
            WorkcenteridINDEXMS = 57,
            WorkcenteridTORNOSSAS = 59,
            WorkcenteridINDEXGB = 60,
            WorkcenteridBORINGBAR = 65,
            WorkcenteridSPREADSHEET = 66,
            WorkcenteridCYLINDRICALGRIND = 67,
            WorkcenteridWELD = 68,
            WorkcenteridTURRETPUNCH = 69,
            WorkcenteridLASERPUNCH = 70,
            WorkcenteridPLASMAPUNCH = 71,
            WorkcenteridLASER = 72,
            WorkcenteridPLASMA = 73,
            WorkcenteridWATERJET = 74,
            WorkcenteridOXYFUEL = 75,
            WorkcenteridPRESSBRAKE = 76,
            WorkcenteridHANDFABRICATION = 77,
            WorkcenteridNIBBLE = 78,
            WorkcenteridPOWERSHEAR = 79,
            WorkcenteridJUMPSHEAR = 80,
            WorkcenteridSINGLESTATIONPUNCH = 81,
            WorkcenteridSECONDARYPUNCH = 82,
            WorkcenteridGILDEMEISTER = 83,
            WorkcenteridGEARHOBB = 84,
            WorkcenteridGEARSHAVE = 85,
            WorkcenteridGEARSHAPE = 86,
            WorkcenteridEXCEL = 87,
            WorkcenteridMax = 87
        }

        /// <summary>
        /// Key types are plain int constants with gaps between values. LoadLicenseFile assigns five
        /// of them: client, the 102 network type, the 3 network type, cloud and temporary.
        /// </summary>
        public const int KEYTYPE_NOTFOUND = -1;
        public const int KEYTYPE_CLIENT = 1;
        public const int KEYTYPE_NETINEL = 3;
        public const int KEYTYPE_TEMPORARY = 4;
        public const int KEYTYPE_CLOUD = 5;
        public const int KEYTYPE_SUPERPRO = 100;
        public const int KEYTYPE_SUPERPRONET = 102;
        public const int KEYTYPE_ACTIVATOR = 104;
    }
}
