/*
 * Holds three functions that map a track item to its left rail, midpoint and right rail positions,
 * and derives single-coordinate functions from them.
 */
using System;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.Track
{
  /// <summary>Provides coordinate functions for a simple track-like object.</summary>
  public sealed class TrackCoordinateProvider
  {
    private readonly Func<ITrackInfo, Point3D> leftRailFunc;
    private readonly Func<ITrackInfo, Point3D> midPointFunc;
    private readonly Func<ITrackInfo, Point3D> rightRailFunc;

    public TrackCoordinateProvider(Func<ITrackInfo, Point3D> leftRailFunc, Func<ITrackInfo, Point3D> midPointFunc,
                           Func<ITrackInfo, Point3D> rightRailFunc)
    {
      // Null functions are rejected here, so every getter below can call its function without a
      // check.
      this.leftRailFunc = leftRailFunc ?? throw new ArgumentNullException(nameof(leftRailFunc));
      this.midPointFunc = midPointFunc ?? throw new ArgumentNullException(nameof(midPointFunc));
      this.rightRailFunc = rightRailFunc ?? throw new ArgumentNullException(nameof(rightRailFunc));
    }

    /// <summary>
    /// Returns the same delegate instance the constructor received.
    /// </summary>
    public Func<ITrackInfo, Point3D> LeftRailFunc => leftRailFunc;

    public Func<ITrackInfo, Point3D> MidPointFunc => midPointFunc;

    public Func<ITrackInfo, Point3D> RightRailFunc => rightRailFunc;

    /// <summary>
    /// Each component getter returns a new lambda per access. Every call of it evaluates the whole
    /// point and keeps one coordinate, so the X, Y and Z functions of one rail compute that point
    /// three times.
    /// </summary>
    public Func<ITrackInfo, double> LeftPointXFunc => x => LeftRailFunc(x).X;

    public Func<ITrackInfo, double> LeftPointYFunc => x => LeftRailFunc(x).Y;

    public Func<ITrackInfo, double> LeftPointZFunc => x => LeftRailFunc(x).Z;

    public Func<ITrackInfo, double> MidPointXFunc => x => MidPointFunc(x).X;

    public Func<ITrackInfo, double> MidPointYFunc => x => MidPointFunc(x).Y;

    public Func<ITrackInfo, double> MidPointZFunc => x => MidPointFunc(x).Z;

    public Func<ITrackInfo, double> RightPointXFunc => x => RightRailFunc(x).X;

    public Func<ITrackInfo, double> RightPointYFunc => x => RightRailFunc(x).Y;

    public Func<ITrackInfo, double> RightPointZFunc => x => RightRailFunc(x).Z;
  }
}
