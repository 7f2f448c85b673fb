/// <summary>
/// Pairs a question number with a response number as two settable integers.
/// </summary>
public class ConditionObject
{
    public int Question { get; set; }
    public int Reponse { get; set; }
}
