/*
 * Extracts one named field (GTIN, lot number, expiry date or manufacturing date) from a scanned
 * barcode string, as an interpreter function taking the barcode and the field name. Execute parses
 * the field name into Component and dispatches to one getter per field. Each getter first
 * classifies the string with GetBarCodeType, which decides by length and fixed prefixes.
 * Fixed-layout kinds are read at fixed offsets, while DATAMATRIX strings are walked element by
 * element against the static DataMatrixComponents table until an element whose Name matches is
 * reached. Dates travel as nullable values and become DateTime.MinValue when absent.
 */
using HiSystems.Interpreter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valderel.Core.Expressions.Functions
{
    internal class BarCodeComponentFunction : Function
    {
        #region Types
        /// <summary>
        /// Kinds produced by GetBarCodeType. EMPTY covers blank or one-character input, and
        /// DATAMATRIX is the fallback for any other string that matches no fixed layout.
        /// </summary>
        private enum BarCodeType
        {
            EMPTY,
            CIP,
            GTIN128,
            GTIN12,
            GTIN13,
            GTINMAG,
            DATAMATRIX,
        }

        /// <summary>
        /// Field names accepted as the second argument, matched ignoring case.
        /// DataMatrixComponent.Name values use the same spellings, so a table entry can be tied to
        /// a field.
        /// </summary>
        private enum Component
        {
            GTIN,
            NumeroLot,
            DatePeremption,
            DateFabrication
        }

        /// <summary>
        /// One element definition: an identifier of two digits plus an optional third digit, and
        /// the data that follows it.
        /// </summary>
        private class DataMatrixComponent
        {
            #region Properties
            public string Identifier { get; private set; }
            public string ComplementaryIdentifier { get; private set; }
            /// <summary>
            /// Number of data characters read after the identifier when FixedLength is true. For
            /// variable elements the walk ignores this value and reads up to the next separator
            /// instead.
            /// </summary>
            public int DataLength { get; private set; }
            public bool FixedLength { get; private set; }
            /// <summary>
            /// Field this element answers for, compared with the requested name in
            /// GetDataMatrixComponentValue. An element with an empty Name is only skipped over.
            /// </summary>
            public string Name { get; private set; }
            public string Description { get; private set; }
            #endregion

            #region Constructors
            public DataMatrixComponent(string identifier, string complementaryIdentifier, int dataLength, bool fixedLength, string name, string description)
            {
                Identifier = identifier;
                ComplementaryIdentifier = complementaryIdentifier;
                DataLength = dataLength;
                FixedLength = fixedLength;
                Name = name;
                Description = description;
            }
            #endregion
        }
        #endregion

        #region Général
        /// <summary>
        /// Lookup table for the DataMatrix walk. Entries that share an identifier are told apart by
        /// ComplementaryIdentifier. GetComponent prefers the exact pair and otherwise falls back to
        /// the entry with an empty complement, so "40" followed by "2" reads 17 fixed characters,
        /// while "40" followed by anything else reads a variable field. Identifiers 15 and 17 both
        /// map to DatePeremption, so whichever comes first in the barcode is returned.
        /// </summary>
        private static DataMatrixComponent[] DataMatrixComponents = new DataMatrixComponent[]
        {
             new DataMatrixComponent("00", "", 18, true, "", "Numéro séquentiel de colis(SSCC)"),
             new DataMatrixComponent("01", "", 14, true, "GTIN", "GTIN de l'article (UC, UL)"),
             new DataMatrixComponent("02", "", 14, true, "GTIN", "GTIN de l'article contenu"),
             new DataMatrixComponent("10", "", 20, false, "NumeroLot", "Numéro de lot de fabrication"),
             new DataMatrixComponent("11", "", 6, true, "DateFabrication", "Date de fabrication YYMMDD(DD= 00 si non défini)"),
             new DataMatrixComponent("12", "", 6, true, "", "Date d'échéance YYMMDD (DD=00 si non défini)"),
             new DataMatrixComponent("13", "", 6, true, "", "Date d'emballage YYMMDD (DD=00 si non défini)"),
             new DataMatrixComponent("15", "", 6, true, "DatePeremption", "Date minimum de validité(DLUO) YYMMDD(DD= 00 si non défini)"),
             new DataMatrixComponent("17", "", 6, true, "DatePeremption", "Date maximum de validité(Date d'expiration) YYMMDD (DD=00 si non défini)"),
             new DataMatrixComponent("20", "", 2, true, "", "Variante produit"),
             new DataMatrixComponent("21", "", 20, false, "", "Numero de série (non structuré)"),
             new DataMatrixComponent("22", "", 29, false, "", "HIBCC Secteur de la santé"),
             new DataMatrixComponent("24", "0", 30, false, "", "Identification complémentaire de produit"),
             new DataMatrixComponent("24", "1", 30, false, "", "Code article client"),
             new DataMatrixComponent("24", "2", 30, false, "", "Made to Order Variation Number"),
             new DataMatrixComponent("25", "0", 30, false, "", "Numéro de série secondaire (non structuré)"),
             new DataMatrixComponent("25", "1", 30, false, "", "Référence une entité source"),
             new DataMatrixComponent("25", "2", 30, false, "", "GIST (identification d'une unité commerciale unique)"),
             new DataMatrixComponent("25", "4", 20, false, "", "GLN Extension component"),
             new DataMatrixComponent("30", "", 8, false, "", "Quantité unitaire"),
             new DataMatrixComponent("31", "", 8, true, "", "Mesures"),
             new DataMatrixComponent("32", "", 8, true, "", "Mesures"),
             new DataMatrixComponent("33", "", 8, true, "", "Mesures"),
             new DataMatrixComponent("34", "", 8, true, "", "Mesures"),
             new DataMatrixComponent("35", "", 8, true, "", "Mesures"),
             new DataMatrixComponent("36", "", 8, true, "", "Mesures"),
             new DataMatrixComponent("37", "", 8, true, "", "Nombre"),
             new DataMatrixComponent("39", "0", 16, true, "", "Monnaie"),
             new DataMatrixComponent("39", "1", 19, true, "", "Monnaie"),
             new DataMatrixComponent("39", "2", 16, true, "", "Monnaie"),
             new DataMatrixComponent("39", "3", 19, true, "", "Monnaie"),
             new DataMatrixComponent("40", "", 30, false, "", "?"),
             new DataMatrixComponent("40", "2", 17, true, "", "?"),
             new DataMatrixComponent("41", "", 14, true, "", "?"),
             new DataMatrixComponent("42", "", 21, false, "", "?"),
             new DataMatrixComponent("70", "", 32, false, "", "?"),
             new DataMatrixComponent("80", "", 32, false, "", "?"),
             new DataMatrixComponent("81", "", 12, false, "", "?"),
             new DataMatrixComponent("91", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("92", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("93", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("94", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("95", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("96", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("97", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("98", "", 30, false, "", "Company internal information"),
             new DataMatrixComponent("99", "", 30, false, "", "Company internal information")
        };

        private string _name;
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        public BarCodeComponentFunction(string name)
        {
            _name = name;
        }
        /// <summary>
        /// Takes the barcode text and a field name. The name is parsed with Enum.TryParse ignoring
        /// case, so "gtin" works. Text that is neither a member name nor a number yields the Text
        /// "?" instead of an error. A numeric string outside the four members parses, but it
        /// reaches the default branch and throws.
        /// </summary>
        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 2);

            var barcode = (string)GetTransformedArgument<Text>(arguments, 0);
            Component component;
            if (Enum.TryParse((string)GetTransformedArgument<Text>(arguments, 1), true, out component))
            {
                switch (component)
                {
                    case Component.GTIN:
                        return new Text(GetGTIN(barcode));
                    case Component.NumeroLot:
                        return new Text(GetNumeroLot(barcode));
                    case Component.DateFabrication:
                        // A missing or unreadable date is returned as DateTime.MinValue rather
                        // than null, so callers can only detect absence by that value.
                        return new HiSystems.Interpreter.DateTime(GetDateFabrication(barcode).GetValueOrDefault(System.DateTime.MinValue));
                    case Component.DatePeremption:
                        return new HiSystems.Interpreter.DateTime(GetDatePeremption(barcode).GetValueOrDefault(System.DateTime.MinValue));
                    default:
                        throw new NotImplementedException();
                }
            }
            return new Text("?");
        }

        /// <summary>
        /// The order of tests matters: lengths 7, 12 and 13 are checked before any prefix, so a
        /// 13-character string beginning with "01" is still GTIN13. A GTINMAG string is "01", then
        /// 14 GTIN digits, then "15" at offset 16, a six-digit date, "10" at offset 24, and the lot
        /// from offset 26.
        /// </summary>
        private BarCodeType GetBarCodeType(string barcode)
        {
            // The length floor guards the Substring(0, 2) calls below.
            if (string.IsNullOrWhiteSpace(barcode) || barcode.Length < 2)
                return BarCodeType.EMPTY;
            if (barcode.Length == 7)
                return BarCodeType.CIP;
            else if (barcode.Length == 12)
                return BarCodeType.GTIN12;
            else if (barcode.Length == 13)
                return BarCodeType.GTIN13;
            else if (barcode.Substring(0, 2) == "01" && barcode.Length == 16)
                return BarCodeType.GTIN128;
            else if (barcode.Substring(0, 2) == "02" && barcode.Length == 15)
                return BarCodeType.GTIN128;
            else if (barcode.Substring(0, 2) == "01" && barcode.Length >= 26 && barcode.Substring(16, 2) == "15" && barcode.Substring(24, 2) == "10")
            {
                return BarCodeType.GTINMAG;
            }
            return BarCodeType.DATAMATRIX;

        }

        /// <summary>
        /// GTIN per kind. CIP is left-padded with zeros to 14 digits, so "3400930" gives
        /// "00000003400930". GTIN12 and GTIN13 are returned unchanged. An "01" GTIN128 and a
        /// GTINMAG take the 14 digits after the prefix, and DataMatrix searches for the GTIN
        /// element. An "02" GTIN128 string breaks out and yields an empty string, as EMPTY does.
        /// </summary>
        private string GetGTIN(string barcode)
        {
            BarCodeType barCodeType = GetBarCodeType(barcode);
            switch (barCodeType)
            {
                case BarCodeType.CIP:
                    return barcode.PadLeft(14, '0');
                case BarCodeType.GTIN128:
                    if (barcode.Substring(0, 2) == "01")
                    {
                        return barcode.Substring(2, 14);
                    }
                    break;
                case BarCodeType.GTIN13:
                case BarCodeType.GTIN12:
                    return barcode;
                case BarCodeType.GTINMAG:
                    return barcode.Substring(2, 14); ;
                case BarCodeType.DATAMATRIX:
                    return GetDataMatrixComponentValue(barcode, "GTIN");
            }
            return "";
        }

        /// <summary>
        /// A lot number is read only for GTINMAG and DATAMATRIX. For GTINMAG it is the text from
        /// offset 26, cut to at most 20 characters, so a 30-character string gives a 4-character
        /// lot.
        /// </summary>
        private string GetNumeroLot(string barcode)
        {
            BarCodeType barCodeType = GetBarCodeType(barcode);
            switch (barCodeType)
            {
                case BarCodeType.GTINMAG:
                    int longueur = (barcode.Length - 26 < 20 ? barcode.Length - 26 : 20);
                    return barcode.Substring(26, longueur);
                case BarCodeType.DATAMATRIX:
                    return GetDataMatrixComponentValue(barcode, "NUMEROLOT");
            }
            return "";
        }

        /// <summary>
        /// Expiry date. For GTINMAG, the YYMMDD at offsets 18 to 23 is read with the century fixed
        /// to 20. A day of "00" becomes the first of the month here, whereas ParseDataMatrixDate
        /// uses the last day. Example: the date part "250600" gives 1 June 2025 for GTINMAG but 30
        /// June 2025 for DataMatrix.
        /// </summary>
        private System.DateTime? GetDatePeremption(string barcode)
        {
            BarCodeType barCodeType = GetBarCodeType(barcode);
            string Jour = "", Mois = "", Annee = "";
            System.DateTime? retour;
            switch (barCodeType)
            {
                case BarCodeType.GTINMAG:
                    Jour = barcode.Substring(22, 2);
                    if (Jour == "00")
                    {
                        Jour = "01";
                        Mois = barcode.Substring(20, 2);
                        Annee = barcode.Substring(18, 2);
                    }
                    else
                    {
                        Mois = barcode.Substring(20, 2);
                        Annee = barcode.Substring(18, 2);
                    }
                    // An impossible date such as month 13, or non-digit text, makes Convert or the
                    // constructor throw. The result then becomes null, which Execute turns into
                    // DateTime.MinValue.
                    try
                    {
                        retour = new System.DateTime(Convert.ToInt32("20" + Annee), Convert.ToInt32(Mois), Convert.ToInt32(Jour));
                    }
                    catch
                    {
                        retour = null;
                    }
                    break;
                case BarCodeType.DATAMATRIX:
                    return ParseDataMatrixDate(GetDataMatrixComponentValue(barcode, "DATEPEREMPTION"));
                default:
                    return null;
            }
            return retour;
        }

        /// <summary>
        /// The manufacturing date is read only from DataMatrix strings; other kinds return null.
        /// </summary>
        private System.DateTime? GetDateFabrication(string barcode)
        {
            BarCodeType barCodeType = GetBarCodeType(barcode);
            if (barCodeType == BarCodeType.DATAMATRIX)
            {
                return ParseDataMatrixDate(GetDataMatrixComponentValue(barcode, "DATEFABRICATION"));
            }
            return null;
        }

        /// <summary>
        /// Walks the element string from the start. At each position it reads a two-digit
        /// identifier plus the next character as a possible complement, looks up the element, skips
        /// the identifier and reads its data. It returns the data as soon as the element's Name
        /// equals componentName. Character 29 is first turned into '=', which then ends
        /// variable-length fields. Example: "0103400930000120" followed by "17250600" yields GTIN
        /// "03400930000120" after 16 characters, then "250600" for DatePeremption. An unknown
        /// identifier, or a fixed field longer than the characters left, ends the search with an
        /// empty string.
        /// </summary>
        private string GetDataMatrixComponentValue(string barcode, string componentName)
        {
            barcode = barcode.Replace(Convert.ToChar(29), '=');
            int i = 0;
            int longueur = 0, longueurChaineResidu = 0;
            string connecteur = null;
            // At least two characters must remain to read an identifier.
            while (i < barcode.Length - 1)
            {
                DataMatrixComponent component = GetComponent(barcode.Substring(i, 2), (i + 2 < barcode.Length ? barcode.Substring(i + 2, 1) : ""));
                if (component == null)
                    break;
                // The identifier length is 2, or 3 when the matched entry has a complement digit.
                // A fallback match with an empty complement leaves the third character as data.
                longueur = component.Identifier.Length + component.ComplementaryIdentifier.Length;
                longueurChaineResidu = component.DataLength;
                i = i + longueur;
                if (component.FixedLength)
                {
                    if (longueurChaineResidu > barcode.Length - i)
                        return "";
                    connecteur = barcode.Substring(i, longueurChaineResidu);
                    i = i + longueurChaineResidu;
                }
                else
                {
                    // Variable data runs up to and including the first '=', so the cursor lands
                    // after the separator, and the '=' is then stripped from the value. Example:
                    // "10ABC=17250600" reads "ABC=", gives "ABC" for the lot and moves on to "17".
                    longueurChaineResidu = GetVariableLength(barcode.Substring(i));
                    connecteur = barcode.Substring(i, longueurChaineResidu);
                    connecteur = connecteur.Replace("=", "");
                    i = i + longueurChaineResidu;
                }

                // Elements that do not match are still consumed, because their length is needed to
                // find where the next identifier starts.
                if (Core.Utils.StringUtils.Equals(component.Name, componentName))
                    return connecteur;
            }
            return "";
        }

        /// <summary>
        /// Turns YYMMDD into a date in the 2000s; input that is null or not exactly six characters
        /// gives null. For a "00" day, the last day is found by taking the first of the month,
        /// adding a month and stepping back one day, so "240200" gives 29 February 2024.
        /// </summary>
        private System.DateTime? ParseDataMatrixDate(string dateAsString)
        {
            if (dateAsString == null || dateAsString.Length != 6)
                return null;

            string annee = "20" + dateAsString.Substring(0, 2);
            string mois = dateAsString.Substring(2, 2);
            string jour = dateAsString.Substring(4, 2);

            if(jour=="00")
            {
                // le jour n'est pas précisé, on met le dernier jour du mois
                System.DateTime test = new System.DateTime(int.Parse(annee), int.Parse(mois),1).AddMonths(1).AddDays(-1);
                jour = test.Day.ToString();
            }

            return new System.DateTime(Convert.ToInt32(annee), Convert.ToInt32(mois), Convert.ToInt32(jour));
        }

        /// <summary>
        /// Returns the length up to and including the first '='. When there is no '=', or '=' is
        /// the first character, it returns the whole remaining length.
        /// </summary>
        private int GetVariableLength(string texte)
        {
            int longueur = texte.IndexOf('=');
            if (longueur <= 0 || longueur == texte.Length)
            {
                return texte.Length;
            }
            longueur += 1;
            return longueur;
        }

        /// <summary>
        /// Prefers the entry matching both identifier and complement, otherwise takes the entry
        /// with that identifier and an empty complement. Returns null when the identifier is not in
        /// the table. The complement is empty when the identifier sits at the very end of the
        /// string.
        /// </summary>
        private DataMatrixComponent GetComponent(string identifier, string complementaryIdentifier)
        {
            var component = DataMatrixComponents.Where(c => c.Identifier == identifier && c.ComplementaryIdentifier == complementaryIdentifier).FirstOrDefault();
            if (component != null)
                return component;
            return DataMatrixComponents.Where(c => c.Identifier == identifier && c.ComplementaryIdentifier == "").FirstOrDefault();
        }
        #endregion
    }
}
