/*
 * Builds the local SQLite schema for the business objects and migrates older copies of it.
 * OnCreateAsync creates every table and index in one fixed order and seeds the TypePorc reference
 * rows. OnUpgradeAsync brings an existing database up to the VersionSchema number handed to
 * DbStructureUpdaterBase, and that base class decides which of the two runs and with which old
 * version. Both methods send raw SQL through the inherited DataService one statement at a time.
 * Databases at version 87 or below are dropped and rebuilt with OnCreateAsync. Later versions run
 * one cumulative list of ALTER TABLE and CREATE TABLE statements chosen by the exact old version,
 * and any SQLite error there is reported to analytics and swallowed.
 */
using System;
using System.Threading.Tasks;
using Valderel.Core.Navigation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Properties;
using Valderel.Core.ViewModel;
using Valderel.Core.Dao;
using SQLite;
namespace Demat.Business.Dao
{
    /// <summary>
    /// Gestion de la création des tables des objets métiers
    /// </summary>
    public class DbStructureUpdater : DbStructureUpdaterBase
    {
		/// <summary>
		/// Current schema number, given to the base constructor. Upgrade branches are keyed on the
		/// version being left, and each branch runs every step up to this number. So raising it
		/// means the new step has to go into OnCreateAsync, at the end of every upgrade branch, and
		/// into a new branch for the version just left.
		/// </summary>
		private const int VersionSchema = 104;

        /// <summary>
        /// Only the schema number is passed on; the second base argument is given as null.
        /// </summary>
        public DbStructureUpdater() : base(VersionSchema, null)
        {
        }

