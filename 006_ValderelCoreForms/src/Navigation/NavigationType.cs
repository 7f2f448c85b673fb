namespace Valderel.Core.Forms.Navigation
{
    /// <summary>
    /// How a page is presented when navigated to.
    /// </summary>
    public enum NavigationType
    {
        Default,
        Detail,
        Modal,
        Replace,
        Undefined

    }
}
