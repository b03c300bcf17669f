/*
 * Exposes a native reference-frame transformer. It offers a time-tagged position transform and
 * lets callers check, choose and read back a tectonic plate by name or code. Each method forwards
 * to native code through the stored handle and returns the native result without change. The
 * current plate is not kept in any managed field, so its state lives only on the native object.
 */
namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

public class IGeodeticXRFTransformer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Wrappers returned by the pointer-holder get() are built with cMemoryOwn false, so disposing
  /// them never deletes the native transformer.
  /// </summary>
  public IGeodeticXRFTransformer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(IGeodeticXRFTransformer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGeodeticXRFTransformer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          GeodeticXPINVOKE.delete_IGeodeticXRFTransformer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The caller supplies the source epoch in fromTime, passed to native code by reference, with the
  /// position; toTime and the target position are filled by native code. The native int result is
  /// cast to geoErrorCode without any check.
  /// </summary>
  public virtual geoErrorCode Transform(ref double fromTime, double fromX, double fromY, double fromZ, out double toTime, out double toX, out double toY, out double toZ) {
    geoErrorCode ret = (geoErrorCode)GeodeticXPINVOKE.IGeodeticXRFTransformer_Transform(swigCPtr, ref fromTime, fromX, fromY, fromZ, out toTime, out toX, out toY, out toZ);
    return ret;
  }

  public virtual bool IsTectonicPlateSupported(string plateNameOrCode) {
    bool ret = GeodeticXPINVOKE.IGeodeticXRFTransformer_IsTectonicPlateSupported(swigCPtr, plateNameOrCode);
    return ret;
  }

  /// <summary>
  /// The bool is the native reply. No managed copy of the chosen plate is kept, so the name and
  /// code getters depend on the native side.
  /// </summary>
  public virtual bool SetCurrentTectonicPlate(string plateNameOrCode) {
    bool ret = GeodeticXPINVOKE.IGeodeticXRFTransformer_SetCurrentTectonicPlate(swigCPtr, plateNameOrCode);
    return ret;
  }

  /// <summary>
  /// This getter, and the code getter below it, fetch a fresh string from native code on each call.
  /// </summary>
  public virtual string GetCurrentTectonicPlateName() {
    string ret = GeodeticXPINVOKE.IGeodeticXRFTransformer_GetCurrentTectonicPlateName(swigCPtr);
    return ret;
  }

  public virtual string GetCurrentTectonicPlateCode() {
    string ret = GeodeticXPINVOKE.IGeodeticXRFTransformer_GetCurrentTectonicPlateCode(swigCPtr);
    return ret;
  }

}

}
