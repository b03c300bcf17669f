namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native RFTIB blob the csm reference-frame calls read or write.
/// </summary>
public class CSMRftibBlobContainer {
  private HandleRef swigCPtr;

  public CSMRftibBlobContainer(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CSMRftibBlobContainer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
