/*
 * Lets the user pick entries from a provider's item list in a dialog and joins the chosen texts
 * into one sentence-like string. Depending on a confirmation prompt, the result either replaces
 * the existing text or is appended to it.
 */
using Valderel.Core.Collections;
using Valderel.Core.Navigation;
using Valderel.Core.Properties;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Valderel.Core.Collections
{
    public static class DisplayableItemProviderExtensions
    {
        /// <summary>
        /// Returns null when the user cancels the selection or the overwrite question. Otherwise it
        /// returns the joined text, or, when the user answers No, the original text followed by ",
        /// " and the joined text.
        /// </summary>
        public static async Task<string> GetTextAsync(this IDisplayableItemProvider provider, string text)
        {
            var items = await provider.GetItemsAsync(null);
            var itemsTexts = items.Select(i => i.ToString()).ToList();
            var indexSelectionnes = await MessageService.Instance.SelectItemsAsync(Resources.ChoixTextesAInserer, itemsTexts, null, provider.Caption);
            if (indexSelectionnes != null)
            {
                bool forceRemplacer = true;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    var reponse = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNoCancel, Resources.ConfirmationEcrasement);
                    switch(reponse)
                    {
                        case QuestionResult.No:
                            forceRemplacer = false;
                            break;

                        case QuestionResult.Yes:
                            forceRemplacer = true;
                            break;

                        default:
                            return null;
                    }
                }
                var sb = new System.Text.StringBuilder();
                // Items are taken in list order, not in the order they were selected.
                foreach (var element in itemsTexts.Where((c, i) => indexSelectionnes.Contains(i)))
                {
                    // Separator rule: after a period it adds a space, before a capital it adds a
                    // period, otherwise a comma. For example, "Bon travail.", "Continue" and
                    // "ainsi" give "Bon travail. Continue, ainsi".
                    if (sb.Length > 0)
                    {
                        char last = sb[sb.Length - 1];
                        char first = element.Length > 0 ? element[0] : ' ';
                        if (last == '.')
                        {
                            sb.Append(" ");
                        }
                        else if (char.IsUpper(first))
                        {
                            sb.Append(". ");
                        }
                        else
                        {
                            sb.Append(", ");
                        }
                    }
                    sb.Append(element);
                }
                // An empty selection leaves the builder empty, so no period is added.
                if (sb.Length > 0 && sb[sb.Length - 1] != '.')
                {
                    sb.Append(".");
                }
                if(forceRemplacer)
                {
                    return sb.ToString();
                }
                return text + ", " + sb;
            }
            return null;
        }
    }
}
