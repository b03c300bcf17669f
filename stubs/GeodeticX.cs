// Stand-in for the native geodetic transformation engine (GeodeticX) that the GeodeticX wrapper calls through
// GeodeticXPINVOKE. The engine is not part of this code base. Only the entry points the wrappers call are here.
// Pointer cells are real native cells; geoCreateTransformer puts one stand-in transformer in its cell, and that
// transformer refuses every call (gecTransformNotInit) with zero outputs. Everything else answers empty: zero,
// false, "" or IntPtr.Zero. No coordinate is ever computed.
using System;
using System.Runtime.InteropServices;

namespace Brimeto.GeodeticXWrapper
{
public static class GeodeticXPINVOKE
{
    // geoErrorCode values of the wrapper (geoErrorCode.cs).
    private const int GecSuccess = 0, GecErrorUnspecified = 1, GecTransformNotInit = 3;

    private static readonly IntPtr RefusingTransformer = Marshal.AllocHGlobal(IntPtr.Size);

    private static IntPtr NewCell()
    {
        var cell = Marshal.AllocHGlobal(IntPtr.Size);
        Marshal.WriteIntPtr(cell, IntPtr.Zero);
        return cell;
    }

    /// <summary>Pointer and length of a pinned managed array handed to the engine.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ArrayAndSizeBundle
    {
        public IntPtr array;
        public uint size;

        public ArrayAndSizeBundle(IntPtr array, uint size)
        {
            this.array = array;
            this.size = size;
        }
    }

    public static void delete_GEOCsibBlobContainer(HandleRef self) { }
    /// <summary>
    /// The engine's constructors give a new object; in this stub each returns IntPtr.Zero, so a
    /// wrapper built on one holds a null pointer, its getters give 0 and its setters keep nothing.
    /// </summary>
    public static IntPtr new_GEOCsibBlobContainer__SWIG_1(ArrayAndSizeBundle blob) => IntPtr.Zero;
    public static void delete_GEOGpsTime(HandleRef self) { }
    public static void GEOGpsTime_GpsWeek_set(HandleRef self, uint value) { }
    public static uint GEOGpsTime_GpsWeek_get(HandleRef self) => 0;
    public static void GEOGpsTime_GpsSecond_set(HandleRef self, double value) { }
    public static double GEOGpsTime_GpsSecond_get(HandleRef self) => 0;
    public static IntPtr new_GEOGpsTime() => IntPtr.Zero;
    public static void delete_GEORftibBlobContainer(HandleRef self) { }
    public static void GEORftibBlobContainer_RftibBlob_set(HandleRef self, ArrayAndSizeBundle blob) { }
    public static void GEORftibBlobContainer_Length_set(HandleRef self, uint value) { }
    public static uint GEORftibBlobContainer_Length_get(HandleRef self) => 0;
    public static IntPtr new_GEORftibBlobContainer__SWIG_0() => IntPtr.Zero;
    public static IntPtr new_GEORftibBlobContainer__SWIG_1(ArrayAndSizeBundle blob) => IntPtr.Zero;
    public static int geoCreateTransformer(HandleRef csibData, HandleRef transformer)
    {
        // Without the engine the CSIB is not read: the cell gets the one stand-in transformer, which refuses every call.
        if (transformer.Handle == IntPtr.Zero) return GecErrorUnspecified;
        Marshal.WriteIntPtr(transformer.Handle, RefusingTransformer);
        return GecSuccess;
    }
    public static void geoSetGeodataPath(string pathToGeodata) { }
    public static void delete_IGeodeticXRFTransformer(HandleRef self) { }
    public static int IGeodeticXRFTransformer_Transform(HandleRef self, ref double fromTime, double fromX, double fromY, double fromZ, out double toTime, out double toX, out double toY, out double toZ)
    {
        toTime = 0;
        toX = 0;
        toY = 0;
        toZ = 0;
        return GecTransformNotInit;
    }
    public static bool IGeodeticXRFTransformer_IsTectonicPlateSupported(HandleRef self, string plateNameOrCode) => false;
    public static bool IGeodeticXRFTransformer_SetCurrentTectonicPlate(HandleRef self, string plateNameOrCode) => false;
    public static string IGeodeticXRFTransformer_GetCurrentTectonicPlateName(HandleRef self) => string.Empty;
    public static string IGeodeticXRFTransformer_GetCurrentTectonicPlateCode(HandleRef self) => string.Empty;
    public static void delete_IGeodeticXTransformer(HandleRef self) { }
    public static int IGeodeticXTransformer_Transform(HandleRef self, int fromType, double fromX, double fromY, double fromZ, int toType, out double toX, out double toY, out double toZ)
    {
        toX = 0;
        toY = 0;
        toZ = 0;
        return GecTransformNotInit;
    }
    public static int IGeodeticXTransformer_ScaleFactor(HandleRef self, int fromType, double fromX, double fromY, double fromZ, out double scaleFactor)
    {
        scaleFactor = 0;
        return GecTransformNotInit;
    }
    public static int IGeodeticXTransformer_CombinedFactor(HandleRef self, int fromType, double fromY, double fromX, double fromZ, out double combinedFactor)
    {
        combinedFactor = 0;
        return GecTransformNotInit;
    }
    public static int IGeodeticXTransformer_Convergence(HandleRef self, int fromType, double fromX, double fromY, double fromZ, out double convergence)
    {
        convergence = 0;
        return GecTransformNotInit;
    }
    public static void delete_PointerPointer_IGeodeticXRFTransformer(HandleRef self) => Marshal.FreeHGlobal(self.Handle);
    public static IntPtr PointerPointer_IGeodeticXRFTransformer_get(HandleRef self) => self.Handle == IntPtr.Zero ? IntPtr.Zero : Marshal.ReadIntPtr(self.Handle);
    public static void PointerPointer_IGeodeticXRFTransformer_set(HandleRef self, HandleRef pointer) => Marshal.WriteIntPtr(self.Handle, pointer.Handle);
    public static IntPtr new_PointerPointer_IGeodeticXRFTransformer() => NewCell();
    public static void delete_PointerPointer_IGeodeticXTransformer(HandleRef self) => Marshal.FreeHGlobal(self.Handle);
    public static IntPtr PointerPointer_IGeodeticXTransformer_get(HandleRef self) => self.Handle == IntPtr.Zero ? IntPtr.Zero : Marshal.ReadIntPtr(self.Handle);
    public static void PointerPointer_IGeodeticXTransformer_set(HandleRef self, HandleRef pointer) => Marshal.WriteIntPtr(self.Handle, pointer.Handle);
    public static IntPtr new_PointerPointer_IGeodeticXTransformer() => NewCell();
}
}
