namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native callback that supplies embedded grid data; callers pass null for none.
/// </summary>
public class CppEmbeddedDataCallback {
  private HandleRef swigCPtr;

  public CppEmbeddedDataCallback(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CppEmbeddedDataCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
