using System;
using System.Threading.Tasks;
using Demat.Business.Entities;
using Demat.Business.ViewModels;
using Valderel.Core.ViewModel;
using Valderel.Core.Dao;
using SQLite;
namespace Demat.Business.Dao
{
    public class DbStructureUpdater : DbStructureUpdaterBase
    {
		/// <summary>
		/// Schema version passed to the base class; raising it makes OnUpgradeAsync run with the
		/// previous version.
		/// </summary>
		private const int VersionSchema = 104;

        public DbStructureUpdater() : base(VersionSchema, null)
        {
        }

        protected async override Task OnCreateAsync()
        {
            // The WAL journal mode is a persistent setting of the database file, so issuing it
            // once at creation keeps it for later connections.
            int result = await Connection.ExecuteAsync("PRAGMA journal_mode = WAL");            
             result = await Connection.CreateTableAsync<Session>();
 
			  Info("Creating Session table ");
              result = await Connection.CreateTableAsync<CustomerNote>();
			  Info("Creating CustomerNote table ");
              result = await Connection.CreateTableAsync<Visit>();
			  Info("Creating Visit table ");
				result = await Connection.CreateTableAsync<Vendor>();
             Info("Creating Vendor table ");
             result = await Connection.CreateTableAsync<Appointment>();
             Info("Creating Appointment table ");
                      
			result = await Connection.CreateTableAsync<Customer>();
             Info("Creating Customer table ");
             // Each Info call follows the CreateTableAsync it describes, so a logged line means
             // that table was created.
             result = await Connection.CreateTableAsync<CustomerDashboard>();
             Info("Creating CustomerDashboard table ");                       
                         
                        
        }
        /// <summary>
        /// Dispatches on oldVersion; a database at any version other than 2 passes through without
        /// changes.
        /// </summary>
        protected async override Task OnUpgradeAsync(int oldVersion, int newVersion)
        {
            var connection = this.Connection;
            var result = default(int);
            switch (oldVersion)
            {
                case 2:                  
					
                    break;
            }
        }
    }
}
