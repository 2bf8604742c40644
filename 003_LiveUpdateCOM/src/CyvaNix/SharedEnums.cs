/*
 * Publishes numeric codes as one COM-visible class: license key types as int constants, plus
 * nested enums for company codes, ERP systems, system options and workcenter IDs. The key type
 * numbers repeat the short KEYTYPE constants in CompanyUtils, so the two sets must change
 * together. In the ERP and workcenter enums, a Max member repeats the highest real value. It marks
 * the upper bound rather than naming a separate item.
 */
namespace CyvaNix
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("C691A137-061A-4403-876B-EA6DF24B6CDC"), ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class SharedEnums
    {
        /// <summary>
        /// Same numbers as the short KEYTYPE constants in CompanyUtils, declared here as int.
        /// </summary>
        public const int KEYTYPE_ACTIVATOR = 104;
        public const int KEYTYPE_CLIENT = 1;
        public const int KEYTYPE_CLOUD = 5;
        public const int KEYTYPE_NETINEL = 3;
        public const int KEYTYPE_NOTFOUND = -1;
        public const int KEYTYPE_SUPERPRO = 100;
        public const int KEYTYPE_SUPERPRONET = 102;
        public const int KEYTYPE_TEMPORARY = 4;

        /// <summary>
        /// The member equal to 1 has the same value as the short constant of the same name in
        /// CompanyUtils. Code 1 is also the only company code CompanyUtils.CheckForDownloadPassword
        /// treats specially.
        /// </summary>
        public enum CompanyCodeEnum
        {
            DalvaZaCompanyCode = 3269,
            VALVOTRACompanyCode = 3556,
            GarvaliaCompanyCode = 3366,
            PelvavelCompanyCode = 3272,
            JalsatoCompanyCode = 3317,
            VelveVelCompanyCode = 1,
            MelriLorCompanyCode = 8145,
            IXRANOCompanyCode = 8191,
            MelviviaCompanyCode = 3512,
            BelvotraCompanyCode = 2138,
            GarbeRaCompanyCode = 2207
        }

        /// <summary>
        /// ERPSystemMax and ERPSystemMIETrak share the value 12, so valid IDs run from 0 to 12.
        /// Converting 12 back to a name can yield either member.
        /// </summary>
        public enum ERPSystemEnum
        {
            ERPSystemE2 = 2,
            ERPSystemEpicor = 5,
            ERPSystemEstiTrack = 4,
            ERPSystemGlobalshop = 8,
            ERPSystemINFOR = 6,
            ERPSystemJobboss = 3,
            ERPSystemM1 = 7,
            ERPSystemMax = 12,
            ERPSystemMIETrak = 12,
            ERPSystemNone = 0,
            ERPSystemOracleMFG = 11,
            ERPSystemPROFITKEY = 1,
            ERPSystemRealtrac = 9,
            ERPSystemVisualMFG = 10
        }

        /// <summary>
        /// Values start at 2; the numbers 0 and 1 have no name in this enum.
        /// </summary>
        public enum SystemOptionIDEnum
        {
            CNCMachinesSystemOptionID = 2,
            FabricationSystemOptionID = 5,
            GeneralManufacturingSystemOptionID = 4,
            ScrewMachinesSystemOptionID = 3
        }

        /// <summary>
        /// WorkcenteridNONE is 0, and WorkcenteridMax equals WorkcenteridEXCEL at 87, the highest
        /// ID. Every ID therefore falls within the 101 slots that
        /// PrecisionCompanyDataType.Initialize gives the WC array.
        /// </summary>
        public enum WorkcenterID
        {
            WorkcenteridACME = 1,
            WorkcenteridANGLEGRIND = 39,
            WorkcenteridBORE = 4,
            WorkcenteridBORINGBAR = 65,
            WorkcenteridBRIDGEPORT = 18,
            WorkcenteridBROACH = 3,
            WorkcenteridBROWNANDSHARPE = 23,
            WorkcenteridCAMSWISS = 36,
            WorkcenteridCASTING = 52,
            WorkcenteridCENTERLESSGRIND = 43,
            WorkcenteridCNCLATHE = 24,
            WorkcenteridCNCMILL = 21,
            WorkcenteridCNCSWISS = 37,
            WorkcenteridCOILPUNCH = 28,
            WorkcenteridCOLLETGRIND = 40,
            WorkcenteridCONOMATIC = 12,
            WorkcenteridCYLINDRICALGRIND = 67,
            WorkcenteridDAVENPORT = 10,
            WorkcenteridDRILLPRESS = 6,
            WorkcenteridEDM = 8,
            WorkcenteridEXCEL = 87,
            WorkcenteridGEARCUTTING = 13,
            WorkcenteridGEARHOBB = 84,
            WorkcenteridGEARSHAPE = 86,
            WorkcenteridGEARSHAVE = 85,
            WorkcenteridGILDEMEISTER = 83,
            WorkcenteridGREENLEE = 11,
            WorkcenteridGRINDINGMACHINES = 49,
            WorkcenteridGUNDRILL = 14,
            WorkcenteridHANDFABRICATION = 77,
            WorkcenteridHARDINGE = 5,
            WorkcenteridHONE = 15,
            WorkcenteridINDEXGB = 60,
            WorkcenteridINDEXMS = 57,
            WorkcenteridINLINETRANSFER = 45,
            WorkcenteridINSPECTION = 17,
            WorkcenteridINTERNALGRIND = 49,
            WorkcenteridJUMPSHEAR = 80,
            WorkcenteridKMX = 56,
            WorkcenteridLAP = 20,
            WorkcenteridLASER = 72,
            WorkcenteridLASERPUNCH = 70,
            WorkcenteridMANUALLATHE = 19,
            WorkcenteridMANUALMILL = 22,
            WorkcenteridMax = 87,
            WorkcenteridMOLDING = 53,
            WorkcenteridNEWBRITTAIN = 38,
            WorkcenteridNIBBLE = 78,
            WorkcenteridNONE = 0,
            WorkcenteridOXYFUEL = 75,
            WorkcenteridPAINT = 25,
            WorkcenteridPLASMA = 73,
            WorkcenteridPLASMAPUNCH = 71,
            WorkcenteridPLUNGEGRIND = 50,
            WorkcenteridPOWERSHEAR = 79,
            WorkcenteridPRESSBRAKE = 76,
            WorkcenteridRECIPROCALSURFACEGRIND = 41,
            WorkcenteridROTARYSURFACEGRIND = 42,
            WorkcenteridROTARYTRANSFER = 46,
            WorkcenteridSAW = 29,
            WorkcenteridSECONDARYPUNCH = 82,
            WorkcenteridSINGLESTATIONPUNCH = 81,
            WorkcenteridSPREADSHEET = 66,
            WorkcenteridSTAMP = 30,
            WorkcenteridSTANDARDS = 35,
            WorkcenteridSTRAIGHTEN = 31,
            WorkcenteridTHREAD = 44,
            WorkcenteridTIMEANDMATERIALS = 55,
            WorkcenteridTORNOSSAS = 59,
            WorkcenteridTRAVERSEGRIND = 51,
            WorkcenteridTURRETPUNCH = 69,
            WorkcenteridWARNERANDSWAYSEY = 9,
            WorkcenteridWATERJET = 74,
            WorkcenteridWELD = 68,
            WorkcenteridWICKMAN = 32
        }
    }
}
