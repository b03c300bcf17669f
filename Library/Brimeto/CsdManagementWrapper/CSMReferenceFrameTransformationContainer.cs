/*
 * Wraps a native pointer without owning it: there is no finalizer or Dispose, so the native object
 * is never deleted through this wrapper.
 */
namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native reference-frame transformation the csm calls write into.
/// </summary>
public class CSMReferenceFrameTransformationContainer {
  private HandleRef swigCPtr;

  public CSMReferenceFrameTransformationContainer(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CSMReferenceFrameTransformationContainer obj) {
    // A null wrapper passes a zero handle to native code.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
