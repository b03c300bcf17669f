namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native reference-frame transformation record, passed to csm calls by its pointer.
/// </summary>
public class IReferenceFrameTransformation {
  private HandleRef swigCPtr;

  public IReferenceFrameTransformation(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(IReferenceFrameTransformation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
