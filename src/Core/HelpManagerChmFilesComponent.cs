using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Implementations.HelpManager.Core.FileReading;
using Lanrovel.Services.HelpManager;

namespace Lanrovel.Implementations.HelpManager.Core
{
    /// <summary>
    /// Opens the main help (help\Help.chm) and the product help (help\SOFTWAREPRODUCT.chm).
    /// </summary>
    public class HelpManagerChmFilesComponent : Lanrovel.Services.HelpManager.Core.IHelpManagerChmFiles
    {
        /// <summary>
        /// The PDF help component.
        /// </summary>
        private HelpManagerPDFFilesComponent helpManagerPDFFilesInstance;

        /// <summary>
        /// Gets or sets the parent control of the help windows; null is allowed.
        /// </summary>
        public Control HelpControl { get; set; }

        /// <summary>
        /// Gets the PDF help component.
        /// </summary>
        public HelpManagerPDFFilesComponent HelpManagerPDFFilesInstance
        {
            get { return this.helpManagerPDFFilesInstance ?? (this.helpManagerPDFFilesInstance = new HelpManagerPDFFilesComponent()); }
        }

        /// <summary>
        /// Gets whether the product help file exists.
        /// </summary>
        public bool IsProductHelpFound
        {
            get { return !string.IsNullOrEmpty(ProductHelpFileName); }
        }

        /// <summary>
        /// Gets the main help file, or string.Empty.
        /// </summary>
        private static string MainHelpFileName
        {
            get { return ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct(HelpFolder.MainHelp); }
        }

        /// <summary>
        /// Gets the product help file, or string.Empty.
        /// </summary>
        private static string ProductHelpFileName
        {
            get { return ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct(HelpFolder.SoftwareProduct); }
        }

        /// <summary>
        /// Checks if the main help file is missing.
        /// </summary>
        public bool IsMainHelpMissing()
        {
            return string.IsNullOrEmpty(MainHelpFileName);
        }

        /// <summary>
        /// Opens the main help.
        /// </summary>
        public void ShowMainHelp()
        {
            this.ShowHelpFile(MainHelpFileName);
        }

        /// <summary>
        /// Opens the product help.
        /// </summary>
        public void ShowProductHelp()
        {
            this.ShowHelpFile(ProductHelpFileName);
        }

        /// <summary>
        /// Opens the keyword index of the main help at a keyword.
        /// </summary>
        public void ShowIndexHelp(string keyword)
        {
            var helpFileName = MainHelpFileName;
            if (!string.IsNullOrEmpty(helpFileName))
            {
                Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.KeywordIndex, keyword);
            }
        }

        /// <summary>
        /// Shows the main help (Help) or the product help (Page) at a topic id.
        /// </summary>
        /// <returns>true when the help file exists.</returns>
        public bool ShowTopicIdHelp(int topicId, HelpTargetContext helpTargetContext)
        {
            var helpFileName = ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct(HelpFolder.GetSoftwareProduct(helpTargetContext));
            if (string.IsNullOrEmpty(helpFileName))
            {
                return false;
            }

            Help.ShowHelp(this.HelpControl, helpFileName, HelpNavigator.TopicId, topicId.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Opens a help file when its name is not empty.
        /// </summary>
        private void ShowHelpFile(string helpFileName)
        {
            if (!string.IsNullOrEmpty(helpFileName))
            {
                Help.ShowHelp(this.HelpControl, helpFileName);
            }
        }
    }
}
