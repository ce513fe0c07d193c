using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.OEMManagement;
using Lanrovel.Implementations.HelpManager;
using HelpManagerExample;
using Lanrovel.Stubs;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HelpManager.Tests
{
    /// <summary>
    /// Does the host's part once for the whole run (the code caches product lines and services):
    /// one application folder, one device model, the services in the container and the hints
    /// component started.
    /// </summary>
    internal static class TestHost
    {
        public static readonly string AppDirectory = Path.Combine(Path.GetTempPath(), "HelpManagerTests-" + Guid.NewGuid().ToString("N"));

        public static readonly Dictionary<string, string> Settings = new Dictionary<string, string>
        {
            { "ApplicationDirectory", AppDirectory },
            { "SoftwareProduct", "Product" }
        };

        public static readonly DeviceModel Model = new DeviceModel();
        public static readonly IUnityContainer Container;

        public static readonly Device Device9400 = new Device("E94AMHE0074");
        public static readonly DeviceModule Module9400;
        public static readonly Device Device8400 = new Device("E84AVSCE");
        public static readonly Device DeviceI500 = new Device("IOFW51AC1000");
        public static readonly Device DeviceI700 = new Device("69070001");

        public static readonly HelpManagerParameterHintsComponent Hints;

        static TestHost()
        {
            // Mono opens compiled help in the program MONO_HELP_VIEWER names (else a message box);
            // 'true' stands for the help window here.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", "true");
            Write(@"help\Help.chm", @"help\Help_de-DE.pdf", @"help\Product.chm", @"help\Product_de-DE.pdf",
                @"help\E94AMHE0074.chm", @"help\E94AMHE0074_de-DE.pdf", @"help\E94AYAE.chm", @"help\E94AYAE_de-DE.pdf",
                @"help\E84AVSCE_de-DE.pdf", @"help\TechApp.chm", @"help\TechApp_de-DE.pdf",
                @"help\DeviceLib\E94AMHE0074.chm", @"help\DeviceLib\E94AMHE0074_de-DE.pdf");
            Write(@"help\E94AMHE0074.fbmap", "Start=1200");
            Write(@"help\E94AYAE.fbmap", "Safety=3300");
            Write(@"help\DeviceLib\E94AMHE0074.fbmap", "Lib=77");
            // Each product line has one source of hints: 9400 a hint file of parameter texts only,
            // 8400 a hint file with Subcodes and a malformed one, i500 a package, i700 TDInfo.
            Write(@"help\9400\hints_de-DE.xml", Hints9400);
            Write(@"help\8400\hints_de-DE.xml", Hints8400);
            Write(@"help\8400\broken_de-DE.xml", "<ParameterHints><FileIdentification ProductFamily=\"8400\">");
            Write(@"packages\i500hints\package.manifest", "ContentType=Help\nHelpType=ParameterHints\nProductFamily=i500\nModule=hints_de-DE.xml");
            Write(@"packages\i500hints\hints_de-DE.xml", HintsI500);
            Write(@"help\i700ParameterListInfo.de.xml", TDInfoI700);

            Module9400 = Model.AddModule(Device9400, "E94AYAE", "MSI9400", 100);
            Model.SetValueText(Device9400, 203, 3, "E94AYCEC");
            Model.SetValueText(Device9400, 203, 4, "E94AYAE");
            Model.AddError(DeviceI500, 0x1234, "5001");

            Container = Program.RegisterHostServices(Settings, Model);

            German();
            Hints = Container.Resolve<HelpManagerParameterHintsComponent>();
            Hints.StartUp();
        }

        /// <summary>
        /// Sets the German UI language through the host (CI may have none).
        /// </summary>
        public static void German()
        {
            CultureSettings.ChangeLanguage(new CultureInfo("de-DE"));
        }

        /// <summary>
        /// Creates the help component as the host does, in compiled-help or PDF mode.
        /// </summary>
        public static HelpManagerChmFilesComponent Chm(bool pdf)
        {
            German();
            Settings["SoftwareProduct"] = "Product";
            OEMSettings.HelpAsPDF = pdf;
            return Container.Resolve<HelpManagerChmFilesComponent>();
        }

        /// <summary>
        /// Runs an action and returns the PDF files (below help/) it handed to the system's viewer.
        /// No viewer runs here, so each try is traced with the file's name.
        /// </summary>
        public static string[] OpenedPdfs(Action action)
        {
            var standardError = Console.Error;
            var traces = new StringWriter();
            Console.SetError(traces);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(standardError);
            }

            return Regex.Matches(traces.ToString(), @"PDF help could not be opened: (\S+)")
                .Cast<Match>().Select(match => match.Groups[1].Value.Substring(AppDirectory.Length + 6).Replace('\\', '/')).ToArray();
        }

        private static void Write(params string[] placeholders)
        {
            foreach (var placeholder in placeholders)
            {
                Write(placeholder, string.Empty);
            }
        }

        private static void Write(string relativePath, string content)
        {
            var path = Path.Combine(AppDirectory, relativePath.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        private const string Hints9400 = @"<ParameterHints>
  <FileIdentification ProductFamily=""9400""><EncodedType>E94AMHE0074</EncodedType><EncodedType>E94AYAE</EncodedType></FileIdentification>
  <Parameters><Parameter Code=""5"" HelpText=""Module code 5""/><Parameter Code=""105"" HelpText=""Raw code 105""/></Parameters>
</ParameterHints>";

        private const string Hints8400 = @"<ParameterHints>
  <FileIdentification ProductFamily=""8400""><EncodedType>E84AVSCE</EncodedType></FileIdentification>
  <Parameters>
    <Parameter Code=""20"" HelpText=""Code 20""><Subcode Code=""1"" HelpText=""Sub 1""/></Parameter>
    <Parameter Code=""21""/>
    <Parameter Code=""22"" HelpText=""Code 22""/>
  </Parameters>
</ParameterHints>";

        private const string HintsI500 = @"<ParameterHints>
  <FileIdentification ProductFamily=""i500""><EncodedType>IOFW51AC1000</EncodedType></FileIdentification>
  <Parameters><Parameter Code=""8192"" HelpText=""Index 8192""/><Parameter Code=""42"" HelpText=""TId 42""/></Parameters>
</ParameterHints>";

        private const string TDInfoI700 = @"<tdinfo>
  <parameter codenumber=""12"" singleAxis=""true""><td_info singleAxis=""true""><txt>Text</txt></td_info></parameter>
  <parameter codenumber=""13"" singleAxis=""true""><td_info singleAxis=""true""><txt>U<sup>2</sup> <b>&gt;</b> 1</txt><li>one</li></td_info></parameter>
  <parameter codenumber=""8300"" singleAxis=""true""><td_info singleAxis=""true""><txt>TDInfo 8300</txt></td_info></parameter>
</tdinfo>";
    }
}
