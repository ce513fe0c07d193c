namespace Lanrovel.Services.HelpManager
{
    /// <summary>
    /// Where a topic id is shown.
    /// </summary>
    public enum HelpTargetContext
    {
        /// <summary>
        /// The main help.
        /// </summary>
        Help,

        /// <summary>
        /// The product help page.
        /// </summary>
        Page,

        /// <summary>
        /// The help of the project tree element (device).
        /// </summary>
        ProjectTree,

        /// <summary>
        /// The help of the product (device module).
        /// </summary>
        Product
    }
}
