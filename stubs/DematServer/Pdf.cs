// Remplaçant du back office de Demat : écrit le PDF d'un bon (get_pdf.php), une page de texte en Helvetica.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DematServer
{
    static class Pdf
    {
        /// <summary>PDF d'une page A4 portant les lignes données (les 60 premières).</summary>
        public static byte[] Ecrire(IEnumerable<string> lignes)
        {
            var texte = new StringBuilder("BT /F1 9 Tf 40 800 Td 12 TL\n");
            foreach (var ligne in lignes.Take(60))
                texte.Append('(').Append(Echapper(ligne)).Append(") Tj T*\n");
            texte.Append("ET");
            var objets = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + texte.Length + " >>\nstream\n" + texte + "\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var positions = new List<int>();
            for (int i = 0; i < objets.Length; i++)
            {
                positions.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objets[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objets.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var p in positions)
                pdf.Append(p.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objets.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // Un caractère par octet (Latin-1, proche de WinAnsi) : les positions comptées en caractères sont celles des octets.
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        static string Echapper(string ligne) =>
            new string(ligne.Select(c => c > 255 ? '?' : c).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
    }
}
