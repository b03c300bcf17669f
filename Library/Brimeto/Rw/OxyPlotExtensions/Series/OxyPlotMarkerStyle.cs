using System;
using OxyPlot;

namespace Brimeto.Rw.OxyPlotExtensions.Series;

/// Stores <see cref="T:OxyPlot.Series.ScatterSeries">OxyPlot ScatterSeries</see> marker style parameters.
public struct OxyPlotMarkerStyle
{
    /// <summary>Defines the marker shape type.</summary>
    /// <remarks>
    /// The default is <see cref="F:OxyPlot.MarkerType.None">MarkerType.None</see>.
    /// For the time being the <see cref="ScatterSeries"/> is used with
    /// <see cref="F:OxyPlot.MarkerType.None">MarkerType.None</see>
    /// or <see cref="F:OxyPlot.MarkerType.Circle">MarkerType.Circle</see> "shape" only.
    /// </remarks>
    public MarkerType MarkerType;

    /// <summary>Defines the marker shape size parameter.</summary>
    /// <remarks>
    /// The default is 0. Use values of 2.0 or greater.
    /// </remarks>
    public double MarkerSize;

    /// <summary>Defines the filling color of the marker shape.</summary>
    /// <remarks>
    /// The default is <see cref="F:OxyPlot.OxyColors.Automatic">OxyColors.Automatic</see>
    /// - that is you get an automatic color assigned.
    /// </remarks>
    public OxyColor MarkerFill;

    /// <summary>Defines the border color of the marker shape.</summary>
    /// <remarks>
    /// The default is <see cref="F:OxyPlot.OxyColors.Transparent">OxyColors.Transparent</see>.
    /// </remarks>
    public OxyColor MarkerStroke;

    /// <summary>Defines the border thickness of the marker shape.</summary>
    /// <remarks>
    /// The default is 0. Setting positive fractional values - like 0.25
    /// or 0.5 - is advised if you want to set a border color.
    /// </remarks>
    public double MarkerThickness;

    /// <summary>Defines the edge rendering mode of the marker.</summary>
    /// <remarks>
    /// The default is <see cref="F:OxyPlot.EdgeRenderingMode.PreferSpeed">EdgeRenderingMode.PreferSpeed</see>.
    /// </remarks>
    public EdgeRenderingMode EdgeRenderingMode;

    /// Indicates whether the other <see cref="T:OxyPlotMarkerStyle"/> instance object has equal values.
    public bool Equals(OxyPlotMarkerStyle other) =>
        MarkerType == other.MarkerType && MarkerSize.Equals(other.MarkerSize) && MarkerFill.Equals(other.MarkerFill) &&
        MarkerStroke.Equals(other.MarkerStroke) && MarkerThickness.Equals(other.MarkerThickness) &&
        EdgeRenderingMode == other.EdgeRenderingMode;

    /// Indicates whether the other object with the same type has equal values.
    public override bool Equals(object? obj) => obj is OxyPlotMarkerStyle style && Equals(style);

    /// Returns a hash code for this instance.
    public override int GetHashCode() =>
        HashCode.Combine((int)MarkerType, MarkerSize, MarkerFill, MarkerStroke, MarkerThickness,
            (int)EdgeRenderingMode);
}
