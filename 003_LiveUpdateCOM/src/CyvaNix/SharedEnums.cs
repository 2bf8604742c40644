namespace CyvaNix
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("C691A137-061A-4403-876B-EA6DF24B6CDC"), ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class SharedEnums
    {
        public const int KEYTYPE_ACTIVATOR = 0x68;
        public const int KEYTYPE_CLIENT = 1;
        public const int KEYTYPE_CLOUD = 5;
        public const int KEYTYPE_NETINEL = 3;
        public const int KEYTYPE_NOTFOUND = -1;
        public const int KEYTYPE_SUPERPRO = 100;
        public const int KEYTYPE_SUPERPRONET = 0x66;
        public const int KEYTYPE_TEMPORARY = 4;

        public enum CompanyCodeEnum
        {
            DalvaZaCompanyCode = 3269,
            VALVOTRACompanyCode = 3556,
            GarvaliaCompanyCode = 3366,
            PelvavelCompanyCode = 3272,
            JalsatoCompanyCode = 3317,
            VelveVelCompanyCode = 1,
            MelriLorCompanyCode = 8145,
            IXRANOCompanyCode = 0x1fff,
            MelviviaCompanyCode = 3512,
            BelvotraCompanyCode = 2138,
            GarbeRaCompanyCode = 2207
        }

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

        public enum SystemOptionIDEnum
        {
            CNCMachinesSystemOptionID = 2,
            FabricationSystemOptionID = 5,
            GeneralManufacturingSystemOptionID = 4,
            ScrewMachinesSystemOptionID = 3
        }

        public enum WorkcenterID
        {
            WorkcenteridACME = 1,
            WorkcenteridANGLEGRIND = 0x27,
            WorkcenteridBORE = 4,
            WorkcenteridBORINGBAR = 0x41,
            WorkcenteridBRIDGEPORT = 0x12,
            WorkcenteridBROACH = 3,
            WorkcenteridBROWNANDSHARPE = 0x17,
            WorkcenteridCAMSWISS = 0x24,
            WorkcenteridCASTING = 0x34,
            WorkcenteridCENTERLESSGRIND = 0x2b,
            WorkcenteridCNCLATHE = 0x18,
            WorkcenteridCNCMILL = 0x15,
            WorkcenteridCNCSWISS = 0x25,
            WorkcenteridCOILPUNCH = 0x1c,
            WorkcenteridCOLLETGRIND = 40,
            WorkcenteridCONOMATIC = 12,
            WorkcenteridCYLINDRICALGRIND = 0x43,
            WorkcenteridDAVENPORT = 10,
            WorkcenteridDRILLPRESS = 6,
            WorkcenteridEDM = 8,
            WorkcenteridEXCEL = 0x57,
            WorkcenteridGEARCUTTING = 13,
            WorkcenteridGEARHOBB = 0x54,
            WorkcenteridGEARSHAPE = 0x56,
            WorkcenteridGEARSHAVE = 0x55,
            WorkcenteridGILDEMEISTER = 0x53,
            WorkcenteridGREENLEE = 11,
            WorkcenteridGRINDINGMACHINES = 0x31,
            WorkcenteridGUNDRILL = 14,
            WorkcenteridHANDFABRICATION = 0x4d,
            WorkcenteridHARDINGE = 5,
            WorkcenteridHONE = 15,
            WorkcenteridINDEXGB = 60,
            WorkcenteridINDEXMS = 0x39,
            WorkcenteridINLINETRANSFER = 0x2d,
            WorkcenteridINSPECTION = 0x11,
            WorkcenteridINTERNALGRIND = 0x31,
            WorkcenteridJUMPSHEAR = 80,
            WorkcenteridKMX = 0x38,
            WorkcenteridLAP = 20,
            WorkcenteridLASER = 0x48,
            WorkcenteridLASERPUNCH = 70,
            WorkcenteridMANUALLATHE = 0x13,
            WorkcenteridMANUALMILL = 0x16,
            WorkcenteridMax = 0x57,
            WorkcenteridMOLDING = 0x35,
            WorkcenteridNEWBRITTAIN = 0x26,
            WorkcenteridNIBBLE = 0x4e,
            WorkcenteridNONE = 0,
            WorkcenteridOXYFUEL = 0x4b,
            WorkcenteridPAINT = 0x19,
            WorkcenteridPLASMA = 0x49,
            WorkcenteridPLASMAPUNCH = 0x47,
            WorkcenteridPLUNGEGRIND = 50,
            WorkcenteridPOWERSHEAR = 0x4f,
            WorkcenteridPRESSBRAKE = 0x4c,
            WorkcenteridRECIPROCALSURFACEGRIND = 0x29,
            WorkcenteridROTARYSURFACEGRIND = 0x2a,
            WorkcenteridROTARYTRANSFER = 0x2e,
            WorkcenteridSAW = 0x1d,
            WorkcenteridSECONDARYPUNCH = 82,
            WorkcenteridSINGLESTATIONPUNCH = 81,
            WorkcenteridSPREADSHEET = 0x42,
            WorkcenteridSTAMP = 30,
            WorkcenteridSTANDARDS = 0x23,
            WorkcenteridSTRAIGHTEN = 0x1f,
            WorkcenteridTHREAD = 0x2c,
            WorkcenteridTIMEANDMATERIALS = 0x37,
            WorkcenteridTORNOSSAS = 0x3b,
            WorkcenteridTRAVERSEGRIND = 0x33,
            WorkcenteridTURRETPUNCH = 0x45,
            WorkcenteridWARNERANDSWAYSEY = 9,
            WorkcenteridWATERJET = 0x4a,
            WorkcenteridWELD = 0x44,
            WorkcenteridWICKMAN = 0x20
        }
    }
}
