using System;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.HelpManager
{
    /// <summary>
    /// The hint texts of a parameter, carried by the hint events.
    /// </summary>
    public class HelpParmeterEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments without a device.
        /// </summary>
        public HelpParmeterEventArgs(bool hasHelp, IParameter parameter, string rtfText, string text)
            : this(hasHelp, parameter, rtfText, text, null)
        {
        }

        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public HelpParmeterEventArgs(bool hasHelp, IParameter parameter, string rtfText, string text, IDevice device)
        {
            this.HasHelp = hasHelp;
            this.Parameter = parameter;
            this.RtfText = rtfText;
            this.Text = text;
            this.Device = device;
        }

        /// <summary>
        /// Gets whether the parameter is one that carries hint texts.
        /// </summary>
        public bool HasHelp { get; }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        public IParameter Parameter { get; }

        /// <summary>
        /// Gets the RTF hint text.
        /// </summary>
        public string RtfText { get; }

        /// <summary>
        /// Gets the plain hint text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the device of the parameter.
        /// </summary>
        public IDevice Device { get; }
    }
}
