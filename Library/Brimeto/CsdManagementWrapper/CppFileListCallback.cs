namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native callback that lists grid files; callers pass null for none.
/// </summary>
public class CppFileListCallback {
  private HandleRef swigCPtr;

  public CppFileListCallback(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CppFileListCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
