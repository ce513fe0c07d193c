namespace Lanrovel.Services.HelpManager
{
    /// <summary>
    /// How precisely a help file is searched.
    /// </summary>
    public enum HelpFileSearchPrecision
    {
        /// <summary>
        /// The main help.
        /// </summary>
        Help,

        /// <summary>
        /// The product help page.
        /// </summary>
        HelpPage,

        /// <summary>
        /// The help of the product (device module).
        /// </summary>
        Product,

        /// <summary>
        /// The help of the project tree element (device).
        /// </summary>
        ProjectTree
    }
}
