/*
 * Holds fixed OxyColor values for the plot code: a set of brand colors and a numbered set of seven
 * graph colors.
 */
using OxyPlot;

namespace Brimeto.Rw.OxyPlotExtensions;

public static class BrimetoColors
{
    //Brimeto Brand Colors

    public static readonly OxyColor ColorBrimetoBlue = OxyColor.FromRgb(0, 67, 123);
    /// <summary>
    /// The light and dark blues are variants of ColorBrimetoBlue, which sits between them in
    /// brightness.
    /// </summary>
    public static readonly OxyColor ColorBrimetoBlueLight = OxyColor.FromRgb(0, 154, 217);
    public static readonly OxyColor ColorBrimetoBlueDark = OxyColor.FromRgb(0, 45, 91);

    /// <summary>
    /// The yellow, pale yellow and orange entries, like all the others, are fully opaque, since
    /// FromRgb sets full alpha.
    /// </summary>
    public static readonly OxyColor ColorBrimetoYellow = OxyColor.FromRgb(255, 190, 0);
    public static readonly OxyColor ColorBrimetoYellowPale = OxyColor.FromRgb(255, 242, 204);
    public static readonly OxyColor ColorBrimetoOrange = OxyColor.FromRgb(255, 139, 0);

    public static readonly OxyColor ColorBrimetoRed = OxyColor.FromRgb(218, 33, 44);
    public static readonly OxyColor ColorBrimetoSteelGray = OxyColor.FromRgb(54, 53, 69);


    //Brimeto defined graph colors
    public static readonly OxyColor ColorGraph1 = OxyColor.FromRgb(54, 143, 199);
    /// <summary>
    /// ColorGraph1 to ColorGraph7 form an ordered series palette; seven entries matches the seven
    /// slots PlotThemes.ApplyTheme fills in a model's DefaultColors.
    /// </summary>
    public static readonly OxyColor ColorGraph2 = OxyColor.FromRgb(251, 173, 38);
    public static readonly OxyColor ColorGraph3 = OxyColor.FromRgb(115, 184, 71);
    public static readonly OxyColor ColorGraph4 = OxyColor.FromRgb(232, 99, 99);
    public static readonly OxyColor ColorGraph5 = OxyColor.FromRgb(26, 189, 197);
    public static readonly OxyColor ColorGraph6 = OxyColor.FromRgb(170, 143, 224);
    public static readonly OxyColor ColorGraph7 = OxyColor.FromRgb(201, 125, 81);
}
