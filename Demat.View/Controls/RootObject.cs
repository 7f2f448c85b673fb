namespace Demat.View.Controls
{
    /// <summary>
    /// Couple nom / valeur d'une réponse objet (JSON) d'un audit.
    /// </summary>
    public class RootObject
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
