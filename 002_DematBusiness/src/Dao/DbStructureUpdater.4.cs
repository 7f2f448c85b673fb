using System;
using System.Threading.Tasks;
using Valderel.Core;
using Valderel.Core.Location;
using Valderel.Core.Utilities;
using Valderel.Core.Dao;
using Valderel.Core.DbObjects;
using Valderel.Core.Navigation;
using Demat.Business.Properties;
using Valderel.Core.Enums;
using SQLite;

namespace Demat.Business.Dao
{
    public partial class DbStructureUpdater : DbStructureUpdaterBase
    {

        #region

        /// <summary>
        /// Runs once per upgrade with oldVersion as the stored schema number. Each branch is a
        /// cumulative script: a lower version runs everything a higher branch runs, plus the
        /// columns that version still lacks. A version that matches no branch gets only the
        /// analytics event and no schema change. A new column must be added to every branch below
        /// the version that introduces it, and a new branch added for the current version.
        /// </summary>
        protected override async Task UpdateCore()
        {
            // Destruction de la BDD & recréation de la BDD
            if (this.oldVersion <= 87)
            {
                // Anything at version 87 or below is not migrated. All local data is discarded, so
                // unsynchronised audits and slips on the device are lost.
                this.DataService.DropDatabase();
                // The schema is rebuilt before the user is told, so the warning only appears once
                // the empty database is usable again. If the rebuild throws, no message is shown,
                // because this branch has no catch.
                await OnCreateAsync();
                // These awaits have no ConfigureAwait(false), so the message is displayed from the
                // calling context, which may be the UI thread.
                await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ReinitialisationApplicationObligatoire, BusinessResources.Avertissement);
            }
            else
            {
                // Only SQLiteException is caught here. Any other exception propagates to the
                // caller of UpdateCore.
                try
                {
                    // Records the starting version before any statement runs, so a failure
                    // reported later can be matched to the branch that ran. For example, a device
                    // at 95 sends "OldVersion :95".
                    Microsoft.Azure.Mobile.Analytics.Analytics.TrackEvent("OldVersion :" + oldVersion.ToString());

                    // 88 and 89 are the only versions that lack Audit.DateSynchronisation and
                    // Page.IsAddon. From there on the list matches the version 90 branch.
                    if (this.oldVersion == 88 || this.oldVersion == 89)
                    {
                        // Statements run one at a time in the order listed, and nothing here wraps
                        // them in a transaction. If one fails, the earlier columns stay added and
                        // the later ones in the branch are never attempted. The device then keeps
                        // a partial schema while the upgrade itself still returns normally.
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD DateSynchronisation DATETIME NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Page ADD IsAddon INTEGER NULL").ConfigureAwait(false);
                        // Creates the audit key/value table with Cle required and Valeur optional.
                        // ON UPDATE CASCADE carries a change of Audit.ID over to the AuditId rows
                        // that point to it.
                        await this.DataService.ExecuteAsync(
                                @"CREATE TABLE ParametrageAudit (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        LastUpdateDate INTEGER NOT NULL,
                        AuditId INTEGER NOT NULL,
                        Cle VARCHAR(255) NOT NULL,
                        Valeur VARCHAR(255),
                        FOREIGN KEY (AuditId)
                                REFERENCES Audit (ID)
                                ON UPDATE CASCADE
                    )").ConfigureAwait(false);
                        // Signature columns are nullable BLOBs, so existing audits keep NULL until
                        // they are signed.
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature1 BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature2 BLOB NULL").ConfigureAwait(false);
                        // SQLite rejects ADD COLUMN ... NOT NULL without a non-null default,
                        // because existing rows need a value. DEFAULT 0 gives every existing
                        // grouping the value 0.
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        // The history table gets the same column and default as Groupement, so the
                        // two tables keep the same column set.
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        // On Etape the same flag is nullable, so existing stages read NULL here
                        // rather than 0.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD InterdictionChauffeur INTEGER NULL").ConfigureAwait(false);
                        // Existing Etape rows start with a count of 0, while the matching Nombre
                        // column below stays NULL for existing rows.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD NombreMortsEuthanasie INTEGER NULL").ConfigureAwait(false);
                        // Same pattern as NombreMortsEuthanasie: NOT NULL with a default on Etape,
                        // nullable on Nombre.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ErreurComptage INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD ErreurComptage INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        // Despite the name, IsSelected is added as VARCHAR(1000), so it holds text
                        // rather than an integer flag.
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        // IDGroupement is added as a plain column first. The constraint statement
                        // two lines down refers to it, so that statement must keep coming after
                        // this one.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        // Unlike its neighbours, this call is awaited without
                        // ConfigureAwait(false).
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        // The last three statements are the only change that version 103 still
                        // needs, which is why they close every branch.
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (this.oldVersion == 90)
                    {
                        // Version 90 already has DateSynchronisation and IsAddon, so this branch
                        // starts at ParametrageAudit. From here on it repeats the 88/89 list
                        // statement for statement.
                        await this.DataService.ExecuteAsync(
                                @"CREATE TABLE ParametrageAudit (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        LastUpdateDate INTEGER NOT NULL,
                        AuditId INTEGER NOT NULL,
                        Cle VARCHAR(255) NOT NULL,
                        Valeur VARCHAR(255),
                        FOREIGN KEY (AuditId)
                                REFERENCES Audit (ID)
                                ON UPDATE CASCADE
                    )").ConfigureAwait(false);
                   
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature1 BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature2 BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD InterdictionChauffeur INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD NombreMortsEuthanasie INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ErreurComptage INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD ErreurComptage INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion >= 91 && oldVersion <=95)
                    {
                        // Versions 91 to 95 already have ParametrageAudit, so this branch starts
                        // at the Audit signature columns.
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature1 BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature2 BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD InterdictionChauffeur INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD NombreMortsEuthanasie INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ErreurComptage INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD ErreurComptage INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (this.oldVersion == 96)
                    {
                        // Version 96 already has Signature1 and Signature2, so this branch starts
                        // at InterdictionChauffeur.
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD InterdictionChauffeur INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD NombreMortsEuthanasie INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ErreurComptage INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD ErreurComptage INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (this.oldVersion == 97)
                    {
                        // Version 97 already has the InterdictionChauffeur columns, so this branch
                        // starts at NombreMortsEuthanasie.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD NombreMortsEuthanasie INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ErreurComptage INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD ErreurComptage INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (this.oldVersion == 98)
                    {
                        // Version 98 already has the euthanasia and counting-error columns, so
                        // this branch starts at the recipient signature columns.
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (this.oldVersion == 101)
                    {
                        // Versions 101 and 102 run identical lists, both starting at
                        // Reponse.IsSelected.
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (this.oldVersion == 102)
                    {
                        // Same statements as the version 101 branch.
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD CONSTRAINT FK_IDGroupement FOREIGN KEY (IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (this.oldVersion == 103)
                    {
                        // Only the SaisieDchChauffeur columns are missing at version 103.
                        // Groupement and its history table get NOT NULL DEFAULT 0, and Etape gets
                        // a nullable column.
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                }
                catch (SQLite.SQLiteException ex)
                {
                    // The error is reported and swallowed, so UpdateCore completes normally. Only
                    // the message is sent, not the statement that failed, so the "OldVersion"
                    // event sent earlier is what ties the error to a branch.
                    Microsoft.Azure.Mobile.Analytics.Analytics.TrackEvent("Exc :" + ex.Message);
                }
            }

        }

        #endregion

    }

}
