// Stand-in for the host tool (not part of this project): a plain working implementation for the example and the tests.
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.Parameter;

namespace Lanrovel.Stubs
{
    /// <summary>
    /// In-memory device model: devices, their modules in slots, their parameters and values.
    /// </summary>
    public class DeviceModel : IDescriptionManager, IDeviceModuleManager, ILxdDescriptionManager, IParameterManager
    {
        /// <summary>
        /// The device or module each parameter belongs to.
        /// </summary>
        private readonly Dictionary<IParameter, object> owners = new Dictionary<IParameter, object>();

        /// <summary>
        /// The value texts of the parameters.
        /// </summary>
        private readonly Dictionary<IParameter, string> valueTexts = new Dictionary<IParameter, string>();

        /// <summary>
        /// Adds a module of an encoded type to a device, in a new slot of a type and offset.
        /// </summary>
        public DeviceModule AddModule(Device device, string encodedType, string slotType, int offset)
        {
            var module = new DeviceModule(device, encodedType);
            device.Slots.Add(new DeviceSlot(slotType, offset) { Module = module });
            return module;
        }

        /// <summary>
        /// Adds a parameter to a device or a module.
        /// </summary>
        public T AddParameter<T>(T parameter, object deviceOrModule) where T : IParameter
        {
            this.owners[parameter] = deviceOrModule;
            return parameter;
        }

        /// <summary>
        /// Sets the value text of a code parameter of a device, adding the parameter if needed.
        /// </summary>
        public void SetValueText(Device device, int code, int subCode, string text)
        {
            var parameter = this.GetParameter(device, new CodeId(code, subCode)) ?? this.AddParameter(new CodeParameter(code, subCode), device);
            this.valueTexts[parameter] = text;
        }

        /// <summary>
        /// Adds an error entry (number and topic id) to the description of a device.
        /// </summary>
        public void AddError(Device device, int number, string tid)
        {
            device.ErrorList.Errors.Add(new LxdError { Number = number, TID = tid });
        }

        public DeviceDescription GetDescription(IDevice device)
        {
            return Describe(((Device)device).EncodedType);
        }

        public DeviceDescription GetDescription(IDeviceModule deviceModule)
        {
            return Describe(((DeviceModule)deviceModule).EncodedType);
        }

        public IDevice GetDevice(IDeviceModule deviceModule)
        {
            return ((DeviceModule)deviceModule).Device;
        }

        public IEnumerable<IDeviceModule> GetDeviceModules(IDevice device)
        {
            return ((Device)device).Slots.Where(slot => slot.Module != null).Select(slot => slot.Module);
        }

        public IDeviceModuleSlot GetSlot(IDeviceModule deviceModule)
        {
            return ((DeviceModule)deviceModule).Device.Slots.FirstOrDefault(slot => slot.Module == deviceModule);
        }

        public IEnumerable<IDeviceModuleSlot> GetSlots(IDevice device)
        {
            return ((Device)device).Slots;
        }

        public IDeviceModule GetDeviceModule(IDeviceModuleSlot slot)
        {
            return ((DeviceSlot)slot).Module;
        }

        public LxdDevice GetLxd(IDevice device)
        {
            return new LxdDevice { ErrorList = ((Device)device).ErrorList };
        }

        public IDevice GetDevice(IParameter parameter)
        {
            object owner;
            this.owners.TryGetValue(parameter, out owner);
            var module = owner as DeviceModule;
            return module != null ? module.Device : owner as IDevice;
        }

        public IDeviceModule GetDeviceModule(IParameter parameter)
        {
            object owner;
            this.owners.TryGetValue(parameter, out owner);
            return owner as IDeviceModule;
        }

        public IParameter GetParameter(IDevice device, CodeId codeId)
        {
            return this.owners.Where(entry => entry.Value == device).Select(entry => entry.Key).OfType<ICodeParameter>()
                .FirstOrDefault(parameter => parameter.Code == codeId.Code && parameter.SubCode == codeId.SubCode);
        }

        public ReadResult Read(IParameter parameter)
        {
            string text;
            return this.valueTexts.TryGetValue(parameter, out text)
                ? new ReadResult { ParameterValue = new ParameterValue { ValueText = text } }
                : new ReadResult { HasError = true };
        }

        /// <summary>
        /// Creates the description of an encoded type.
        /// </summary>
        private static DeviceDescription Describe(string encodedType)
        {
            return new DeviceDescription { Identity = new DeviceIdentity { EncodedType = encodedType } };
        }
    }
}
