using System;

namespace Brimeto.Rw.WELTAREL.CoordinateSystems
{
  /// <summary>
  /// <para>
  /// A <c>Ellipsoid</c> describes the size and form of the globe and includes
  /// the dimensions of its axes and the flattening.</para>
  /// <para>
  /// A <c>Ellipsoid</c> is used by a <c>GeographicCS</c> or a <c>ProjectedCS</c>: it is 
  /// embedded in the definition of these coordinate systems.</para>
  /// </summary>
  /// <remarks>If the axes of a GeographicCS are X=longitude and Y=latitude,
  /// then the X axis is along the equator, and the Y axis is along either the
  /// prime meridian (if positive longitude west), or the anti-meridian (if positive
  /// longitude east).</remarks>
  /// <remarks>Objects of this type are immutable.</remarks>
  public sealed class Ellipsoid : IEquatable<Ellipsoid>
  {
    internal Ellipsoid(string name, uint epsg)
    {
      // Name is stored as given. A null or empty name makes the ellipsoid empty.
      Name = name;
      Epsg = (EPSG)epsg;
    }

    /// <summary>
    /// The name of this <c>Ellipsoid</c> contained in <see cref="Csib"/> data,
    /// or <c>""</c> if this <c>Ellipsoid</c> is empty.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// The EPSG code associated with this <c>Ellipsoid</c>, or
    /// <c>0</c> if this <c>Ellipsoid</c> is empty or has no unambigious
    /// EPSG assignment.
    /// </summary>
    public EPSG Epsg { get; }

    /// <summary>
    /// <see langword="true"/> if this <c>Ellipsoid</c> has no name,
    /// <see langword="false"/> otherwise.
    /// </summary>
    public bool IsEmpty { get { return String.IsNullOrEmpty(Name); } }

    /// <inheritdoc/>
    public bool Equals(Ellipsoid other)
    {
      if (other == null) return false;
      if (ReferenceEquals(this, other)) return true;
      // Equal only when both the name and the EPSG code match. Names are compared ordinally and
      // case-sensitively, and two empty ellipsoids with different codes are not equal.
      return (Name == other.Name) && (Epsg == other.Epsg);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      return Equals(obj as Ellipsoid);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // Combines the same two fields that Equals compares, so equal ellipsoids hash alike. A null
      // Name is accepted.
      return HashCode.Combine(Name, Epsg);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      // Returns the name unchanged, so an ellipsoid built with a null name yields null here.
      return Name;
    }
  }
}
