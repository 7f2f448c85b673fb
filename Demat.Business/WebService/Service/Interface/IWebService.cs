namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface commune des services WEB
    /// </summary>
    public interface IWebService
    {
    }
}
