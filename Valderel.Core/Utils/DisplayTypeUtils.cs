using Valderel.Core.Collections;

namespace Valderel.Core.Utils
{
    /// <summary>
    /// Textes montrés par chaque <see cref="DisplayType"/>.
    /// </summary>
    public static class DisplayTypeUtils
    {
        /// <summary>
        /// Vrai sauf pour les affichages du seul Text2.
        /// </summary>
        public static bool IsText1Visible(DisplayType displayType)
        {
            return displayType != DisplayType.Text2 && displayType != DisplayType.ColoredText2;
        }

        /// <summary>
        /// Vrai sauf pour les affichages du seul Text1.
        /// </summary>
        public static bool IsText2Visible(DisplayType displayType)
        {
            return displayType != DisplayType.Text1 && displayType != DisplayType.ColoredText1;
        }
    }
}
