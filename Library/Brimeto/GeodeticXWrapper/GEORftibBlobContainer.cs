/*
 * Wraps a native container for an RftibBlob byte buffer and its Length. The array setter and the
 * array constructor pin the managed sbyte array and pass its address and element count together to
 * native code as one bundle. The pin lasts only for that call. Length is a separate native field,
 * read and written on each access.
 */
namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

public class GEORftibBlobContainer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public GEORftibBlobContainer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(GEORftibBlobContainer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GEORftibBlobContainer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          GeodeticXPINVOKE.delete_GEORftibBlobContainer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// This property has only a setter, so a stored blob cannot be read back through it.
  /// </summary>
  public unsafe sbyte[] RftibBlob {
    set {
      // Pinning keeps the garbage collector from moving the array while native code uses its
      // address. An empty array pins to a zero address with length 0, and a null array throws on
      // value.Length.
      fixed(sbyte* tmp214 = value) {
        GeodeticXPINVOKE.ArrayAndSizeBundle r214 = new GeodeticXPINVOKE.ArrayAndSizeBundle(new System.IntPtr(tmp214), (uint)value.Length);
        GeodeticXPINVOKE.GEORftibBlobContainer_RftibBlob_set(swigCPtr, r214);
      }
    } 
  }

  public uint Length {
    set {
      GeodeticXPINVOKE.GEORftibBlobContainer_Length_set(swigCPtr, value);
    } 
    get {
      return GeodeticXPINVOKE.GEORftibBlobContainer_Length_get(swigCPtr);
    } 
  }

  public GEORftibBlobContainer() : this(GeodeticXPINVOKE.new_GEORftibBlobContainer__SWIG_0(), true) {
  }

  /// <summary>
  /// This is a static helper because the pinned pointer and the bundle must exist before the
  /// chained this(...) constructor can run.
  /// </summary>
  private static unsafe IntPtr SwigConstructGEORftibBlobContainer(sbyte[] rftibBlob) {
    fixed(sbyte* tmp216 = rftibBlob) {
      return GeodeticXPINVOKE.new_GEORftibBlobContainer__SWIG_1(new GeodeticXPINVOKE.ArrayAndSizeBundle(new System.IntPtr(tmp216), (uint)rftibBlob.Length));
    }
  }

  public GEORftibBlobContainer(sbyte[] rftibBlob) : this(SwigConstructGEORftibBlobContainer(rftibBlob), true) {
  }

}

}
