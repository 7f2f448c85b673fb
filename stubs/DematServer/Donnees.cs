// Remplaçant du back office de Demat : les données du serveur, semées depuis data.json et tenues en mémoire
// (bons reçus avec leur lien, tournées validées, audits).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace DematServer
{
    /// <summary>
    /// Compte du back office : identifiant, mot de passe, profil (ELEVEUR, CHAUFFEUR, AUDITEUR) et modules
    /// (MOD_ELEVAGE, MOD_TRANSPORTEUR, MOD_BIOSEC...) ; le chauffeur a en plus son transporteur et ses camions.
    /// </summary>
    public sealed class Utilisateur
    {
        public string Identifiant { get; set; }
        public string MotDePasse { get; set; }
        public string Profil { get; set; }
        public string Nom { get; set; }
        public List<string> Modules { get; set; } = new List<string>();
        public string Transporteur { get; set; }
        public string NumeroAgrement { get; set; }
        public List<string> Camions { get; set; } = new List<string>();
    }

    /// <summary>
    /// Bon d'enlèvement reçu : l'élément &lt;be&gt; tel qu'envoyé (sans identifiants ni mode) et son lien.
    /// </summary>
    public sealed class Bon
    {
        public string Lien { get; set; }
        public XElement Be { get; set; }

        public string Pays => (string)Be.Element("paysSiteEngraisseur") ?? "";
        public string Idm => (string)Be.Element("idmSiteEngraisseur") ?? "";
        public string Quand => Donnees.Date((string)Be.Element("quand"));

        /// <summary>
        /// Etat au sens du serveur (ordre de RemoteEtatBonEnlevement : Annonce 0, SaisieEleveur 1, SaisieChauffeur 2,
        /// ValideAbattoir 3, CompleterICA 4), tiré des signatures posées, comme l'application le lit.
        /// </summary>
        public int Etat
        {
            get
            {
                bool eleveur = Be.Element("signatureEleveur") != null, chauffeur = Be.Element("signatureChauffeur") != null, abattoir = Be.Element("signatureAbattoir") != null;
                if (eleveur && chauffeur && abattoir) return 3;
                if (eleveur && chauffeur) return 2;
                if (chauffeur || abattoir) return 4;
                return eleveur ? 1 : 0;
            }
        }
    }

    /// <summary>
    /// Etat du serveur. Les listes de référence restent au format du fichier (JSON) ; ce que l'application envoie
    /// s'ajoute en mémoire. Tous les accès passent sous le verrou de l'instance.
    /// </summary>
    public sealed class Donnees
    {
        public List<Utilisateur> Utilisateurs { get; } = new List<Utilisateur>();
        public JsonArray Sites { get; private set; }
        public JsonArray Abattoirs { get; private set; }
        public JsonArray Groupements { get; private set; }
        public JsonArray Centres { get; private set; }
        public JsonObject Ica { get; private set; }
        public JsonArray Questionnaires { get; private set; }
        public List<Bon> Bons { get; } = new List<Bon>();
        /// <summary>Tournées prévues (chauffeur, qui, quand, etapes) pas encore validées.</summary>
        public List<JsonObject> TourneesPrevues { get; } = new List<JsonObject>();
        /// <summary>Tournées validées reçues (élément xmlEntree sans identifiants), avec le chauffeur qui les a envoyées.</summary>
        public List<(string Chauffeur, XElement Tournee)> TourneesValidees { get; } = new List<(string, XElement)>();
        /// <summary>Audits reçus, par identifiant du serveur.</summary>
        public Dictionary<string, JsonObject> Audits { get; } = new Dictionary<string, JsonObject>();

        private int _dernierAudit = 1000;

        /// <summary>Lit le fichier de données (voir data.json) ; chaque bon semé reçoit un lien.</summary>
        public static Donnees Charger(string chemin)
        {
            var racine = JsonNode.Parse(File.ReadAllText(chemin)).AsObject();
            var donnees = new Donnees
            {
                Sites = racine["sites"]?.AsArray() ?? new JsonArray(),
                Abattoirs = racine["abattoirs"]?.AsArray() ?? new JsonArray(),
                Groupements = racine["groupements"]?.AsArray() ?? new JsonArray(),
                Centres = racine["centres"]?.AsArray() ?? new JsonArray(),
                Ica = racine["ica"]?.AsObject() ?? new JsonObject(),
                Questionnaires = racine["questionnaires"]?.AsArray() ?? new JsonArray(),
            };
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            foreach (var u in racine["utilisateurs"]?.AsArray() ?? new JsonArray())
                donnees.Utilisateurs.Add(u.Deserialize<Utilisateur>(options));
            foreach (var t in racine["tournees"]?.AsArray() ?? new JsonArray())
                donnees.TourneesPrevues.Add(t.AsObject());
            foreach (var b in racine["bons"]?.AsArray() ?? new JsonArray())
                donnees.Bons.Add(new Bon { Lien = NouveauLien(), Be = new XElement("be", b.AsObject().Select(p => new XElement(p.Key, (string)p.Value))) });
            return donnees;
        }

        /// <summary>Compte dont l'identifiant (sans égard à la casse) et le mot de passe correspondent, sinon null.</summary>
        public Utilisateur Authentifier(string identifiant, string motDePasse)
        {
            lock (this)
                return Utilisateurs.FirstOrDefault(u => string.Equals(u.Identifiant, identifiant?.Trim(), StringComparison.OrdinalIgnoreCase) && u.MotDePasse == motDePasse);
        }

        public Bon TrouverBon(string pays, string idm, string quand)
        {
            lock (this)
                return Bons.FirstOrDefault(b => string.Equals(b.Idm, idm, StringComparison.OrdinalIgnoreCase) && b.Quand == Date(quand)
                                             && (string.IsNullOrEmpty(pays) || string.IsNullOrEmpty(b.Pays) || b.Pays == pays));
        }

        public JsonObject Site(string idm) =>
            Sites.Select(s => s.AsObject()).FirstOrDefault(s => string.Equals((string)s["idm"], idm, StringComparison.OrdinalIgnoreCase));

        public string NouvelIdAudit() { lock (this) return (++_dernierAudit).ToString(CultureInfo.InvariantCulture); }

        public static string NouveauLien() => Guid.NewGuid().ToString("N");

        /// <summary>Date au format xs:dateTime sans fuseau (yyyy-MM-ddTHH:mm:ss), comme l'application l'écrit.</summary>
        public static string Date(string valeur) =>
            DateTime.TryParse(valeur, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("s", CultureInfo.InvariantCulture) : valeur ?? "";
    }
}
