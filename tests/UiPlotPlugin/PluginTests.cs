/*
 * Checks that PsrClientList discovers a PSR client plug-in compiled at run time and runs its
 * export. Each case uses CSharpCodeProvider to compile the plug-in source and an empty host
 * program into a temporary folder, then runs the host in a new application domain. A Runner is
 * then created in that domain through remoting, so the plug-in list is built inside that domain
 * rather than in the test's own.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Brimeto.Rw.GO.Plugin.Data.Psr;
using Brimeto.Rw.GO.Plugin.Management.Psr;
using Microsoft.CSharp;
using Xunit;

namespace Tests.UiPlotPlugin
{
    public class PluginTests
    {
        private const string PluginSource = @"
using Brimeto.Rw.GO.Plugin.Data.Psr;
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;
public class TestPlugin : IPsrClientPlugin
{
    public string PluginName { get { return ""Test""; } }
    public string GUID { get { return ""7e1a""; } }
    public string Version { get { return ""1""; } }
    public string Configuration(string configurationString) { return configurationString; }
    public IExportInformation RunPsrExport(IPsrJob job, string configurationString, string projectPath)
    {
        return new ExportInformation(true, job.Name + ""/"" + job.Alignment1.Name + ""/"" + configurationString + ""/"" + projectPath);
    }
}";

        // The same plug-in, with its members in an abstract base class.
        private const string AbstractBaseSource = @"
using Brimeto.Rw.GO.Plugin.Data.Psr;
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;
public abstract class PluginBase : IPsrClientPlugin
{
    public string PluginName { get { return ""Test""; } }
    public string GUID { get { return ""7e1a""; } }
    public string Version { get { return ""1""; } }
    public string Configuration(string configurationString) { return configurationString; }
    public abstract IExportInformation RunPsrExport(IPsrJob job, string configurationString, string projectPath);
}
public class TestPlugin : PluginBase
{
    public override IExportInformation RunPsrExport(IPsrJob job, string configurationString, string projectPath)
    {
        return new ExportInformation(true, job.Name + ""/"" + job.Alignment1.Name + ""/"" + configurationString + ""/"" + projectPath);
    }
}";

        // PsrClientList looks beside the entry assembly, so the plug-in and a host program are
        // built into one folder and the host is run in its own application domain.
        [Theory]
        [InlineData(PluginSource)]
        [InlineData(AbstractBaseSource)]
        public void PsrClientListFindsThePluginAndRunsTheExport(string pluginSource)
        {
            string dir = Path.Combine(Path.GetTempPath(), "psr_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The domain's ApplicationBase is the test folder, so the domain can load the test
            // assembly that defines Runner.
            var domain = AppDomain.CreateDomain("psr", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(PluginTests).Assembly.Location) });
            try
            {
                // The plug-in is compiled against the assembly of PsrClientList, so that assembly
                // must hold every type the plug-in source uses.
                Compile(Path.Combine(dir, "TestPluginPsr.dll"), pluginSource, typeof(PsrClientList).Assembly.Location);
                Compile(Path.Combine(dir, "Host.exe"), "static class Host { static void Main() { } }");
                // Running Host.exe in the domain makes it that domain's entry assembly, which
                // points the plug-in search at the temporary folder.
                domain.ExecuteAssembly(Path.Combine(dir, "Host.exe"));
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                // The expected string joins the plug-in name and the success flag with the job
                // name, alignment name, configuration and project path that the export
                // concatenates.
                Assert.Equal("Test: True J1/A1/cfg/proj", runner.Run());
            }
            finally
            {
                // The domain is unloaded before the folder is deleted, so the compiled files it
                // loaded are no longer held open.
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Derives from MarshalByRefObject so Run executes in the plug-in domain and only its
        /// string result crosses back.
        /// </summary>
        public class Runner : MarshalByRefObject
        {
            public string Run()
            {
                // Assert.Single fails unless exactly one plug-in was found.
                var plugin = Assert.Single(PsrClientList.Instance.Plugins);
                var info = plugin.RunPsrExport(new PsrJob("J1", new PsrAlignment("A1", null), null, null, null, null), "cfg", "proj");
                return plugin.PluginName + ": " + info.ExportSucceeded + " " + info.Information;
            }
        }

        private static void Compile(string output, string source, params string[] references)
        {
            // Output ending in .exe is built as an executable and anything else as a library. On
            // errors, the compiler output becomes the assertion message.
            var options = new CompilerParameters(references, output) { GenerateExecutable = output.EndsWith(".exe") };
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Output.Cast<string>()));
        }
    }
}
