using System;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Services.HelpManager
{
    /// <summary>
    /// Gives the hint texts of parameters and raises the hint events.
    /// </summary>
    public interface IHelpManagerParameterHints
    {
        /// <summary>
        /// Raised by <see cref="UpdateParamterHintHelp"/>.
        /// </summary>
        event EventHandler<HelpParmeterEventArgs> UpdateParameterHelp;

        /// <summary>
        /// Raised by <see cref="ShowParameterHintHelp"/>.
        /// </summary>
        event EventHandler<HelpParmeterEventArgs> ShowParameterHelp;

        /// <summary>
        /// Raised by <see cref="CloseParameterHintHelp"/>.
        /// </summary>
        event EventHandler<EventArgs> CloseParameterHelp;

        /// <summary>
        /// Gets the plain hint text of a parameter.
        /// </summary>
        string GetText(IParameter parameter);

        /// <summary>
        /// Gets the RTF hint text of a parameter.
        /// </summary>
        string GetRtfText(IParameter parameter);

        /// <summary>
        /// Raises <see cref="UpdateParameterHelp"/> with the hint texts of a parameter.
        /// </summary>
        void UpdateParamterHintHelp(IParameter parameter);

        /// <summary>
        /// Raises <see cref="ShowParameterHelp"/> with the hint texts of a parameter.
        /// </summary>
        void ShowParameterHintHelp(IParameter parameter);

        /// <summary>
        /// Raises <see cref="CloseParameterHelp"/>.
        /// </summary>
        void CloseParameterHintHelp();
    }
}
