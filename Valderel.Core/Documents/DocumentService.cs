/*
 * Each read of Instance asks IocContainer.Instance for the registered IDocumentService; nothing is
 * cached here.
 */
using Valderel.Core.Ioc;

namespace Valderel.Core.Documents {
    public static class DocumentService {
        public static IDocumentService Instance => IocContainer.Instance.Get<IDocumentService>();
    }
}
