/*
 * Wraps a native geodetic engine transformer so coordinates can move between grid (oriented
 * northing, easting, elevation), local latitude/longitude/height, and reference-global frames
 * given as latitude/longitude/height or geocentric XYZ. A factory builds the engine transformer
 * from a coordinate system's signed CSIB bytes and throws GeodeticTransformerException when
 * creation fails. Each Try method makes one Transform call naming the source and target frames,
 * and builds an output coordinate from the three results only on success. It returns the engine
 * code as a GeodeticReturnCode, which also converts to bool. Dispose releases both native objects
 * held by the instance.
 */
using System;
using Brimeto.GeodeticXWrapper;
using Brimeto.Rw.WELTAREL.CoordinateSystems;
using Brimeto.Rw.WELTAREL.Exceptions;

namespace Brimeto.Rw.WELTAREL.Transforms
{
    /// <summary>
    /// <see cref="GeodeticCoordinateTransformer"/> provides all <see cref="geoCoordinateTypes"/> conversions
    /// </summary>
    public sealed class GeodeticCoordinateTransformer : IDisposable
    {
        /// <summary>
        /// Holder the engine writes the created transformer into; it is kept for the instance's
        /// lifetime and disposed together with the transformer.
        /// </summary>
        private readonly PointerPointer_IGeodeticXTransformer _pointer;
        private readonly IGeodeticXTransformer _transformer;

        /// <summary>
        /// Convenience entry for a coordinate system object; it only validates and forwards its
        /// CSIB to the byte-based factory.
        /// </summary>
        public static GeodeticCoordinateTransformer Create(GeodeticCoordinateSystem crs)
        {
            _ = crs ?? throw new ArgumentNullException(nameof(crs));
            // A coordinate system without a CSIB cannot produce a transformer, so this fails early
            // and puts the system's own text in the message.
            if (crs.Csib == null)
                throw new InvalidOperationException(crs.ToString());
            return Create(crs.Csib);
        }

        public static GeodeticCoordinateTransformer Create(Csib csib)
        {
            _ = csib ?? throw new ArgumentNullException(nameof(csib));

            // The blob container is needed only for the creation call and is released when this
            // method returns, whether it succeeds or throws.
            using var csibBytes = new GEOCsibBlobContainer(csib.GetSignedBytes());

            // Created empty; geoCreateTransformer fills it, and get() then reads the transformer
            // back out of it.
            var pointer = new PointerPointer_IGeodeticXTransformer();

            // A non-success code from the engine throws with that code; a success code with no
            // transformer still throws, as gecErrorUnspecified.
            GeodeticTransformerException.ThrowIfNotSuccess(GeodeticX.geoCreateTransformer(csibBytes, pointer));

            // Guards against a success code that still left the holder empty, so callers never
            // receive an instance wrapping a null transformer.
            var transformer = pointer.get() ?? throw new GeodeticTransformerException(geoErrorCode.gecErrorUnspecified);

            return new GeodeticCoordinateTransformer(pointer, transformer);
        }

        /// <summary>
        /// Private so that instances exist only through Create, which guarantees a non-null
        /// transformer and its matching holder.
        /// </summary>
        private GeodeticCoordinateTransformer(PointerPointer_IGeodeticXTransformer pointer, IGeodeticXTransformer transformer)
        {
            _pointer = pointer;
            _transformer = transformer;
        }

        /// <summary>
        /// Every Try method returns the engine code, and the out value is filled only on
        /// gecSuccess, otherwise it is default.
        /// </summary>
        public GeodeticReturnCode TryGridToLocal(GeodeticCoordinateENE grid, out GeodeticCoordinateLLH local)
        {
            // The grid input is passed as northing, easting, elevation, matching the
            // gctOrientatedNEE source type named just before it.
            var result = _transformer.Transform(
                geoCoordinateTypes.gctOrientatedNEE,
                grid.Northing, grid.Easting, grid.Elevation,
                geoCoordinateTypes.gctLocalLLH,
                out var lat, out var lon, out var hgt);

            // On any non-success code the caller gets default, not partial engine output, so check
            // the returned code before using local.
            local = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateLLH(lat, lon, hgt) : default;
            // The raw geoErrorCode becomes a GeodeticReturnCode through the implicit conversion
            // declared on that struct; every Try method returns this way.
            return result;
        }

        public GeodeticReturnCode TryGridToGlobal(GeodeticCoordinateENE grid, out GeodeticCoordinateLLH global)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctOrientatedNEE,
                grid.Northing, grid.Easting, grid.Elevation,
                geoCoordinateTypes.gctReferenceGlobalLLH,
                out var lat, out var lon, out var hgt);

