namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native string the csm reference-frame calls write into.
/// </summary>
public class CSMStringContainer {
  private HandleRef swigCPtr;

  public CSMStringContainer(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CSMStringContainer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
