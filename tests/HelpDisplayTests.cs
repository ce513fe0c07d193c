/*
 * Drives the help component through its display jobs in both compiled-help and PDF mode, and
 * checks which help files it finds or opens. Each test gets the component from TestHost.Chm, which
 * first resets the culture to German, the SoftwareProduct setting to "Product" and the PDF flag,
 * so a setting one test changes does not leak into the next. The expected results follow from the
 * files TestHost writes. Both compiled help and PDF exist for Help, Product, E94AMHE0074, E94AYAE,
 * TechApp and the device library, but E84AVSCE has only a PDF, so many 8400 cases differ between
 * the modes. In PDF mode no viewer runs, and OpenedPdfs reads each tried file from the traces on
 * standard error.
 */
using Lanrovel.Services.HelpManager;
using Lanrovel.Stubs;
using HelpManagerExample;
using Xunit;

namespace HelpManager.Tests
{
    /// <summary>
    /// The help display jobs, through the help component as the host creates it. Help windows
    /// are not seen here: compiled help is checked by what the component returns, PDF help by
    /// the files it hands to the viewer.
    /// </summary>
    public class HelpDisplayTests
    {
        /// <summary>
        /// This runs once per mode; the asserts compared with pdf or !pdf are the cases whose
        /// result depends on the mode.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HelpFileExistsFollowsTheFilesOfParameterDeviceAndModule(bool pdf)
        {
            var chm = TestHost.Chm(pdf);
            var moduleParameter = TestHost.Model.AddParameter(new CodeParameter(105, 2), TestHost.Module9400);
            var parameter8400 = TestHost.Model.AddParameter(new CodeParameter(22, 0), TestHost.Device8400);

            Assert.True(chm.HelpFileExists(parameter8400, HelpFileSearchPrecision.Help));
            // E84AVSCE has only a PDF, so at ProjectTree precision the 8400 parameter finds a file
            // in PDF mode only, while at Help precision it finds one in both modes.
            Assert.Equal(pdf, chm.HelpFileExists(parameter8400, HelpFileSearchPrecision.ProjectTree));
            Assert.True(chm.HelpFileExists(moduleParameter, HelpFileSearchPrecision.Product));
            Assert.True(chm.HelpFileExists(TestHost.Device9400, HelpFileSearchPrecision.ProjectTree));
            Assert.False(chm.HelpFileExists(TestHost.Device9400, HelpFileSearchPrecision.Product));
            Assert.Equal(pdf, chm.HelpFileExists(TestHost.Device8400, HelpFileSearchPrecision.ProjectTree));
            Assert.True(chm.HelpFileExists(TestHost.Module9400, HelpFileSearchPrecision.Product));
            // The change stays in the shared settings until the next TestHost.Chm call resets it.
            // With "None", the module parameter finds a page in compiled-help mode only.
            TestHost.Settings["SoftwareProduct"] = "None";
            Assert.Equal(!pdf, chm.HelpFileExists(moduleParameter, HelpFileSearchPrecision.HelpPage));
        }

