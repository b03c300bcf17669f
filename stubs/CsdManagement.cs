// Stand-in for the native coordinate-system database manager (CsdManagement) that the CsdManagement wrapper calls through
// CsdManagementPINVOKE. The native library and its database engine are not part of this code base. Only the entry
// points the wrappers call are here. A database text "loads" as a database with no records: list calls succeed with
// an empty list, every lookup, import or export answers CSM_E_NOTFOUND, and record and container getters answer
// zero, false, "" or IntPtr.Zero. No coordinate system is ever made up.
using System;
using System.Runtime.InteropServices;

namespace Brimeto.CsdManagementWrapper
{
public static class CsdManagementPINVOKE
{
    // csmErrorCode values of the wrapper (csmErrorCode.cs).
    private const int CsmOk = 0, CsmNotFound = 2;

    private static bool databaseLoaded, tdtdLoaded;
    private static string geodataPath = string.Empty;

    /// <summary>Pointer and length of a pinned managed array handed to the library.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ArrayAndSizeBundle
    {
        public IntPtr array;
        public uint size;

        public ArrayAndSizeBundle(IntPtr array, uint size)
        {
            this.array = array;
            this.size = size;
        }
    }

    /// <summary>
    /// Containers are never allocated here: the new_ constructors answer IntPtr.Zero instead of a
    /// native object, so wrappers hold null handles and the delete_ calls, like this one, free
    /// nothing.
    /// </summary>
    public static void delete_CSMCoordinateSystemContainer(HandleRef self) { }
    public static IntPtr CSMCoordinateSystemContainer_GetSelectedRecord(HandleRef self) => IntPtr.Zero;
    public static IntPtr new_CSMCoordinateSystemContainer() => IntPtr.Zero;
    public static void delete_CSMCsibBlobContainer(HandleRef self) { }
    public static IntPtr CSMCsibBlobContainer_pCSIBData_get(HandleRef self) => IntPtr.Zero;
    public static uint CSMCsibBlobContainer_CSIBDataLength_get(HandleRef self) => 0;
    public static IntPtr new_CSMCsibBlobContainer__SWIG_0() => IntPtr.Zero;
    /// <summary>
    /// The blob handed in is ignored and its bytes reach no container, so pCSIBData_get and
    /// CSIBDataLength_get then give IntPtr.Zero and 0 rather than the data passed in.
    /// </summary>
    public static IntPtr new_CSMCsibBlobContainer__SWIG_1(ArrayAndSizeBundle blob) => IntPtr.Zero;
    public static void delete_CSMStringListContainer(HandleRef self) { }
    public static string CSMStringListContainer_stringList_get(HandleRef self) => string.Empty;
    public static IntPtr new_CSMStringListContainer() => IntPtr.Zero;
    // The library's own separator characters are not known; an empty database lists nothing to separate.
    public static char STRING_SEPARATOR_get() => '\0';
    public static char ITEM_SEPERATOR_get() => '\0';
    /// <summary>
    /// Answers empty here, where the native library names its own version.
    /// </summary>
    public static string csmGetVersion() => string.Empty;
    public static int csmLoadCoordinateSystemDatabase(string pCSDXMLData)
    {
        // The text is not parsed: it loads as a database with no records.
        databaseLoaded = true;
        return CsmOk;
    }
    public static bool csmIsCoordinateSystemDatabaseLoaded() => databaseLoaded;
    /// <summary>
    /// Even after a load the database version stays empty, since no text is read.
    /// </summary>
    public static string csmGetCoordinateSystemDatabaseVersion() => string.Empty;
    /// <summary>
    /// The setting is dropped and has no effect on later lookups, unlike the native library, which
    /// keeps it for the file-based lookups.
    /// </summary>
    public static void csmSetEpsgidOnFileGetCoordinateSystem(bool setEpsgid) { }
    public static string csmGetGeodataPath() => geodataPath;
    public static void csmSetGeodataPath(string pathToGeodata) => geodataPath = pathToGeodata;
    public static void csmUninitNewCSD() => databaseLoaded = false;
    public static int csmGetListOfZoneGroups(HandleRef retStruct) => CsmOk;
    public static int csmGetListOfZones(string zoneGroup, HandleRef retStruct) => CsmOk;
    public static int csmGetListOfDatums(HandleRef retStruct) => CsmOk;
    public static int csmGetListOfEllipsoids(HandleRef retStruct) => CsmOk;
    public static int csmGetListOfGeoids(HandleRef retStruct) => CsmOk;
    public static int csmGetEmptyCoordinateSystem(HandleRef returnStruct) => CsmNotFound;
    /// <summary>
    /// The file-list and embedded-data callbacks passed to these lookups are never called, since no
    /// lookup here reaches grid data.
    /// </summary>
    public static int csmGetCoordinateSystemFromCSDSelection(string pZoneGroupName, string pZoneName, string pDatumName, int type, string pGeoidName, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromCSDSelectionDefaults(string pZoneGroupName, string pZoneName, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromCSDSelectionById(uint zoneId, uint datumId, uint geoidId, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromCSDSelectionDefaultsById(uint zoneId, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetDatumFromCSDSelection(string pDatumName, int type, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetDatumFromCSDSelectionById(uint datumId, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetGlobalDatumFromCSDSelection(string pDatumName, int localDatumType, int globalDatumType, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetGlobalDatumFromCSDSelectionById(uint datumId, int type, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromJxlFile(string pJxlFileData, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromDCFile(string pDCFileData, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromWKT(string pWktData, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromCSDByEPSGID(uint epsgId, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCoordinateSystemFromCSDSelectionByValues(HandleRef coordSystem, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmImportCoordSysFromCsib(HandleRef csibData, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetCSIBFromCoordinateSystem(HandleRef coordSystem, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromCSDSelection(string pZoneGroupName, string pZoneName, string pDatumName, int type, string pGeoidName, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromCSDSelectionDefaults(string pZoneGroupName, string pZoneName, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromCSDSelectionById(uint zoneId, uint datumId, uint geoidId, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromCSDSelectionDefaultById(uint zoneId, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromDCFileData(string pDCFileData, bool gidDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromJXLFileData(string pJXLFileData, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromWKTFileData(string pWKTFileData, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetCSIBFromEPSGID(uint epsgId, bool gridDataIsEmbedded, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    /// <summary>
    /// As with the coordinate-system database, the text is not parsed: any text, even null, marks
    /// this database loaded with no records, and nothing in this class clears the flag again.
    /// </summary>
    public static int csmLoadTimeDependentTransformationDatabase(string pTDTDXMLData)
    {
        tdtdLoaded = true;
        return CsmOk;
    }
    public static bool csmIsTimeDependentTransformationDatabaseLoaded() => tdtdLoaded;
    public static string csmGetTimeDependentTransformationDatabaseVersion() => string.Empty;
    public static int csmGetListOfReferenceFrames(HandleRef retStruct) => CsmOk;
    public static int csmGetListOfDisplacementModels(HandleRef retStruct) => CsmOk;
    public static int csmGetListOfFrameTransformations(HandleRef retStruct) => CsmOk;
    public static int csmGetListOfTectonicPlates(string displacementModelName, HandleRef retStruct) => CsmOk;
    public static int csmGetEmptyReferenceFrameTransformation(HandleRef returnStruct) => CsmNotFound;
    /// <summary>
    /// referenceEpoch is set to 0 only because an out argument must be assigned; with CsmNotFound
    /// answered, no frame name, realization or authority ids are written to the containers passed
    /// in.
    /// </summary>
    public static int csmGetReferenceFrameInformationByName(string name, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetReferenceFrameNameFromPosition(double latitude, double longitude, HandleRef frameName, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetReferenceFrameNameById(uint frameId, HandleRef frameName, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetReferenceFrameNameByEPSGID(uint frameEpsgId, HandleRef frameName, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetReferenceFrameNameByISOID(uint frameIsoId, HandleRef frameName, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetPlateNameFromPosition(double latitude, double longitude, string displacementModelName, HandleRef plateName, HandleRef plateCode) => CsmNotFound;
    public static int csmGetRTXReferenceFrameNameFromEpoch(double epoch, HandleRef frameName, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetWGS84ReferenceFrameNameFromEpoch(double epoch, HandleRef frameName, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetIGSReferenceFrameNameFromEpoch(double epoch, HandleRef frameName, HandleRef realization, out double referenceEpoch, HandleRef authorityIDs)
    {
        referenceEpoch = 0;
        return CsmNotFound;
    }
    public static int csmGetReferenceFrameTransformationFromTDTDSelection(string pSourceFrameName, string pTargetFrameName, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetReferenceFrameTransformationFromTDTDSelectionById(uint pSourceFrameId, uint pTargetFrameId, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef returnStruct) => CsmNotFound;
    public static int csmImportReferenceFrameTransformationFromRftib(HandleRef rftibData, HandleRef returnStruct) => CsmNotFound;
    public static int csmGetRFTIBFromReferenceFrameTransformation(HandleRef transfo, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetRFTIBFromTDTDSelection(string pSourceFrameName, string pTargetFrameName, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetRFTIBFromTDTDSelectionById(uint sourceFrameId, uint targetFrameId, HandleRef pFileListFunction, HandleRef pEmbeddedDataFunction, HandleRef retStruct) => CsmNotFound;
    public static int csmGetWKTFromCoordinateSystem(HandleRef selectResult, int part, int style, HandleRef wktOut) => CsmNotFound;
    public static void delete_ICoordinateSystem(HandleRef self) { }
    public static bool ICoordinateSystem_IsReadOnly(HandleRef self) => false;
    public static string ICoordinateSystem_SystemName(HandleRef self) => string.Empty;
    /// <summary>
    /// Setters here ignore their value and answer false, so nothing set on a record is kept and the
    /// getters keep answering zero or empty, unlike the native library, which writes the value into
    /// the record behind the handle.
    /// </summary>
    public static bool ICoordinateSystem_SetSystemName(HandleRef self, string systemName) => false;
    public static int ICoordinateSystem_SystemId(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetSystemId(HandleRef self, int systemId) => false;
    public static bool ICoordinateSystem_GroupIsHidden(HandleRef self) => false;
    public static bool ICoordinateSystem_SetGroupIsHidden(HandleRef self, bool groupIsHidden) => false;
    public static string ICoordinateSystem_ZoneName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetZoneName(HandleRef self, string soneName) => false;
    public static int ICoordinateSystem_ZoneSystemId(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneSystemId(HandleRef self, int zoneSystemId) => false;
    public static bool ICoordinateSystem_ZoneIsHidden(HandleRef self) => false;
    public static bool ICoordinateSystem_SetZoneIsHidden(HandleRef self, bool zoneIsHidden) => false;
    public static string ICoordinateSystem_RecordName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetRecordName(HandleRef self, string recordName) => false;
    public static bool ICoordinateSystem_RecordIsHidden(HandleRef self) => false;
    public static bool ICoordinateSystem_SetRecordIsHidden(HandleRef self, bool recordIsHidden) => false;
    public static string ICoordinateSystem_DatumName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetDatumName(HandleRef self, string datumName) => false;
    public static string ICoordinateSystem_GlobalDatumName(HandleRef self) => string.Empty;
    public static int ICoordinateSystem_DatumSystemId(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumSystemId(HandleRef self, int datumSystemId) => false;
    public static bool ICoordinateSystem_DatumIsHidden(HandleRef self) => false;
    public static bool ICoordinateSystem_SetDatumIsHidden(HandleRef self, bool datumIsHidden) => false;
    public static string ICoordinateSystem_EllipseName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetEllipseName(HandleRef self, string ellipseName) => false;
    public static int ICoordinateSystem_EllipseSystemId(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetEllipseSystemId(HandleRef self, int ellipseSystemId) => false;
    public static bool ICoordinateSystem_EllipseIsHidden(HandleRef self) => false;
    public static bool ICoordinateSystem_SetEllipseIsHidden(HandleRef self, bool ellipseIsHidden) => false;
    public static bool ICoordinateSystem_EllipseIsReadOnly(HandleRef self) => false;
    public static double ICoordinateSystem_EllipseA(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetEllipseA(HandleRef self, double ellipseA) => false;
    public static double ICoordinateSystem_EllipseInverseFlat(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetEllipseInverseFlat(HandleRef self, double ellipseInverseFlat) => false;
    public static bool ICoordinateSystem_DatumIsReadOnly(HandleRef self) => false;
    public static int ICoordinateSystem_DatumType(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumType(HandleRef self, int datumType) => false;
    public static double ICoordinateSystem_DatumTranslationX(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumTranslationX(HandleRef self, double datumTranslationX) => false;
    public static double ICoordinateSystem_DatumTranslationY(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumTranslationY(HandleRef self, double datumTranslationY) => false;
    public static double ICoordinateSystem_DatumTranslationZ(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumTranslationZ(HandleRef self, double datumTranslationZ) => false;
    public static double ICoordinateSystem_DatumRotationX(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumRotationX(HandleRef self, double datumRotationX) => false;
    public static double ICoordinateSystem_DatumRotationY(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumRotationY(HandleRef self, double datumRotationY) => false;
    public static double ICoordinateSystem_DatumRotationZ(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumRotationZ(HandleRef self, double datumRotationZ) => false;
    public static double ICoordinateSystem_DatumScale(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumScale(HandleRef self, double datumScale) => false;
    public static uint ICoordinateSystem_ProjCSEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetProjCSEPSG(HandleRef self, uint projCSEPSG) => false;
    public static uint ICoordinateSystem_CompdCSEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetCompdCSEPSG(HandleRef self, uint compbCSEPSG) => false;
    public static uint ICoordinateSystem_LocalGeogCSEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalGeogCSEPSG(HandleRef self, uint localGeogCSEPSG) => false;
    public static uint ICoordinateSystem_LocalGeocCSEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalGeocCSEPSG(HandleRef self, uint localGeocCSEPSG) => false;
    public static uint ICoordinateSystem_LocalDatumEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalDatumEPSG(HandleRef self, uint localDatumEPSG) => false;
    public static uint ICoordinateSystem_EllipsoidEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetEllipsoidEPSG(HandleRef self, uint ellipsoidEPSG) => false;
    public static uint ICoordinateSystem_DatumTransfoEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetDatumTransfoEPSG(HandleRef self, uint datumTransfoEPSG) => false;
    public static uint ICoordinateSystem_GlobalGeogCSEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetGlobalGeogCSEPSG(HandleRef self, uint globalGeogCSEPSG) => false;
    public static uint ICoordinateSystem_GlobalGeocCSEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetGlobalGeocCSEPSG(HandleRef self, uint globalGeocCSEPSG) => false;
    public static uint ICoordinateSystem_GlobalDatumEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetGlobalDatumEPSG(HandleRef self, uint globalDatumEPSG) => false;
    public static uint ICoordinateSystem_VertCSEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVertCSEPSG(HandleRef self, uint vertCSEPSG) => false;
    public static uint ICoordinateSystem_VertDatumEPSG(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVertDatumEPSG(HandleRef self, uint vertDatumEPSG) => false;
    public static uint ICoordinateSystem_ReferenceGlobalFrameID(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetReferenceGlobalFrameID(HandleRef self, uint referenceGlobalFrameID) => false;
    public static string ICoordinateSystem_AngularUnitName(HandleRef self) => string.Empty;
    public static double ICoordinateSystem_AngularUnitsPerRadian(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetAngularUnit(HandleRef self, string unitName, double unitsPerRadian) => false;
    public static string ICoordinateSystem_PlaneUnitName(HandleRef self) => string.Empty;
    public static double ICoordinateSystem_PlaneUnitsPerMeter(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetPlaneUnit(HandleRef self, string unitName, double unitsPerMeter) => false;
    public static string ICoordinateSystem_VerticalUnitName(HandleRef self) => string.Empty;
    public static double ICoordinateSystem_VerticalUnitsPerMeter(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVerticalUnit(HandleRef self, string unitName, double unitsPerMeter) => false;
    public static int ICoordinateSystem_CoordinateTypes(HandleRef self) => 0;
    public static string ICoordinateSystem_DatumLatitudeShiftGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetDatumLatitudeShiftGridFileName(HandleRef self, string datumLatitudeShiftGridFileName) => false;
    public static string ICoordinateSystem_DatumLongitudeShiftGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetDatumLongitudeShiftGridFileName(HandleRef self, string datumLongitudeShiftGridFileName) => false;
    public static bool ICoordinateSystem_DatumHasHeightShiftGridFile(HandleRef self) => false;
    public static string ICoordinateSystem_DatumHeightShiftGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetDatumHeightShiftGridFileName(HandleRef self, string datumHeightShiftGridFileName) => false;
    public static string ICoordinateSystem_DatumRtdFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetDatumRtdFileName(HandleRef self, string datumRtdFileName) => false;
    public static bool ICoordinateSystem_ZoneIsReadOnly(HandleRef self) => false;
    public static int ICoordinateSystem_ZoneType(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneType(HandleRef self, int zoneType) => false;
    public static double ICoordinateSystem_ZoneOriginLatitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginLatitude(HandleRef self, double zoneOriginLatitude) => false;
    public static double ICoordinateSystem_ZoneOriginLongitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginLongitude(HandleRef self, double zoneOriginLongitude) => false;
    public static double ICoordinateSystem_ZoneOriginNorth(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginNorth(HandleRef self, double zoneOriginNorth) => false;
    public static double ICoordinateSystem_ZoneOriginEast(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginEast(HandleRef self, double zoneOriginEast) => false;
    public static bool ICoordinateSystem_ZoneHasOriginScale(HandleRef self) => false;
    public static double ICoordinateSystem_ZoneOriginScale(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginScale(HandleRef self, double zoneOriginScale) => false;
    public static bool ICoordinateSystem_ZoneHasNorthParallel(HandleRef self) => false;
    public static double ICoordinateSystem_ZoneNorthParallel(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneNorthParallel(HandleRef self, double zoneNorthParallel) => false;
    public static bool ICoordinateSystem_ZoneHasSouthParallel(HandleRef self) => false;
    public static double ICoordinateSystem_ZoneSouthParallel(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneSouthParallel(HandleRef self, double zoneSouthParallel) => false;
    public static double ICoordinateSystem_ZoneFerroConstant(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneFerroConstant(HandleRef self, double zoneFerroConstant) => false;
    public static int ICoordinateSystem_ZoneAzimuthType(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneAzimuthType(HandleRef self, int zoneAzimuthType) => false;
    public static bool ICoordinateSystem_ZoneRectify(HandleRef self) => false;
    public static bool ICoordinateSystem_SetZoneRectify(HandleRef self, bool zoneRectify) => false;
    public static int ICoordinateSystem_ZoneOriginType(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginType(HandleRef self, int zoneOriginType) => false;
    public static double ICoordinateSystem_ZoneAzimuth(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneAzimuth(HandleRef self, double zoneAzimuth) => false;
    public static double ICoordinateSystem_ZonePointOneLatitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZonePointOneLatitude(HandleRef self, double zonePointOneLatitude) => false;
    public static double ICoordinateSystem_ZonePointOneLongitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZonePointOneLongitude(HandleRef self, double zonePointOneLongitude) => false;
    public static double ICoordinateSystem_ZonePointTwoLatitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZonePointTwoLatitude(HandleRef self, double zonePointTwoLatitude) => false;
    public static double ICoordinateSystem_ZonePointTwoLongitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZonePointTwoLongitude(HandleRef self, double zonePointTwoLongitude) => false;
    public static int ICoordinateSystem_ZoneDenmarkCoordinateSystem(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneDenmarkCoordinateSystem(HandleRef self, int zoneDenmarkCoordinateSystem) => false;
    public static string ICoordinateSystem_ZoneNorthGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetZoneNorthGridFileName(HandleRef self, string zoneNorthGridFileName) => false;
    public static string ICoordinateSystem_ZoneEastGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetZoneEastGridFileName(HandleRef self, string zoneEastGridFileName) => false;
    public static string ICoordinateSystem_ZoneGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetZoneGridFileName(HandleRef self, string zoneGridFileName) => false;
    public static string ICoordinateSystem_SnakeGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetSnakeGridFileName(HandleRef self, string snakeGridFileName) => false;
    public static double ICoordinateSystem_ZoneOriginHeight(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginHeight(HandleRef self, double zoneOriginHeight) => false;
    public static double ICoordinateSystem_ZoneOriginElevation(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneOriginElevation(HandleRef self, double zoneOriginElevation) => false;
    public static double ICoordinateSystem_ZoneRotation(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetZoneRotation(HandleRef self, double zoneRotation) => false;
    public static bool ICoordinateSystem_ZoneHasShiftGridFile(HandleRef self) => false;
    public static string ICoordinateSystem_ZoneShiftGridFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetZoneShiftGridFileName(HandleRef self, string zoneShiftGridFileName) => false;
    public static bool ICoordinateSystem_ZoneIsSouthGrid(HandleRef self) => false;
    public static bool ICoordinateSystem_SetZoneIsSouthGrid(HandleRef self, bool zoneIsSouthGrid) => false;
    public static bool ICoordinateSystem_ZoneIsWestGrid(HandleRef self) => false;
    public static bool ICoordinateSystem_SetZoneIsWestGrid(HandleRef self, bool zoneIsWestGrid) => false;
    public static bool ICoordinateSystem_ZoneIsSouthAzimuth(HandleRef self) => false;
    public static bool ICoordinateSystem_SetZoneIsSouthAzimuth(HandleRef self, bool zoneIsSouthAzimuth) => false;
    public static bool ICoordinateSystem_LocalSiteIsReadOnly(HandleRef self) => false;
    public static bool ICoordinateSystem_HasLocalSiteParameters(HandleRef self) => false;
    public static double ICoordinateSystem_LocalSiteNorthingOffset(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalSiteNorthingOffset(HandleRef self, double localSiteNorthingOffset) => false;
    public static double ICoordinateSystem_LocalSiteEastingOffset(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalSiteEastingOffset(HandleRef self, double localSiteEastingOffset) => false;
    public static double ICoordinateSystem_LocalSiteGroundScaleFactor(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalSiteGroundScaleFactor(HandleRef self, double localSiteGroundScaleFactor) => false;
    public static bool ICoordinateSystem_LocalSiteScaleGroundFromOrigin(HandleRef self) => false;
    public static bool ICoordinateSystem_SetLocalSiteScaleGroundFromOrigin(HandleRef self, bool localSiteScaleGroundFromOrigin) => false;
    public static bool ICoordinateSystem_LocalSiteHasLocation(HandleRef self) => false;
    public static double ICoordinateSystem_LocalSiteLocationLatitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalSiteLocationLatitude(HandleRef self, double localSiteLocationLatitude) => false;
    public static double ICoordinateSystem_LocalSiteLocationLongitude(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalSiteLocationLongitude(HandleRef self, double localSiteLocationLongitude) => false;
    public static double ICoordinateSystem_LocalSiteLocationHeight(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetLocalSiteLocationHeight(HandleRef self, double localSiteLocationHeight) => false;
    public static bool ICoordinateSystem_LocalSiteIsGroundScaleFactorComputed(HandleRef self) => false;
    public static bool ICoordinateSystem_SetLocalSiteIsGroundScaleFactorComputed(HandleRef self, bool localSiteIsGroundScaleFactorComputed) => false;
    public static bool ICoordinateSystem_SetVoidLocalSite(HandleRef self) => false;
    public static bool ICoordinateSystem_GeoidIsReadOnly(HandleRef self) => false;
    public static bool ICoordinateSystem_HasGeoid(HandleRef self) => false;
    public static string ICoordinateSystem_GeoidName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetGeoidName(HandleRef self, string geoidName) => false;
    public static string ICoordinateSystem_GeoidFileName(HandleRef self) => string.Empty;
    public static bool ICoordinateSystem_SetGeoidFileName(HandleRef self, string geoidFileName) => false;
    public static int ICoordinateSystem_GeoidSystemId(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetGeoidSystemId(HandleRef self, int geoidSystemId) => false;
    public static bool ICoordinateSystem_GeoidIsHidden(HandleRef self) => false;
    public static bool ICoordinateSystem_SetGeoidIsHidden(HandleRef self, bool geoidIsHidden) => false;
    public static bool ICoordinateSystem_HorizAdjustmentIsReadOnly(HandleRef self) => false;
    public static bool ICoordinateSystem_HasHorizAdjustment(HandleRef self) => false;
    public static double ICoordinateSystem_HorizAdjustmentOriginNorth(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetHorizAdjustmentOriginNorth(HandleRef self, double horizAdjustmentOriginNorth) => false;
    public static double ICoordinateSystem_HorizAdjustmentOriginEast(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetHorizAdjustmentOriginEast(HandleRef self, double horizAdjustmentOriginEast) => false;
    public static double ICoordinateSystem_HorizAdjustmentTranslationNorth(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetHorizAdjustmentTranslationNorth(HandleRef self, double horizAdjustmentTranslationNorth) => false;
    public static double ICoordinateSystem_HorizAdjustmentTranslationEast(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetHorizAdjustmentTranslationEast(HandleRef self, double horizAdjustmentTranslationEast) => false;
    public static double ICoordinateSystem_HorizAdjustmentRotation(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetHorizAdjustmentRotation(HandleRef self, double horizAdjustmentRotation) => false;
    public static double ICoordinateSystem_HorizAdjustmentScale(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetHorizAdjustmentScale(HandleRef self, double horizAdjustmentScale) => false;
    public static bool ICoordinateSystem_SetVoidHorizCalibration(HandleRef self) => false;
    public static bool ICoordinateSystem_VertAdjustmentIsReadOnly(HandleRef self) => false;
    public static bool ICoordinateSystem_HasVertAdjustment(HandleRef self) => false;
    public static double ICoordinateSystem_VertAdjustmentOriginNorth(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVertAdjustmentOriginNorth(HandleRef self, double vertAdjustmentOriginNorth) => false;
    public static double ICoordinateSystem_VertAdjustmentOriginEast(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVertAdjustmentOriginEast(HandleRef self, double vertAdjustmentOriginEast) => false;
    public static double ICoordinateSystem_VertAdjustmentConstantAdjustment(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVertAdjustmentConstantAdjustment(HandleRef self, double vertAdjustmentConstantAdjustment) => false;
    public static double ICoordinateSystem_VertAdjustmentSlopeNorth(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVertAdjustmentSlopeNorth(HandleRef self, double vertAdjustmentSlopeNorth) => false;
    public static double ICoordinateSystem_VertAdjustmentSlopeEast(HandleRef self) => 0;
    public static bool ICoordinateSystem_SetVertAdjustmentSlopeEast(HandleRef self, double vertAdjustmentSlopeEast) => false;
    public static bool ICoordinateSystem_SetVoidVertCalibration(HandleRef self) => false;
    public static bool ICoordinateSystem_HasValidRegion(HandleRef self) => false;
    public static double ICoordinateSystem_ValidRegionMaxLat(HandleRef self) => 0;
    public static double ICoordinateSystem_ValidRegionMinLat(HandleRef self) => 0;
    public static double ICoordinateSystem_ValidRegionMaxLng(HandleRef self) => 0;
    public static double ICoordinateSystem_ValidRegionMinLng(HandleRef self) => 0;
    /// <summary>
    /// The four bounds are ignored and nothing is stored, so the region getters above keep
    /// answering false and 0.
    /// </summary>
    public static void ICoordinateSystem_SetWorkingRegion(HandleRef self, double maxLat, double minLng, double minLat, double maxLng) { }
    /// <summary>
    /// Answers false even for a record compared with itself, and CopyRecord below copies nothing
    /// while answering false.
    /// </summary>
    public static bool ICoordinateSystem_CompareRecs(HandleRef self, HandleRef rhs) => false;
    public static bool ICoordinateSystem_CopyRecord(HandleRef self, HandleRef rhs) => false;
}
}
