/*
 * Adds IgnoreResult to the System.Threading.Tasks namespace, and its empty body means the task is
 * neither awaited nor observed.
 */
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    /// <summary>
    /// See https://msdn.microsoft.com/en-us/library/jj155759(v=vs.110).aspx
    /// </summary>
    public static class TaskExtensions
    {
        public static void IgnoreResult(this Task t)
        {          
        }
    }
}
