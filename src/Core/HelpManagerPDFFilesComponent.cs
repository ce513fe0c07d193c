using System;
using System.Diagnostics;
using Lanrovel.Engineering;
using Lanrovel.Implementations.HelpManager.Core.FileReading;
using Lanrovel.Services.HelpManager;

namespace Lanrovel.Implementations.HelpManager.Core
{
    /// <summary>
    /// Opens PDF help files in the system's PDF viewer.
    /// </summary>
    public class HelpManagerPDFFilesComponent
    {
        /// <summary>
        /// The tracing.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Constructor.
        /// </summary>
        public HelpManagerPDFFilesComponent()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Checks if the PDF file of the main help exists.
        /// </summary>
        public bool MainHelpPDFFileExists()
        {
            return !string.IsNullOrEmpty(PdfFileReader.Instance.GetPDFFileBySoftwareProduct(HelpFolder.MainHelp));
        }

        /// <summary>
        /// Checks if the PDF file of the product help exists.
        /// </summary>
        public bool ProductHelpPDFFileExists()
        {
            return !string.IsNullOrEmpty(PdfFileReader.Instance.GetPDFFileBySoftwareProduct(HelpFolder.SoftwareProduct));
        }

        /// <summary>
        /// Opens a PDF file in the system's PDF viewer; an empty name does nothing.
        /// </summary>
        /// <param name="fileName">The full path of the PDF file.</param>
        public void ShowPDFHelp(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            try
            {
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("HelpManager: PDF help could not be opened: " + fileName, ex);
            }
        }

        /// <summary>
        /// Opens the main (Help) or the product (Page) PDF help.
        /// </summary>
        /// <returns>true when the PDF file was found and handed to the viewer.</returns>
        public bool ShowHelpByHelpTargetContext(HelpTargetContext helpTargetContext)
        {
            var fileName = PdfFileReader.Instance.GetPDFFileBySoftwareProduct(HelpFolder.GetSoftwareProduct(helpTargetContext));
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            this.ShowPDFHelp(fileName);
            return true;
        }
    }
}
