/*
 * Turns sites, centres de rassemblement, abattoirs, free-text entries and design-time values into
 * display items that share one shape. Each constructor copies the source fields and fixes
 * TypeSite, then calls UpdateCouleur and CreerNom, which both read TypeSite, so TypeSite must be
 * assigned first. Most constructors then pass the address parts to CreerAdresseComplete. The name
 * given to the base is null except in the design-time constructor, and in every case CreerNom
 * assigns Nom afterwards. When no type is given, GetTypeSite infers it from the identifier length
 * or from a registration check, and throws BusinessException when it cannot.
 */
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.ViewModel.Properties;
using Valderel.Core.BusinessObject;
using Valderel.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Demat.ViewModel.Objects
{
    /// <summary>
    /// Lieu affiché
    /// </summary>
    public class LieuAffiche : SiteAfficheBase
    {
        /// <summary>
        /// Crée la liste des lieux affichés à partir des sites
        /// </summary>
        public static IList<LieuAffiche> CreerListe(IList<ISite> sites, bool modifiable = false, ICommand modifierCommand = null)
        {
            IList<LieuAffiche> lieux = new List<LieuAffiche>();

            foreach (var lieu in sites)
            {
                lieux.Add(new LieuAffiche(lieu, modifiable, modifierCommand));
            }

            // Sites are ordered by IDBdPorc, falling back to NomLieu when IDBdPorc is null or
            // empty, so identifiers and names are compared against each other in a single
            // ordering.
            return lieux.OrderBy(lieu => string.IsNullOrEmpty(lieu.IDBdPorc) ? lieu.NomLieu : lieu.IDBdPorc).ToList();
        }

        /// <summary>
        /// Crée la liste des lieux affichés à partir des centres de rassemblement
        /// </summary>
        public static IList<LieuAffiche> CreerListe(IList<ICentreRassemblement> centresRassemblement, bool modifiable = false, ICommand modifierCommand = null)
        {
            IList<LieuAffiche> lieux = new List<LieuAffiche>();

            foreach (var centreRassemblement in centresRassemblement)
            {
                lieux.Add(new LieuAffiche(centreRassemblement, modifiable, modifierCommand));
            }

            // Centres are ordered by IDBdPorc alone; under the default string comparison, entries
            // with a null identifier come first.
            return lieux.OrderBy(lieu => lieu.IDBdPorc).ToList();
        }

        /// <summary>
        /// Le type du lieu
        /// </summary>
        public TypeSite TypeSite { get; protected set; }

        /// <summary>
        /// IdBdPorc du lieu
        /// </summary>
        public string IDBdPorc { get; private set; }

        /// <summary>
        /// Code Pays du lieu
        /// </summary>
        public string CodePays { get; private set; }

        public string Civilite { get; private set; }

        /// <summary>
        /// Nom du lieu
        /// </summary>
        public string NomLieu { get; private set; }

        /// <summary>
        /// Adresse du lieu
        /// </summary>
        public string Adresse { get; private set; }

        /// <summary>
        /// Code Postal du lieu
        /// </summary>
        public string CodePostal { get; private set; }

        /// <summary>
        /// Commune du lieu
        /// </summary>
        public string Commune { get; private set; }

        /// <summary>
        /// Constructeur pour les sites
        /// </summary>
        public LieuAffiche(ISite site, bool modifiable, ICommand modifierCommand = null)
            : base(site.ID, null, null, modifiable, modifierCommand)
        {
            // Sites are always Elevage, so UpdateCouleur gives them the Elevage colour and
            // CreerNom puts the "(ELEVAGE) " tag before the name.
            TypeSite = TypeSite.Elevage;
            // The site's IDM serves as IDBdPorc, which CreerListe uses as its sort key and
            // CreerNom puts into the name.
            IDBdPorc = site.IDM;
            CodePays = site.CodePays;
            Civilite = site.Civilite;
            NomLieu = site.Nom;
            Adresse = site.Adresse;
            CodePostal = site.CodePostal;
            Commune = site.Commune;
            UpdateCouleur();
            // Only sites pass a country code, so their name starts with it. For example, code
            // "FR", identifier "12345" and an empty name give "FR 12345", which then goes through
            // Resources.DescriptionSite because the type is Elevage and the name is blank.
            CreerNom(TypeSite, site.CodePays, site.IDM, site.Nom, "(ELEVAGE) ");
            CreerAdresseComplete(site.Adresse, site.CodePostal, site.Commune);
        }

        /// <summary>
        /// Constructeur pour les centres de rassemblement
        /// </summary>
        public LieuAffiche(ICentreRassemblement centreRassemblement, bool modifiable, ICommand modifierCommand = null)
            : base(centreRassemblement.ID, null, null, modifiable, modifierCommand)
        {
            TypeSite = TypeSite.CentreRassemblement;
            IDBdPorc = centreRassemblement.IDBdPorc;
            Civilite = centreRassemblement.Civilite;
            NomLieu = centreRassemblement.Nom;
            Adresse = centreRassemblement.Adresse;
            CodePostal = centreRassemblement.CodePostal;
            Commune = centreRassemblement.Commune;
            UpdateCouleur();
            // Centres pass no country code, so the name begins with IDBdPorc, followed by " - ",
            // the "(RAS) " tag and the name, all upper-cased.
            CreerNom(TypeSite, null, centreRassemblement.IDBdPorc, centreRassemblement.Nom, "(RAS) ");
            CreerAdresseComplete(centreRassemblement.Adresse, centreRassemblement.CodePostal, centreRassemblement.Commune);
        }

        /// <summary>
        /// Constructeur pour les abattoirs
        /// </summary>
        public LieuAffiche(IAbattoir abattoir, bool modifiable, ICommand modifierCommand = null)
            : base(abattoir.ID, null, null, modifiable, modifierCommand)
        {
            // CodePays and Civilite are not set for abattoirs and stay null.
            TypeSite = TypeSite.Abattoir;
            IDBdPorc = abattoir.IDBdPorc;
            NomLieu = abattoir.Nom;
            Adresse = abattoir.Adresse;
            CodePostal = abattoir.CodePostal;
            Commune = abattoir.Commune;
            UpdateCouleur();
            CreerNom(TypeSite, null, abattoir.IDBdPorc, abattoir.Nom, "(ABATTOIR) ");
            CreerAdresseComplete(abattoir.Adresse, abattoir.CodePostal, abattoir.Commune);
        }

        /// <summary>
        /// Constructeur pour les sites saisis en champ libre
        /// </summary>
        public LieuAffiche(string nom, TypeSite typeSite, bool modifiable, ICommand modifierCommand = null)
            : base(0, null, null, modifiable, modifierCommand)
        {
            // Free-text entries have ID 0 and no identifier or address parts. CreerAdresseComplete
            // is not called, and CreerNom receives no type tag.
            TypeSite = typeSite;
            NomLieu = nom;
            UpdateCouleur();
            CreerNom(TypeSite, null, null, nom);
        }

        /// <summary>
        /// Constructeur pour DataBinding en mode DesignTime
        /// </summary>
        public LieuAffiche(string idBdPorc, string nom, string codePays, string civilite, string adresse, string codePostal, string commune, bool modifiable = false, ICommand modifierCommand = null, TypeSite? typeSite = null)
            : base(0, nom, null, modifiable, modifierCommand)
        {
            // An explicit typeSite skips inference, so GetTypeSite can only throw here when
            // typeSite is null.
            TypeSite = typeSite ?? GetTypeSite(idBdPorc, nom);
            IDBdPorc = idBdPorc;
            CodePays = codePays;
            Civilite = civilite;
            NomLieu = nom;
            Adresse = adresse;
            CodePostal = codePostal;
            Commune = commune;
            UpdateCouleur();
            // No type tag is passed here. For example, "FR", "12345" and "Ferme" with no typeSite
            // give TypeSite Elevage from the five-character identifier and the name "FR 12345 -
            // FERME".
            CreerNom(TypeSite, codePays, idBdPorc, nom);
            CreerAdresseComplete(adresse, codePostal, commune);
        }

        /// <summary>
        /// Récupère le type du site à partir des informations disponibles
        /// </summary>
        private TypeSite GetTypeSite(string idBdPorc, string nom)
        {
            // Uses only its arguments, so it can run before any property is set. With no
            // identifier and no name it throws. With no identifier but a name, the result is
            // Camion when the name passes the registration check, otherwise Elevage.
            if (string.IsNullOrEmpty(idBdPorc))
            {
                if (string.IsNullOrEmpty(nom))
                {
                    throw new BusinessException(Resources.TypeSiteInconnu);
                }
                else
                {
                    if (CamionService.VerifierValiditeImmatriculation(nom))
                    {
                        return TypeSite.Camion;
                    }
                    else
                    {
                        return TypeSite.Elevage;
                    }
                }
            }
            else if (idBdPorc.Length == 5)
            {
                // A five-character identifier means Elevage.
                return TypeSite.Elevage;
            }
            else if (idBdPorc.Length == 8)
            {
                // An eight-character identifier means Autre.
                return TypeSite.Autre;
            }
            // Any other identifier length, such as 6, throws with the same message as a fully
            // empty input.
            throw new BusinessException(Resources.TypeSiteInconnu);
        }

        /// <summary>
        /// Met à jour la couleur du lieu selon son TypeSite
        /// </summary>
        private void UpdateCouleur()
        {
            // Reads TypeSite, so it must run after TypeSite is assigned. Autre and any other
            // unlisted type fall to the default, which uses the same colour as Elevage.
            switch (TypeSite)
            {
                case TypeSite.Elevage:
                    Couleur = "#5592BA";
                    break;
                case TypeSite.CentreRassemblement:
                    Couleur = "#F67373";
                    break;
                case TypeSite.Abattoir:
                    Couleur = "#6c8f54";
                    break;
                case TypeSite.Camion:
                    Couleur = "#D0D0D0";
                    break;
                default:
                    Couleur = "#5592BA";
                    break;
            }
        }

        /// <summary>
        /// Génère le nom du lieu
        /// </summary>
        private void CreerNom(TypeSite typeSite, string codePays, string idBdPorc, string nom, string typeEntite = null)
        {
            // Builds "codePays idBdPorc - typeEntite nom", skipping blank parts together with the
            // separators that would precede them, and upper-cases the result afterwards.
            var texte = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(codePays))
            {
                texte.Append(codePays);
            }
            if (!string.IsNullOrWhiteSpace(idBdPorc))
            {
                if (texte.Length > 0)
                {
                    texte.Append(" ");
                }
                texte.Append(idBdPorc);
            }
            // The " - " separator is added only when the name follows a code or an identifier, and
            // the type tag is written only when there is a name.
            if (!string.IsNullOrWhiteSpace(nom))
            {
                if (texte.Length > 0)
                {
                    texte.Append(" - ");
                }
                if (!string.IsNullOrWhiteSpace(typeEntite))
                {
                    if (texte.Length > 0)
                    {
                        texte.Append(" ");
                    }
                    texte.Append(typeEntite.ToUpper());
                }
                texte.Append(nom);
            }

            // Camion names are wrapped by Resources.DescriptionCamion. For example, a registration
            // entered as the name with no identifier is upper-cased and then inserted into that
            // format.
            if (typeSite == TypeSite.Camion)
            {
                Nom = string.Format(Resources.DescriptionCamion, texte.ToString().ToUpper());
            }
            else if (typeSite == TypeSite.Elevage && string.IsNullOrWhiteSpace(nom))
            {
                // An Elevage with no name, known only by country code and identifier, is described
                // through Resources.DescriptionSite.
                Nom = string.Format(Resources.DescriptionSite, texte.ToString().ToUpper());
            }
            else
            {
                // Every other case uses the built text directly, upper-cased.
                Nom = texte.ToString().ToUpper();
            }
        }

    }
}
