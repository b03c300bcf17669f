using OxyPlot;

namespace Brimeto.Rw.OxyPlotExtensions.Themes;

public enum PlotThemeId
{
    Light,
    Dark
}

/// <summary>
/// The colours that PlotThemes.ApplyTheme gives a plot model, its axes and its series palette.
/// </summary>
public interface IPlotTheme
{
    OxyColor Background { get; }
    OxyColor Foreground { get; }
    OxyColor GridLineColor { get; }
    OxyColor GraphColor1 { get; }
    OxyColor GraphColor2 { get; }
    OxyColor GraphColor3 { get; }
    OxyColor GraphColor4 { get; }
    OxyColor GraphColor5 { get; }
    OxyColor GraphColor6 { get; }
    OxyColor GraphColor7 { get; }
}

/// <summary>
/// Dark text and grid on white; the series use the Brimeto graph colours.
/// </summary>
public class BrimetoPlotThemeLight : IPlotTheme
{
    public virtual OxyColor Background => OxyColors.White;
    public virtual OxyColor Foreground => BrimetoColors.ColorBrimetoSteelGray;
    public virtual OxyColor GridLineColor => OxyColor.FromAColor(64, BrimetoColors.ColorBrimetoSteelGray);
    public OxyColor GraphColor1 => BrimetoColors.ColorGraph1;
    public OxyColor GraphColor2 => BrimetoColors.ColorGraph2;
    public OxyColor GraphColor3 => BrimetoColors.ColorGraph3;
    public OxyColor GraphColor4 => BrimetoColors.ColorGraph4;
    public OxyColor GraphColor5 => BrimetoColors.ColorGraph5;
    public OxyColor GraphColor6 => BrimetoColors.ColorGraph6;
    public OxyColor GraphColor7 => BrimetoColors.ColorGraph7;
}

/// <summary>
/// White text and grid on the Brimeto steel grey; the same graph colours as the light theme.
/// </summary>
public class BrimetoPlotThemeDark : BrimetoPlotThemeLight
{
    public override OxyColor Background => BrimetoColors.ColorBrimetoSteelGray;
    public override OxyColor Foreground => OxyColors.White;
    public override OxyColor GridLineColor => OxyColor.FromAColor(64, OxyColors.White);
}
