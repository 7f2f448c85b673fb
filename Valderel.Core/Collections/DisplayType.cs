/*
 * Layouts for showing an item's Text1, Text2 and Text3, plain or colored. Alias names share the
 * value of an existing layout instead of adding new ones.
 */
namespace Valderel.Core.Collections
{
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
        Text1AndColoredText2AndText3SeparatedLines,
        // Text1 en titre puis Text2, Text1 coloré.
        Text1CaptionText2Color,

        // Noms employés par les contrôles de Valderel.Core.Forms pour les mêmes affichages.
        Text1Colored = ColoredText1,
        /// <summary>
        /// Aliases compare equal to their target, so a switch cannot have cases for both names, and
        /// ToString on a shared value may return either name.
        /// </summary>
        Text1Color = ColoredText1,
        Text2Colored = ColoredText2,
        Text2Color = ColoredText2,
        Text1Text2 = Text1AndText2SeparatedLines,
        TwoLines = ColoredText1AndText2SeparatedLines,
        Columns = Text1AndText2SingleLine,
        Text1CaptionText2 = Text1AndText2SingleLine,
        ColoredColumns = ColoredText1AndText2SingleLine,
        Text1Color_Text2 = ColoredText1AndText2SingleLine,
        ThreeLines = Text1AndColoredText2AndText3SeparatedLines,
        Text1CaptionColor_Text2Caption = Text1AndColoredText2AndText3SeparatedLines
    }
}
