/*
 * Holds a native GPS time, a week number plus seconds, behind a disposable managed object. Each
 * property read or write goes to native memory through the stored handle, and nothing is cached on
 * the managed side. The parameterless constructor creates the native object and owns it.
 */
namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

public class GEOGpsTime : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public GEOGpsTime(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(GEOGpsTime obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GEOGpsTime() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          // The flag is cleared before the delete, so a second Dispose or the finalizer skips the
          // delete.
          swigCMemOwn = false;
          GeodeticXPINVOKE.delete_GEOGpsTime(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public uint GpsWeek {
    set {
      GeodeticXPINVOKE.GEOGpsTime_GpsWeek_set(swigCPtr, value);
    } 
    get {
      return GeodeticXPINVOKE.GEOGpsTime_GpsWeek_get(swigCPtr);
    } 
  }

  public double GpsSecond {
    set {
      GeodeticXPINVOKE.GEOGpsTime_GpsSecond_set(swigCPtr, value);
    } 
    get {
      return GeodeticXPINVOKE.GEOGpsTime_GpsSecond_get(swigCPtr);
    } 
  }

  public GEOGpsTime() : this(GeodeticXPINVOKE.new_GEOGpsTime(), true) {
  }

}

}
