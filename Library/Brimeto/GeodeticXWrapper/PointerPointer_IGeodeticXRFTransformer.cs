/*
 * Owns a native slot that holds a pointer to a reference-frame transformer. get reads the slot and
 * wraps a non-zero pointer in a new non-owning IGeodeticXRFTransformer, or returns null for zero.
 * set stores the handle of the given wrapper, or a zero handle for null. Dispose deletes the slot
 * through native code when this object owns it.
 */
namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

public class PointerPointer_IGeodeticXRFTransformer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public PointerPointer_IGeodeticXRFTransformer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(PointerPointer_IGeodeticXRFTransformer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PointerPointer_IGeodeticXRFTransformer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          GeodeticXPINVOKE.delete_PointerPointer_IGeodeticXRFTransformer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public IGeodeticXRFTransformer get() {
    IntPtr cPtr = GeodeticXPINVOKE.PointerPointer_IGeodeticXRFTransformer_get(swigCPtr);
    // Each call builds a new wrapper with ownership off. Disposing that wrapper makes no native
    // delete, so it must not be used after the native transformer is gone.
    IGeodeticXRFTransformer ret = (cPtr == IntPtr.Zero) ? null : new IGeodeticXRFTransformer(cPtr, false);
    return ret;
  }

  public void set(IGeodeticXRFTransformer pointer) {
    GeodeticXPINVOKE.PointerPointer_IGeodeticXRFTransformer_set(swigCPtr, IGeodeticXRFTransformer.getCPtr(pointer));
  }

  public PointerPointer_IGeodeticXRFTransformer() : this(GeodeticXPINVOKE.new_PointerPointer_IGeodeticXRFTransformer(), true) {
  }

}

}
