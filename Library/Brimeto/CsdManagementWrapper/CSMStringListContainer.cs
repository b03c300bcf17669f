/*
 * Wraps a native string-list holder. The parameterless constructor allocates one that the wrapper
 * owns, Dispose or the finalizer deletes it once, and stringList reads the text through the stored
 * handle.
 */
namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds the list string a csm list function writes; entries are split by
/// CsdManagement.STRING_SEPARATOR and their fields by CsdManagement.ITEM_SEPERATOR.
/// </summary>
public class CSMStringListContainer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public CSMStringListContainer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CSMStringListContainer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CSMStringListContainer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Clearing the flag before the delete, under the lock, keeps a second Dispose or the
        // finalizer from deleting the holder again.
        if(swigCMemOwn) {
          swigCMemOwn = false;
          CsdManagementPINVOKE.delete_CSMStringListContainer(swigCPtr);
        }
        // After this, a stringList read passes a zero handle to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public string stringList {
    get {
      return CsdManagementPINVOKE.CSMStringListContainer_stringList_get(swigCPtr);
    } 
  }

  public CSMStringListContainer() : this(CsdManagementPINVOKE.new_CSMStringListContainer(), true) {
  }

}

}
