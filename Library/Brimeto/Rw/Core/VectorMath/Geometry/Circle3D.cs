using System;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
  /// <summary>
  /// Represents a three-dimensional circle.
  /// </summary>
  public class Circle3D
  {
    // Private Fields
    private readonly Point3D center;
    private readonly Vector3D normalVector;
    private readonly double radius;

    // Constructor
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Circle3D"/> class from three points
    /// that represent the circle.
    /// </summary>
    /// <param name="pt1">The first point.</param>
    /// <param name="pt2">The second point.</param>
    /// <param name="pt3">The third point.</param>
    /// <remarks><para>
    /// Must not be collinear.
    /// </para></remarks>
    public Circle3D(Point3D pt1, Point3D pt2, Point3D pt3)
    {
      // Form two Plane3D objects - They will both intersect where the circle should lie
      var planeOne = new Plane3D((pt1 + (0.5) * (pt2 - pt1)), new Vector3D(pt1, pt2));
      // Each plane passes through the midpoint of a chord and is perpendicular to it. Every point
      // on such a plane is equally far from both ends of that chord.
      var planeTwo = new Plane3D((pt2 + (0.5) * (pt3 - pt2)), new Vector3D(pt2, pt3));

      // Finally, we want to make sure all three points aren't LINEAR!
      var checkLinearity = new Plane3D(pt1, pt2, pt3);
      // If any plane cannot be formed, the object stays in the Undefined state: all three fields
      // are set to undefined values and the constructor returns early without throwing.
      if (planeOne.IsUndefined || planeTwo.IsUndefined || checkLinearity.IsUndefined)
      {
        center = Point3D.Undefined; // Center
        normalVector = Vector3D.Undefined; // NormalVector
        radius = double.NaN; // Radius

        return;
      }

      // The two bisecting planes meet along a line perpendicular to the circle's plane. That
      // line's direction gives the normal.
      var planeInt = planeOne.Intersect(planeTwo);
      // The intersection line meets the plane through the three points at the single point equally
      // distant from all three, which is the center.
      center = planeInt.Intersect(checkLinearity);
      normalVector = planeInt.Direction.Normalize(); // normal to the plane's vector
      // This reads the field just assigned through the Center property. It must stay after the
      // assignment to center.
      radius = pt1.Distance(this.Center); // The Distance from the Center to PT1 is the radius
    }
    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Gets the center location of the circle.
    /// </summary>
    public Point3D Center => center;

    /// <summary>
    /// Gets the normal vector of the circle, representing a line which is perpendicular to the plane of the circle.
    /// </summary>
    public Vector3D NormalVector => normalVector;

    /// <summary>
    /// Gets the radius of the circle.
    /// </summary>
    public double Radius => radius;

    /// <summary>
    /// Returns if the <see cref="Circle3D"/> is undefined.
    /// </summary>
    public bool IsUndefined => Center.IsUndefined || NormalVector.IsUndefined || double.IsNaN(Radius);
    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Returns a <see cref="string"/> that represents the core information of this instance.
    /// </summary>
    /// <returns>A <see cref="string"/> that represents the core information.</returns>
    public override string ToString()
    {
      // An undefined circle prints a fixed marker instead of formatting NaN and undefined
      // components.
      if (!this.IsUndefined)
        return string.Format(CultureInfo.InvariantCulture, "Radius: {0:F06} \nCenter: {1:F06} \nNormalVector: {2:F06}", Radius, Center, NormalVector);

      return "Circle3D.Undefined";
    }
    #endregion Public Methods
  }
}
