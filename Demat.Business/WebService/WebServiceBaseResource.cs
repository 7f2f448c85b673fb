/*
 * Holds a settable static server base address, which starts equal to UrlProd, and three constant
 * addresses it can be switched to.
 */
namespace Demat.Business.WebService
{
    public class WebServiceBaseResource
    {
        public static string UrlServeur { get; set; } = "https://www.app-server.example/bdporcprod/";

        // Urls
        public const string UrlDev = "https://dev.app-server.example/WebService/";
        public const string UrlPreProd = "https://www.app-server.example/bdporcpreprod_v4/";
        public const string UrlProd = "https://www.app-server.example/bdporcprod/";
    }
}