            global = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateLLH(lat, lon, hgt) : default;
            return result;
        }

        public GeodeticReturnCode TryGridToGlobal(GeodeticCoordinateENE grid, out GeodeticCoordinateECEF global)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctOrientatedNEE,
                grid.Northing, grid.Easting, grid.Elevation,
                geoCoordinateTypes.gctReferenceGlobalXYZ,
                out var x, out var y, out var z);

            global = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateECEF(x, y, z) : default;
            return result;
        }

        public GeodeticReturnCode TryLocalToGrid(GeodeticCoordinateLLH local, out GeodeticCoordinateENE grid)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctLocalLLH,
                local.Latitude, local.Longitude, local.Height,
                geoCoordinateTypes.gctOrientatedNEE,
                out var easting, out var northing, out var elevation);

            // The three outputs are bound to names and passed to the constructor in northing,
            // easting, elevation order; the grid-producing methods below repeat this pattern.
            grid = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateENE(northing, easting, elevation) : default;
            return result;
        }

        public GeodeticReturnCode TryLocalToGlobal(GeodeticCoordinateLLH local, out GeodeticCoordinateLLH global)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctLocalLLH,
                local.Latitude, local.Longitude, local.Height,
                geoCoordinateTypes.gctReferenceGlobalLLH,
                out var lat, out var lon, out var hgt);

            global = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateLLH(lat, lon, hgt) : default;
            return result;
        }

        public GeodeticReturnCode TryLocalToGlobal(GeodeticCoordinateLLH local, out GeodeticCoordinateECEF global)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctLocalLLH,
                local.Latitude, local.Longitude, local.Height,
                geoCoordinateTypes.gctReferenceGlobalXYZ,
                out var x, out var y, out var z);

            global = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateECEF(x, y, z) : default;
            return result;
        }

        public GeodeticReturnCode TryGlobalToGrid(GeodeticCoordinateLLH global, out GeodeticCoordinateENE grid)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctReferenceGlobalLLH,
                global.Latitude, global.Longitude, global.Height,
                geoCoordinateTypes.gctOrientatedNEE,
                out var easting, out var northing, out var elevation);

            // Target-typed new builds the same GeodeticCoordinateENE as the sibling methods'
            // explicit constructor calls.
            grid = result == geoErrorCode.gecSuccess ? new(northing, easting, elevation) : default;
            return result;
        }

        public GeodeticReturnCode TryGlobalToGrid(GeodeticCoordinateECEF global, out GeodeticCoordinateENE grid)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctReferenceGlobalXYZ,
                global.GeocentricX, global.GeocentricY, global.GeocentricZ,
                geoCoordinateTypes.gctOrientatedNEE,
                out var easting, out var northing, out var elevation);

            grid = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateENE(northing, easting, elevation) : default;
            return result;
        }

        public GeodeticReturnCode TryGlobalToLocal(GeodeticCoordinateLLH global, out GeodeticCoordinateLLH local)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctReferenceGlobalLLH,
                global.Latitude, global.Longitude, global.Height,
                geoCoordinateTypes.gctLocalLLH,
                out var lat, out var lon, out var hgt);

            local = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateLLH(lat, lon, hgt) : default;
            return result;
        }

        public GeodeticReturnCode TryGlobalToLocal(GeodeticCoordinateECEF global, out GeodeticCoordinateLLH local)
        {
            var result = _transformer.Transform(
                geoCoordinateTypes.gctReferenceGlobalXYZ,
                global.GeocentricX, global.GeocentricY, global.GeocentricZ,
                geoCoordinateTypes.gctLocalLLH,
                out var x, out var y, out var z);

            local = result == geoErrorCode.gecSuccess ? new GeodeticCoordinateLLH(x, y, z) : default;
            return result;
        }

        /// <summary>
        /// Releases the transformer first, then the holder it was obtained from; neither field is
        /// cleared, so the instance should not be used after this call.
        /// </summary>
        public void Dispose()
        {
            _transformer.Dispose();
            _pointer.Dispose();
        }
    }

    /// <summary>
    /// Thin value wrapper over the engine's error code, so a Try result can be tested with
    /// IsSuccess, used directly in an if, or printed.
    /// </summary>
    public readonly struct GeodeticReturnCode(geoErrorCode code)
    {
        public readonly geoErrorCode Code = code;

        public bool IsSuccess => Code == geoErrorCode.gecSuccess;

        /// <summary>
        /// Lets the transformer methods return a geoErrorCode where a GeodeticReturnCode is
        /// declared.
        /// </summary>
        public static implicit operator GeodeticReturnCode(geoErrorCode code) => new(code);
        /// <summary>
        /// Gives the same answer as IsSuccess, so a call can sit directly in a condition: if
        /// (transformer.TryLocalToGrid(p, out var g)).
        /// </summary>
        public static implicit operator bool(GeodeticReturnCode rc) => rc.Code == geoErrorCode.gecSuccess;

        public override string ToString()
        {
            var code = Code.ToString();
            // Names beginning with "cec" in any letter case lose those three characters; every
            // other name is returned unchanged.
            if (code.StartsWith("cec", StringComparison.OrdinalIgnoreCase))
                return code[3..];
            return code;
        }
    }
}
