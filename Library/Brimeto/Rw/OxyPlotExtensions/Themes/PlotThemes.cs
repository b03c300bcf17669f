/*
 * Provides the light and dark plot themes and extension methods that copy a theme's colors onto a
 * PlotModel and its axes. ApplyTheme sets the model's background, plot area and text colors,
 * recolors each axis through ApplyColor, replaces the default series palette with the theme's
 * seven graph colors, and then asks the plot to redraw.
 */
using OxyPlot;
using System;
using OxyPlot.Axes;

namespace Brimeto.Rw.OxyPlotExtensions.Themes;

public static class PlotThemes
{
    private static BrimetoPlotThemeLight? _light;
    private static BrimetoPlotThemeDark? _dark;

    /// <summary>
    /// Each theme is created on first read and the same instance is returned afterwards.
    /// </summary>
    public static IPlotTheme Light => _light ??= new BrimetoPlotThemeLight();
    public static IPlotTheme Dark => _dark ??= new BrimetoPlotThemeDark();

    public static IPlotTheme Get(PlotThemeId themeId) 
    {
        // Any PlotThemeId other than Light or Dark throws ArgumentOutOfRangeException.
        return themeId switch
        {
            PlotThemeId.Light => Light,
            PlotThemeId.Dark => Dark,
            _ => throw new ArgumentOutOfRangeException(nameof(themeId), themeId, null)
        };
    }

    public static void ApplyTheme(this PlotModel plotModel, PlotThemeId theme)
    {
        ApplyTheme(plotModel, Get(theme));
    }

    public static void ApplyTheme(this PlotModel plotModel, IPlotTheme theme)
    {
        if (plotModel == null) throw new ArgumentNullException(nameof(plotModel));
        if (theme == null) throw new ArgumentNullException(nameof(theme));

        plotModel.Background = theme.Background;
        plotModel.PlotAreaBackground = theme.Background;
        plotModel.PlotAreaBorderColor = theme.Foreground;

        plotModel.TextColor = theme.Foreground;
        plotModel.TitleColor = theme.Foreground;
        plotModel.SubtitleColor = theme.Foreground;

        // Only axes already in the model are recolored; axes added later keep their own colors
        // until ApplyTheme runs again.
        foreach (var axis in plotModel.Axes)
        {
            axis.ApplyColor(theme.Foreground, theme.GridLineColor);
        }

        // Clearing first leaves exactly the theme's seven colors, which series without their own
        // color take in order.
        plotModel.DefaultColors.Clear();
        plotModel.DefaultColors.Add(theme.GraphColor1);
        plotModel.DefaultColors.Add(theme.GraphColor2);
        plotModel.DefaultColors.Add(theme.GraphColor3);
        plotModel.DefaultColors.Add(theme.GraphColor4);
        plotModel.DefaultColors.Add(theme.GraphColor5);
        plotModel.DefaultColors.Add(theme.GraphColor6);
        plotModel.DefaultColors.Add(theme.GraphColor7);

        // Passing false redraws without updating the series data.
        plotModel.InvalidatePlot(false);
    }

    public static void ApplyColor(this Axis axis, OxyColor foreground, OxyColor gridLineColor)
    {
        axis.AxislineColor = foreground;
        axis.TicklineColor = foreground;
        axis.MinorTicklineColor = foreground;
        axis.TextColor = foreground;
        axis.TitleColor = foreground;
        axis.MajorGridlineColor = gridLineColor;
        axis.MinorGridlineColor = gridLineColor;
        axis.ExtraGridlineColor = gridLineColor;
    }
}
