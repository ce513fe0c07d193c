/*
 * Checks the help strategies one by one, without the help component. It covers three things: which
 * strategy class the provider picks for an encoded type, how the 9400 strategy finds the device
 * and module types for a parameter or an error code, and how each product line turns an error code
 * into a topic id. Parameters are added to the shared TestHost model, so they stay there for later
 * tests.
 */
using System;
using Lanrovel.Implementations.HelpManager;
using Lanrovel.Implementations.HelpManager.Strategies;
using Lanrovel.Stubs;
using Xunit;

namespace HelpManager.Tests
{
    /// <summary>
    /// The rules the help display jobs rest on, on the help strategies directly.
    /// </summary>
    public class ChmStrategyTests
    {
        /// <summary>
        /// Each row pairs an encoded type with the strategy class expected. "X1" belongs to none of
        /// the four product lines and must fall back to the default strategy.
        /// </summary>
        [Theory]
        [InlineData("IOFW51AC1000", typeof(DeviceI500ChmStrategy))]
        [InlineData("i500-test", typeof(DeviceI500ChmStrategy))]
        [InlineData("69070001", typeof(Devicei700ChmStrategy))]
        [InlineData("E84AVBBD", typeof(Device8400ChmStrategy))]
        [InlineData("E94AMHE0074", typeof(Device9400ChmStrategy))]
        [InlineData("X1", typeof(DeviceDefaultChmStrategy))]
        public void EncodedTypeGetsItsProductLineStrategy(string encodedType, Type strategy)
        {
            Assert.IsType(strategy, HelpManagerStrategyProvider.DeviceChmStrategy(encodedType));
        }

        [Fact]
        public void ParameterOnModuleGivesDeviceAndModuleType()
        {
            var strategy = new Device9400ChmStrategy();
            // TestHost plugged a module of type E94AYAE into Device9400. The module type therefore
            // comes from the module, while the device type stays the device's own.
            var parameter = TestHost.Model.AddParameter(new CodeParameter(105, 2), TestHost.Module9400);

            Assert.True(strategy.IsModuleParameter(TestHost.Device9400, parameter));
            Assert.Equal("E94AMHE0074", strategy.GetEncodedTypeForDevice(TestHost.Device9400, parameter));
            Assert.Equal("E94AYAE", strategy.GetEncodedTypeForDeviceModule(TestHost.Device9400, parameter));
        }

        [Fact]
        public void Error9400ModuleComesFromSlotOfTheErrorCode()
        {
            var strategy = new Device9400ChmStrategy();

            // The expected types come from the fixture. E94AYAE is the plugged module's type and
            // the value TestHost writes to C203.4, and E94AYCEC is the value of C203.3. A code
            // with no module behind it gives an empty string.
            Assert.Equal("E94AYAE", strategy.GetEncodedTypeForDeviceModule(TestHost.Device9400, 0x012E0001u));
            Assert.Equal("E94AYCEC", strategy.GetEncodedTypeForDeviceModule(TestHost.Device9400, 0x00C80001u));
            Assert.Equal(string.Empty, strategy.GetEncodedTypeForDeviceModule(TestHost.Device9400, 0x00050001u));
            // Here 0xF0C80001 gives 0xC80001, the same code with its top byte removed.
            Assert.Equal(0xC80001, strategy.GetTopicIdFromErrorCode(TestHost.Device9400, 0xF0C80001u));
        }

        [Fact]
        public void ErrorTopicIdOfTheOtherProductLines()
        {
            // The i500 topic is the "5001" text TestHost registers as the error for 0x1234, and
            // 0x1235 has no such entry, so it gives null. The i700 strategy maps 0x1234 to 904000,
            // while 8400 and the default strategy pass the code through unchanged.
            Assert.Equal(5001, new DeviceI500ChmStrategy().GetTopicIdFromErrorCode(TestHost.DeviceI500, 0x1234));
            Assert.Null(new DeviceI500ChmStrategy().GetTopicIdFromErrorCode(TestHost.DeviceI500, 0x1235));
            Assert.Equal(904000, new Devicei700ChmStrategy().GetTopicIdFromErrorCode(TestHost.DeviceI700, 0x1234));
            Assert.Equal(77, new Device8400ChmStrategy().GetTopicIdFromErrorCode(TestHost.Device8400, 77));
            Assert.Equal(77, new DeviceDefaultChmStrategy().GetTopicIdFromErrorCode(TestHost.Device8400, 77));
        }
    }
}
