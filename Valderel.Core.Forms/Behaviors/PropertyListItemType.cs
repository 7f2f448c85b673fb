namespace Valderel.Core.Forms.Behaviors
{
    /// <summary>
    /// Manière d'afficher une propriété dans un <see cref="Controls.ValderelPropertyListView"/>.
    /// </summary>
    public enum PropertyListItemType
    {
        StringList,
        LinkedDataKey,
        DataArray,
        ValderelImage,
        ValderelLargeImage,
        HtmlText,
        RelativeDate,
        Date,
        DateTimeElapsed,
        RelativeTime,
        ElapsedTime
    }
}
