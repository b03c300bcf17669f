/*
 * Wraps one native coordinate system record behind a managed class that holds a pointer to it and
 * forwards every get and set through CsdManagementPINVOKE. Instances start from a raw pointer and
 * a flag saying whether this wrapper must free the native object. Only Dispose and the finalizer
 * change the wrapper's own state. Dispose frees the native object if owned, then zeroes the
 * handle. Every other method hands that handle to a native entry point and returns its result
 * unchanged, so the wrapper keeps no copy of any record value.
 */
using System;
using System.Runtime.InteropServices;

namespace Brimeto.CsdManagementWrapper {

	/// <summary>
	/// Members are virtual, so a subclass can override any accessor or Dispose. The wrapper adds no
	/// checks of its own: strings, numbers and enums go to the native side as given, and every bool
	/// result comes back as reported.
	/// </summary>
	public class ICoordinateSystem : IDisposable {
		/// <summary>
		/// Pairs the native pointer with this wrapper. While a call that takes the HandleRef is
		/// running, the wrapper cannot be collected, so its finalizer cannot free the native object
		/// mid-call. Dispose sets it to a zero handle, and it stays zero from then on.
		/// </summary>
		private HandleRef swigCPtr;
		/// <summary>
		/// True only when this wrapper must delete the native object. Dispose clears it before the
		/// delete, so the delete is reached once at most. It is protected, so subclasses can read
		/// or change ownership.
		/// </summary>
		protected bool swigCMemOwn;

		/// <summary>
		/// Neither the pointer nor the flag is checked. Passing true means this wrapper will call
		/// delete_ICoordinateSystem on the pointer when disposed, so two wrappers given the same
		/// pointer with true would each try to delete it.
		/// </summary>
		public ICoordinateSystem(IntPtr cPtr, bool cMemoryOwn) {
			swigCMemOwn = cMemoryOwn;
			swigCPtr = new HandleRef(this, cPtr);
		}

		/// <summary>
		/// Gives the handle for passing a wrapper to another native call, as CompareRecs and
		/// CopyRecord do. A null wrapper becomes HandleRef(null, IntPtr.Zero), so native code sees
		/// a zero pointer instead of a NullReferenceException being thrown. A disposed wrapper also
		/// gives a zero handle, because Dispose has already cleared it.
		/// </summary>
		public static HandleRef getCPtr(ICoordinateSystem obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		/// <summary>
		/// Runs only if Dispose was never called. Dispose calls GC.SuppressFinalize, which stops
		/// the runtime from calling this afterwards. An owned native object that was never disposed
		/// is still freed, just at a time the garbage collector picks.
		/// </summary>
		~ICoordinateSystem() {
			Dispose();
		}

		/// <summary>
		/// Safe to call more than once. Trace for an owned wrapper: the first call sees a non-zero
		/// handle and a true flag, so it sets the flag false, deletes the native object and zeroes
		/// the handle. A second call sees a zero handle and only suppresses finalization again. For
		/// a non-owned wrapper the handle is zeroed without any delete.
		/// </summary>
		public virtual void Dispose() {
			// Locks on the instance so that an explicit Dispose and a concurrent one cannot both
			// pass the checks and delete twice. Other code that also locks on this instance will
			// contend with it.
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					// Clearing the flag before the native delete means that if the delete throws,
					// a later Dispose or finalizer will not attempt it again.
					if (swigCMemOwn) {
						swigCMemOwn = false;
						CsdManagementPINVOKE.delete_ICoordinateSystem(swigCPtr);
					}
					// Zeroed even when not owned, so this wrapper drops its reference either way.
					// Accessors called afterwards pass IntPtr.Zero to the native side.
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				// Called on every path, including when the handle was already zero, so the
				// finalizer never reruns work that is already done.
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Reports a whole-record flag from the native side. None of the setters below consult it
		/// on the managed side; any refusal is left to native code and shows up only in the bool a
		/// setter returns.
		/// </summary>
		public virtual bool IsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_IsReadOnly(swigCPtr);
		}

		/// <summary>
		/// Strings cross the boundary through the marshalling declared on the CsdManagementPINVOKE
		/// methods. Each call returns a new managed string, so changing the record later does not
		/// change a string already read.
		/// </summary>
		public virtual string SystemName() {
			return CsdManagementPINVOKE.ICoordinateSystem_SystemName(swigCPtr);
		}

		/// <summary>
		/// Returns the native result as is. A false is not turned into an exception, so callers who
		/// need to know about a rejected write must check the value themselves.
		/// </summary>
		public virtual bool SetSystemName(string systemName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetSystemName(swigCPtr, systemName);
		}

		/// <summary>
		/// The system, zone, datum, ellipse and geoid parts each have an int id with a matching
		/// setter. The wrapper checks none of them for range or uniqueness.
		/// </summary>
		public virtual int SystemId() {
			return CsdManagementPINVOKE.ICoordinateSystem_SystemId(swigCPtr);
		}

		public virtual bool SetSystemId(int systemId) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetSystemId(swigCPtr, systemId);
		}

		/// <summary>
		/// Each Is Hidden getter below has a Set partner that takes a bool and returns the native
		/// call's bool result.
		/// </summary>
		public virtual bool GroupIsHidden() {
			return CsdManagementPINVOKE.ICoordinateSystem_GroupIsHidden(swigCPtr);
		}

		public virtual bool SetGroupIsHidden(bool groupIsHidden) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGroupIsHidden(swigCPtr, groupIsHidden);
		}

