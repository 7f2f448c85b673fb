/*
 * Declares remote calls that save one ITournee, with an optional password, and fetch all tournées
 * as RemoteTournee objects; the fetch takes no asyncTaskCaller.
 */
using Demat.Business.BusinessObject.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Demat.Business.WebService.Object;
using Valderel.Core.Async;

namespace Demat.Business.WebService.Service.Interface
{
    public interface ITourneeWebService : IAsyncTask, INotifyPropertyChanged
    {
        Task<Boolean> EnregistrerAsync(ITournee tournee, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null);

        Task<IList<RemoteTournee>> GetTourneesAsync(string utilisateur, string password);
    }
}
