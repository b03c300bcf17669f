using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
  /// <summary>
  /// Represents a simple bounding box in two dimensional space with double precision.
  /// </summary>
  public readonly struct Bounds2D
  {
    /// <summary>
    /// Minimum x-coordinate.
    /// </summary>
    public readonly double MinX;

    /// <summary>
    /// Minimum y-coordinate.
    /// </summary>
    public readonly double MinY;

    /// <summary>
    /// Maximum x-coordinate.
    /// </summary>
    public readonly double MaxX;

    /// <summary>
    /// Maximum y-coordinate.
    /// </summary>
    public readonly double MaxY;

    /// <summary>
    /// Initializes a new instance of the <see cref="Bounds2D"/> structure to the specified bounds.
    /// </summary>
    /// <param name="x0">The x-coordinate of the first boundary point.</param>
    /// <param name="y0">The y-coordinate of the first boundary point.</param>
    /// <param name="x1">The x-coordinate of the second boundary point.</param>
    /// <param name="y1">The y-coordinate of the second boundary point.</param>
    public Bounds2D(double x0, double y0, double x1, double y1)
    {
      // Corners may be given in any order; each axis is sorted so MinX <= MaxX and MinY <= MaxY
      // hold for every box built here. For example, (5, 1, 2, 7) gives x in [2, 5] and y in [1,
      // 7].
      if (x0 < x1)
      {
        MinX = x0;
        MaxX = x1;
      }
      else
      {
        MinX = x1;
        MaxX = x0;
      }

      // The y axis is sorted independently of x, so two opposite corners of either diagonal give
      // the same box.
      if (y0 < y1)
      {
        MinY = y0;
        MaxY = y1;
      }
      else
      {
        MinY = y1;
        MaxY = y0;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Bounds2D"/> structure to the specified points.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <exception cref="ArgumentNullException"><paramref name="points"/> is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException"><paramref name="points"/>is empty.</exception>
    public Bounds2D(IEnumerable<Point2D> points)
    {
      if (points == null)
      {
        throw new ArgumentNullException(nameof(points));
      }

      // Starting at the opposite infinities lets the first point set all four fields through Min
      // and Max without a special case.
      MinX = double.PositiveInfinity;
      MinY = double.PositiveInfinity;
      MaxX = double.NegativeInfinity;
      MaxY = double.NegativeInfinity;

      foreach (Point2D p in points)
      {
        MinX = Math.Min(MinX, p.X);
        MinY = Math.Min(MinY, p.Y);
        MaxX = Math.Max(MaxX, p.X);
        MaxY = Math.Max(MaxY, p.Y);
      }

      // MinX is still positive infinity only if the loop never ran, so an empty sequence is
      // rejected here rather than yielding an inverted, infinite box.
      if (double.IsPositiveInfinity(MinX))
        throw new ArgumentException("The sequence contains no points.");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Bounds2D"/> structure to the smallest bounding box that contains the two specified bounding boxes.
    /// </summary>
    /// <param name="bounds">The first bounding box.</param>
    /// <param name="other">The second bounding box.</param>
    public Bounds2D(Bounds2D bounds, Bounds2D other)
    {
      // The fields are combined directly without the corner-sorting constructor, so the result is
      // ordered only if both inputs are.
      MinX = Math.Min(bounds.MinX, other.MinX);
      MinY = Math.Min(bounds.MinY, other.MinY);
      MaxX = Math.Max(bounds.MaxX, other.MaxX);
      MaxY = Math.Max(bounds.MaxY, other.MaxY);
    }

    /// <summary>
    /// Returns the minimum point.
    /// </summary>
    public Point2D Min
    {
      get { return new Point2D(MinX, MinY); }
    }

    /// <summary>
    /// Returns the maximum point.
    /// </summary>
    public Point2D Max
    {
      get { return new Point2D(MaxX, MaxY); }
    }

    /// <summary>
    /// Gets the width of the bounding box.
    /// </summary>
    public double Width
    {
      // This is never negative for a box built from corners or points, because those constructors
      // order the fields.
      get { return MaxX - MinX; }
    }

    /// <summary>
    /// Gets the height of the bounding box.
    /// </summary>
    public double Height
    {
      get { return MaxY - MinY; }
    }

    /// <summary>
    /// Gets the volume of the bounding box.
    /// </summary>
    public double Volume
    {
      // This is the area of the 2D box. For example, width 3 and height 4 give 12.
      get { return Width * Height; }
    }

    /// <summary>
    /// Determines whether the <see cref="Bounds2D" /> contains the specified <paramref name="p"/>.
    /// </summary>
    /// <param name="p">A point.</param>
    /// <returns>
    /// <see langword="true" /> if this instance contains the point <paramref name="p" />;
    /// otherwise, <see langword="false" />.
    /// </returns>
    public bool Contains(Point2D p)
    {
      return Contains(p.X, p.Y);
    }

    /// <summary>
    /// Determines whether the <see cref="Bounds2D" /> does not contains the specified <paramref name="p"/>.
    /// </summary>
    /// <param name="p">A point.</param>
    /// <returns>
    /// <see langword="true" /> if this instance does not contain the point <paramref name="p" />;
    /// otherwise, <see langword="false" />.
    /// </returns>
    public bool DoesNotContain(Point2D p)
    {
      return DoesNotContain(p.X, p.Y);
    }

    /// <summary>
    /// Determines whether the <see cref="Bounds2D" /> contains the specified point.
    /// </summary>
    /// <param name="x">The x-coordinate of the point.</param>
    /// <param name="y">The y-coordinate of the point.</param>
    /// <returns>
    /// <see langword="true" /> if this instance contains the point with coordinates <paramref name="x" /> and <paramref name="y" />;
    /// otherwise, <see langword="false" />.
    /// </returns>
    public bool Contains(double x, double y)
    {
      // Edges are inclusive, so a point lying exactly on the boundary counts as contained.
      return MinX <= x && x <= MaxX && MinY <= y && y <= MaxY;
    }

    /// <summary>
    /// Determines whether the <see cref="Bounds2D" /> does not contains the specified point.
    /// </summary>
    /// <param name="x">The x-coordinate of the point.</param>
    /// <param name="y">The y-coordinate of the point.</param>
    /// <returns>
    /// <see langword="true" /> if this instance does not contain the point with coordinates <paramref name="x" /> and <paramref name="y" />;
    /// otherwise, <see langword="false" />.
    /// </returns>
    public bool DoesNotContain(double x, double y)
    {
      // This is the exact negation of the inclusive Contains test, so boundary points are not
      // reported here.
      return x < MinX || MaxX < x || y < MinY || MaxY < y;
    }

    /// <summary>
    /// Returns an extended bounding box that has the specified <paramref name="tolerance"/>.
    /// </summary>
    /// <param name="tolerance">The distance by which to extend the bounding box.</param>
    /// <returns>An extended bounding box that has the specified tolerance.</returns>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="tolerance"/> is negative.</exception>
    public Bounds2D GetExtended(double tolerance)
    {
      // A negative tolerance is rejected, so the result can only grow. A shrink larger than half
      // the width would otherwise flip the corners, and the constructor would silently reorder
      // them.
      if (tolerance < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(tolerance));
      }

      // Each side moves out by tolerance, so the width and height each grow by twice the
      // tolerance. For example, [0, 2] with tolerance 1 becomes [-1, 3].
      return new Bounds2D(MinX - tolerance, MinY - tolerance, MaxX + tolerance, MaxY + tolerance);
    }

    /// <summary>
    /// Returns a bounding box that includes the specified point.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <returns>A bounding box that includes the specified point.</returns>
    public Bounds2D Including(Point2D point)
    {
      double otherX = point.X;
      double otherY = point.Y;
      // The point is merged into each bound separately, so the box grows only on the sides where
      // the point lies outside.
      double otherMinX = Math.Min(otherX, MinX);
      double otherMinY = Math.Min(otherY, MinY);
      double otherMaxX = Math.Max(otherX, MaxX);
      double otherMaxY = Math.Max(otherY, MaxY);
      return new Bounds2D(otherMinX, otherMinY, otherMaxX, otherMaxY);
    }

    /// <summary>
    /// Returns a bounding box that includes the specified points.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <returns>A bounding box that includes the specified points.</returns>
    public Bounds2D Including(IEnumerable<Point2D> points)
    {
      // A null sequence leaves the box unchanged instead of throwing, unlike the points
      // constructor.
      if (points == null)
        return this;

      double otherMinX = MinX;
      double otherMinY = MinY;
      double otherMaxX = MaxX;
      double otherMaxY = MaxY;
      // An empty sequence leaves the bounds unchanged, so the same box comes back.
      foreach (Point2D p in points)
      {
        otherMinX = Math.Min(otherMinX, p.X);
        otherMinY = Math.Min(otherMinY, p.Y);
        otherMaxX = Math.Max(otherMaxX, p.X);
        otherMaxY = Math.Max(otherMaxY, p.Y);
      }

      return new Bounds2D(otherMinX, otherMinY, otherMaxX, otherMaxY);
    }

    /// <summary>
    /// Returns a <see cref="string"/> that represents the core information of this instance.
    /// </summary>
    /// <returns>A <see cref="string"/> that represents the core information.</returns>
    public override string ToString()
    {
      // The arguments are reordered in the format so the output reads x range, then y range, then
      // width and height. G4 keeps four significant digits, and the invariant culture keeps the
      // decimal point fixed across locales.
      return string.Format(CultureInfo.InvariantCulture,
        "{{[{0:G4},{1:G4}]x[{3:G4},{4:G4}] w={2:G4}, h={5:G4}}}", MinX, MaxX, Width, MinY, MaxY, Height);
    }
  }
}
