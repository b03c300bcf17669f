namespace Brimeto.CsdManagementWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds a CSIB blob: written by the csm export calls and read back through pCSIBData and
/// CSIBDataLength, or built from managed bytes for csmImportCoordSysFromCsib.
/// </summary>
public class CSMCsibBlobContainer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public CSMCsibBlobContainer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(CSMCsibBlobContainer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CSMCsibBlobContainer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          CsdManagementPINVOKE.delete_CSMCsibBlobContainer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Native memory owned by this container; copy it out before disposing.
  /// </summary>
  public IntPtr pCSIBData {
    get {
      return CsdManagementPINVOKE.CSMCsibBlobContainer_pCSIBData_get(swigCPtr);
    } 
  }

  public uint CSIBDataLength {
    get {
      return CsdManagementPINVOKE.CSMCsibBlobContainer_CSIBDataLength_get(swigCPtr);
    } 
  }

  public CSMCsibBlobContainer() : this(CsdManagementPINVOKE.new_CSMCsibBlobContainer__SWIG_0(), true) {
  }

  /// <summary>
  /// The array is pinned only while the native constructor runs.
  /// </summary>
  private static unsafe IntPtr SwigConstructCSMCsibBlobContainer(sbyte[] csibBlob) {
    fixed(sbyte* tmp = csibBlob) {
      return CsdManagementPINVOKE.new_CSMCsibBlobContainer__SWIG_1(new CsdManagementPINVOKE.ArrayAndSizeBundle(new System.IntPtr(tmp), (uint)csibBlob.Length));
    }
  }

  public CSMCsibBlobContainer(sbyte[] csibBlob) : this(SwigConstructCSMCsibBlobContainer(csibBlob), true) {
  }

}

}
