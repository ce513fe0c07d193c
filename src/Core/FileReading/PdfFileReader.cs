using System.Globalization;

namespace Lanrovel.Implementations.HelpManager.Core.FileReading
{
    /// <summary>
    /// Finds the PDF help files (NAME_CULTURE.pdf, e.g. E94AMHE0074_de-DE.pdf) of the current
    /// PDF culture in the help folder.
    /// </summary>
    public class PdfFileReader
    {
        /// <summary>
        /// The instance.
        /// </summary>
        private static PdfFileReader instance;

        /// <summary>
        /// The culture name of the PDF files.
        /// </summary>
        private string cultureName;

        /// <summary>
        /// Prevents a default instance of the <see cref="PdfFileReader"/> class from being instantiated.
        /// </summary>
        private PdfFileReader()
        {
            this.SetCurrentPDFFileCulture();
        }

        /// <summary>
        /// Gets Instance.
        /// </summary>
        public static PdfFileReader Instance
        {
            get { return instance ?? (instance = new PdfFileReader()); }
        }

        /// <summary>
        /// Takes the current UI culture as the culture of the PDF files.
        /// </summary>
        public void SetCurrentPDFFileCulture()
        {
            this.cultureName = CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>
        /// Gets the PDF file of a software product: help\NAME_CULTURE.pdf.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetPDFFileBySoftwareProduct(string softwareProduct)
        {
            return HelpFolder.GetExistingFile(string.Empty, softwareProduct, this.Ending);
        }

        /// <summary>
        /// Gets the PDF file of a device or module: help\TYPE_CULTURE.pdf.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetPDFFileByEncodedType(string encodedType)
        {
            return HelpFolder.GetExistingFile(string.Empty, encodedType, this.Ending);
        }

        /// <summary>
        /// Gets the PDF file of a technology application: help\ID_CULTURE.pdf.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetPDFFileByTechApplicationId(string techApplicationId)
        {
            return HelpFolder.GetExistingFile(string.Empty, techApplicationId, this.Ending);
        }

        /// <summary>
        /// Gets the PDF file of a device library: help\DeviceLib\TYPE_CULTURE.pdf.
        /// </summary>
        /// <returns>The full path, or string.Empty when the file does not exist.</returns>
        public string GetPDFFileByDeviceLib(string encodedType)
        {
            return HelpFolder.GetExistingFile("DeviceLib", encodedType, this.Ending);
        }

        /// <summary>
        /// Gets the end of the PDF file names: _CULTURE.pdf.
        /// </summary>
        private string Ending
        {
            get { return "_" + this.cultureName + ".pdf"; }
        }
    }
}
