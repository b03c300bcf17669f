/*
 * Groups 2D points into square grid cells of the raster size: two points are equal when both
 * coordinates fall in the same cell, so hashed collections merge nearby points.
 */
using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.VectorMath.Comparer
{
    public class RasterEqualityComparer2D : IEqualityComparer<Point2D>
    {
        private readonly double _rasterSize;

        public RasterEqualityComparer2D(double rasterSize)
        {
            if (rasterSize <= 0) throw new ArgumentOutOfRangeException(nameof(rasterSize), "Raster cannot be 0");
            _rasterSize = rasterSize;
        }

        public double RasterSize => _rasterSize;

        public bool Equals(Point2D x, Point2D y)
        {
            return GetRaster(x.X) == GetRaster(y.X) && GetRaster(x.Y) == GetRaster(y.Y);
        }

        public int GetHashCode(Point2D obj)
        {
            int x = GetRaster(obj.X);
            int y = GetRaster(obj.Y);

            // For example, cell (3, 2) hashes to 3 + 131072 = 131075.
            return x + (y << 16);
        }

        private int GetRaster(double a)
        {
            // The cast truncates toward zero, so with raster size 1 both -0.5 and 0.5 land in cell
            // 0.
            return (int)(a / RasterSize);
        }
    }
}
