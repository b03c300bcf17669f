/*
 * Owns a native slot holding a pointer to a coordinate transformer. get returns a fresh wrapper
 * that does not own its target, or null when the slot holds zero. set writes the handle of a
 * wrapper into the slot. The parameterless constructor creates the slot and owns it.
 */
namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

public class PointerPointer_IGeodeticXTransformer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public PointerPointer_IGeodeticXTransformer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(PointerPointer_IGeodeticXTransformer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PointerPointer_IGeodeticXTransformer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          GeodeticXPINVOKE.delete_PointerPointer_IGeodeticXTransformer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public IGeodeticXTransformer get() {
    IntPtr cPtr = GeodeticXPINVOKE.PointerPointer_IGeodeticXTransformer_get(swigCPtr);
    IGeodeticXTransformer ret = (cPtr == IntPtr.Zero) ? null : new IGeodeticXTransformer(cPtr, false);
    return ret;
  }

  public void set(IGeodeticXTransformer pointer) {
    // getCPtr turns a null wrapper into a zero handle, so set(null) writes a zero pointer into the
    // slot.
    GeodeticXPINVOKE.PointerPointer_IGeodeticXTransformer_set(swigCPtr, IGeodeticXTransformer.getCPtr(pointer));
  }

  public PointerPointer_IGeodeticXTransformer() : this(GeodeticXPINVOKE.new_PointerPointer_IGeodeticXTransformer(), true) {
  }

}

}
