/*
 * Download progress of a document: not started, in progress or done.
 */
namespace Valderel.Core.Documents
{
    public enum DocumentState
    {
        NotDownloaded,
        Downloading,
        Downloaded
    }
}
