/*
 * Exposes a native coordinate-system and reference-frame library to .NET as one static class, in
 * which every member forwards straight to the matching CsdManagementPINVOKE entry point. On the
 * way in, enum values are cast to int and wrapper objects such as CSMStringListContainer or
 * CSMCoordinateSystemContainer are replaced by their native handle through getCPtr. On the way
 * out, the native int result is cast back to csmErrorCode. Most results are not returned but
 * written into a container the caller creates and passes as the last argument, so the caller owns
 * that object and reads it after the call. The class declares no fields, so loaded databases, the
 * geodata path and the EPSG flag are held behind the native calls, not here.
 */
namespace Brimeto.CsdManagementWrapper {
public class CsdManagement {
  /// <summary>
  /// Fetched from the native side on every read rather than stored in a field, so it always reports
  /// the character the native library itself uses.
  /// </summary>
  public static char STRING_SEPARATOR {
    get {
      return CsdManagementPINVOKE.STRING_SEPARATOR_get();
    }
  } 
  
  /// <summary>
  /// Like STRING_SEPARATOR, this character comes from a native getter on each access and is never
  /// cached in managed code.
  /// </summary>
  public static char ITEM_SEPERATOR {
    get {
      return CsdManagementPINVOKE.ITEM_SEPERATOR_get();
    }
  } 
  
  /// <summary>
  /// Returns the native library's own version string; any conversion from the native string happens
  /// in the CsdManagementPINVOKE layer.
  /// </summary>
  public static string csmGetVersion() {
    return CsdManagementPINVOKE.csmGetVersion();
  }

  /// <summary>
  /// Passes the XML text through unchanged and reports the outcome only as a csmErrorCode value,
  /// with nothing thrown at this level, so callers must test the returned code themselves.
  /// </summary>
  public static csmErrorCode csmLoadCoordinateSystemDatabase(string pCSDXMLData) {
    return (csmErrorCode)CsdManagementPINVOKE.csmLoadCoordinateSystemDatabase(pCSDXMLData);
  }

  /// <summary>
  /// Returns the native flag as is, which lets a caller check whether
  /// csmLoadCoordinateSystemDatabase has taken effect before issuing the list or selection calls.
  /// </summary>
  public static bool csmIsCoordinateSystemDatabaseLoaded() {
    return CsdManagementPINVOKE.csmIsCoordinateSystemDatabaseLoaded();
  }

  /// <summary>
  /// Reports the version of the loaded database, as opposed to csmGetVersion, which reports the
  /// version of the library itself.
  /// </summary>
  public static string csmGetCoordinateSystemDatabaseVersion() {
    return CsdManagementPINVOKE.csmGetCoordinateSystemDatabaseVersion();
  }

  /// <summary>
  /// Void, so the native side gives no success or failure result for setting this flag.
  /// </summary>
  public static void csmSetEpsgidOnFileGetCoordinateSystem(bool setEpsgid) {
    CsdManagementPINVOKE.csmSetEpsgidOnFileGetCoordinateSystem(setEpsgid);
  }

  /// <summary>
  /// Read side of the geodata path pair, answered by the native layer rather than by a managed
  /// field.
  /// </summary>
  public static string csmGetGeodataPath() {
    return CsdManagementPINVOKE.csmGetGeodataPath();
  }

  /// <summary>
  /// Returns nothing, so the only way to confirm the new path is to read it back with
  /// csmGetGeodataPath.
  /// </summary>
  public static void csmSetGeodataPath(string pathToGeodata) {
    CsdManagementPINVOKE.csmSetGeodataPath(pathToGeodata);
  }

  /// <summary>
  /// Void teardown call into the native layer; no error code comes back, so a failed release cannot
  /// be seen from here.
  /// </summary>
  public static void csmUninitNewCSD() {
    CsdManagementPINVOKE.csmUninitNewCSD();
  }

