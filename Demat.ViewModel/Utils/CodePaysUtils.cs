/*
 * Maps an identifier to a two-letter country code. Five-character identifiers starting with "99"
 * have their three-letter suffix looked up in a fixed table. Any other five-character identifier
 * means "FR". Every other input yields null, so callers must treat null as no country found.
 */
namespace Demat.ViewModel.Utils
{
    public static class CodePaysUtils
    {
        /// <summary>
        /// A null IDM throws on the Length check. Nothing is trimmed or case-folded here, so
        /// "99ita" and " 99ITA" both return null; callers must normalise the input first.
        /// </summary>
        public static string GetCodePaysByIDM(string IDM)
        {
            // Any length other than five skips every branch, so "99IT" or "123456" return null.
            if (IDM.Length == 5)
            {
                if (IDM.Substring(0, 2) == "99")
                {
                    // The last three characters select the code, so "99ITA" gives "IT".
                    switch (IDM.Substring(2, 3))
                    {
                        case "ALL":
                            return "DE";
                        case "AUT":
                            return "AT";
                        case "BOS":
                            return "BA";
                        case "BEL":
                            return "BE";
                        case "BUL":
                            return "BG";
                        case "BIE":
                            return "BY";
                        case "CAN":
                            return "CA";
                        case "SUI":
                            return "CH";
                        case "CHI":
                            return "CN";
                        case "CHY":
                            return "CY";
                        case "TCH":
                            return "CZ";
                        case "DAN":
                            return "DK";
                        case "ESP":
                            return "ES";
                        case "GAB":
                            return "GA";
                        case "GRE":
                            return "GR";
                        case "CRO":
                            return "HR";
                        case "HON":
                            return "HU";
                        case "ITA":
                            return "IT";
                        case "COR":
                            return "KR";
                        case "KAZ":
                            return "KZ";
                        case "LIT":
                            return "LT";
                        case "LUX":
                            return "LU";
                        case "HOL":
                            return "NL";
                        case "POL":
                            return "PL";
                        case "POR":
                            return "PT";
                        case "ROU":
                            return "RO";
                        case "RUS":
                            return "RU";
                        case "SLO":
                            return "SK";
                        case "UKR":
                            return "UA";
                        case "ANG":
                            return "UK";
                        case "USA":
                            return "US";
                        default:
                            // An unknown suffix such as "99XYZ" leaves the switch and reaches the
                            // null return below, not the "FR" branch.
                            break;
                    }
                }
                else
                {
                    // Five characters without the "99" prefix, such as "12345", map to "FR"
                    // whatever they contain.
                    return "FR";
                }
            }

            return null;
        }
    }
}
