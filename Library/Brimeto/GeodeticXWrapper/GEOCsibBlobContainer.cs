namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Carries a CSIB blob to the engine, like GEORftibBlobContainer does for an RFTIB.
/// </summary>
public class GEOCsibBlobContainer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public GEOCsibBlobContainer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(GEOCsibBlobContainer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GEOCsibBlobContainer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          GeodeticXPINVOKE.delete_GEOCsibBlobContainer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The array is pinned only while the native constructor runs.
  /// </summary>
  private static unsafe IntPtr SwigConstructGEOCsibBlobContainer(sbyte[] csibBlob) {
    fixed(sbyte* tmp = csibBlob) {
      return GeodeticXPINVOKE.new_GEOCsibBlobContainer__SWIG_1(new GeodeticXPINVOKE.ArrayAndSizeBundle(new System.IntPtr(tmp), (uint)csibBlob.Length));
    }
  }

  public GEOCsibBlobContainer(sbyte[] csibBlob) : this(SwigConstructGEOCsibBlobContainer(csibBlob), true) {
  }

}

}
