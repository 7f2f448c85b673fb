namespace Valderel.Core.Collections
{
    /// <summary>
    /// Which item texts are shown and whether they are colored.
    /// </summary>
    public enum DisplayType
    {
        Text1,
        Text2,
        Text1AndText2SingleLine,
        Text1AndText2SeparatedLines,
        ColoredText1,
        ColoredText2,
        ColoredText1AndText2SingleLine,
        ColoredText1AndText2SeparatedLines,
        Text1AndColoredText2AndText3SeparatedLines
    }
}
