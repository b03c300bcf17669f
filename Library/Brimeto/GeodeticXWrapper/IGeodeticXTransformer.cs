/*
 * Wraps a native coordinate transformer. It converts a point from one coordinate type to another
 * and reports scale factor, combined factor and convergence at a point. Each method casts
 * geoCoordinateTypes to int for the native call and casts the native int back to geoErrorCode
 * without a check, so unknown codes come through as undefined enum values. Results come back in
 * out parameters that native code fills.
 */
namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

public class IGeodeticXTransformer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public IGeodeticXTransformer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(IGeodeticXTransformer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IGeodeticXTransformer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          GeodeticXPINVOKE.delete_IGeodeticXTransformer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// fromType and toType are passed as their int values, so the enum numbering must match what
  /// native code expects.
  /// </summary>
  public virtual geoErrorCode Transform(geoCoordinateTypes fromType, double fromX, double fromY, double fromZ, geoCoordinateTypes toType, out double toX, out double toY, out double toZ) {
    geoErrorCode ret = (geoErrorCode)GeodeticXPINVOKE.IGeodeticXTransformer_Transform(swigCPtr, (int)fromType, fromX, fromY, fromZ, (int)toType, out toX, out toY, out toZ);
    return ret;
  }

  public virtual geoErrorCode ScaleFactor(geoCoordinateTypes fromType, double fromX, double fromY, double fromZ, out double scaleFactor) {
    geoErrorCode ret = (geoErrorCode)GeodeticXPINVOKE.IGeodeticXTransformer_ScaleFactor(swigCPtr, (int)fromType, fromX, fromY, fromZ, out scaleFactor);
    return ret;
  }

  /// <summary>
  /// Unlike its sibling methods, this one takes fromY before fromX and passes them to native code
  /// in that order. Callers should match arguments by name, not by position.
  /// </summary>
  public virtual geoErrorCode CombinedFactor(geoCoordinateTypes fromType, double fromY, double fromX, double fromZ, out double combinedFactor) {
    geoErrorCode ret = (geoErrorCode)GeodeticXPINVOKE.IGeodeticXTransformer_CombinedFactor(swigCPtr, (int)fromType, fromY, fromX, fromZ, out combinedFactor);
    return ret;
  }

  public virtual geoErrorCode Convergence(geoCoordinateTypes fromType, double fromX, double fromY, double fromZ, out double convergence) {
    geoErrorCode ret = (geoErrorCode)GeodeticXPINVOKE.IGeodeticXTransformer_Convergence(swigCPtr, (int)fromType, fromX, fromY, fromZ, out convergence);
    return ret;
  }

}

}
