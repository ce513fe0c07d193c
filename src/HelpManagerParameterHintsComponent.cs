/*
 * Turns a parameter's help text into hint events for listeners and keeps the help PDF's culture in
 * step with the UI language. Code parameters and index parameters get RTF help from their own
 * tooltip dictionaries, and plain text is made by converting that RTF. The update and show methods
 * raise their events with that text and the owning device, while other parameter kinds raise the
 * same event marked not relevant. The parameter manager must be injected before hints are raised,
 * because the device lookup goes through it.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Services.HelpManager;
using Lanrovel.Implementations.HelpManager.Core.FileReading;
using Lanrovel.Model.Parameter;
using Lanrovel.Model.Device;
using Lanrovel.Implementations.HelpManager.Datastore;
using Lanrovel.Services.Device;
using Lanrovel.Services.Parameter;
using Lanrovel.Implementations.HelpManager.Tools;
using Unity;

namespace Lanrovel.Implementations.HelpManager
{
    [Component]
    public class HelpManagerParameterHintsComponent : IHelpManagerParameterHints, IComponent
    {
        #region Member

        private readonly ITracing tracing;

        #endregion Member

        #region Constructor
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public HelpManagerParameterHintsComponent()
        {
            // Set before Initialize so the tracer exists before any language-change callback can
            // run.
            this.tracing = SystemManager.GetTracing(this);

            Initialize();
        }

        /// <summary>
        /// Initialize the help manager.
        /// </summary>
        private void Initialize()
        {
            // Subscribes to a static event, so the PDF reader follows every language change for as
            // long as this instance exists.
            CultureSettings.LanguageChanged += new EventHandler(this.HelpManager_LanguageChanged);
        }

        /// <summary>
        /// Help Manager language changed.
        /// </summary>
        /// <param name="sender">The related sender.</param>        
        /// <param name="e">Arguments.</param>
        private void HelpManager_LanguageChanged(object sender, EventArgs e)
        {
            PdfFileReader.Instance.SetCurrentPDFFileCulture();
        }

        #endregion Constructor
                
        #region Service Injections

        /// <summary>
        /// Gets or sets the parameter manager service.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the device description manager service.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        #endregion Service Injections
        
        #region Service registration
        public void StartUp()
        {
            SystemManager.InjectServices(this);
        }
               
        public string GetText(IParameter parameter)
        {
            // For a parameter with no help, GetRtfText gives an empty string and that empty string
            // is what gets converted.
            return Converting.StringFromRtf(this.GetRtfText(parameter));
        }

        public string GetRtfText(IParameter parameter)
        {
            // Both casts give null for a null parameter or an unsupported kind, which falls
            // through to the empty result.
            ICodeParameter codeParameter = parameter as ICodeParameter;
            IIndexParameter indexParameter = parameter as IIndexParameter;

            // Code parameters are checked first, so a parameter implementing both interfaces takes
            // its help from the code dictionary.
            if(codeParameter != null)
            {
                return CodeParameterTooltipDictionary.Instance.GetHelpString(codeParameter);
            }
            else
                if (indexParameter != null)
                {
                    return IndexParameterTooltipDictionary.Instance.GetHelpString(indexParameter);
                }

           
            return string.Empty;
        }
               
        #endregion
        #region Events        

        #region UpdateParameter
        public event EventHandler<HelpParmeterEventArgs> UpdateParameterHelp;

        public void UpdateParamterHintHelp(IParameter parameter)
        {
            string rtf;
            string txt;
            IDevice device;
            HelpParmeterEventArgs args;
            // Copying the delegate once means the null check and the call use the same subscriber
            // list even if handlers are added or removed in between.
            EventHandler<HelpParmeterEventArgs> updateParameterHints = this.UpdateParameterHelp;

            try
            {
                // Anyway else that Code or index parameter is not relevant.
                if (updateParameterHints != null)
                {
                    // The RTF is looked up twice here, once directly and once inside GetText, so
                    // the plain text always comes from the same dictionary entry.
                    if (parameter is ICodeParameter || parameter is IIndexParameter)
                    {
                        rtf = this.GetRtfText(parameter);
                        txt = this.GetText(parameter);
                        // Throws if ParameterManager was never injected; the catch below traces
                        // that and no event is raised.
                        device = ParameterManager.GetDevice(parameter);

                        args = new HelpParmeterEventArgs(true, parameter, rtf, txt, device);
                        updateParameterHints(this, args);
                    }
                    else
                    {
                        // Uses the overload without a device, and the false flag tells handlers
                        // that no help applies to this parameter.
                        args = new HelpParmeterEventArgs(false, parameter, string.Empty, string.Empty);
                        updateParameterHints(this, args);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the lookup or in any handler are traced and swallowed, so callers
                // never see an exception from this method.
                this.tracing.Exception("HelpManager Error update Context help : ", ex);
            }
        }
        #endregion UpdateParameter
        #region ShowParameter
        public event EventHandler<HelpParmeterEventArgs> ShowParameterHelp;

        public void ShowParameterHintHelp(IParameter parameter)
        {
            string rtf;
            string txt;
            IDevice device;
            HelpParmeterEventArgs parameterHintsEventArgs;

            try
            {
                // Same as UpdateParamterHintHelp, except that the delegate copy is taken inside
                // the try block.
                EventHandler<HelpParmeterEventArgs> showParameterHints = this.ShowParameterHelp;

                // Anyway else that Code or index parameter is not relevant.
                if (showParameterHints != null)
                {
                    if (parameter is ICodeParameter || parameter is IIndexParameter)
                    {
                        rtf = this.GetRtfText(parameter);
                        txt = this.GetText(parameter);
                        device = ParameterManager.GetDevice(parameter);

                        parameterHintsEventArgs = new HelpParmeterEventArgs(true, parameter, rtf, txt, device);
                        showParameterHints(this, parameterHintsEventArgs);
                    }
                    else
                    {
                        parameterHintsEventArgs = new HelpParmeterEventArgs(false, parameter, string.Empty, string.Empty);
                        showParameterHints(this, parameterHintsEventArgs);
                    }
                }
            }
            catch (Exception ex)
            {
                // Traced with the same message as the update path, so the trace alone does not
                // show which of the two failed.
                this.tracing.Exception("HelpManager Error update Context help : ", ex);
            }
        }
        #endregion ShowParameter
        #region CloseParameter
        public event EventHandler<EventArgs> CloseParameterHelp;

        public void CloseParameterHintHelp()
        {
            EventHandler<EventArgs> closeParameterHints = this.CloseParameterHelp;
            if (closeParameterHints != null)
            {
                // Raised with null event arguments, so handlers must not read anything from the
                // second argument.
                closeParameterHints(this, null);
            }
        }
        #endregion CloseParameter
                
        #endregion
    }
}