  /// <summary>
  /// The list calls share one shape: the caller allocates a CSMStringListContainer, only its native
  /// handle crosses the boundary, and the native side fills it, so check the returned code before
  /// reading entries.
  /// </summary>
  public static csmErrorCode csmGetListOfZoneGroups(CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfZoneGroups(CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Same pattern as csmGetListOfZoneGroups, but the zoneGroup string selects which group's zones
  /// are written into retStruct.
  /// </summary>
  public static csmErrorCode csmGetListOfZones(string zoneGroup, CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfZones(zoneGroup, CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Fills retStruct with datum names through the same handle-passing pattern as the other list
  /// calls.
  /// </summary>
  public static csmErrorCode csmGetListOfDatums(CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfDatums(CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Fills retStruct with ellipsoid names; failure is visible only through the returned code.
  /// </summary>
  public static csmErrorCode csmGetListOfEllipsoids(CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfEllipsoids(CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Fills retStruct with geoid names; the container must exist before the call, because getCPtr
  /// reads its handle.
  /// </summary>
  public static csmErrorCode csmGetListOfGeoids(CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfGeoids(CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Writes an empty coordinate system into returnStruct, giving the caller a filled container
  /// without selecting anything from the database.
  /// </summary>
  public static csmErrorCode csmGetEmptyCoordinateSystem(CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetEmptyCoordinateSystem(CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Selection by names: the csmDatumTypes value is cast to int, both callback objects are passed
  /// as native handles, and the result lands in returnStruct. The argument order must match the
  /// native signature exactly, because names and flags are passed positionally.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromCSDSelection(string pZoneGroupName, string pZoneName, string pDatumName, csmDatumTypes type, string pGeoidName, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromCSDSelection(pZoneGroupName, pZoneName, pDatumName, (int)type, pGeoidName, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Drops the datum name, datum type and geoid arguments of csmGetCoordinateSystemFromCSDSelection
  /// and leaves their choice to the native Defaults entry point.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromCSDSelectionDefaults(string pZoneGroupName, string pZoneName, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromCSDSelectionDefaults(pZoneGroupName, pZoneName, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Same selection as the name-based call, but keyed by three uint ids for zone, datum and geoid
  /// instead of strings.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromCSDSelectionById(uint zoneId, uint datumId, uint geoidId, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromCSDSelectionById(zoneId, datumId, geoidId, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Id form of the Defaults selection: only zoneId is given, so datum and geoid are chosen
  /// natively.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromCSDSelectionDefaultsById(uint zoneId, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromCSDSelectionDefaultsById(zoneId, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Selects only a datum, still returning it in a CSMCoordinateSystemContainer, with the type cast
  /// to int like the other enum arguments.
  /// </summary>
  public static csmErrorCode csmGetDatumFromCSDSelection(string pDatumName, csmDatumTypes type, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetDatumFromCSDSelection(pDatumName, (int)type, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Id-keyed form of csmGetDatumFromCSDSelection; no datum type is passed here.
  /// </summary>
  public static csmErrorCode csmGetDatumFromCSDSelectionById(uint datumId, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetDatumFromCSDSelectionById(datumId, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Takes two csmDatumTypes values, each cast to int separately; local comes before global, and
  /// swapping them would pass each value in the other's position.
  /// </summary>
  public static csmErrorCode csmGetGlobalDatumFromCSDSelection(string pDatumName, csmDatumTypes localDatumType, csmDatumTypes globalDatumType, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetGlobalDatumFromCSDSelection(pDatumName, (int)localDatumType, (int)globalDatumType, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Id form of the global datum call, but with a single type value rather than a local and global
  /// pair.
  /// </summary>
  public static csmErrorCode csmGetGlobalDatumFromCSDSelectionById(uint datumId, csmDatumTypes type, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetGlobalDatumFromCSDSelectionById(datumId, (int)type, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Parses file content handed over as a string; the gridDataIsEmbedded flag and the two callbacks
  /// travel with it exactly as in the selection calls.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromJxlFile(string pJxlFileData, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromJxlFile(pJxlFileData, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Same pattern as csmGetCoordinateSystemFromJxlFile, for the other file format named in the
  /// method.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromDCFile(string pDCFileData, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromDCFile(pDCFileData, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Builds a coordinate system from WKT text; the reverse direction is
  /// csmGetWKTFromCoordinateSystem.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromWKT(string pWktData, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromWKT(pWktData, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Looks up by EPSG code given as a uint; csmSetEpsgidOnFileGetCoordinateSystem is a separate
  /// native setting that this call does not pass.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromCSDByEPSGID(uint epsgId, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromCSDByEPSGID(epsgId, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Takes an existing ICoordinateSystem by native handle and returns the database's matching
  /// system in returnStruct.
  /// </summary>
  public static csmErrorCode csmGetCoordinateSystemFromCSDSelectionByValues(ICoordinateSystem coordSystem, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCoordinateSystemFromCSDSelectionByValues(ICoordinateSystem.getCPtr(coordSystem), gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Unlike the selection calls, the import takes no callbacks and no gridDataIsEmbedded flag; it
  /// only reads the blob container and writes returnStruct.
  /// </summary>
  public static csmErrorCode csmImportCoordSysFromCsib(CSMCsibBlobContainer csibData, CSMCoordinateSystemContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmImportCoordSysFromCsib(CSMCsibBlobContainer.getCPtr(csibData), CSMCoordinateSystemContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Reverse of csmImportCoordSysFromCsib: serializes an ICoordinateSystem into a
  /// CSMCsibBlobContainer, and here the callbacks and embed flag are required again.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromCoordinateSystem(ICoordinateSystem coordSystem, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromCoordinateSystem(ICoordinateSystem.getCPtr(coordSystem), gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Mirrors csmGetCoordinateSystemFromCSDSelection argument for argument, but the output is a blob
  /// container instead of a coordinate-system container.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromCSDSelection(string pZoneGroupName, string pZoneName, string pDatumName, csmDatumTypes type, string pGeoidName, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromCSDSelection(pZoneGroupName, pZoneName, pDatumName, (int)type, pGeoidName, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Blob-producing counterpart of csmGetCoordinateSystemFromCSDSelectionDefaults, with the same
  /// reduced argument set.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromCSDSelectionDefaults(string pZoneGroupName, string pZoneName, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromCSDSelectionDefaults(pZoneGroupName, pZoneName, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Id-keyed blob variant, taking zone, datum and geoid ids in that order.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromCSDSelectionById(uint zoneId, uint datumId, uint geoidId, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromCSDSelectionById(zoneId, datumId, geoidId, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Blob form of the defaults-by-id selection; only zoneId picks the entry.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromCSDSelectionDefaultById(uint zoneId, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromCSDSelectionDefaultById(zoneId, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// The embed flag is passed positionally as the second argument, like gridDataIsEmbedded in the
  /// sibling methods.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromDCFileData(string pDCFileData, bool gidDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromDCFileData(pDCFileData, gidDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Blob output from the same file content accepted by csmGetCoordinateSystemFromJxlFile.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromJXLFileData(string pJXLFileData, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromJXLFileData(pJXLFileData, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Blob output from WKT text, parallel to csmGetCoordinateSystemFromWKT.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromWKTFileData(string pWKTFileData, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromWKTFileData(pWKTFileData, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Blob output for an EPSG code, parallel to csmGetCoordinateSystemFromCSDByEPSGID.
  /// </summary>
  public static csmErrorCode csmGetCSIBFromEPSGID(uint epsgId, bool gridDataIsEmbedded, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMCsibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetCSIBFromEPSGID(epsgId, gridDataIsEmbedded, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMCsibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Loads the second native database used by the reference-frame calls below; like
  /// csmLoadCoordinateSystemDatabase, it reports only a csmErrorCode.
  /// </summary>
  public static csmErrorCode csmLoadTimeDependentTransformationDatabase(string pTDTDXMLData) {
    return (csmErrorCode)CsdManagementPINVOKE.csmLoadTimeDependentTransformationDatabase(pTDTDXMLData);
  }

  /// <summary>
  /// Lets callers test whether csmLoadTimeDependentTransformationDatabase has taken effect.
  /// </summary>
  public static bool csmIsTimeDependentTransformationDatabaseLoaded() {
    return CsdManagementPINVOKE.csmIsTimeDependentTransformationDatabaseLoaded();
  }

  /// <summary>
  /// Version of the time-dependent database, separate from csmGetCoordinateSystemDatabaseVersion.
  /// </summary>
  public static string csmGetTimeDependentTransformationDatabaseVersion() {
    return CsdManagementPINVOKE.csmGetTimeDependentTransformationDatabaseVersion();
  }

  /// <summary>
  /// Same list-filling pattern as the coordinate-system lists, applied to reference frames.
  /// </summary>
  public static csmErrorCode csmGetListOfReferenceFrames(CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfReferenceFrames(CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Fills retStruct with displacement model names; these names are what csmGetListOfTectonicPlates
  /// and csmGetPlateNameFromPosition take as a parameter.
  /// </summary>
  public static csmErrorCode csmGetListOfDisplacementModels(CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfDisplacementModels(CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Lists frame transformations into a caller-owned CSMStringListContainer.
  /// </summary>
  public static csmErrorCode csmGetListOfFrameTransformations(CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfFrameTransformations(CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Plates are listed per displacement model, so the model name scopes which entries are written.
  /// </summary>
  public static csmErrorCode csmGetListOfTectonicPlates(string displacementModelName, CSMStringListContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetListOfTectonicPlates(displacementModelName, CSMStringListContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Transformation counterpart of csmGetEmptyCoordinateSystem, filling a
  /// CSMReferenceFrameTransformationContainer.
  /// </summary>
  public static csmErrorCode csmGetEmptyReferenceFrameTransformation(CSMReferenceFrameTransformationContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetEmptyReferenceFrameTransformation(CSMReferenceFrameTransformationContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Mixed output style: realization and authorityIDs go into caller-supplied string containers,
  /// while referenceEpoch comes back as a C# out double.
  /// </summary>
  public static csmErrorCode csmGetReferenceFrameInformationByName(string name, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetReferenceFrameInformationByName(name, CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Position-based lookup that also writes the frame name, so it takes one more output container
  /// than csmGetReferenceFrameInformationByName.
  /// </summary>
  public static csmErrorCode csmGetReferenceFrameNameFromPosition(double latitude, double longitude, CSMStringContainer frameName, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetReferenceFrameNameFromPosition(latitude, longitude, CSMStringContainer.getCPtr(frameName), CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Same outputs as the position lookup, with the frame chosen by uint id.
  /// </summary>
  public static csmErrorCode csmGetReferenceFrameNameById(uint frameId, CSMStringContainer frameName, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetReferenceFrameNameById(frameId, CSMStringContainer.getCPtr(frameName), CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Same outputs, with the frame chosen by its EPSG code.
  /// </summary>
  public static csmErrorCode csmGetReferenceFrameNameByEPSGID(uint frameEpsgId, CSMStringContainer frameName, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetReferenceFrameNameByEPSGID(frameEpsgId, CSMStringContainer.getCPtr(frameName), CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Same outputs, with the frame chosen by a uint id passed as frameIsoId.
  /// </summary>
  public static csmErrorCode csmGetReferenceFrameNameByISOID(uint frameIsoId, CSMStringContainer frameName, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetReferenceFrameNameByISOID(frameIsoId, CSMStringContainer.getCPtr(frameName), CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Both outputs are string containers; the displacement model name decides which plate set the
  /// position is matched against.
  /// </summary>
  public static csmErrorCode csmGetPlateNameFromPosition(double latitude, double longitude, string displacementModelName, CSMStringContainer plateName, CSMStringContainer plateCode) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetPlateNameFromPosition(latitude, longitude, displacementModelName, CSMStringContainer.getCPtr(plateName), CSMStringContainer.getCPtr(plateCode));
  }

  /// <summary>
  /// Epoch-driven lookup sharing the output layout of the frame-by-id calls.
  /// </summary>
  public static csmErrorCode csmGetRTXReferenceFrameNameFromEpoch(double epoch, CSMStringContainer frameName, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetRTXReferenceFrameNameFromEpoch(epoch, CSMStringContainer.getCPtr(frameName), CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Same shape as csmGetRTXReferenceFrameNameFromEpoch for a different frame family, selected by
  /// which native entry point is called.
  /// </summary>
  public static csmErrorCode csmGetWGS84ReferenceFrameNameFromEpoch(double epoch, CSMStringContainer frameName, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetWGS84ReferenceFrameNameFromEpoch(epoch, CSMStringContainer.getCPtr(frameName), CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Third epoch-driven variant; only the native entry point differs from its two siblings.
  /// </summary>
  public static csmErrorCode csmGetIGSReferenceFrameNameFromEpoch(double epoch, CSMStringContainer frameName, CSMStringContainer realization, out double referenceEpoch, CSMStringContainer authorityIDs) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetIGSReferenceFrameNameFromEpoch(epoch, CSMStringContainer.getCPtr(frameName), CSMStringContainer.getCPtr(realization), out referenceEpoch, CSMStringContainer.getCPtr(authorityIDs));
  }

  /// <summary>
  /// Builds a transformation between two named frames; source comes before target, and swapping
  /// them sends each name in the other's position.
  /// </summary>
  public static csmErrorCode csmGetReferenceFrameTransformationFromTDTDSelection(string pSourceFrameName, string pTargetFrameName, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMReferenceFrameTransformationContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetReferenceFrameTransformationFromTDTDSelection(pSourceFrameName, pTargetFrameName, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMReferenceFrameTransformationContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Id-keyed form of the named transformation lookup, with source id first.
  /// </summary>
  public static csmErrorCode csmGetReferenceFrameTransformationFromTDTDSelectionById(uint pSourceFrameId, uint pTargetFrameId, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMReferenceFrameTransformationContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetReferenceFrameTransformationFromTDTDSelectionById(pSourceFrameId, pTargetFrameId, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMReferenceFrameTransformationContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Import from a blob; like csmImportCoordSysFromCsib, it takes no callbacks.
  /// </summary>
  public static csmErrorCode csmImportReferenceFrameTransformationFromRftib(CSMRftibBlobContainer rftibData, CSMReferenceFrameTransformationContainer returnStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmImportReferenceFrameTransformationFromRftib(CSMRftibBlobContainer.getCPtr(rftibData), CSMReferenceFrameTransformationContainer.getCPtr(returnStruct));
  }

  /// <summary>
  /// Serializes an IReferenceFrameTransformation, passed by native handle, into a blob container,
  /// using the callbacks as the other export calls do.
  /// </summary>
  public static csmErrorCode csmGetRFTIBFromReferenceFrameTransformation(IReferenceFrameTransformation transfo, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMRftibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetRFTIBFromReferenceFrameTransformation(IReferenceFrameTransformation.getCPtr(transfo), CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMRftibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Blob output straight from a named frame pair, without building a transformation container
  /// first.
  /// </summary>
  public static csmErrorCode csmGetRFTIBFromTDTDSelection(string pSourceFrameName, string pTargetFrameName, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMRftibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetRFTIBFromTDTDSelection(pSourceFrameName, pTargetFrameName, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMRftibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Id-keyed blob output, with source frame id first and target second.
  /// </summary>
  public static csmErrorCode csmGetRFTIBFromTDTDSelectionById(uint sourceFrameId, uint targetFrameId, CppFileListCallback pFileListFunction, CppEmbeddedDataCallback pEmbeddedDataFunction, CSMRftibBlobContainer retStruct) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetRFTIBFromTDTDSelectionById(sourceFrameId, targetFrameId, CppFileListCallback.getCPtr(pFileListFunction), CppEmbeddedDataCallback.getCPtr(pEmbeddedDataFunction), CSMRftibBlobContainer.getCPtr(retStruct));
  }

  /// <summary>
  /// Both enum arguments are cast to int and the text is written into the caller's StringHolder;
  /// the input is a container, such as one filled by a selection call, rather than an
  /// ICoordinateSystem.
  /// </summary>
  public static csmErrorCode csmGetWKTFromCoordinateSystem(CSMCoordinateSystemContainer selectResult, csmCoordinateSystemPart part, csmWellKnownTextStyle style, StringHolder wktOut) {
    return (csmErrorCode)CsdManagementPINVOKE.csmGetWKTFromCoordinateSystem(CSMCoordinateSystemContainer.getCPtr(selectResult), (int)part, (int)style, StringHolder.getCPtr(wktOut));
  }

}

}
