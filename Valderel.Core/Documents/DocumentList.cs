/*
 * A List of IDocument with no members of its own.
 */
using System.Collections.Generic;

namespace Valderel.Core.Documents {
    public class DocumentList : List<IDocument> {
    }
}