        /// <summary>
        /// Creates the full current schema on a database that has none of these tables. Each CREATE
        /// INDEX comes after its table, because SQLite rejects an index on a table that does not
        /// exist yet. OnUpgradeAsync also calls this method after dropping a database at version 87
        /// or below. Every statement here must therefore succeed on an empty database without
        /// depending on earlier content.
        /// </summary>
        protected async override Task OnCreateAsync()
		{
			// SITE

			await DataService.ExecuteAsync(@"
                CREATE TABLE Parametrage (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    Code TEXT COLLATE NOCASE NOT NULL,
                    Donnees TEXT
                )").ConfigureAwait(false);
            // Code is declared COLLATE NOCASE, and SQLite gives the index the column's collation.
            // This makes the unique index case-insensitive: after a row with Code 'abc', inserting
            // 'ABC' fails with a constraint error.
            await DataService.ExecuteAsync("CREATE UNIQUE INDEX IX_Parametrage_Code ON Parametrage(Code);").ConfigureAwait(false);

            #region SiteChargement
            // In SQLite, ID INTEGER PRIMARY KEY makes ID an alias of the rowid, and every table
            // below uses the same pattern. An insert that leaves ID null gets the largest existing
            // ID plus one, and inserting an ID that already exists fails. IDMSitesEmetteursLies
            // and IDMSitesRecepteursLies are plain TEXT with no foreign key, so the database does
            // not check what they contain.
            await DataService.ExecuteAsync(@"
				CREATE TABLE SiteChargement (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDM VARCHAR(12) COLLATE NOCASE NOT NULL,
                    Password VARCHAR(50) NULL,
					CodePays VARCHAR(2) NULL,
					Civilite VARCHAR(4) NULL,
					Nom VARCHAR(30) COLLATE NOCASE NULL,
					Adresse TEXT COLLATE NOCASE NULL,
					CodePostal VARCHAR(10) NULL,
					Commune VARCHAR(30) COLLATE NOCASE NULL,
                    EstIndemneTrichine INTEGER NOT NULL DEFAULT 0,
                    PleinAir INTEGER NOT NULL DEFAULT 0,
                    IDMSitesEmetteursLies TEXT COLLATE NOCASE NULL,
                    IDMSitesRecepteursLies TEXT COLLATE NOCASE NULL,
					LastUpdateDate TEXT NOT NULL
				)").ConfigureAwait(false);
			// The index inherits IDM's NOCASE collation, so uniqueness ignores letter case. Two
			// sites whose IDM differs only in case are treated as duplicates, and the second
			// insert is rejected.
			await DataService.ExecuteAsync("CREATE UNIQUE INDEX IX_Site_IDM ON SiteChargement(IDM)").ConfigureAwait(false);

			// Carries the same site columns as SiteChargement plus TypeSite, but without Password.
			// IDM is nullable here and has no unique index, so several rows may share an IDM or
			// have none.
			await DataService.ExecuteAsync(@"
				CREATE TABLE SiteHistorique (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDM VARCHAR(12) COLLATE NOCASE,
                    TypeSite INTEGER NOT NULL,
					CodePays VARCHAR(2) NULL,
					Civilite VARCHAR(4) NULL,
					Nom VARCHAR(30) COLLATE NOCASE NULL,
					Adresse TEXT COLLATE NOCASE NULL,
					CodePostal VARCHAR(10) NULL,
					Commune VARCHAR(30) COLLATE NOCASE NULL,
                    EstIndemneTrichine INTEGER NOT NULL DEFAULT 0,
                    PleinAir INTEGER NOT NULL DEFAULT 0,
                    IDMSitesEmetteursLies TEXT COLLATE NOCASE NULL,
                    IDMSitesRecepteursLies TEXT COLLATE NOCASE NULL,
					LastUpdateDate INTEGER NOT NULL
				)").ConfigureAwait(false);
			// The three indexes on this table are single-column and non-unique. They let lookups
			// by TypeSite, LastUpdateDate or IDM avoid a full table scan.
			await DataService.ExecuteAsync("CREATE INDEX IX_SiteHistorique_TypeSite ON SiteHistorique(TypeSite)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_SiteHistorique_LastUpdateDate ON SiteHistorique(LastUpdateDate)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_SiteHistorique_IDM ON SiteHistorique(IDM)").ConfigureAwait(false);
            #endregion

            #region Chargement
            #region Abattoir
            // IDBdPorc is required but has no unique index here. Two Abattoir rows may therefore
            // carry the same value, unlike CentreRassemblement, whose IDBdPorc is unique.
            await DataService.ExecuteAsync(@"
				CREATE TABLE Abattoir (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    IDBdPorc VARCHAR(50) NOT NULL,
					Nom VARCHAR(50) COLLATE NOCASE NULL,
					Adresse TEXT COLLATE NOCASE NULL,
					CodePostal VARCHAR(10) NULL,
					Commune VARCHAR(80) COLLATE NOCASE NULL,
					LastUpdateDate TEXT NOT NULL
				)").ConfigureAwait(false);
            // Nom and Commune are NOCASE, so these indexes serve case-insensitive comparisons on
            // them. CodePostal keeps SQLite's default binary collation.
            await DataService.ExecuteAsync("CREATE INDEX IX_Abattoir_Nom ON Abattoir(Nom)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_Abattoir_Commune ON Abattoir(Commune)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_Abattoir_CodePostal ON Abattoir(CodePostal)").ConfigureAwait(false);
            #endregion
            #region AbattoirHistorique
            // Each history row points at an Abattoir by its rowid. With SQLite foreign-key
            // enforcement switched on for the connection, deleting the Abattoir deletes these rows
            // too, and inserting an IDAbattoir that matches no row is rejected. SQLite leaves
            // these checks off unless the connection enables them, and the same holds for every
            // foreign key below.
            await DataService.ExecuteAsync(@"
				CREATE TABLE AbattoirHistorique (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    IDAbattoir INTEGER NOT NULL,
					LastUpdateDate TEXT NOT NULL,
                    FOREIGN KEY(IDAbattoir) REFERENCES Abattoir(ID) ON DELETE CASCADE
				)").ConfigureAwait(false);
            // An index on the child side of the cascade lets SQLite find the history rows of a
            // deleted Abattoir without scanning the whole table.
            await DataService.ExecuteAsync("CREATE INDEX IX_AbattoirHistorique_IDAbattoir ON AbattoirHistorique(IDAbattoir)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_AbattoirHistorique_LastUpdateDate ON AbattoirHistorique(LastUpdateDate)").ConfigureAwait(false);
            #endregion
            #region LieuAfficheeHistorique
            // Holds only IDBdPorc and IdUtilisateur text next to the common columns. No foreign
            // key and no index are created for this table.
            await DataService.ExecuteAsync(@"
				CREATE TABLE LieuAfficheeHistorique (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    IDBdPorc VARCHAR(50) NOT NULL,
                    IdUtilisateur VARCHAR(255) NOT NULL,
					LastUpdateDate TEXT NOT NULL
				)").ConfigureAwait(false);
            #endregion
            #region Groupement
            // InterdictionChauffeur and SaisieDchChauffeur are NOT NULL with DEFAULT 0, so inserts
            // that omit them still succeed. The upgrade path adds both columns with the same
            // declaration.
            await DataService.ExecuteAsync(@"
				CREATE TABLE Groupement (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    IDBdPorc VARCHAR(50) NOT NULL,
					Nom VARCHAR(50) COLLATE NOCASE NULL,
					Adresse TEXT COLLATE NOCASE NULL,
					CodePostal VARCHAR(10) NULL,
					Commune VARCHAR(80) COLLATE NOCASE NULL,
					InterdictionChauffeur INTEGER NOT NULL DEFAULT 0,
					SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0,
					LastUpdateDate TEXT NOT NULL
				)").ConfigureAwait(false);
            // Nom and Commune get indexes here, but CodePostal does not, unlike Abattoir.
            await DataService.ExecuteAsync("CREATE INDEX IX_Groupement_Nom ON Groupement(Nom)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_Groupement_Commune ON Groupement(Commune)").ConfigureAwait(false);
            #endregion
            #region GroupementHistorique
            // Keeps its own copy of the two chauffeur flags next to the link to Groupement. When
            // enforcement is on, deleting the Groupement deletes these rows.
            await DataService.ExecuteAsync(@"
				CREATE TABLE GroupementHistorique (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    IDGroupement INTEGER NOT NULL,
					LastUpdateDate TEXT NOT NULL,
					InterdictionChauffeur INTEGER NOT NULL DEFAULT 0,
					SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0,
                    FOREIGN KEY(IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE
				)").ConfigureAwait(false);
            // The first index supports the cascade from Groupement; the second supports lookups by
            // date.
            await DataService.ExecuteAsync("CREATE INDEX IX_GroupementHistorique_IDGroupement ON GroupementHistorique(IDGroupement)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_GroupementHistorique_LastUpdateDate ON GroupementHistorique(LastUpdateDate)").ConfigureAwait(false);
            #endregion
            #region UsagerAbatteurHistorique
            // Unlike the other history tables, Nom is required here while IDBdPorc may be null.
            // The table has no link to a parent table.
            await DataService.ExecuteAsync(@"
				CREATE TABLE UsagerAbatteurHistorique (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDBdPorc VARCHAR(50) NULL,
					Nom VARCHAR(30) COLLATE NOCASE NOT NULL,
					Adresse TEXT COLLATE NOCASE NULL,
					CodePostal VARCHAR(10) NULL,
					Commune VARCHAR(30) COLLATE NOCASE NULL,
					LastUpdateDate INTEGER NOT NULL
				)").ConfigureAwait(false);
            // IDBdPorc is nullable, so the second index also holds entries for rows without one.
            await DataService.ExecuteAsync("CREATE INDEX IX_UsagerAbatteurHistorique_LastUpdateDate ON UsagerAbatteurHistorique(LastUpdateDate)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_UsagerAbatteurHistorique_IDBdPorc ON UsagerAbatteurHistorique(IDBdPorc)").ConfigureAwait(false);
            #endregion
            #region Tournee
            // IDCamion references Camion, which is created further down. SQLite does not need the
            // parent table to exist when a foreign key is declared, only when the constraint is
            // checked. IDCamion is nullable, so a Tournee without a truck is allowed. Deleting a
            // Camion deletes its tournées, which in turn cascades to their Etape rows and on to
            // the rows below them.
            await DataService.ExecuteAsync(@"
				    CREATE TABLE Tournee (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        IDCamion INTEGER NULL,
                        IDChauffeur VARCHAR(30) NOT NULL,
                        Type INTEGER NOT NULL,
                        Etat INTEGER NOT NULL,
                        DateHeureCreation INTEGER NOT NULL,   
                        CreePar VARCHAR(50) NULL,     
                        CreeLe INTEGER NULL,   
                        DateHeureEnvoi INTEGER NULL,          
					    LastUpdateDate INTEGER NOT NULL,
                        FOREIGN KEY(IDCamion) REFERENCES Camion(ID) ON DELETE CASCADE
				    )").ConfigureAwait(false);
            // IDChauffeur is text with no foreign key. Its index lets filters on the driver code
            // use an index instead of a scan.
            await DataService.ExecuteAsync("CREATE INDEX IX_Tournee_IDCamion ON Tournee(IDCamion)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_Tournee_IDChauffeur ON Tournee(IDChauffeur)").ConfigureAwait(false);
            #endregion
            #region Etape
            // The site fields, from IDBdPorcSite through CommuneSite, are copied onto the step
            // rather than linked, so later changes to a site row do not alter steps already saved.
            // Two foreign keys target Groupement, through IDGroupement and through
            // IDOperateurTransport, and both cascade: deleting a Groupement removes steps that use
            // it in either column. Deleting the parent Tournee removes its steps. The mortality
            // and counting-error columns default to 0.
            await DataService.ExecuteAsync(@"
				    CREATE TABLE Etape (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        IDTournee INTEGER NOT NULL,
                        Type INTEGER NOT NULL,
                        Etat INTEGER NOT NULL,
                        Ordre INTEGER NOT NULL,
                        IDOperateurTransport INTEGER NULL,
                        TypeSite INTEGER NOT NULL,
                        IDBdPorcSite VARCHAR(12) NULL,
                        NomImmatriculationSite VARCHAR(30) NULL,
					    CodePaysSite VARCHAR(2) NULL,
					    RaisonSocialeSite VARCHAR(30) NULL,
					    AdresseSite TEXT COLLATE NOCASE NULL,
					    CodePostalSite VARCHAR(10) NULL,
					    CommuneSite VARCHAR(30) COLLATE NOCASE NULL,
                        DateHeurePrevu INTEGER NOT NULL,
                        DateHeureEtape INTEGER NOT NULL,
                        Duree INTEGER NULL,
                        Commentaire TEXT COLLATE NOCASE NULL,
                        Photo BLOB NULL,
                        CamionVideAvant INTEGER NULL,
                        CamionVideApres INTEGER NULL,
                        NombreMortsChetifs INTEGER NOT NULL DEFAULT 0,
                        NombreMortsTransport INTEGER NOT NULL DEFAULT 0,
                        NombreMortsAccident INTEGER NOT NULL DEFAULT 0,
                        NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0,
                        ErreurComptage INTEGER NOT NULL DEFAULT 0,
                        Longitude REAL NULL,
                        Latitude REAL NULL,
                        DateHeureEnvoi INTEGER NULL,
					    LastUpdateDate INTEGER NOT NULL,
                        Lien VARCHAR(100) NULL,
                        NumeroCertificat VARCHAR(100) NULL,
                        InterdictionChauffeur INTEGER NULL,
                        SaisieDchChauffeur INTEGER NULL,
                        SignatureDestinataire BLOB NULL,
                        TypeCommercialisation INT NULL,
                        IDGroupement INTEGER NULL,
                        ElevageIndependant INTEGER NULL,
                        FOREIGN KEY(IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE,
                        FOREIGN KEY(IDTournee) REFERENCES Tournee(ID) ON DELETE CASCADE,
                        FOREIGN KEY(IDOperateurTransport) REFERENCES Groupement(ID) ON DELETE CASCADE
				    )").ConfigureAwait(false);
            // IDTournee backs the cascade from Tournee. Etat supports filtering steps by state.
            await DataService.ExecuteAsync("CREATE INDEX IX_Etape_IDTournee ON Etape(IDTournee)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_Etape_Etat ON Etape(Etat)").ConfigureAwait(false);
            #endregion
            #region BonEnlevement
            // Loading site, owner site and unloading site are each stored as copied columns, and
            // only the loading site also keeps a foreign key, IDSiteChargement. Deleting the
            // loading Etape (IDEtapeChargement) deletes the bon. Deleting the unloading Etape only
            // sets IDEtapeDechargement to NULL, so the bon outlives it. NotificationEstDeleguee
            // defaults to 1, the only default in this table that is not 0.
            await DataService.ExecuteAsync(@"
				CREATE TABLE BonEnlevement (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    Etat INTEGER NOT NULL,
                    TypeBonEnlevement INTEGER NOT NULL,
					IDSiteChargement INTEGER NULL,
                    IDBdPorcSiteChargement VARCHAR(12) NULL,
                    NomImmatriculationSiteChargement VARCHAR(30) NULL,
					CodePaysSiteChargement VARCHAR(2) NULL,
					RaisonSocialeSiteChargement VARCHAR(30) NULL,
					AdresseSiteChargement TEXT COLLATE NOCASE NULL,
					CodePostalSiteChargement VARCHAR(10) NULL,
					CommuneSiteChargement VARCHAR(30) COLLATE NOCASE NULL,
                    IDMSiteProprietaire VARCHAR(12) NULL,
                    NomSiteProprietaire VARCHAR(30) NULL,
					CodePaysSiteProprietaire VARCHAR(2) NULL,
					RaisonSocialeSiteProprietaire VARCHAR(30) NULL,
					AdresseSiteProprietaire TEXT COLLATE NOCASE NULL,
					CodePostalSiteProprietaire VARCHAR(10) NULL,
					CommuneSiteProprietaire VARCHAR(30) COLLATE NOCASE NULL,
                    SiteDechargementInconnu INTEGER NULL,
                    IDSiteDechargement INTEGER NULL,
                    IDBdPorcSiteDechargement VARCHAR(30) NULL,
                    NomImmatriculationSiteDechargement VARCHAR(30) NULL,
					CodePaysSiteDechargement VARCHAR(2) NULL,
					RaisonSocialeSiteDechargement VARCHAR(30) NULL,
					AdresseSiteDechargement TEXT COLLATE NOCASE NULL,
					CodePostalSiteDechargement VARCHAR(10) NULL,
					CommuneSiteDechargement VARCHAR(30) COLLATE NOCASE NULL,
                    TypeCommercialisation INTEGER NOT NULL,
                    ElevageIndependant INTEGER NULL,
                    IDGroupement INTEGER NULL,
                    UsagerAbatteurRenseigne INTEGER NULL,
                    IDUsagerAbatteur INTEGER NULL,
                    NomUsagerAbatteur TEXT COLLATE NOCASE NULL,
                    ICAATransmettre INTEGER NULL,
                    EstIndemneTrichine INTEGER NULL,
                    PleinAir INTEGER NULL,
                    TotalPorcsICA INTEGER NOT NULL DEFAULT 0,
                    TotalReformesICA INTEGER NOT NULL DEFAULT 0,
                    DemarcheQualiteInitialisee INTEGER NOT NULL DEFAULT 0,
                    SaisieContremarqueAutorisee INTEGER NOT NULL DEFAULT 0,
                    ContremarqueRenseignee INTEGER NULL,					
                    DateHeureDernierRepas INTEGER NULL,
                    HeureMiseQuai INTEGER NULL,
                    CommentaireLot TEXT COLLATE NOCASE NULL,
                    PhotoLot BLOB NULL,
                    NotificationEstDeleguee INTEGER NOT NULL DEFAULT 1,
                    DateCreation INTEGER NOT NULL,
                    LastUpdateDate TEXT NOT NULL,
                    DateEnvoi INTEGER NULL,
                    DateHeureEnlevement INTEGER NULL,
                    IDOperateurTransport INTEGER NULL,
                    DureeChargement INTEGER NULL,
					Transporteur VARCHAR(80) NULL,
					NumeroAgrement VARCHAR(45) NULL,
					CodeChauffeur VARCHAR(30) NULL,
					Immatriculation VARCHAR(25) NULL,
                    CommentaireChauffeur TEXT COLLATE NOCASE NULL,
                    PhotoChauffeur BLOB NULL,
                    DateHeureDechargement INTEGER NULL,
					IdentifiantEtape VARCHAR(16) NULL,
                    TypeLieuEtape INTEGER NULL,
                    DateHeureEtape INTEGER NULL,
					IdentifiantEtapeChargement VARCHAR(16) NULL,
                    DateHeureEtapeChargement INTEGER NULL,
                    Longitude REAL NULL,
                    Latitude REAL NULL,
                    CamionVideAvant INTEGER NULL,
                    CamionVideApres INTEGER NULL,
                    EleveurTransportLuiMeme INTEGER NULL,
                    IDEtapeChargement INTEGER NULL,
                    IDEtapeDechargement INTEGER NULL,
                    Lien VARCHAR(100) NULL,
                    NumeroCertificat VARCHAR(100) NULL,
                    SignatureDestinataire BLOB NULL,
                    FOREIGN KEY(IDSiteChargement) REFERENCES SiteChargement(ID) ON DELETE CASCADE,
                    FOREIGN KEY(IDGroupement) REFERENCES Groupement(ID) ON DELETE CASCADE,
                    FOREIGN KEY(IDOperateurTransport) REFERENCES Groupement(ID) ON DELETE CASCADE,
                    FOREIGN KEY(IDEtapeChargement) REFERENCES Etape(ID) ON DELETE CASCADE,
                    FOREIGN KEY(IDEtapeDechargement) REFERENCES Etape(ID) ON DELETE SET NULL
				)").ConfigureAwait(false);
            // Seven indexes in all, one per link or filter column. They let cascades from
            // SiteChargement, Groupement and Etape find dependent bons by index;
            // IDSiteDechargement is indexed although it has no foreign key.
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevement_IDSiteChargement ON BonEnlevement(IDSiteChargement)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevement_Etat ON BonEnlevement(Etat)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevement_IDGroupement ON BonEnlevement(IDGroupement)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevement_IDSiteDechargement ON BonEnlevement(IDSiteDechargement)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevement_IDOperateurTransport ON BonEnlevement(IDOperateurTransport)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevement_IDEtapeChargement ON BonEnlevement(IDEtapeChargement)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevement_IDEtapeDechargement ON BonEnlevement(IDEtapeDechargement)").ConfigureAwait(false);
            #endregion
            #region Camion
            // Created after Tournee even though Tournee refers to it, which SQLite allows as
            // described above. Favori defaults to 0, while EstAjouteManuellement has no default
            // and must be supplied on every insert.
            await DataService.ExecuteAsync(@"
				    CREATE TABLE Camion (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        IDChauffeur VARCHAR(30) NOT NULL,
                        Immatriculation VARCHAR(20) COLLATE NOCASE NOT NULL,
                        EstAjouteManuellement INTEGER NOT NULL,
					    LastUpdateDate INTEGER NOT NULL,
                        Favori INTEGER NOT NULL DEFAULT 0
				    )").ConfigureAwait(false);
            // Immatriculation is NOCASE and this index is not unique, so the same plate may appear
            // on several rows.
            await DataService.ExecuteAsync("CREATE INDEX IX_Camion_Immatriculation ON Camion(Immatriculation)").ConfigureAwait(false);
            #endregion
            #region CentreRassemblement
            // IDBdPorc is required and, through the index that follows, unique; the address fields
            // are optional.
            await DataService.ExecuteAsync(@"
				    CREATE TABLE CentreRassemblement (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        IDBdPorc VARCHAR(12) NOT NULL,
                        Civilite VARCHAR(4) NULL,
					    Nom VARCHAR(30) COLLATE NOCASE NULL,
					    Adresse TEXT COLLATE NOCASE NULL,
					    CodePostal VARCHAR(10) NULL,
					    Commune VARCHAR(80) COLLATE NOCASE NULL,                
					    LastUpdateDate INTEGER NOT NULL
				    )").ConfigureAwait(false);
            // IDBdPorc has no NOCASE collation, so this unique index compares case-sensitively.
            // 'ab' and 'AB' count as two different keys, unlike the IDM index on SiteChargement.
            await DataService.ExecuteAsync("CREATE UNIQUE INDEX IX_CentreRassemblement_IDBdPorc ON CentreRassemblement(IDBdPorc)").ConfigureAwait(false);
            #endregion
            #region TypePorc
            // Reference table, seeded right after it is created. Lot and OriginePorc point at it
            // through IDTypePorc with no ON DELETE action. With enforcement on, a type still used
            // by one of their rows cannot be deleted.
            await DataService.ExecuteAsync(@"
				CREATE TABLE TypePorc (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    Libelle VARCHAR(30) COLLATE NOCASE NOT NULL,
                    TypeMouvement INTEGER NOT NULL,
                    PoidsObligatoire INTEGER NOT NULL,
					LastUpdateDate TEXT NOT NULL
				)").ConfigureAwait(false);

            // Each seed row is built with string.Format: {0} is the explicit ID, {1} a new Guid in
            // quotes, {2} the integer value of TypeMouvementPorcs.ADepecer, and {3} the current
            // local date as text. This first call stores ID 1 with label 'Réformes' and
            // PoidsObligatoire 0. All nine seed rows use the same TypeMouvement value.
            await DataService.ExecuteAsync(string.Format(@"
                            INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                            VALUES ({0}, '{1}', 'Réformes', {2}, 0, '{3}');",
                    1, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // ID 2, with PoidsObligatoire 0.
            await DataService.ExecuteAsync(string.Format(@"
                            INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                            VALUES ({0}, '{1}', 'Porcs charcutiers', {2}, 0, '{3}');",
                    2, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // PoidsObligatoire is 1 only for the two Porcelets rows, IDs 3 and 4; every other seed
            // row stores 0.
            await DataService.ExecuteAsync(string.Format(@"
                            INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                            VALUES ({0}, '{1}', 'Porcelets 8 kg', {2}, 1, '{3}');",
                    3, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // ID 4, the second row with PoidsObligatoire set to 1.
            await DataService.ExecuteAsync(string.Format(@"
                            INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                            VALUES ({0}, '{1}', 'Porcelets 25 kg', {2}, 1, '{3}');",
                    4, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // ID 5.
            await DataService.ExecuteAsync(string.Format(@"
                            INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                            VALUES ({0}, '{1}', 'Reproducteurs', {2}, 0, '{3}');",
                    5, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // ID 6.
            await DataService.ExecuteAsync(string.Format(@"
                            INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                            VALUES ({0}, '{1}', 'Sangliers', {2}, 0, '{3}');",
                    6, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // IDs are given explicitly, so insertion order has no effect on them: this row gets 8
            // even though it is inserted before the row with 7. Because ID is the rowid, running
            // these inserts a second time on the same table fails on the first duplicate ID.
            await DataService.ExecuteAsync(string.Format(@"
                             INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                             VALUES ({0}, '{1}', 'Cochettes', {2}, 0, '{3}');",
                    8, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // ID 7, inserted after ID 8.
            await DataService.ExecuteAsync(string.Format(@"
                             INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                             VALUES ({0}, '{1}', 'Coches', {2}, 0, '{3}');",
                    7, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));

            // Last seed row, ID 9. The seeded IDs cover 1 to 9 without a gap, so SQLite's next
            // automatic ID for this table is 10.
            await DataService.ExecuteAsync(string.Format(@"
                             INSERT INTO TypePorc (ID, GUID, Libelle, TypeMouvement, PoidsObligatoire, LastUpdateDate) 
                             VALUES ({0}, '{1}', 'Verrats', {2}, 0, '{3}');",
                    9, Guid.NewGuid(), (int)TypeMouvementPorcs.ADepecer, DateTime.Now.ToString("yyyy/MM/dd")));
            #endregion
            #region Lot
            // Each lot belongs to one BonEnlevement and is deleted with it. Its IDTypePorc link
            // has no action, so it blocks deleting a referenced type while enforcement is on.
            // SQLite does not enforce VARCHAR lengths, so VARCHAR(7) on Tatouage does not stop
            // longer values.
            await DataService.ExecuteAsync(@"
				CREATE TABLE Lot (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDBonEnlevement INTEGER NOT NULL,
                    IDTypePorc INTEGER NOT NULL,                    
                    NombreEleveur INTEGER NULL,
                    NombrePrevu INTEGER NULL,
                    NombreCharge INTEGER NULL,
                    NombreDecharge INTEGER NULL,
                    Tatouage VARCHAR(7) COLLATE NOCASE NULL,
                    Poids REAL NULL,
					LastUpdateDate TEXT NOT NULL,
                    FOREIGN KEY(IDBonEnlevement) REFERENCES BonEnlevement(ID) ON DELETE CASCADE,
                    FOREIGN KEY(IDTypePorc) REFERENCES TypePorc(ID)
				)").ConfigureAwait(false);
            // Supports the cascade from BonEnlevement and lookups of a bon's lots.
            await DataService.ExecuteAsync("CREATE INDEX IX_Lot_IDBonEnlevement ON Lot(IDBonEnlevement)").ConfigureAwait(false);
            #endregion
            #region OriginePorc
            // Rows hang off an Etape and are deleted with it. NombreCharge and IDTypePorc are
            // required, while NombreDisponible may be null.
            await DataService.ExecuteAsync(@"
				    CREATE TABLE OriginePorc (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        IDEtape INTEGER NOT NULL,
                        IDM VARCHAR(12) COLLATE NOCASE NOT NULL,
                        NombreDisponible INTEGER NULL,
                        NombreCharge INTEGER NOT NULL,
                        IDTypePorc INTEGER NOT NULL,
					    LastUpdateDate INTEGER NOT NULL,
                        FOREIGN KEY(IDEtape) REFERENCES Etape(ID) ON DELETE CASCADE,
                        FOREIGN KEY(IDTypePorc) REFERENCES TypePorc(ID)
				    )").ConfigureAwait(false);

            // Index names share one namespace across the whole database, so no other index or
            // table may reuse the name IDEtape.
            await DataService.ExecuteAsync("CREATE INDEX IDEtape ON OriginePorc(IDEtape)").ConfigureAwait(false);
            #endregion
            #region SiteDemarcheQualite
            // Belongs to a SiteChargement and is deleted with it. Code and Libelle compare
            // case-insensitively.
            await DataService.ExecuteAsync(@"
				CREATE TABLE SiteDemarcheQualite (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDSiteChargement INTEGER NOT NULL,
                    Code VARCHAR(25) COLLATE NOCASE NOT NULL,
                    Libelle VARCHAR(95) COLLATE NOCASE NOT NULL,
					LastUpdateDate TEXT NOT NULL,
                    FOREIGN KEY(IDSiteChargement) REFERENCES SiteChargement(ID) ON DELETE CASCADE
				)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_SiteDemarcheQualite_IDSiteChargement ON SiteDemarcheQualite(IDSiteChargement)").ConfigureAwait(false);
            #endregion
            #region BonEnlevementDemarcheQualite
            // Rows are deleted with their BonEnlevement and with the SiteDemarcheQualite they
            // point to. IDSiteDemarcheQualite is nullable, and SQLite does not check a foreign key
            // whose value is NULL. LibelleDemarcheQualiteAutre and Photo are both optional.
            await DataService.ExecuteAsync(@"
				CREATE TABLE BonEnlevementDemarcheQualite (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDBonEnlevement INTEGER NOT NULL,
                    IDSiteDemarcheQualite INTEGER NULL,
                    LibelleDemarcheQualiteAutre VARCHAR(30) COLLATE NOCASE NULL,
                    Photo BLOB NULL,
					LastUpdateDate TEXT NOT NULL,
                    FOREIGN KEY(IDBonEnlevement) REFERENCES BonEnlevement(ID) ON DELETE CASCADE
                    FOREIGN KEY(IDSiteDemarcheQualite) REFERENCES SiteDemarcheQualite(ID) ON DELETE CASCADE
				)").ConfigureAwait(false);
            // Only the BonEnlevement link is indexed on this table.
            await DataService.ExecuteAsync("CREATE INDEX IX_BonEnlevementDemarcheQualite_IDBonEnlevement ON BonEnlevementDemarcheQualite(IDBonEnlevement)").ConfigureAwait(false);
            #endregion
            #region Contremarque
            // Each row holds a Tatouage and a count for one BonEnlevement and is deleted with it.
            await DataService.ExecuteAsync(@"
				CREATE TABLE Contremarque (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDBonEnlevement INTEGER NOT NULL,
                    Tatouage VARCHAR(7) COLLATE NOCASE NOT NULL,
                    Nombre INTEGER NOT NULL,                    
					LastUpdateDate TEXT NOT NULL,
                    FOREIGN KEY(IDBonEnlevement) REFERENCES BonEnlevement(ID) ON DELETE CASCADE
				)").ConfigureAwait(false);
            // Supports the cascade from BonEnlevement.
            await DataService.ExecuteAsync("CREATE INDEX IX_Contremarque_IDBonEnlevement ON Contremarque(IDBonEnlevement)").ConfigureAwait(false);
            #endregion
            #region ReponseQuestionICA
            // Answers are stored as NomQuestion and ValeurReponse text pairs, both
            // case-insensitive. No unique constraint stops the same NomQuestion from appearing
            // twice for one bon.
            await DataService.ExecuteAsync(@"
				CREATE TABLE ReponseQuestionICA (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
					IDBonEnlevement INTEGER NOT NULL,
                    NomQuestion VARCHAR(50) COLLATE NOCASE NOT NULL,
                    ValeurReponse TEXT COLLATE NOCASE NOT NULL,                    
					LastUpdateDate TEXT NOT NULL,
                    FOREIGN KEY(IDBonEnlevement) REFERENCES BonEnlevement(ID) ON DELETE CASCADE
				)").ConfigureAwait(false);
            // Supports the cascade from BonEnlevement.
            await DataService.ExecuteAsync("CREATE INDEX IX_ReponseQuestionICA_IDBonEnlevement ON ReponseQuestionICA(IDBonEnlevement)").ConfigureAwait(false);
            #endregion
            #region Nombre
            // Both parent links are nullable and both cascade. A row may therefore belong to an
            // Etape, a BonEnlevement, both or neither, and it is deleted when either parent goes.
            // IDTypePorc is required but, unlike in Lot and OriginePorc, carries no foreign key to
            // TypePorc.
            await DataService.ExecuteAsync(@"
				    CREATE TABLE Nombre (
                        ID INTEGER PRIMARY KEY,
                        GUID GUID NOT NULL,
                        Type INTEGER NOT NULL,
                        IDEtape INTEGER NULL,
                        IDBonEnlevement INTEGER NULL,
                        IDTypePorc INTEGER NOT NULL,
                        NombreAnimaux INTEGER NULL,
                        NombreAnnonces INTEGER NULL,
                        NombreMorts INTEGER NULL,
                        NombreSupplementaires INTEGER NULL,
                        PoidsTotalPorcelet INTEGER NULL,
                        NombreMortsChetifs INTEGER NULL ,
                        NombreMortsTransport INTEGER NULL,
                        NombreMortsAccident INTEGER NULL,
                        NombreMortsEuthanasie INTEGER NULL,
                        ErreurComptage INTEGER NULL,
                        LastUpdateDate INTEGER NOT NULL,
                        FOREIGN KEY(IDEtape) REFERENCES Etape(ID) ON DELETE CASCADE
                        FOREIGN KEY(IDBonEnlevement) REFERENCES BonEnlevement(ID) ON DELETE CASCADE
				    )").ConfigureAwait(false);
            // One index per parent link, so a cascade from either Etape or BonEnlevement finds its
            // rows by index.
            await DataService.ExecuteAsync("CREATE INDEX IX_Nombre_IDEtape ON Nombre(IDEtape)").ConfigureAwait(false);
            await DataService.ExecuteAsync("CREATE INDEX IX_Nombre_IDBonEnlevement ON Nombre(IDBonEnlevement)").ConfigureAwait(false);
            #endregion
            #endregion

            #region Questionnaire
            // UNIQUE (CodeQuestionnaire, Version) lets each code be stored once per version. Code
            // 'Q1' may exist at versions 1 and 2, but a second 'Q1' at version 2 is rejected.
            // VARCHAR2(255) contains CHAR, so SQLite gives Titre TEXT affinity.
            await DataService.ExecuteAsync(@"
                CREATE TABLE Questionnaire (
                  ID INTEGER PRIMARY KEY,
                  GUID GUID NOT NULL,
                  CodeQuestionnaire VARCHAR(12) NOT NULL,
                  TypeQuestionnaire VARCHAR(12) NOT NULL,
                  DatePublication INTEGER NULL,
                  Titre VARCHAR2(255) NULL,
                  Version INTEGER NOT NULL,
                  HasCommentaire INTEGER NOT NULL DEFAULT 0,
                  Disponible INTEGER NOT NULL DEFAULT 0,
                  Parametres VARCHAR(2000) NULL,
                  ParametresTypeQuestionnaire VARCHAR(4000) NULL,
                  IDBdPorc VARCHAR(50) NOT NULL,
                  LastUpdateDate INTEGER NOT NULL,
                  CONSTRAINT uq_Questionnaire UNIQUE (CodeQuestionnaire, Version)
                )
            ").ConfigureAwait(false);
            #endregion Questionnaire

            #region Page
            // ON UPDATE CASCADE makes pages follow a change of their questionnaire's ID. Deleting
            // the questionnaire deletes its pages, and through the Question and Reponse links the
            // whole tree below them.
            await DataService.ExecuteAsync(@"
                CREATE TABLE Page (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
  	                QuestionnaireId INTEGER NOT NULL,
	                CodePage VARCHAR(12) NULL,
	                NomPage VARCHAR(12) NULL,
  	                Ordre INTEGER NULL,
                    HasCommentaire INTEGER NOT NULL DEFAULT 0,
                    HasPlanAction INTEGER NOT NULL DEFAULT 0,
                    IsAddon INTEGER NULL,
                    IDBdPorc VARCHAR(50) NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    FOREIGN KEY (QuestionnaireId) REFERENCES Questionnaire (ID) ON DELETE CASCADE ON UPDATE CASCADE
                )
            ").ConfigureAwait(false);
            #endregion Page

            #region Question
            // PageId is nullable, so a question without a page is accepted. Deleting or
            // renumbering a page cascades to its questions. BulleAideImg is kept inline in the row
            // as a BLOB.
            await DataService.ExecuteAsync(@"
                CREATE TABLE Question (
                  ID INTEGER PRIMARY KEY,
                  GUID GUID NOT NULL,
                  CodeQuestion VARCHAR2(1023) NULL,
                  Ordre INTEGER NULL,
                  Libelle VARCHAR(1023) NULL,
                  Attribut VARCHAR(2000) NULL,
                  Format VARCHAR(255) NULL,
                  Commentaire INTEGER NOT NULL DEFAULT 0,
                  Obligatoire INTEGER NOT NULL DEFAULT 0,
                  Display VARCHAR(1000) NULL,
                  BulleAide VARCHAR(1000) NULL,
                  AideWeb VARCHAR(2047) NULL,
                  BulleAideImg BLOB NULL,
                  Webhook VARCHAR(256) NULL,
                  Mask VARCHAR(256) NULL,
                  Autre VARCHAR(1000) NULL,
                  PlanActionDefault VARCHAR(4000) NULL,
                  JsonTemplate VARCHAR(4000) NULL,
                  IDBdPorc VARCHAR(50) NOT NULL,
                  LastUpdateDate INTEGER NOT NULL,
                  PageId INTEGER,
                  FOREIGN KEY (PageId) REFERENCES Page (ID) ON DELETE CASCADE ON UPDATE CASCADE
                )
            ").ConfigureAwait(false);
            #endregion Question

            #region Reponse
            // IsSelected and HasPlanAction are declared VARCHAR(1000), so SQLite gives them TEXT
            // affinity. An integer 1 written to either column is therefore stored and read back as
            // the text '1'. Rows follow their Question on delete and on ID change.
            await DataService.ExecuteAsync(@"
                CREATE TABLE Reponse (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    Intitule VARCHAR(1000),
                    Valeur VARCHAR(1000),
                    Ordre INTEGER,
                    Poids INTEGER,
                    Attribut VARCHAR(1000) NULL,
                    IsSelected VARCHAR(1000) NULL,
                    HasPlanAction VARCHAR(1000) NULL,
                    IDBdPorc VARCHAR(50) NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    QuestionId INTEGER,
                    FOREIGN KEY (QuestionId)
                            REFERENCES Question (ID)
                            ON DELETE CASCADE
                            ON UPDATE CASCADE
                )
            ").ConfigureAwait(false);
            #endregion Reponse

            #region UtilisateurReponse
            // Has no foreign keys: AuditId, QuestionnaireId, PageId, QuestionId and ReponseId are
            // plain integers, so deleting an audit or questionnaire leaves these rows in place.
            // The unique constraint allows one row per audit, page, question and response.
            // QuestionnaireId is not part of that constraint.
            await DataService.ExecuteAsync(@"
                CREATE TABLE UtilisateurReponse (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    AuditId INTEGER NOT NULL,
                    QuestionnaireId INTEGER NOT NULL,
                    PageId INTEGER NOT NULL,
                    QuestionId INTEGER NOT NULL,
                    ReponseId INTEGER NOT NULL,
                    Valeur VARCHAR(256),
                    Commentaire VARCHAR(256),
                    PlanAction VARCHAR,
                    BloqueEnContreVisite INTEGER,
                    DateMaj INTEGER NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    CONSTRAINT uq_UtilisateurReponse UNIQUE (AuditId, PageId, QuestionId, ReponseId)
                )
            ").ConfigureAwait(false);
            #endregion UtilisateurReponse

            #region MessageServeur
            // At most one row per AuditId, PageId and QuestionId. Like UtilisateurReponse, this
            // table has no foreign keys, so deleting an audit or question leaves its messages in
            // place.
            await DataService.ExecuteAsync(@"
                CREATE TABLE MessageServeur (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    AuditId INTEGER NOT NULL,
                    QuestionnaireId INTEGER NOT NULL,
                    PageId INTEGER NOT NULL,
                    QuestionId INTEGER NOT NULL,
                    Message VARCHAR(256) NULL,
                    Commentaire VARCHAR(256),
                    DateMaj INTEGER NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    CONSTRAINT uq_UtilisateurReponse UNIQUE (AuditId, PageId, QuestionId)
                )
            ").ConfigureAwait(false);
            #endregion MessageServeur

            #region Audit
            // The questionnaire link has ON UPDATE CASCADE but no delete action. With enforcement
            // on, a questionnaire that still has audits therefore cannot be deleted, even though
            // its pages would cascade. SQLite has no date type and gives DATETIME columns NUMERIC
            // affinity. DateSynchronisation, Signature1 and Signature2 are the Audit columns that
            // the upgrade path adds with ALTER TABLE.
            await DataService.ExecuteAsync(@"
                CREATE TABLE Audit (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    Utilisateur VARCHAR(255),
                    Etat INTEGER NOT NULL,
                    IsPlanActionByQuestion INTEGER NULL,
                    HideBackgroundRecap INTEGER NULL,
                    DateCreation DATETIME,
                    DateRecuperation DATETIME NULL,
                    DateSynchronisation DATETIME NULL,
                    AncienneNote VARCHAR(255) NULL,
                    Etape VARCHAR(255) NULL,
                    Nom TEXT,
                    Signature BLOB NULL,
                    Signature2 BLOB NULL,
                    Signature1 BLOB NULL,
                    Parametres VARCHAR(2000),
                    IDBdPorcAuditParent VARCHAR(50) NULL,
                    IDBdPorc VARCHAR(50) NOT NULL,
                    IdQuestionnaire INTEGER NOT NULL,
				    LastUpdateDate TEXT NOT NULL,
                    EnCours INTEGER NOT NULL DEFAULT 0,
                    FOREIGN KEY (IdQuestionnaire)
                            REFERENCES Questionnaire (ID)
                            ON UPDATE CASCADE
                )
            ").ConfigureAwait(false);
            #endregion Audit

            #region ParametrageAudit
            // Key and value rows attached to an audit. OnUpgradeAsync repeats this same definition
            // for versions 88 to 90, so any change here has to be made in both places for fresh
            // and upgraded databases to match.
            await DataService.ExecuteAsync(@"
                CREATE TABLE ParametrageAudit (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    AuditId INTEGER NOT NULL,
                    Cle VARCHAR(255) NOT NULL,
                    Valeur VARCHAR(255),
                    FOREIGN KEY (AuditId)
                            REFERENCES Audit (ID)
                            ON UPDATE CASCADE
                )
            ").ConfigureAwait(false);
            #endregion ParametrageAudit

            #region ParametrageAppli
            // UNIQUE (Cle, Valeur) forbids an identical key and value pair but lets one Cle hold
            // several values. SQLite treats NULLs as distinct in a UNIQUE constraint, so two rows
            // with the same Cle and a null Valeur are both accepted.
            await DataService.ExecuteAsync(@"
                CREATE TABLE ParametrageAppli (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    Cle VARCHAR(255) NOT NULL,
                    Valeur VARCHAR(255),
                    CONSTRAINT uq_ParametrageAppli UNIQUE (Cle, Valeur)
                )
            ").ConfigureAwait(false);
            #endregion ParametrageAppli

            #region Webservice
            // Code and Nom are nullable, and SQLite treats NULLs in a UNIQUE constraint as
            // distinct. Two rows for the same QuestionId whose Code or Nom is null therefore never
            // clash.
            await DataService.ExecuteAsync(@"
                CREATE TABLE Webresult (
                    ID INTEGER PRIMARY KEY,
                    GUID GUID NOT NULL,
                    LastUpdateDate INTEGER NOT NULL,
                    QuestionId INTEGER NOT NULL,
                    Url VARCHAR(255) NOT NULL,
                    Code VARCHAR(255),
                    Nom VARCHAR(255),
                    CONSTRAINT uq_webresult UNIQUE (QuestionId, Code, Nom)
                )
            ").ConfigureAwait(false);
            #endregion Webservice

            #region NotificationMessage

            // No foreign key or index is created. Nouvelle defaults to 0 and DatePublication may
            // be null.
            await DataService.ExecuteAsync(@"
                CREATE TABLE NotificationMessage (
                  ID INTEGER PRIMARY KEY,
                  GUID GUID NOT NULL,
                  User VARCHAR(255) NOT NULL,
                  Titre VARCHAR(255) NOT NULL,
                  Message VARCHAR(255) NOT NULL,
                  DatePublication INTEGER NULL,
                  TypeNotif VARCHAR2(255) NULL,
                  Nouvelle INTEGER NOT NULL DEFAULT 0,
                  IDBdPorc VARCHAR(50) NOT NULL,
                  LastUpdateDate INTEGER NOT NULL
                )
            ").ConfigureAwait(false);

            #endregion NotificationMessage
        }

        #region

        /// <summary>
        /// Chooses one path from oldVersion alone. At 87 or below the database is rebuilt. Above
        /// that, exactly one branch matches the version being left, and it runs every change
        /// between that version and the current schema, so branches never run one after another.
        /// For example, oldVersion 103 runs three ALTER TABLE statements and 97 runs thirteen. An
        /// oldVersion above 87 that no branch matches sends the analytics event and changes
        /// nothing.
        /// </summary>
        protected async override Task OnUpgradeAsync(int oldVersion, int newVersion)
        {
            // Destruction de la BDD & recréation de la BDD
            if (oldVersion <= 87)
            {
                // OnCreateAsync then issues plain CREATE TABLE statements, which SQLite rejects
                // for any table name that still exists. This call therefore has to leave none of
                // those tables in place.
                this.DataService.DropDatabase();
                // Recreates the current schema, including the nine TypePorc seed rows.
                await OnCreateAsync();
                // Shown only on this rebuild path, after the schema is back, using two
                // BusinessResources strings.
                await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ReinitialisationApplicationObligatoire, BusinessResources.Avertissement);
            }
            else
            {
                // Only SQLiteException is caught here. Any other exception propagates to the
                // caller of OnUpgradeAsync.
                try
                {
                    // Sent before any statement runs: for oldVersion 97 the event name is
                    // 'OldVersion :97'. If a statement then fails, the catch below sends a second
                    // event carrying the error message.
                    Microsoft.Azure.Mobile.Analytics.Analytics.TrackEvent("OldVersion :" + oldVersion.ToString());

                    // 88 and 89 take the longest path. They add DateSynchronisation to Audit and
                    // IsAddon to Page, then run the same statements as the 90 branch, starting
                    // with the ParametrageAudit table.
                    if (oldVersion == 88 || oldVersion == 89)
                    {
                        // Each statement runs separately. If one fails, for example on a column
                        // name that already exists, SQLite raises an error, the statements after
                        // it in this branch are skipped, and this method does not undo the earlier
                        // ones.
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD DateSynchronisation DATETIME NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Page ADD IsAddon INTEGER NULL").ConfigureAwait(false);
                        // The columns and foreign key must stay identical to the ParametrageAudit
                        // definition in OnCreateAsync, so that an upgraded database matches a
                        // fresh one.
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
                        // The two Audit signature columns are nullable BLOBs, so existing audits
                        // simply read NULL.
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature1 BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Audit ADD Signature2 BLOB NULL").ConfigureAwait(false);
                        // SQLite accepts ADD COLUMN with NOT NULL only when a non-null default is
                        // given. DEFAULT 0 also fills the new column for every existing Groupement
                        // row.
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD InterdictionChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD InterdictionChauffeur INTEGER NULL").ConfigureAwait(false);
                        // Etape gets this counter as NOT NULL DEFAULT 0 while Nombre gets a
                        // nullable column, matching their declarations in OnCreateAsync.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD NombreMortsEuthanasie INTEGER NULL").ConfigureAwait(false);
                        // Same pairing as the euthanasia counter: required with default 0 on
                        // Etape, nullable on Nombre.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ErreurComptage INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD ErreurComptage INTEGER NULL").ConfigureAwait(false);
                        // SignatureDestinataire is added to both BonEnlevement and Etape, as in
                        // OnCreateAsync.
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        // Gives the column the same TEXT-affinity declaration that OnCreateAsync
                        // uses for Reponse.IsSelected.
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        // INT and INTEGER both give INTEGER affinity in SQLite, so this column
                        // behaves like the other integer columns.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        // SQLite has no ADD CONSTRAINT: the foreign key comes with the column.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        // A nullable column with no default, so existing steps read NULL.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        // Same NOT NULL DEFAULT 0 rule as InterdictionChauffeur, for the second
                        // Groupement flag.
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        // Final step of every branch from 88 to 103, so every upgrade ends by
                        // adding the same three SaisieDchChauffeur columns.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion == 90)
                    {
                        // Differs from the 88 and 89 branch only by leaving out
                        // Audit.DateSynchronisation and Page.IsAddon.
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
                   
                        // From here on, the list matches the 88 and 89 branch statement for
                        // statement.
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
                        // As in the branch above, the foreign key to Groupement is declared with
                        // the column. SQLite accepts REFERENCES in ADD COLUMN only while the
                        // column's default is NULL, which holds here because no default is given.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion >= 91 && oldVersion <=95)
                    {
                        // Matched by range, so any version from 91 to 95 runs this list. It starts
                        // at the two Audit signature columns and leaves out ParametrageAudit.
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
                        // Same column-level foreign key to Groupement as in the earlier branches.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion == 96)
                    {
                        // Starts at the Groupement InterdictionChauffeur column, leaving out the
                        // two Audit signature columns.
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
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion == 97)
                    {
                        // Starts at the mortality and counting-error columns on Etape and Nombre,
                        // so the InterdictionChauffeur columns are not added again.
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD NombreMortsEuthanasie INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD NombreMortsEuthanasie INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ErreurComptage INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Nombre ADD ErreurComptage INTEGER NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion == 98)
                    {
                        // Starts at SignatureDestinataire on BonEnlevement and Etape.
                        await this.DataService.ExecuteAsync("ALTER TABLE BonEnlevement ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SignatureDestinataire BLOB NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion == 101)
                    {
                        // 101 and 102 run the same seven statements, starting at
                        // Reponse.IsSelected.
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion == 102)
                    {
                        // Same list as the 101 branch.
                        await this.DataService.ExecuteAsync("ALTER TABLE Reponse ADD IsSelected VARCHAR(1000) NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD TypeCommercialisation INT NULL").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD IDGroupement INT NULL REFERENCES Groupement(ID) ON DELETE CASCADE").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD ElevageIndependant INTEGER NULL");
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                    else if (oldVersion == 103)
                    {
                        // Runs only the three SaisieDchChauffeur columns on Groupement,
                        // GroupementHistorique and Etape.
                        await this.DataService.ExecuteAsync("ALTER TABLE Groupement ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE GroupementHistorique ADD SaisieDchChauffeur INTEGER NOT NULL DEFAULT 0").ConfigureAwait(false);
                        await this.DataService.ExecuteAsync("ALTER TABLE Etape ADD SaisieDchChauffeur INTEGER NULL").ConfigureAwait(false);
                    }
                }
                catch (SQLite.SQLiteException ex)
                {
                    // The error is reported and swallowed, so OnUpgradeAsync completes normally. Only
                    // the message is sent, not the statement that failed, so the "OldVersion"
                    // event sent earlier is what ties the error to a branch.
                    Microsoft.Azure.Mobile.Analytics.Analytics.TrackEvent("Exc :" + ex.Message);
                }
            }

        }

        #endregion
    }
}
