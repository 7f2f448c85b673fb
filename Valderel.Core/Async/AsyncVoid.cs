namespace Valderel.Core.Async
{
    /// <summary>
    /// Empty result type for a TaskCompletionSource whose task carries no value.
    /// </summary>
    public struct AsyncVoid
    {
    }
}
