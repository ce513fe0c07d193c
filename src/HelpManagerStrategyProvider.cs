using System;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager;
using Lanrovel.Services.HelpManager.Strategies;
using Lanrovel.Implementations.HelpManager.Strategies;

namespace Lanrovel.Implementations.HelpManager
{
    /// <summary>
    /// class for determing the helpstrategy for specific devices.
    /// </summary>
    static class HelpManagerStrategyProvider
    {
        /// <summary>
        /// encodedType of the last device for which the hint message
        /// strategy was determined.
        /// </summary>
        private static String _actualEncodedTypeHints = null;
        /// <summary>
        /// encodedType of the last device for which the chm files
        /// strategy was determined.
        /// </summary>
        private static String _actualEncodedTypeChm = null;

        /// <summary>
        /// IDeviceHintsStrategy for the last device.
        /// </summary>
        private static IDeviceHintsStrategy _deviceHintsStrategy = null;
        /// <summary>
        /// IDeviceChmStrategy for the last device.
        /// </summary>
        private static IDeviceChmStrategy _deviceChmStrategy = null;

        /// <summary>
        /// determinds a device strategy for the get a hint message with help options.
        /// </summary>
        /// <param name="encodedType">decodedType only used to determine a strategy.</param>
        /// <returns>returns a IDeviceHintsStrategy for the device.</returns>
        public static IDeviceHintsStrategy DeviceHintsStrategy(String encodedType)
        {
            // Null or empty type returns null without touching the cache, so the last cached
            // strategy stays valid.
            if (String.IsNullOrEmpty(encodedType))
            {
                return null;
            }
            else if ((encodedType.Equals(_actualEncodedTypeHints)) &&
                (_deviceHintsStrategy != null))
            {
                // if the last encodedType is the same and the message strategie
                // exists, the message strategy can be returned.
                // (makes it faster)
                return _deviceHintsStrategy;
            }

            // update the DeviceMessageStrategy
            _actualEncodedTypeHints = encodedType;

            // 1st: get instance of class Device9400HintsStrategy for 9400 devices.
            IDeviceHintsStrategy strategy = new Device9400HintsStrategy();
            // A non-empty product line from the strategy means it handles this type; strategies
            // are tried in fixed order and the first match wins.
            if (!String.IsNullOrEmpty(strategy.GetProductLine(encodedType)))
            {
                // Caching the match lets a repeated call with the same type skip building and
                // probing strategies.
                _deviceHintsStrategy = strategy;
                return strategy;
            }

            // 2nd: get instance of class Device8400HintsStrategy for 8400 devices.
            strategy = new Device8400HintsStrategy();
            if (!String.IsNullOrEmpty(strategy.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = strategy;
                return strategy;
            }

            // 3rd: get instance of class DeviceI700HintsStrategy for i700 devices.
            strategy = new DeviceI700HintsStrategy();
            if (!String.IsNullOrEmpty(strategy.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = strategy;
                return strategy;
            }

            // 4th: get instance of class DeviceI500HintsStrategy for i500 devices.
            strategy = new DeviceI500HintsStrategy();
            if (!String.IsNullOrEmpty(strategy.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = strategy;
                return strategy;
            }

            // default: DeviceDefaultHintsStrategy()
            _deviceHintsStrategy = new DeviceDefaultHintsStrategy();

            // No product line matched: the default strategy is stored and returned, so a repeated
            // call with the same type gets the same answer.
            return _deviceHintsStrategy;
        }


        /// <summary>
        /// determinds a device strategy for the get a chm files with the helptexts for one device.
        /// </summary>
        /// <param name="encodedType">decodedType only used to determine a strategy.</param>
        /// <returns>returns a IDeviceChmStrategy for the device.</returns>
        public static IDeviceChmStrategy DeviceChmStrategy(String encodedType)
        {
            // Null or empty type returns null and leaves both cached fields unchanged.
            if (String.IsNullOrEmpty(encodedType))
            {
                return null;
            }
            else if ((encodedType.Equals(_actualEncodedTypeChm)) &&
                (_deviceChmStrategy != null))
            {
                // if the last encodedType is the same and the message strategie
                // exists, the message strategy can be returned.
                // (makes it faster)
                return _deviceChmStrategy;
            }

            // update the DeviceMessageStrategy
            _actualEncodedTypeChm = encodedType;

            // 1st: get instance of class DeviceI500ChmStrategy for i500 devices.
            IDeviceChmStrategy strategy = new DeviceI500ChmStrategy();
            // Order matters only if a type matches more than one strategy; the first in this
            // sequence wins.
            if (strategy.IsProductLineForStrategy(encodedType))
            {
                // Stored with the type set above, so the next call with the same type returns this
                // instance directly.
                _deviceChmStrategy = strategy;
                return strategy;
            }

            // 2nd: get instance of class Devicei700ChmStrategy for i700 devices.
            strategy = new Devicei700ChmStrategy();
            if (strategy.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = strategy;
                return strategy;
            }

            // 3rd: get instance of class Device8400ChmStrategy for 8400 devices.
            strategy = new Device8400ChmStrategy();
            if (strategy.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = strategy;
                return strategy;
            }

            // 4th: get instance of class Device9400ChmStrategy for 9400 devices.
            strategy = new Device9400ChmStrategy();
            if (strategy.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = strategy;
                return strategy;
            }

            // default: use DeviceDefaultChmStrategy()
            _deviceChmStrategy = new DeviceDefaultChmStrategy();

            // Unlike the hints lookup, help files always get a strategy here, the default one when
            // no product line matches.
            return _deviceChmStrategy;
        }
    }
}
