// Remplaçant de UnicodeNormalization (paquet non servi ici) : UNorm.Normalize délègue à string.Normalize.
namespace UnicodeNormalization
{
    /// <summary>Formes de normalisation Unicode.</summary>
    public enum NormalizationForm { FormC, FormD, FormKC, FormKD }

    /// <summary>Normalisation Unicode d'une chaîne.</summary>
    public static class UNorm
    {
        public static string Normalize(string input, NormalizationForm form)
        {
            return input?.Normalize((System.Text.NormalizationForm)System.Enum.Parse(typeof(System.Text.NormalizationForm), form.ToString()));
        }
    }
}
