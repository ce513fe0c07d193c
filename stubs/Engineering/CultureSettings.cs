// Stand-in for the host tool (not part of this project): only the members the help manager calls.
using System;
using System.Globalization;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// The host's UI language.
    /// </summary>
    public static class CultureSettings
    {
        /// <summary>
        /// Raised after the UI language changed.
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Changes the UI language and raises <see cref="LanguageChanged"/>.
        /// </summary>
        public static void ChangeLanguage(CultureInfo culture)
        {
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentUICulture = culture;
            var languageChanged = LanguageChanged;
            if (languageChanged != null)
            {
                languageChanged(null, EventArgs.Empty);
            }
        }
    }
}