		/// <summary>
		/// The zone accessors come in get and set pairs. The setter parameter keeps its own
		/// spelling, which does not affect callers because C# binds arguments by position unless
		/// they are named.
		/// </summary>
		public virtual string ZoneName() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneName(swigCPtr);
		}

		public virtual bool SetZoneName(string soneName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneName(swigCPtr, soneName);
		}

		public virtual int ZoneSystemId() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneSystemId(swigCPtr);
		}

		public virtual bool SetZoneSystemId(int zoneSystemId) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneSystemId(swigCPtr, zoneSystemId);
		}

		public virtual bool ZoneIsHidden() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneIsHidden(swigCPtr);
		}

		public virtual bool SetZoneIsHidden(bool zoneIsHidden) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneIsHidden(swigCPtr, zoneIsHidden);
		}

		/// <summary>
		/// Record name and its hidden flag follow the same get and set pattern as the group and
		/// zone fields.
		/// </summary>
		public virtual string RecordName() {
			return CsdManagementPINVOKE.ICoordinateSystem_RecordName(swigCPtr);
		}

		public virtual bool SetRecordName(string recordName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetRecordName(swigCPtr, recordName);
		}

		public virtual bool RecordIsHidden() {
			return CsdManagementPINVOKE.ICoordinateSystem_RecordIsHidden(swigCPtr);
		}

		public virtual bool SetRecordIsHidden(bool recordIsHidden) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetRecordIsHidden(swigCPtr, recordIsHidden);
		}

		/// <summary>
		/// Datum name is writable here, but GlobalDatumName below has no setter in this wrapper, so
		/// that value can only be read.
		/// </summary>
		public virtual string DatumName() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumName(swigCPtr);
		}

		public virtual bool SetDatumName(string datumName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumName(swigCPtr, datumName);
		}

		/// <summary>
		/// Read-only from managed code: no SetGlobalDatumName exists in this class.
		/// </summary>
		public virtual string GlobalDatumName() {
			return CsdManagementPINVOKE.ICoordinateSystem_GlobalDatumName(swigCPtr);
		}

		public virtual int DatumSystemId() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumSystemId(swigCPtr);
		}

		public virtual bool SetDatumSystemId(int datumSystemId) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumSystemId(swigCPtr, datumSystemId);
		}

		public virtual bool DatumIsHidden() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumIsHidden(swigCPtr);
		}

		public virtual bool SetDatumIsHidden(bool datumIsHidden) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumIsHidden(swigCPtr, datumIsHidden);
		}

		/// <summary>
		/// The ellipse group has a name, an id, a hidden flag, a read-only flag and two numeric
		/// parameters. EllipseIsReadOnly has no setter.
		/// </summary>
		public virtual string EllipseName() {
			return CsdManagementPINVOKE.ICoordinateSystem_EllipseName(swigCPtr);
		}

		public virtual bool SetEllipseName(string ellipseName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetEllipseName(swigCPtr, ellipseName);
		}

		public virtual int EllipseSystemId() {
			return CsdManagementPINVOKE.ICoordinateSystem_EllipseSystemId(swigCPtr);
		}

		public virtual bool SetEllipseSystemId(int ellipseSystemId) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetEllipseSystemId(swigCPtr, ellipseSystemId);
		}

		public virtual bool EllipseIsHidden() {
			return CsdManagementPINVOKE.ICoordinateSystem_EllipseIsHidden(swigCPtr);
		}

		public virtual bool SetEllipseIsHidden(bool ellipseIsHidden) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetEllipseIsHidden(swigCPtr, ellipseIsHidden);
		}

		/// <summary>
		/// A separate read-only flag for the ellipse part, distinct from IsReadOnly and
		/// DatumIsReadOnly. The wrapper lets set calls through whatever it reports.
		/// </summary>
		public virtual bool EllipseIsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_EllipseIsReadOnly(swigCPtr);
		}

		/// <summary>
		/// Returned as a native double with no unit conversion in this layer.
		/// </summary>
		public virtual double EllipseA() {
			return CsdManagementPINVOKE.ICoordinateSystem_EllipseA(swigCPtr);
		}

		public virtual bool SetEllipseA(double ellipseA) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetEllipseA(swigCPtr, ellipseA);
		}

		/// <summary>
		/// Stored and read as given. The wrapper does not derive it from EllipseA or check it
		/// against that value, so a caller changing one must change the other as well.
		/// </summary>
		public virtual double EllipseInverseFlat() {
			return CsdManagementPINVOKE.ICoordinateSystem_EllipseInverseFlat(swigCPtr);
		}

		public virtual bool SetEllipseInverseFlat(double ellipseInverseFlat) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetEllipseInverseFlat(swigCPtr, ellipseInverseFlat);
		}

		/// <summary>
		/// Read-only flag for the datum part. The datum setters below still forward their calls;
		/// only the native bool result shows whether a write was taken.
		/// </summary>
		public virtual bool DatumIsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumIsReadOnly(swigCPtr);
		}

		/// <summary>
		/// The native call returns an int that is cast straight to csmDatumTypes. C# allows an enum
		/// cast from any int, so a value with no matching member comes back as that number rather
		/// than failing.
		/// </summary>
		public virtual csmDatumTypes DatumType() {
			return (csmDatumTypes)CsdManagementPINVOKE.ICoordinateSystem_DatumType(swigCPtr);
		}

		/// <summary>
		/// The enum is passed as its underlying int, so an undefined csmDatumTypes value cast from
		/// an int still reaches the native side unchanged.
		/// </summary>
		public virtual bool SetDatumType(csmDatumTypes datumType) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumType(swigCPtr, (int)datumType);
		}

		/// <summary>
		/// Translation X, Y and Z, rotation X, Y and Z, and scale are seven independent doubles.
		/// Each set is its own native call, so changing a whole parameter set takes seven calls and
		/// nothing here makes them atomic.
		/// </summary>
		public virtual double DatumTranslationX() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumTranslationX(swigCPtr);
		}

		public virtual bool SetDatumTranslationX(double datumTranslationX) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumTranslationX(swigCPtr, datumTranslationX);
		}

		public virtual double DatumTranslationY() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumTranslationY(swigCPtr);
		}

		public virtual bool SetDatumTranslationY(double datumTranslationY) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumTranslationY(swigCPtr, datumTranslationY);
		}

		public virtual double DatumTranslationZ() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumTranslationZ(swigCPtr);
		}

		public virtual bool SetDatumTranslationZ(double datumTranslationZ) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumTranslationZ(swigCPtr, datumTranslationZ);
		}

		/// <summary>
		/// Rotations are passed as plain doubles with no angle conversion in this wrapper. Their
		/// unit is whatever the native side uses.
		/// </summary>
		public virtual double DatumRotationX() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumRotationX(swigCPtr);
		}

		public virtual bool SetDatumRotationX(double datumRotationX) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumRotationX(swigCPtr, datumRotationX);
		}

		public virtual double DatumRotationY() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumRotationY(swigCPtr);
		}

		public virtual bool SetDatumRotationY(double datumRotationY) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumRotationY(swigCPtr, datumRotationY);
		}

		public virtual double DatumRotationZ() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumRotationZ(swigCPtr);
		}

		public virtual bool SetDatumRotationZ(double datumRotationZ) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumRotationZ(swigCPtr, datumRotationZ);
		}

		/// <summary>
		/// Scale is forwarded untouched. No normalisation, such as parts per million to a ratio, is
		/// applied here.
		/// </summary>
		public virtual double DatumScale() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumScale(swigCPtr);
		}

		public virtual bool SetDatumScale(double datumScale) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumScale(swigCPtr, datumScale);
		}

		/// <summary>
		/// EPSG codes are unsigned 32-bit values, from 0 to 4294967295. The wrapper does not check
		/// that a code exists in the EPSG registry.
		/// </summary>
		public virtual uint ProjCSEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_ProjCSEPSG(swigCPtr);
		}

		public virtual bool SetProjCSEPSG(uint projCSEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetProjCSEPSG(swigCPtr, projCSEPSG);
		}

		/// <summary>
		/// The setter's parameter spelling differs from the getter name; it is positional and has
		/// no effect on callers.
		/// </summary>
		public virtual uint CompdCSEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_CompdCSEPSG(swigCPtr);
		}

		public virtual bool SetCompdCSEPSG(uint compbCSEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetCompdCSEPSG(swigCPtr, compbCSEPSG);
		}

		public virtual uint LocalGeogCSEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalGeogCSEPSG(swigCPtr);
		}

		public virtual bool SetLocalGeogCSEPSG(uint localGeogCSEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalGeogCSEPSG(swigCPtr, localGeogCSEPSG);
		}

		public virtual uint LocalGeocCSEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalGeocCSEPSG(swigCPtr);
		}

		public virtual bool SetLocalGeocCSEPSG(uint localGeocCSEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalGeocCSEPSG(swigCPtr, localGeocCSEPSG);
		}

		public virtual uint LocalDatumEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalDatumEPSG(swigCPtr);
		}

		public virtual bool SetLocalDatumEPSG(uint localDatumEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalDatumEPSG(swigCPtr, localDatumEPSG);
		}

		public virtual uint EllipsoidEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_EllipsoidEPSG(swigCPtr);
		}

		public virtual bool SetEllipsoidEPSG(uint ellipsoidEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetEllipsoidEPSG(swigCPtr, ellipsoidEPSG);
		}

		/// <summary>
		/// Like the other EPSG fields, this is a uint sent as given. Codes for the datum
		/// transformation, geographic, geocentric, datum, vertical and ellipsoid parts are each set
		/// separately, so the wrapper does not keep them consistent with one another.
		/// </summary>
		public virtual uint DatumTransfoEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumTransfoEPSG(swigCPtr);
		}

		public virtual bool SetDatumTransfoEPSG(uint datumTransfoEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumTransfoEPSG(swigCPtr, datumTransfoEPSG);
		}

		public virtual uint GlobalGeogCSEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_GlobalGeogCSEPSG(swigCPtr);
		}

		public virtual bool SetGlobalGeogCSEPSG(uint globalGeogCSEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGlobalGeogCSEPSG(swigCPtr, globalGeogCSEPSG);
		}

		public virtual uint GlobalGeocCSEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_GlobalGeocCSEPSG(swigCPtr);
		}

		public virtual bool SetGlobalGeocCSEPSG(uint globalGeocCSEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGlobalGeocCSEPSG(swigCPtr, globalGeocCSEPSG);
		}

		public virtual uint GlobalDatumEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_GlobalDatumEPSG(swigCPtr);
		}

		public virtual bool SetGlobalDatumEPSG(uint globalDatumEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGlobalDatumEPSG(swigCPtr, globalDatumEPSG);
		}

		public virtual uint VertCSEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertCSEPSG(swigCPtr);
		}

		public virtual bool SetVertCSEPSG(uint vertCSEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVertCSEPSG(swigCPtr, vertCSEPSG);
		}

		public virtual uint VertDatumEPSG() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertDatumEPSG(swigCPtr);
		}

		public virtual bool SetVertDatumEPSG(uint vertDatumEPSG) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVertDatumEPSG(swigCPtr, vertDatumEPSG);
		}

		/// <summary>
		/// Same uint get and set pattern as the EPSG codes, with no range check in managed code.
		/// </summary>
		public virtual uint ReferenceGlobalFrameID() {
			return CsdManagementPINVOKE.ICoordinateSystem_ReferenceGlobalFrameID(swigCPtr);
		}

		public virtual bool SetReferenceGlobalFrameID(uint referenceGlobalFrameID) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetReferenceGlobalFrameID(swigCPtr, referenceGlobalFrameID);
		}

		/// <summary>
		/// Angular unit name and ratio have separate getters but only one combined setter, so the
		/// name and the units-per-radian value are always written together.
		/// </summary>
		public virtual string AngularUnitName() {
			return CsdManagementPINVOKE.ICoordinateSystem_AngularUnitName(swigCPtr);
		}

		public virtual double AngularUnitsPerRadian() {
			return CsdManagementPINVOKE.ICoordinateSystem_AngularUnitsPerRadian(swigCPtr);
		}

		/// <summary>
		/// Sets name and ratio in one native call. For degrees the ratio would be 180/π, about
		/// 57.2958 units per radian. Neither value is checked here, so a zero or negative ratio is
		/// forwarded as given.
		/// </summary>
		public virtual bool SetAngularUnit(string unitName, double unitsPerRadian) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetAngularUnit(swigCPtr, unitName, unitsPerRadian);
		}

		/// <summary>
		/// Plane unit name and units-per-meter are read separately but written together through
		/// SetPlaneUnit.
		/// </summary>
		public virtual string PlaneUnitName() {
			return CsdManagementPINVOKE.ICoordinateSystem_PlaneUnitName(swigCPtr);
		}

		public virtual double PlaneUnitsPerMeter() {
			return CsdManagementPINVOKE.ICoordinateSystem_PlaneUnitsPerMeter(swigCPtr);
		}

		/// <summary>
		/// Combined write of the plane unit. For the international foot the ratio is 1/0.3048,
		/// about 3.28084 units per meter. The name is not matched against the ratio.
		/// </summary>
		public virtual bool SetPlaneUnit(string unitName, double unitsPerMeter) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetPlaneUnit(swigCPtr, unitName, unitsPerMeter);
		}

		/// <summary>
		/// Vertical unit follows the same split-read, combined-write pattern as the plane unit,
		/// with its own independent ratio.
		/// </summary>
		public virtual string VerticalUnitName() {
			return CsdManagementPINVOKE.ICoordinateSystem_VerticalUnitName(swigCPtr);
		}

		public virtual double VerticalUnitsPerMeter() {
			return CsdManagementPINVOKE.ICoordinateSystem_VerticalUnitsPerMeter(swigCPtr);
		}

		public virtual bool SetVerticalUnit(string unitName, double unitsPerMeter) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVerticalUnit(swigCPtr, unitName, unitsPerMeter);
		}

		/// <summary>
		/// No setter exists for this value in the wrapper. The native int is cast to
		/// csmCoordinateTypes, and undefined values are kept as numbers.
		/// </summary>
		public virtual csmCoordinateTypes CoordinateTypes() {
			return (csmCoordinateTypes)CsdManagementPINVOKE.ICoordinateSystem_CoordinateTypes(swigCPtr);
		}

		/// <summary>
		/// The grid file name getters and setters pass path strings through without checking that
		/// the file exists or resolving it on the managed side.
		/// </summary>
		public virtual string DatumLatitudeShiftGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumLatitudeShiftGridFileName(swigCPtr);
		}

		public virtual bool SetDatumLatitudeShiftGridFileName(string datumLatitudeShiftGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumLatitudeShiftGridFileName(swigCPtr, datumLatitudeShiftGridFileName);
		}

		public virtual string DatumLongitudeShiftGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumLongitudeShiftGridFileName(swigCPtr);
		}

		public virtual bool SetDatumLongitudeShiftGridFileName(string datumLongitudeShiftGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumLongitudeShiftGridFileName(swigCPtr, datumLongitudeShiftGridFileName);
		}

		/// <summary>
		/// Reports only the height grid. The latitude and longitude grid names have no matching Has
		/// getter in this class.
		/// </summary>
		public virtual bool DatumHasHeightShiftGridFile() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumHasHeightShiftGridFile(swigCPtr);
		}

		public virtual string DatumHeightShiftGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumHeightShiftGridFileName(swigCPtr);
		}

		public virtual bool SetDatumHeightShiftGridFileName(string datumHeightShiftGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumHeightShiftGridFileName(swigCPtr, datumHeightShiftGridFileName);
		}

		/// <summary>
		/// Another file name pair forwarded as a raw string, with no path handling in the wrapper.
		/// </summary>
		public virtual string DatumRtdFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_DatumRtdFileName(swigCPtr);
		}

		public virtual bool SetDatumRtdFileName(string datumRtdFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetDatumRtdFileName(swigCPtr, datumRtdFileName);
		}

		/// <summary>
		/// Read-only flag for the zone part. As with the other such flags, zone setters still
		/// forward their calls and rely on native code to refuse a write.
		/// </summary>
		public virtual bool ZoneIsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneIsReadOnly(swigCPtr);
		}

		/// <summary>
		/// The native int is cast to csmZoneTypes and SetZoneType sends (int) back, so a round trip
		/// keeps the numeric value even when it is not a named member.
		/// </summary>
		public virtual csmZoneTypes ZoneType() {
			return (csmZoneTypes)CsdManagementPINVOKE.ICoordinateSystem_ZoneType(swigCPtr);
		}

		public virtual bool SetZoneType(csmZoneTypes zoneType) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneType(swigCPtr, (int)zoneType);
		}

		/// <summary>
		/// Origin latitude, longitude, north and east are four separate doubles, each with its own
		/// native call and no conversion of units or angles here.
		/// </summary>
		public virtual double ZoneOriginLatitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginLatitude(swigCPtr);
		}

		public virtual bool SetZoneOriginLatitude(double zoneOriginLatitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginLatitude(swigCPtr, zoneOriginLatitude);
		}

		public virtual double ZoneOriginLongitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginLongitude(swigCPtr);
		}

		public virtual bool SetZoneOriginLongitude(double zoneOriginLongitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginLongitude(swigCPtr, zoneOriginLongitude);
		}

		public virtual double ZoneOriginNorth() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginNorth(swigCPtr);
		}

		public virtual bool SetZoneOriginNorth(double zoneOriginNorth) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginNorth(swigCPtr, zoneOriginNorth);
		}

		public virtual double ZoneOriginEast() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginEast(swigCPtr);
		}

		public virtual bool SetZoneOriginEast(double zoneOriginEast) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginEast(swigCPtr, zoneOriginEast);
		}

		/// <summary>
		/// ZoneHasOriginScale, ZoneHasNorthParallel and ZoneHasSouthParallel come before their
		/// value getters, but the value getters do not call them. Reading a value is forwarded
		/// whatever the Has flag says.
		/// </summary>
		public virtual bool ZoneHasOriginScale() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneHasOriginScale(swigCPtr);
		}

		public virtual double ZoneOriginScale() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginScale(swigCPtr);
		}

		public virtual bool SetZoneOriginScale(double zoneOriginScale) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginScale(swigCPtr, zoneOriginScale);
		}

		/// <summary>
		/// North and south parallel are independent doubles. The wrapper does not enforce any order
		/// between them.
		/// </summary>
		public virtual bool ZoneHasNorthParallel() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneHasNorthParallel(swigCPtr);
		}

		public virtual double ZoneNorthParallel() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneNorthParallel(swigCPtr);
		}

		public virtual bool SetZoneNorthParallel(double zoneNorthParallel) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneNorthParallel(swigCPtr, zoneNorthParallel);
		}

		public virtual bool ZoneHasSouthParallel() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneHasSouthParallel(swigCPtr);
		}

		public virtual double ZoneSouthParallel() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneSouthParallel(swigCPtr);
		}

		public virtual bool SetZoneSouthParallel(double zoneSouthParallel) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneSouthParallel(swigCPtr, zoneSouthParallel);
		}

		/// <summary>
		/// Forwarded double, read and written like the other zone scalars.
		/// </summary>
		public virtual double ZoneFerroConstant() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneFerroConstant(swigCPtr);
		}

		public virtual bool SetZoneFerroConstant(double zoneFerroConstant) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneFerroConstant(swigCPtr, zoneFerroConstant);
		}

		/// <summary>
		/// The enum travels as an int both ways. Undefined numbers survive the cast unchanged.
		/// </summary>
		public virtual csmMercAngleAzimuthType ZoneAzimuthType() {
			return (csmMercAngleAzimuthType)CsdManagementPINVOKE.ICoordinateSystem_ZoneAzimuthType(swigCPtr);
		}

		public virtual bool SetZoneAzimuthType(csmMercAngleAzimuthType zoneAzimuthType) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneAzimuthType(swigCPtr, (int)zoneAzimuthType);
		}

		/// <summary>
		/// The getter returns a bool field value here, not the success of an operation. The
		/// matching setter's bool is the native call's result.
		/// </summary>
		public virtual bool ZoneRectify() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneRectify(swigCPtr);
		}

		public virtual bool SetZoneRectify(bool zoneRectify) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneRectify(swigCPtr, zoneRectify);
		}

		/// <summary>
		/// Same int-to-enum cast and back as ZoneAzimuthType.
		/// </summary>
		public virtual csmMercAngleOriginType ZoneOriginType() {
			return (csmMercAngleOriginType)CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginType(swigCPtr);
		}

		public virtual bool SetZoneOriginType(csmMercAngleOriginType zoneOriginType) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginType(swigCPtr, (int)zoneOriginType);
		}

		public virtual double ZoneAzimuth() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneAzimuth(swigCPtr);
		}

		public virtual bool SetZoneAzimuth(double zoneAzimuth) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneAzimuth(swigCPtr, zoneAzimuth);
		}

		/// <summary>
		/// Point one and point two each have a latitude and a longitude as separate doubles, so
		/// defining both points takes four setter calls.
		/// </summary>
		public virtual double ZonePointOneLatitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZonePointOneLatitude(swigCPtr);
		}

		public virtual bool SetZonePointOneLatitude(double zonePointOneLatitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZonePointOneLatitude(swigCPtr, zonePointOneLatitude);
		}

		public virtual double ZonePointOneLongitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZonePointOneLongitude(swigCPtr);
		}

		public virtual bool SetZonePointOneLongitude(double zonePointOneLongitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZonePointOneLongitude(swigCPtr, zonePointOneLongitude);
		}

		public virtual double ZonePointTwoLatitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZonePointTwoLatitude(swigCPtr);
		}

		public virtual bool SetZonePointTwoLatitude(double zonePointTwoLatitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZonePointTwoLatitude(swigCPtr, zonePointTwoLatitude);
		}

		public virtual double ZonePointTwoLongitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZonePointTwoLongitude(swigCPtr);
		}

		public virtual bool SetZonePointTwoLongitude(double zonePointTwoLongitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZonePointTwoLongitude(swigCPtr, zonePointTwoLongitude);
		}

		/// <summary>
		/// The enum value is forwarded as an int to the native side, with no check against the
		/// members of csmDenmarkSystem.
		/// </summary>
		public virtual csmDenmarkSystem ZoneDenmarkCoordinateSystem() {
			return (csmDenmarkSystem)CsdManagementPINVOKE.ICoordinateSystem_ZoneDenmarkCoordinateSystem(swigCPtr);
		}

		public virtual bool SetZoneDenmarkCoordinateSystem(csmDenmarkSystem zoneDenmarkCoordinateSystem) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneDenmarkCoordinateSystem(swigCPtr, (int)zoneDenmarkCoordinateSystem);
		}

		/// <summary>
		/// North, east, single-zone and snake grid file names are four independent strings. Setting
		/// one does not clear or check the others in this layer.
		/// </summary>
		public virtual string ZoneNorthGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneNorthGridFileName(swigCPtr);
		}

		public virtual bool SetZoneNorthGridFileName(string zoneNorthGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneNorthGridFileName(swigCPtr, zoneNorthGridFileName);
		}

		public virtual string ZoneEastGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneEastGridFileName(swigCPtr);
		}

		public virtual bool SetZoneEastGridFileName(string zoneEastGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneEastGridFileName(swigCPtr, zoneEastGridFileName);
		}

		public virtual string ZoneGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneGridFileName(swigCPtr);
		}

		public virtual bool SetZoneGridFileName(string zoneGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneGridFileName(swigCPtr, zoneGridFileName);
		}

		public virtual string SnakeGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_SnakeGridFileName(swigCPtr);
		}

		public virtual bool SetSnakeGridFileName(string snakeGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetSnakeGridFileName(swigCPtr, snakeGridFileName);
		}

		/// <summary>
		/// Origin height and origin elevation are separate fields with separate native calls. The
		/// wrapper does not derive one from the other.
		/// </summary>
		public virtual double ZoneOriginHeight() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginHeight(swigCPtr);
		}

		public virtual bool SetZoneOriginHeight(double zoneOriginHeight) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginHeight(swigCPtr, zoneOriginHeight);
		}

		public virtual double ZoneOriginElevation() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneOriginElevation(swigCPtr);
		}

		public virtual bool SetZoneOriginElevation(double zoneOriginElevation) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneOriginElevation(swigCPtr, zoneOriginElevation);
		}

		public virtual double ZoneRotation() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneRotation(swigCPtr);
		}

		public virtual bool SetZoneRotation(double zoneRotation) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneRotation(swigCPtr, zoneRotation);
		}

		/// <summary>
		/// Has flag for the shift grid. As with the other Has getters, ZoneShiftGridFileName does
		/// not consult it.
		/// </summary>
		public virtual bool ZoneHasShiftGridFile() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneHasShiftGridFile(swigCPtr);
		}

		public virtual string ZoneShiftGridFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneShiftGridFileName(swigCPtr);
		}

		public virtual bool SetZoneShiftGridFileName(string zoneShiftGridFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneShiftGridFileName(swigCPtr, zoneShiftGridFileName);
		}

		/// <summary>
		/// South grid, west grid and south azimuth are independent bool flags, each written by its
		/// own native call.
		/// </summary>
		public virtual bool ZoneIsSouthGrid() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneIsSouthGrid(swigCPtr);
		}

		public virtual bool SetZoneIsSouthGrid(bool zoneIsSouthGrid) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneIsSouthGrid(swigCPtr, zoneIsSouthGrid);
		}

		public virtual bool ZoneIsWestGrid() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneIsWestGrid(swigCPtr);
		}

		public virtual bool SetZoneIsWestGrid(bool zoneIsWestGrid) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneIsWestGrid(swigCPtr, zoneIsWestGrid);
		}

		public virtual bool ZoneIsSouthAzimuth() {
			return CsdManagementPINVOKE.ICoordinateSystem_ZoneIsSouthAzimuth(swigCPtr);
		}

		public virtual bool SetZoneIsSouthAzimuth(bool zoneIsSouthAzimuth) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetZoneIsSouthAzimuth(swigCPtr, zoneIsSouthAzimuth);
		}

		/// <summary>
		/// Read-only flag for local site data. No local site setter below checks it on the managed
		/// side.
		/// </summary>
		public virtual bool LocalSiteIsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteIsReadOnly(swigCPtr);
		}

		/// <summary>
		/// Reports whether the record has local site data. The offset, scale and location getters
		/// below are forwarded whether it is true or not.
		/// </summary>
		public virtual bool HasLocalSiteParameters() {
			return CsdManagementPINVOKE.ICoordinateSystem_HasLocalSiteParameters(swigCPtr);
		}

		public virtual double LocalSiteNorthingOffset() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteNorthingOffset(swigCPtr);
		}

		public virtual bool SetLocalSiteNorthingOffset(double localSiteNorthingOffset) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteNorthingOffset(swigCPtr, localSiteNorthingOffset);
		}

		public virtual double LocalSiteEastingOffset() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteEastingOffset(swigCPtr);
		}

		public virtual bool SetLocalSiteEastingOffset(double localSiteEastingOffset) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteEastingOffset(swigCPtr, localSiteEastingOffset);
		}

		/// <summary>
		/// Read and written as a plain double. Whether it is used or computed depends on the flags
		/// below, but this wrapper does not link them.
		/// </summary>
		public virtual double LocalSiteGroundScaleFactor() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteGroundScaleFactor(swigCPtr);
		}

		public virtual bool SetLocalSiteGroundScaleFactor(double localSiteGroundScaleFactor) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteGroundScaleFactor(swigCPtr, localSiteGroundScaleFactor);
		}

		/// <summary>
		/// Bool option stored with its own native setter and independent of the scale factor value
		/// itself.
		/// </summary>
		public virtual bool LocalSiteScaleGroundFromOrigin() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteScaleGroundFromOrigin(swigCPtr);
		}

		public virtual bool SetLocalSiteScaleGroundFromOrigin(bool localSiteScaleGroundFromOrigin) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteScaleGroundFromOrigin(swigCPtr, localSiteScaleGroundFromOrigin);
		}

		/// <summary>
		/// Has flag for the site location. Latitude, longitude and height are each forwarded
		/// without checking it.
		/// </summary>
		public virtual bool LocalSiteHasLocation() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteHasLocation(swigCPtr);
		}

		public virtual double LocalSiteLocationLatitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteLocationLatitude(swigCPtr);
		}

		public virtual bool SetLocalSiteLocationLatitude(double localSiteLocationLatitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteLocationLatitude(swigCPtr, localSiteLocationLatitude);
		}

		public virtual double LocalSiteLocationLongitude() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteLocationLongitude(swigCPtr);
		}

		public virtual bool SetLocalSiteLocationLongitude(double localSiteLocationLongitude) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteLocationLongitude(swigCPtr, localSiteLocationLongitude);
		}

		public virtual double LocalSiteLocationHeight() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteLocationHeight(swigCPtr);
		}

		public virtual bool SetLocalSiteLocationHeight(double localSiteLocationHeight) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteLocationHeight(swigCPtr, localSiteLocationHeight);
		}

		/// <summary>
		/// A flag telling whether the ground scale factor is computed. Setting it does not touch
		/// LocalSiteGroundScaleFactor in managed code.
		/// </summary>
		public virtual bool LocalSiteIsGroundScaleFactorComputed() {
			return CsdManagementPINVOKE.ICoordinateSystem_LocalSiteIsGroundScaleFactorComputed(swigCPtr);
		}

		public virtual bool SetLocalSiteIsGroundScaleFactorComputed(bool localSiteIsGroundScaleFactorComputed) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetLocalSiteIsGroundScaleFactorComputed(swigCPtr, localSiteIsGroundScaleFactorComputed);
		}

		/// <summary>
		/// Clears the local site data in a single native call and returns the native bool. What is
		/// reset is decided by native code.
		/// </summary>
		public virtual bool SetVoidLocalSite() {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVoidLocalSite(swigCPtr);
		}

		/// <summary>
		/// Geoid read-only and presence flags come first, and the name, file, id and hidden
		/// accessors after them are forwarded regardless of either.
		/// </summary>
		public virtual bool GeoidIsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_GeoidIsReadOnly(swigCPtr);
		}

		public virtual bool HasGeoid() {
			return CsdManagementPINVOKE.ICoordinateSystem_HasGeoid(swigCPtr);
		}

		public virtual string GeoidName() {
			return CsdManagementPINVOKE.ICoordinateSystem_GeoidName(swigCPtr);
		}

		public virtual bool SetGeoidName(string geoidName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGeoidName(swigCPtr, geoidName);
		}

		public virtual string GeoidFileName() {
			return CsdManagementPINVOKE.ICoordinateSystem_GeoidFileName(swigCPtr);
		}

		public virtual bool SetGeoidFileName(string geoidFileName) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGeoidFileName(swigCPtr, geoidFileName);
		}

		/// <summary>
		/// Int id with a setter and no managed range check, like the other system ids.
		/// </summary>
		public virtual int GeoidSystemId() {
			return CsdManagementPINVOKE.ICoordinateSystem_GeoidSystemId(swigCPtr);
		}

		public virtual bool SetGeoidSystemId(int geoidSystemId) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGeoidSystemId(swigCPtr, geoidSystemId);
		}

		public virtual bool GeoidIsHidden() {
			return CsdManagementPINVOKE.ICoordinateSystem_GeoidIsHidden(swigCPtr);
		}

		public virtual bool SetGeoidIsHidden(bool geoidIsHidden) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetGeoidIsHidden(swigCPtr, geoidIsHidden);
		}

		/// <summary>
		/// Horizontal adjustment group: read-only and presence flags, then six doubles for origin,
		/// translation, rotation and scale, each written separately.
		/// </summary>
		public virtual bool HorizAdjustmentIsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_HorizAdjustmentIsReadOnly(swigCPtr);
		}

		public virtual bool HasHorizAdjustment() {
			return CsdManagementPINVOKE.ICoordinateSystem_HasHorizAdjustment(swigCPtr);
		}

		public virtual double HorizAdjustmentOriginNorth() {
			return CsdManagementPINVOKE.ICoordinateSystem_HorizAdjustmentOriginNorth(swigCPtr);
		}

		public virtual bool SetHorizAdjustmentOriginNorth(double horizAdjustmentOriginNorth) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetHorizAdjustmentOriginNorth(swigCPtr, horizAdjustmentOriginNorth);
		}

		public virtual double HorizAdjustmentOriginEast() {
			return CsdManagementPINVOKE.ICoordinateSystem_HorizAdjustmentOriginEast(swigCPtr);
		}

		public virtual bool SetHorizAdjustmentOriginEast(double horizAdjustmentOriginEast) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetHorizAdjustmentOriginEast(swigCPtr, horizAdjustmentOriginEast);
		}

		/// <summary>
		/// Translation north and east are set by two calls. There is no single setter that writes
		/// the pair together.
		/// </summary>
		public virtual double HorizAdjustmentTranslationNorth() {
			return CsdManagementPINVOKE.ICoordinateSystem_HorizAdjustmentTranslationNorth(swigCPtr);
		}

		public virtual bool SetHorizAdjustmentTranslationNorth(double horizAdjustmentTranslationNorth) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetHorizAdjustmentTranslationNorth(swigCPtr, horizAdjustmentTranslationNorth);
		}

		public virtual double HorizAdjustmentTranslationEast() {
			return CsdManagementPINVOKE.ICoordinateSystem_HorizAdjustmentTranslationEast(swigCPtr);
		}

		public virtual bool SetHorizAdjustmentTranslationEast(double horizAdjustmentTranslationEast) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetHorizAdjustmentTranslationEast(swigCPtr, horizAdjustmentTranslationEast);
		}

		public virtual double HorizAdjustmentRotation() {
			return CsdManagementPINVOKE.ICoordinateSystem_HorizAdjustmentRotation(swigCPtr);
		}

		public virtual bool SetHorizAdjustmentRotation(double horizAdjustmentRotation) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetHorizAdjustmentRotation(swigCPtr, horizAdjustmentRotation);
		}

		public virtual double HorizAdjustmentScale() {
			return CsdManagementPINVOKE.ICoordinateSystem_HorizAdjustmentScale(swigCPtr);
		}

		public virtual bool SetHorizAdjustmentScale(double horizAdjustmentScale) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetHorizAdjustmentScale(swigCPtr, horizAdjustmentScale);
		}

		/// <summary>
		/// Clears horizontal calibration in one native call, in contrast to setting its six values
		/// one by one.
		/// </summary>
		public virtual bool SetVoidHorizCalibration() {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVoidHorizCalibration(swigCPtr);
		}

		/// <summary>
		/// Vertical adjustment group: read-only and presence flags, then origin, constant and two
		/// slope doubles, each forwarded individually.
		/// </summary>
		public virtual bool VertAdjustmentIsReadOnly() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertAdjustmentIsReadOnly(swigCPtr);
		}

		public virtual bool HasVertAdjustment() {
			return CsdManagementPINVOKE.ICoordinateSystem_HasVertAdjustment(swigCPtr);
		}

		public virtual double VertAdjustmentOriginNorth() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertAdjustmentOriginNorth(swigCPtr);
		}

		public virtual bool SetVertAdjustmentOriginNorth(double vertAdjustmentOriginNorth) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVertAdjustmentOriginNorth(swigCPtr, vertAdjustmentOriginNorth);
		}

		public virtual double VertAdjustmentOriginEast() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertAdjustmentOriginEast(swigCPtr);
		}

		public virtual bool SetVertAdjustmentOriginEast(double vertAdjustmentOriginEast) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVertAdjustmentOriginEast(swigCPtr, vertAdjustmentOriginEast);
		}

		/// <summary>
		/// Forwarded double with no unit conversion, like the slopes that follow.
		/// </summary>
		public virtual double VertAdjustmentConstantAdjustment() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertAdjustmentConstantAdjustment(swigCPtr);
		}

		public virtual bool SetVertAdjustmentConstantAdjustment(double vertAdjustmentConstantAdjustment) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVertAdjustmentConstantAdjustment(swigCPtr, vertAdjustmentConstantAdjustment);
		}

		public virtual double VertAdjustmentSlopeNorth() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertAdjustmentSlopeNorth(swigCPtr);
		}

		public virtual bool SetVertAdjustmentSlopeNorth(double vertAdjustmentSlopeNorth) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVertAdjustmentSlopeNorth(swigCPtr, vertAdjustmentSlopeNorth);
		}

		public virtual double VertAdjustmentSlopeEast() {
			return CsdManagementPINVOKE.ICoordinateSystem_VertAdjustmentSlopeEast(swigCPtr);
		}

		public virtual bool SetVertAdjustmentSlopeEast(double vertAdjustmentSlopeEast) {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVertAdjustmentSlopeEast(swigCPtr, vertAdjustmentSlopeEast);
		}

		/// <summary>
		/// One-call reset for vertical calibration, returning the native bool unchanged.
		/// </summary>
		public virtual bool SetVoidVertCalibration() {
			return CsdManagementPINVOKE.ICoordinateSystem_SetVoidVertCalibration(swigCPtr);
		}

		/// <summary>
		/// Valid region bounds are read through four separate getters and have no individual
		/// setters. SetWorkingRegion below is the only writer shown here.
		/// </summary>
		public virtual bool HasValidRegion() {
			return CsdManagementPINVOKE.ICoordinateSystem_HasValidRegion(swigCPtr);
		}

		public virtual double ValidRegionMaxLat() {
			return CsdManagementPINVOKE.ICoordinateSystem_ValidRegionMaxLat(swigCPtr);
		}

		public virtual double ValidRegionMinLat() {
			return CsdManagementPINVOKE.ICoordinateSystem_ValidRegionMinLat(swigCPtr);
		}

		public virtual double ValidRegionMaxLng() {
			return CsdManagementPINVOKE.ICoordinateSystem_ValidRegionMaxLng(swigCPtr);
		}

		public virtual double ValidRegionMinLng() {
			return CsdManagementPINVOKE.ICoordinateSystem_ValidRegionMinLng(swigCPtr);
		}

		/// <summary>
		/// Argument order is maxLat, minLng, minLat, maxLng, which is not the order of the four
		/// getters above. Values are passed on in that order with no swap or min/max check, so
		/// callers must match it. Returns nothing, so no success flag is available.
		/// </summary>
		public virtual void SetWorkingRegion(double maxLat, double minLng, double minLat, double maxLng) {
			CsdManagementPINVOKE.ICoordinateSystem_SetWorkingRegion(swigCPtr, maxLat, minLng, minLat, maxLng);
		}

		/// <summary>
		/// Compares this record with rhs in native code. A null rhs is sent as a zero handle
		/// through getCPtr rather than causing a managed exception.
		/// </summary>
		public virtual bool CompareRecs(ICoordinateSystem rhs) {
			return CsdManagementPINVOKE.ICoordinateSystem_CompareRecs(swigCPtr, ICoordinateSystem.getCPtr(rhs));
		}

		/// <summary>
		/// Copies from rhs into this record in native code and returns the native bool. Ownership
		/// of either native object does not change, and a null rhs becomes a zero handle.
		/// </summary>
		public virtual bool CopyRecord(ICoordinateSystem rhs) {
			return CsdManagementPINVOKE.ICoordinateSystem_CopyRecord(swigCPtr, ICoordinateSystem.getCPtr(rhs));
		}
	}
}
