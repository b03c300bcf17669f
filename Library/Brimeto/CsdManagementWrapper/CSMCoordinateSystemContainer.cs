namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds the coordinate system a csm selection or import writes.
/// </summary>
public class CSMCoordinateSystemContainer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public CSMCoordinateSystemContainer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CSMCoordinateSystemContainer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CSMCoordinateSystemContainer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          CsdManagementPINVOKE.delete_CSMCoordinateSystemContainer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Returns null when nothing was selected. The record stays owned by this container, so
  /// disposing the wrapper never deletes it.
  /// </summary>
  public ICoordinateSystem GetSelectedRecord() {
    IntPtr cPtr = CsdManagementPINVOKE.CSMCoordinateSystemContainer_GetSelectedRecord(swigCPtr);
    ICoordinateSystem ret = (cPtr == IntPtr.Zero) ? null : new ICoordinateSystem(cPtr, false);
    return ret;
  }

  public CSMCoordinateSystemContainer() : this(CsdManagementPINVOKE.new_CSMCoordinateSystemContainer(), true) {
  }

}

}