        [Fact]
        public void ParameterHelpOpensTheMostSpecificPage()
        {
            var chm = TestHost.Chm(false);
            var devicePage = TestHost.Model.AddParameter(new CodeParameter(11, 0), TestHost.Device9400);
            var noPage = TestHost.Model.AddParameter(new CodeParameter(22, 0), TestHost.Device8400);
            var modulePage = TestHost.Model.AddParameter(new CodeParameter(105, 2), TestHost.Module9400);

            // The 9400 device has a compiled help file and the 8400 device has none, so only the
            // first parameter opens a page, until the product is set to use the parameter hint
            // feature.
            Assert.True(chm.ShowHelp(devicePage));
            Assert.False(chm.ShowHelp(noPage));
            chm.SetProductUsesParameterHintFeature(true);
            Assert.True(chm.ShowHelp(noPage));

            chm = TestHost.Chm(true);
            // OpenedPdfs cuts the application folder plus six characters, the "help" folder and
            // its two separators, from each traced path, which leaves names relative to help/.
            Assert.Equal(new[] { "E94AYAE_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowHelp(modulePage)));
            Assert.Equal(new[] { "E84AVSCE_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowHelp(noPage)));
        }

        [Fact]
        public void RegisteredProviderGivesTheTechApplicationPageUntilUnregistered()
        {
            var chm = TestHost.Chm(false);
            var parameter = TestHost.Model.AddParameter(new CodeParameter(22, 0), TestHost.Device8400);
            var provider = new ExampleHelpApplicationParameterProvider(TestHost.Device8400, "TechApp", 5);

            // The same provider is registered twice, yet one UnRegister below is enough to leave
            // the 8400 parameter without a page.
            chm.Register(provider);
            chm.Register(provider);
            // While the provider is registered, its TechApp help lets the 8400 parameter find a
            // file at ProjectTree precision even in compiled-help mode, where the same search
            // otherwise fails.
            Assert.True(chm.HelpFileExists(parameter, HelpFileSearchPrecision.ProjectTree));
            Assert.True(chm.ShowHelp(parameter));
            chm.UnRegister(provider);
            Assert.False(chm.ShowHelp(parameter));

            chm = TestHost.Chm(true);
            chm.Register(new ExampleHelpApplicationParameterProvider(TestHost.Device9400, "TechApp", 5));
            var moduleParameter = TestHost.Model.AddParameter(new CodeParameter(105, 2), TestHost.Module9400);
            // In PDF mode the provider for Device9400 takes the place of the module's own PDF:
            // only the TechApp file is tried.
            Assert.Equal(new[] { "TechApp_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowHelp(moduleParameter)));
        }

        [Fact]
        public void DeviceHelpAloneAndByTopicId()
        {
            var chm = TestHost.Chm(false);

            // Topic help in compiled-help mode needs the device's compiled help file, which exists
            // for 9400 but not for 8400. In PDF mode the 8400 device opens its PDF.
            Assert.True(chm.ShowHelp(TestHost.Device9400, 5));
            Assert.False(chm.ShowHelp(TestHost.Device8400, 5));

            chm = TestHost.Chm(true);
            Assert.Equal(new[] { "E94AMHE0074_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowHelp(TestHost.Device9400)));
            Assert.Equal(new[] { "E84AVSCE_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowHelp(TestHost.Device8400, 5)));
        }

        [Fact]
        public void DeviceHelpByKeywordSearchesDeviceThenModulesThenDeviceLibrary()
        {
            var chm = TestHost.Chm(false);

            // Keywords come from the .fbmap files TestHost writes: "Start" is in the device's map,
            // "Safety" in the module's and "Lib" in the device library's. "Nothing" is in no map,
            // and 8400 has no map at all.
            Assert.True(chm.ShowHelp(TestHost.Device9400, "Start"));
            Assert.True(chm.ShowHelp(TestHost.Device9400, "Safety"));
            Assert.True(chm.ShowHelp(TestHost.Device9400, "Lib"));
            Assert.False(chm.ShowHelp(TestHost.Device9400, "Nothing"));
            Assert.False(chm.ShowHelp(TestHost.Device8400, "Start"));

            chm = TestHost.Chm(true);
            Assert.Equal(new[] { "E94AMHE0074_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowHelp(TestHost.Device9400, "Start")));
        }

        [Fact]
        public void ErrorHelpOpensTheDeviceOrTheModuleOfTheErrorCode()
        {
            var chm = TestHost.Chm(false);

            // Compiled help opens for the 9400 code but not for 8400, which has no compiled help
            // file.
            Assert.True(chm.ShowErrorHelp(TestHost.Device9400, 0x012C0001));
            Assert.False(chm.ShowErrorHelp(TestHost.Device8400, 1));

            chm = TestHost.Chm(true);
            // In PDF mode this code opens the module's file, while 0x00050001, with no module
            // behind it, opens the device's file.
            Assert.Equal(new[] { "E94AYAE_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowErrorHelp(TestHost.Device9400, 0x012C0001)));
            Assert.Equal(new[] { "E94AMHE0074_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowErrorHelp(TestHost.Device9400, 0x00050001)));
            // Cause 1 in bits 26 to 28 takes the module type from C203.4, not C203.3.
            Assert.Equal(new[] { "E94AYAE_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowErrorHelp(TestHost.Device9400, 0x04C80001)));
            // A code above int.MaxValue still opens the device help.
            Assert.Equal(new[] { "E84AVSCE_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowErrorHelp(TestHost.Device8400, 0xFFFFFFFF)));
        }

        [Fact]
        public void HelpByEncodedTypesTakesTopicIdThenKeyword()
        {
            var chm = TestHost.Chm(false);

            Assert.True(chm.ShowHelp("E84AVSCE", null, null, null, null));
            // A keyword is looked up through the types given: "Safety" through the module type,
            // "Lib" through the device library of the device type. An empty device type fails even
            // with a topic id.
            Assert.True(chm.ShowHelp("E94AMHE0074", "E94AYAE", null, "Safety", null));
            Assert.True(chm.ShowHelp("E94AMHE0074", null, null, "Lib", null));
            Assert.False(chm.ShowHelp("E94AMHE0074", null, null, "Nothing", null));
            Assert.False(chm.ShowHelp(string.Empty, null, "12", null, null));

            chm = TestHost.Chm(true);
            // With a topic id and "TechApp" as the last argument, PDF mode tries three files in
            // order (TechApp, the module, the device), and each is traced as it fails to open.
            Assert.Equal(
                new[] { "TechApp_de-DE.pdf", "E94AYAE_de-DE.pdf", "E94AMHE0074_de-DE.pdf" },
                TestHost.OpenedPdfs(() => chm.ShowHelp("E94AMHE0074", "E94AYAE", "12", null, "TechApp")));
        }

        [Fact]
        public void DeviceLibraryHelpByTopicId()
        {
            var chm = TestHost.Chm(false);

            // The topic id is a string here and an empty one opens nothing. In PDF mode the file
            // comes from the DeviceLib folder.
            Assert.True(chm.ShowHelp("E94AMHE0074", "77"));
            Assert.False(chm.ShowHelp("E94AMHE0074", string.Empty));

            chm = TestHost.Chm(true);
            Assert.Equal(new[] { "DeviceLib/E94AMHE0074_de-DE.pdf" }, TestHost.OpenedPdfs(() => chm.ShowHelp("E94AMHE0074", "77")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TopicIdHelpByTargetContext(bool pdf)
        {
            var chm = TestHost.Chm(pdf);

            // With no device the Help and Page contexts open and ProjectTree does not. The 8400
            // device opens in ProjectTree only in PDF mode, where its file exists.
            Assert.True(chm.ShowTopicIdHelp(null, 5, HelpTargetContext.Help));
            Assert.True(chm.ShowTopicIdHelp(null, 5, HelpTargetContext.Page));
            Assert.False(chm.ShowTopicIdHelp(null, 5, HelpTargetContext.ProjectTree));
            Assert.Equal(pdf, chm.ShowTopicIdHelp(TestHost.Device8400, 5, HelpTargetContext.ProjectTree));
            // For the module in Product context, PDF mode tries the module's PDF, while
            // compiled-help mode hands no PDF to the viewer at all.
            Assert.Equal(
                pdf ? new[] { "E94AYAE_de-DE.pdf" } : new string[0],
                TestHost.OpenedPdfs(() => Assert.True(chm.ShowTopicIdHelp(TestHost.Module9400, 5, HelpTargetContext.Product))));
            // TestHost writes help files named Product but none named None, and with "None" the
            // Page context fails in both modes.
            TestHost.Settings["SoftwareProduct"] = "None";
            Assert.False(chm.ShowTopicIdHelp(null, 5, HelpTargetContext.Page));
        }
    }
}
