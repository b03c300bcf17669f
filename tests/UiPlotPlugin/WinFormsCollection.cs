using Xunit;

namespace Tests.UiPlotPlugin
{
    // Open forms are shared by the whole process, so these tests run alone, after the parallel ones.
    [CollectionDefinition("UiPlotPlugin.WinForms", DisableParallelization = true)]
    public class WinFormsCollection
    {
    }
}
