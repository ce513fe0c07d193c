// Stand-in for the host tool (not part of this project): only the members the help manager calls.
namespace Lanrovel.Engineering.OEMManagement
{
    /// <summary>
    /// Settings of the product edition.
    /// </summary>
    public static class OEMSettings
    {
        /// <summary>
        /// Gets or sets whether help is shown from PDF files instead of compiled help.
        /// </summary>
        public static bool HelpAsPDF { get; set; }
    }
}
