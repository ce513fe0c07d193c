/*
 * Checks the parameter hints: the text and RTF text the shared TestHost.Hints component gives for
 * code and index parameters, the events it raises, and how the hint strategies map encoded types
 * to TDInfo device types. Each product line reads its hints from one source TestHost writes: hint
 * files for 9400 and 8400, a package for i500 and the TDInfo file for i700, all in German. Event
 * handlers and the culture are put back in finally blocks, because the component and the culture
 * are shared by the whole run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.OEMManagement;
using Lanrovel.Implementations.HelpManager;
using Lanrovel.Implementations.HelpManager.Strategies;
using Lanrovel.Implementations.HelpManager.Tools;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.HelpManager;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Stubs;
using Xunit;

namespace HelpManager.Tests
{
    /// <summary>
    /// The parameter hint jobs, through the hints component as the host starts it.
    /// </summary>
    public class ParameterHintTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test starts in German even if an
        /// earlier one changed the language.
        /// </summary>
        public ParameterHintTests()
        {
            TestHost.German();
        }

        [Fact]
        public void CodeParameterHintFromHintFileTakesModuleOffsetAndSubcodeZero()
        {
            // The first lookup of 9400, whose hint file has parameter texts only and no TDInfo file.
            var parameter = TestHost.Model.AddParameter(new CodeParameter(105, 2), TestHost.Module9400);

            // The module sits at offset 100, so code 105 becomes 5 and its hint is "Module code
            // 5", not "Raw code 105"; subcode 2 is read as subcode 0.
            Assert.Equal("Module code 5", TestHost.Hints.GetText(parameter));
        }

        [Fact]
        public void IndexParameterHintFromInstalledPackageByIndexAndByTId()
        {
            // 0x2000 is 8192, a code the package's hint file lists. For the second parameter the
            // TId "42" picks the entry, since 0x5000 has none.
            var byIndex = TestHost.Model.AddParameter(new IndexParameter(0x2000, 0, null), TestHost.DeviceI500);
            var byTId = TestHost.Model.AddParameter(new IndexParameter(0x5000, 1, "42"), TestHost.DeviceI500);

            Assert.Equal("Index 8192", TestHost.Hints.GetText(byIndex));
            Assert.Equal("TId 42", TestHost.Hints.GetText(byTId));
        }

        [Fact]
        public void CodeParameterHintFromTDInfoOfI700()
        {
            var parameter = TestHost.Model.AddParameter(new CodeParameter(12, 0), TestHost.DeviceI700);

            // Trim limits the check to the words of the TDInfo txt element.
            Assert.Equal("Text", TestHost.Hints.GetText(parameter).Trim());
        }

        [Fact]
        public void IndexParameterHintFromTDInfoOfI700()
        {
            // The i700 index parameter is found in TDInfo with its index as the codenumber, here
            // 8300.
            var parameter = TestHost.Model.AddParameter(new IndexParameter(8300, 0, null), TestHost.DeviceI700);

            Assert.Equal("TDInfo 8300", TestHost.Hints.GetText(parameter).Trim());
        }

        [Fact]
        public void HintEventsCarryTextsAndDevice()
        {
            var parameter = TestHost.Model.AddParameter(new CodeParameter(20, 1), TestHost.Device8400);
            var raised = new List<string>();
            HelpParmeterEventArgs updated = null, shown = null;
            EventHandler<HelpParmeterEventArgs> onUpdate = (sender, e) => updated = e;
            EventHandler<HelpParmeterEventArgs> onShow = (sender, e) => shown = e;
            EventHandler<EventArgs> onClose = (sender, e) => raised.Add("close");
            TestHost.Hints.UpdateParameterHelp += onUpdate;
            TestHost.Hints.ShowParameterHelp += onShow;
            TestHost.Hints.CloseParameterHelp += onClose;
            try
            {
                // C20.1 has its own Subcode entry in the 8400 file, so the update event carries
                // "Sub 1" as both text and RTF text, together with the device.
                TestHost.Hints.UpdateParamterHintHelp(parameter);
                // A parameter that is neither a code nor an index parameter gets a show event with
                // no help and empty text.
                TestHost.Hints.ShowParameterHintHelp(new OtherParameter());
                TestHost.Hints.CloseParameterHintHelp();
            }
            finally
            {
                // Hints lives for the whole run, so the handlers are removed to keep them from
                // firing in other tests.
                TestHost.Hints.UpdateParameterHelp -= onUpdate;
                TestHost.Hints.ShowParameterHelp -= onShow;
                TestHost.Hints.CloseParameterHelp -= onClose;
            }

            Assert.True(updated.HasHelp);
            Assert.Equal("Sub 1", updated.Text);
            Assert.Equal("Sub 1", updated.RtfText);
            Assert.Same(TestHost.Device8400, updated.Device);
            Assert.False(shown.HasHelp);
            Assert.Equal(string.Empty, shown.Text);
            Assert.Equal(new[] { "close" }, raised);
        }

        [Fact]
        public void LanguageChangeReachesThePdfCulture()
        {
            var chm = TestHost.Chm(true);
            try
            {
                // TestHost writes only _de-DE PDFs, so with en-US the 9400 device finds no file.
                // German is restored in finally for the tests that follow.
                CultureSettings.ChangeLanguage(new CultureInfo("en-US"));
                Assert.False(chm.HelpFileExists(TestHost.Device9400, HelpFileSearchPrecision.ProjectTree));
            }
            finally
            {
                TestHost.German();
            }

            Assert.True(chm.HelpFileExists(TestHost.Device9400, HelpFileSearchPrecision.ProjectTree));
        }

        [Theory]
        [InlineData("8400", "E84AVBDE", "BaseLine_D")]
        [InlineData("8400", "E84AVSCE", "StateLine")]
        [InlineData("8400", "E84AVHCE", "HighLine_C")]
        [InlineData("8400", "E84AVTCE", "TopLine")]
        [InlineData("8400", "E84DGDVB", "Motec")]
        [InlineData("8400", "E84XVBBD", "")]
        [InlineData("9400", "E94AMHE0074", "HighLine")]
        [InlineData("9400", "E94AMXE0074", "")]
        [InlineData("i500", "IOFW51AP2000", "i500 Profibus application IO")]
        [InlineData("i500", "IOFW5", "")]
        [InlineData("i500", "IOFW51A", "unknown i500")]
        [InlineData("i500", "IOFW59ZZ9000", "unknown i500")]
        public void HintStrategiesGiveTheTDInfoDeviceType(string productLine, string encodedType, string deviceType)
        {
            // Types outside a strategy's mapping give an empty string. For i500 the too short
            // "IOFW5" gives an empty string, while other unknown types give "unknown i500".
            var strategies = new Dictionary<string, IDeviceHintsStrategy>
            {
                { "8400", new Device8400HintsStrategy() },
                { "9400", new Device9400HintsStrategy() },
                { "i500", new DeviceI500HintsStrategy() }
            };

            Assert.Equal(deviceType, strategies[productLine].GetTDInfoDeviceType(encodedType));
        }

        [Fact]
        public void UnknownTypeGetsTheDefaultHintStrategyKeyedByItsLastValidType()
        {
            // The default strategy is cached: a second call returns the same instance, whose
            // dictionary holds only "X12345", and a null type gives an empty string.
            var strategy = HelpManagerStrategyProvider.DeviceHintsStrategy("X12345");

            Assert.IsType<DeviceDefaultHintsStrategy>(strategy);
            Assert.Same(strategy, HelpManagerStrategyProvider.DeviceHintsStrategy("X12345"));
            Assert.Equal("X12345", strategy.GetTDInfoDeviceType("X12345"));
            Assert.Equal(string.Empty, strategy.GetTDInfoDeviceType(null));
            Assert.Equal(new[] { "X12345" }, strategy.TDInfoDeviceTypeDictionary.Keys);
        }

        [Fact]
        public void TDInfoTextBecomesRtfAndRtfBecomesText()
        {
            var parameter = TestHost.Model.AddParameter(new CodeParameter(13, 0), TestHost.DeviceI700);

            // The TDInfo markup becomes RTF: <sup> becomes a {\super } group, the <b> tags vanish,
            // and txt and li each end in \par, with li led by \bullet. The reverse example turns
            // \tab into a tab, \line into a line break, the superscript into ² and \bullet into •,
            // and drops the closing \par words; null gives an empty string.
            Assert.Equal(@"U{\super 2} > 1\par \bullet one\par ", TestHost.Hints.GetRtfText(parameter));
            Assert.Equal("a\t b" + Environment.NewLine + " c² • d", Converting.StringFromRtf(@"a\tab b\line c{\super 2} \bullet d\par\par"));
            Assert.Equal(string.Empty, Converting.StringFromRtf(null));
        }

        [Fact]
        public void MalformedHintFileAndParameterWithoutTextAreSkipped()
        {
            var withoutText = TestHost.Model.AddParameter(new CodeParameter(21, 0), TestHost.Device8400);
            var afterIt = TestHost.Model.AddParameter(new CodeParameter(22, 0), TestHost.Device8400);
            var otherSubcode = TestHost.Model.AddParameter(new CodeParameter(20, 7), TestHost.Device8400);

            // Code 21 has no HelpText and gives an empty string. Code 22 after it is still found,
            // and the malformed broken_de-DE.xml beside the 8400 file does not stop the lookup.
            // Subcode 7, which C20 lacks, falls back to the code's own text.
            Assert.Equal(string.Empty, TestHost.Hints.GetText(withoutText));
            Assert.Equal("Code 22", TestHost.Hints.GetText(afterIt));
            Assert.Equal("Code 20", TestHost.Hints.GetText(otherSubcode));
        }

        /// <summary>
        /// A parameter that is neither a code nor an index parameter.
        /// </summary>
        private class OtherParameter : IParameter
        {
        }
    }
}
