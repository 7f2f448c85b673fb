namespace Demat.View.Controls
{
    /// <summary>
    /// Options d'une réponse (type déclarant de Etiquette.JsonValuesProperty).
    /// </summary>
    public class AnswerOptions
    {
    }
}
