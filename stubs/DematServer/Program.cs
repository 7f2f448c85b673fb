// Remplaçant du back office de Demat (le serveur à WebServiceBaseResource.UrlServeur) : petite application ASP.NET Core
// sur 127.0.0.1 (port donné par --urls), un gestionnaire par adresse que l'application appelle, état en mémoire semé
// depuis data.json (ou le fichier donné par --data).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DematServer
{
    public static class Program
    {
        /// <summary>dotnet run --project stubs/DematServer -- --urls http://127.0.0.1:5080 [--data chemin/data.json]</summary>
        public static void Main(string[] args) => ServeurDemat.Creer(args).Run();
    }

    /// <summary>
    /// Construit l'application : les requêtes arrivent en POST avec xmlEntree= (XML brut ou formulaire encodé) et
    /// parfois jsonEntree= ; les identifiants sont vérifiés à chaque appel (403 sinon, comme l'application l'attend).
    /// </summary>
    public static class ServeurDemat
    {
        public const string UrlParDefaut = "http://127.0.0.1:5080";

        /// <summary>Crée le serveur sans le démarrer ; les données sont dans app.Services (type Donnees).</summary>
        public static WebApplication Creer(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls(UrlParDefaut);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var donnees = Donnees.Charger(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            builder.Services.AddSingleton(donnees);
            var app = builder.Build();
            Routes.Declarer(app, donnees);
            return app;
        }
    }

    /// <summary>Entrée d'une requête : le XML de xmlEntree et le texte de jsonEntree.</summary>
    sealed class Entree
    {
        public XElement Xml;
        public string Json;
        public string this[string nom] => (string)Xml?.Element(nom);
    }

    static class Routes
    {
        public static void Declarer(WebApplication app, Donnees d)
        {
            // 1. Connexion : identifiants faux, réponse 200 vide (ConnexionViewModel y lit des identifiants invalides, alors
            // qu'un refus HTTP lui donne null, lu comme une absence de réseau) ; sinon le profil et les modules.
            app.MapPost("/authentification.php", async ctx =>
            {
                var e = await LireEntree(ctx.Request);
                var u = d.Authentifier(e["user"], e["password"]);
                await Repondre(ctx, u == null ? "" : new JsonObject
                {
                    ["PROFIL"] = u.Profil, ["RIGHTS"] = new JsonArray(u.Modules.Select(m => (JsonNode)new JsonObject { ["PERIMETRE_FONCTIONNEL"] = m }).ToArray())
                }.ToJsonString(), "application/json");
            });

            Poste(app, "/liste_abattoir.php", (e, u) => Liste("abattoirs", "abattoir", d.Abattoirs, "identifiant", "libelle", "adresse", "codePostal", "ville"));
            Poste(app, "/liste_groupement.php", (e, u) => Liste("groupements", "groupement", d.Groupements, "identifiant", "libelle", "adresse", "codePostal", "ville", "interdictionChauffeur", "saisieDchChauffeur"));
            Poste(app, "/liste_centre_rassemblement.php", (e, u) => Liste("centres", "centre", d.Centres, "identifiant", "civilite", "nom", "adresse1", "adresse2", "codePostal", "ville"));
            Poste(app, "/liste_camion.php", (e, u) => u.Profil != "CHAUFFEUR" ? new XElement("camions") :
                new XElement("camions", new XElement("chauffeur", u.Nom), new XElement("numeroAgrement", u.NumeroAgrement), new XElement("transporteur", u.Transporteur),
                    u.Camions.Select(c => new XElement("camion", new XElement("immatriculation", c)))));

            // 7. Paramétrage ICA du type de bon (A ou T) : catégories et questions.
            Poste(app, "/get_ica_param.php", (e, u) => new XElement("Parametrage",
                (d.Ica[e["typeBon"] ?? "A"]?.AsArray() ?? new JsonArray()).Select(c => new XElement("Categorie",
                    new XAttribute("Nom", (string)c["nom"]), new XAttribute("Libelle", (string)c["libelle"]), new XAttribute("ATotal", (bool?)c["aTotal"] == true ? "true" : "false"),
                    c["questions"].AsArray().Select(q => new XElement("Question", new XAttribute("TypeQuestion", (string)q["type"]), new XAttribute("Nom", (string)q["nom"]),
                        new XAttribute("Libelle", (string)q["libelle"]), q["maxLength"] == null ? null : new XAttribute("MaxLength", (int)q["maxLength"])))))));

            // 8, 9. Sites par IDM (et pays) ou autour d'une position.
            Poste(app, "/check_site.php", (e, u) => Sites(d.Sites.Where(s => string.Equals((string)s["idm"], e["idmSite"], StringComparison.OrdinalIgnoreCase)
                                                                          && (string.IsNullOrEmpty(e["paysSite"]) || (string)s["pays"] == e["paysSite"])), true));
            Poste(app, "/sites_geo.php", (e, u) =>
            {
                double lat = Nombre(e["latitude"]) * (e["latitudeCardinal"] == "S" ? -1 : 1), lon = Nombre(e["longitude"]) * (e["longitudeCardinal"] == "W" ? -1 : 1);
                return Sites(d.Sites.Where(s => s["latitude"] != null).OrderBy(s => Distance(lat, lon, (double)s["latitude"], (double)s["longitude"]))
                                    .Where(s => Distance(lat, lon, (double)s["latitude"], (double)s["longitude"]) <= 30).Take(10), true);
            });
            // Recherche de site des questionnaires en mode "ws" (adresse donnée par parametres_questionnaire).
            Poste(app, "/recherche_site.php", (e, u) => Sites(d.Sites.Where(s => Contient(s, "idm", e["keyword"]) || Contient(s, "nom", e["keyword"]))
                                                                     .Take(int.TryParse(e["nbRow"], out var n) ? n : 5), false));
            // 10. Démarches qualité d'un site.
            Poste(app, "/site_qualite.php", (e, u) =>
            {
                var site = d.Site(e["idmSite"]);
                return new XElement("siteQualite", new XElement("pays", e["paysSite"]), new XElement("idm", e["idmSite"]),
                    (site?["demarches"]?.AsArray() ?? new JsonArray()).Select(q => new XElement("indicateur", new XElement("codeIndicateur", (string)q["code"]), new XElement("nomIndicateur", (string)q["nom"]),
                        (q["descripteurs"]?.AsArray() ?? new JsonArray()).Select(x => new XElement("descripteur", new XElement("codeDescripteur", (string)x["code"]),
                            new XElement("nomDescripteur", (string)x["nom"]), new XElement("valeur", (string)x["valeur"]))))));
            });

            // 11. Enregistrement d'un bon : gardé avec son lien et la signature du profil qui l'envoie ; mode Suppression l'efface.
            Poste(app, "/enregistre_xml.php", (e, u) =>
            {
                var be = new XElement(e.Xml);
                string mode = (string)be.Element("mode"), profil = (string)be.Element("profil");
                foreach (var nom in new[] { "user", "password", "mode", "profil", "pasdepdf" }) be.Element(nom)?.Remove();
                foreach (var el in be.Descendants().Where(x => Ordres.ContainsKey(x.Name.LocalName)).ToList()) Ordonner(el);
                var b = new Bon { Be = be };
                lock (d)
                {
                    var existant = d.TrouverBon(b.Pays, b.Idm, b.Quand);
                    if (existant != null) d.Bons.Remove(existant);
                    if (mode != "Suppression")
                    {
                        b.Lien = existant?.Lien ?? Donnees.NouveauLien();
                        foreach (var nom in new[] { "signatureEleveur", "signatureChauffeur", "signatureAbattoir" })
                            if (existant?.Be.Element(nom) != null) be.Add(new XElement(existant.Be.Element(nom)));
                        var signature = "signature" + (profil == "Chauffeur" ? "Chauffeur" : "Eleveur");
                        be.Element(signature)?.Remove();
                        be.Add(new XElement(signature, u.Identifiant + " " + DateTime.Now.ToString("s", CultureInfo.InvariantCulture)));
                        d.Bons.Add(b);
                    }
                }
                return new XElement("bexist", new XElement("paysSite", b.Pays), new XElement("idmSite", b.Idm), new XElement("quand", b.Quand),
                    new XElement("lien", b.Lien), new XElement("pdf", b.Lien == null ? null : "get_pdf.php?lien=" + b.Lien));
            });

            // 12. Remise à zéro de la saisie du chauffeur sur un bon (par son lien).
            app.MapPost("/reset_be_chauffeur.php", async ctx =>
            {
                var e = await LireEntree(ctx.Request);
                if (d.Authentifier(e["user"], e["password"]) == null) { await Repondre(ctx, Refus, "text/plain", 403); return; }
                Bon b;
                lock (d) { b = d.Bons.FirstOrDefault(x => x.Lien == e["lien"]); b?.Be.Element("signatureChauffeur")?.Remove(); }
                await Repondre(ctx, b == null ? "Bon inconnu" : "OK", "text/plain", b == null ? 404 : 200);
            });

            // 13. Clés des bons d'un site (ou passés par un centre) dans un état donné.
            Poste(app, "/recherche_cles_be.php", (e, u) =>
            {
                List<Bon> bons;
                lock (d) bons = d.Bons.Where(b => b.Etat.ToString(CultureInfo.InvariantCulture) == e["etatBe"]
                    && (e["idmSiteOrigine"] == null || string.Equals(b.Idm, e["idmSiteOrigine"], StringComparison.OrdinalIgnoreCase))
                    && (e["paysSiteOrigine"] == null || string.IsNullOrEmpty(b.Pays) || b.Pays == e["paysSiteOrigine"])
                    && (e["identifiantCentreRassemblement"] == null || (string)b.Be.Element("etapeIdentifiant") == e["identifiantCentreRassemblement"])
                    && (e["typeBe"] == null || (string)b.Be.Element("typeBon") == e["typeBe"])).ToList();
                return new XElement("beCles", bons.Select(b => new XElement("be", new XElement("paysSite", b.Pays), new XElement("idmSite", b.Idm), new XElement("quand", b.Quand), new XElement("lien", b.Lien))));
            });

            // 14. Un bon par site et date de création.
            Poste(app, "/get_xml.php", (e, u) =>
            {
                var b = d.TrouverBon(e["paysSite"], e["idmSite"], e["quand"]);
                lock (d) return b == null ? new XElement("be") : new XElement("be", b.Be.Elements(), new XElement("lien", b.Lien));
            });

            // 28. PDF d'un bon, ouvert dans le navigateur.
            app.MapGet("/get_pdf.php", async ctx =>
            {
                Bon b;
                lock (d) b = d.Bons.FirstOrDefault(x => x.Lien == ctx.Request.Query["lien"]);
                if (b == null) { await Repondre(ctx, "Bon inconnu", "text/plain", 404); return; }
                List<string> lignes;
                lock (d) lignes = b.Be.Descendants().Where(x => !x.HasElements && x.Value.Length > 0 && x.Value.Length <= 90).Select(x => x.Name.LocalName + " : " + x.Value).ToList();
                ctx.Response.ContentType = "application/pdf";
                await ctx.Response.Body.WriteAsync(Pdf.Ecrire(new[] { "Bon d'enlevement " + b.Lien, "" }.Concat(lignes)));
            });

            // 15. Tournées prévues du chauffeur.
            Poste(app, "/get_tournee_xml.php", (e, u) =>
            {
                lock (d) return new XElement("beTournee", d.TourneesPrevues.Where(t => string.Equals((string)t["chauffeur"], u.Identifiant, StringComparison.OrdinalIgnoreCase)).Select(t =>
                    new XElement("tournees", new XElement("qui", (string)t["qui"]), new XElement("quand", Donnees.Date((string)t["quand"])),
                        t["etapes"].AsArray().Select(s => new XElement("tournee", new XElement("paysSite", (string)s["paysSite"]), new XElement("idmSite", (string)s["idmSite"]),
                            new XElement("quand", Donnees.Date((string)s["quand"])), new XElement("ordre", (int)s["ordre"]))))));
            });

            // 16. Tournée validée : gardée ; la tournée prévue de même auteur et date n'est plus proposée.
            Poste(app, "/valide_tournee.php", (e, u) =>
            {
                var tournee = new XElement(e.Xml);
                tournee.Element("user")?.Remove();
                tournee.Element("password")?.Remove();
                lock (d)
                {
                    d.TourneesValidees.Add((u.Identifiant, tournee));
                    d.TourneesPrevues.RemoveAll(t => (string)t["qui"] == e["qui"] && Donnees.Date((string)t["quand"]) == Donnees.Date(e["quand"])
                                                    && string.Equals((string)t["chauffeur"], u.Identifiant, StringComparison.OrdinalIgnoreCase));
                }
                return new XElement("ok");
            });

            // 17. Questionnaires d'audit.
            Poste(app, "/services_questionnaires.php/global/getGlobal", (e, u) => new JsonObject { ["questionnaires"] = d.Questionnaires.DeepClone() });

            // 18. Audit envoyé (en cours ou publié) : gardé sous son identifiant, ou un nouveau s'il n'en a pas.
            app.MapPost("/services_questionnaires.php/audit/insert", async ctx =>
            {
                var e = await LireEntree(ctx.Request);
                var u = d.Authentifier(e["user"], e["password"]);
                if (u == null || e.Json == null) { await Repondre(ctx, u == null ? Refus : "jsonEntree absent", "text/plain", u == null ? 403 : 400); return; }
                var audit = JsonNode.Parse(e.Json).AsObject();
                var id = audit["IDBdPorc"]?.ToString();
                if (string.IsNullOrEmpty(id) || id == "0") id = d.NouvelIdAudit();
                var maintenant = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                audit["IDBdPorc"] = id;
                audit["Utilisateur"] = u.Identifiant;
                audit["DateMaj"] = maintenant;
                lock (d) d.Audits[id] = audit;
                await Repondre(ctx, new JsonObject { ["auditId"] = id, ["dateSynchro"] = maintenant, ["date"] = maintenant, ["score"] = Score(d, audit).ToString(CultureInfo.InvariantCulture) }.ToJsonString(), "application/json");
            });

            // 19, 21. Un audit gardé (reprise ou contre-visite), éventuellement rattaché à une nouvelle version du questionnaire.
            foreach (var chemin in new[] { "/services_questionnaires.php/audit/audit", "/services_questionnaires.php/audit/auditcv" })
                Poste(app, chemin, (e, u) =>
                {
                    JsonObject audit;
                    lock (d) audit = d.Audits.GetValueOrDefault(e["audit"] ?? "");
                    return audit == null ? null : AuditDistant(audit, audit["IDBdPorc"].ToString(), e["newQuestionnaire"]);
                });

            // 20. Pré-audit : les réponses du dernier audit du même questionnaire pour ce site, sans identifiant.
            Poste(app, "/services_questionnaires.php/audit/preaudit", (e, u) =>
            {
                var demande = JsonNode.Parse(e.Json ?? "{}");
                string idQuestionnaire = demande["IdQuestionnaire"]?.ToString(), idm = (string)demande["IDM"];
                JsonObject dernier;
                lock (d) dernier = d.Audits.Values.Where(a => a["IdQuestionnaire"]?.ToString() == idQuestionnaire && ParametrePrincipal(a) == idm).LastOrDefault();
                return dernier == null ? new JsonObject { ["IdQuestionnaire"] = int.Parse(idQuestionnaire), ["Reponses"] = new JsonArray() } : AuditDistant(dernier, null, null);
            });

            // 22. Suppression d'un audit.
            Poste(app, "/services_questionnaires.php/audit/delete", (e, u) => { lock (d) return d.Audits.Remove(e["audit"] ?? "") ? new XElement("ok") : null; });

            // 24. Contrôle des paramètres avant un audit : chaque paramètre avec son libellé, le principal étant la
            // première entrée du questionnaire, et l'audit en cours ("histo") sur les mêmes paramètres.
            Poste(app, "/check_creation_audit.php/", (e, u) =>
            {
                var parametres = JsonNode.Parse(e.Json ?? "{}").AsObject();
                var idQuestionnaire = (string)parametres["IdQuestionnaire"];
                var questionnaire = d.Questionnaires.FirstOrDefault(q => (string)q["id"] == idQuestionnaire);
                string principal = null;
                try { principal = (string)JsonNode.Parse((string)questionnaire?["parametres_questionnaire"] ?? "{}")["entrees"]?[0]?["nom"]; } catch (System.Text.Json.JsonException) { }
                var reponse = new JsonObject();
                foreach (var p in parametres.Where(p => p.Key != "IdQuestionnaire" && p.Key != "CodeQuestionnaire" && p.Key != "SaveState"))
                {
                    principal ??= p.Key;
                    var valeur = (string)p.Value;
                    reponse[p.Key] = new JsonArray(new JsonObject { ["param_principal_audit"] = p.Key == principal, ["param_principal"] = valeur, ["param_libelle"] = (string)d.Site(valeur)?["nom"] ?? valeur });
                }
                var valeurPrincipale = principal == null ? null : (string)parametres[principal];
                JsonObject enCours;
                lock (d) enCours = d.Audits.Values.Where(a => a["IdQuestionnaire"]?.ToString() == idQuestionnaire && (string)a["Status"] != "PUBLIE" && ParametrePrincipal(a) == valeurPrincipale).LastOrDefault();
                if (enCours != null)
                    reponse["histo"] = new JsonArray(new JsonObject { ["IdAudit"] = enCours["IDBdPorc"].ToString(), ["Date"] = (string)enCours["DateMaj"], ["IdUtilisateur"] = (string)enCours["Utilisateur"] });
                return reponse;
            });
        }

        const string Refus = "Identifiant ou mot de passe incorrect";

        /// <summary>
        /// Déclare un POST qui lit l'entrée, refuse (403) de mauvais identifiants et répond le XML (UTF-8) ou le JSON
        /// rendu par le gestionnaire ; null donne 404.
        /// </summary>
        static void Poste(WebApplication app, string chemin, Func<Entree, Utilisateur, object> gestion)
        {
            app.MapPost(chemin, async ctx =>
            {
                var e = await LireEntree(ctx.Request);
                var u = app.Services.GetRequiredService<Donnees>().Authentifier(e["user"], e["password"]);
                if (u == null) { await Repondre(ctx, Refus, "text/plain", 403); return; }
                var resultat = gestion(e, u);
                if (resultat == null) await Repondre(ctx, "Introuvable", "text/plain", 404);
                else if (resultat is JsonNode json) await Repondre(ctx, json.ToJsonString(), "application/json");
                else await Repondre(ctx, resultat.ToString(), "text/xml");
            });
        }

        /// <summary>
        /// Lit xmlEntree, envoyé soit brut après "xmlEntree=" (sans encodage), soit en formulaire encodé avec jsonEntree.
        /// </summary>
        static async Task<Entree> LireEntree(HttpRequest requete)
        {
            string corps;
            using (var lecteur = new StreamReader(requete.Body, Encoding.UTF8))
                corps = await lecteur.ReadToEndAsync();
            var entree = new Entree();
            string xml = null;
            if (corps.StartsWith("xmlEntree=<", StringComparison.Ordinal))
                xml = corps.Substring("xmlEntree=".Length);
            else
                foreach (var paire in corps.Split('&'))
                {
                    var i = paire.IndexOf('=');
                    if (i < 0) continue;
                    var valeur = Uri.UnescapeDataString(paire.Substring(i + 1).Replace('+', ' '));
                    if (paire.StartsWith("xmlEntree=", StringComparison.Ordinal)) xml = valeur;
                    else if (paire.StartsWith("jsonEntree=", StringComparison.Ordinal)) entree.Json = valeur;
                }
            if (!string.IsNullOrWhiteSpace(xml))
            {
                // Le sérialiseur de l'application retire la déclaration xmlns:i mais laisse i:nil sur les valeurs nulles :
                // le préfixe est déclaré ici.
                var espaces = new XmlNamespaceManager(new NameTable());
                espaces.AddNamespace("i", "http://www.w3.org/2001/XMLSchema-instance");
                using (var lecteur = XmlReader.Create(new StringReader(xml), null, new XmlParserContext(null, espaces, null, XmlSpace.None)))
                    entree.Xml = XElement.Load(lecteur);
            }
            return entree;
        }

        static Task Repondre(HttpContext ctx, string texte, string type, int statut = 200)
        {
            ctx.Response.StatusCode = statut;
            // Le jeu de caractères est écrit "UTF-8" : get_xml.php n'est lu par l'application qu'à cette condition.
            ctx.Response.ContentType = type + "; charset=UTF-8";
            return ctx.Response.WriteAsync(texte, Encoding.UTF8);
        }

        /// <summary>Liste XML dont chaque élément reprend les clés données, dans l'ordre où l'application les lit.</summary>
        static XElement Liste(string racine, string element, JsonArray objets, params string[] cles) =>
            new XElement(racine, objets.Select(o => new XElement(element, cles.Select(c => new XElement(c, o[c]?.ToString() ?? "")))));

        /// <summary>Sites au format &lt;sites&gt; ; complet avec trichine, plein air et sites liés.</summary>
        static XElement Sites(IEnumerable<JsonNode> sites, bool complet) =>
            new XElement("sites", sites.Select(s => new XElement("site",
                new[] { "pays", "idm", "civilite", "nom", "adresse1", "adresse2", "codePostal", "ville", "debut", "fin" }.Select(c => new XElement(c, (string)s[c] ?? "")),
                complet ? new object[] { new XElement("indemneTrichine", (bool?)s["indemneTrichine"] == true), new XElement("pleinAir", (bool?)s["pleinAir"] == true),
                    new XElement("sitesLies", new XElement("sitesEmetteurs", Ids(s["sitesEmetteurs"])), new XElement("sitesRecepteurs", Ids(s["sitesRecepteurs"]))) } : null)).ToList());

        static IEnumerable<XElement> Ids(JsonNode liste) => (liste?.AsArray() ?? new JsonArray()).Select(i => new XElement("siteId", (string)i));

        static bool Contient(JsonNode s, string cle, string mot) => !string.IsNullOrEmpty(mot) && ((string)s[cle] ?? "").Contains(mot, StringComparison.OrdinalIgnoreCase);

        static double Nombre(string valeur) => double.TryParse(valeur, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : 0;

        /// <summary>Distance en km entre deux positions (haversine).</summary>
        static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>Ordre des éléments des lignes de lots et de nombres tel que le contrat de lecture de l'application l'attend.</summary>
        static readonly Dictionary<string, string[]> Ordres = new Dictionary<string, string[]>
        {
            ["lot"] = new[] { "lotType", "lotNombre", "lotTatouage", "lotChauffeurNombre", "lotChauffeurMort", "poids" },
            ["nombre"] = new[] { "typeAnimaux", "chauffeurNombre", "chauffeurMort", "annonceNombre", "poidsTotalPorcelet", "chauffeurSupplementaire", "chauffeurMortChetifs", "chauffeurMortAccident", "chauffeurMortTransport", "chauffeurMortEuthanasie", "erreurComptage" },
            ["etapeNombre"] = new[] { "typeAnimaux", "nombreAnimaux", "mortsChetifs", "mortsTransport", "mortsAccident", "mortsEuthanasie", "erreurComptage" },
        };

        /// <summary>Remet les enfants dans l'ordre du contrat et retire ceux qui sont vides.</summary>
        static void Ordonner(XElement ligne)
        {
            var ordre = Ordres[ligne.Name.LocalName];
            var enfants = ligne.Elements().Where(x => x.Value.Length > 0).OrderBy(x => Array.IndexOf(ordre, x.Name.LocalName)).ToList();
            ligne.RemoveNodes();
            ligne.Add(enfants);
        }

        /// <summary>Audit au format lu par l'application (RemoteAudit), réponses reprises de celles reçues.</summary>
        static JsonObject AuditDistant(JsonObject audit, string id, string nouveauQuestionnaire)
        {
            int.TryParse(nouveauQuestionnaire ?? audit["IdQuestionnaire"]?.ToString(), out var idQuestionnaire);
            var reponses = (audit["Reponses"]?.AsArray() ?? new JsonArray()).Select(r =>
            {
                // Seules les clés présentes sont reprises : l'application lit PageId, QuestionId et ReponseId en entiers.
                var reponse = new JsonObject();
                foreach (var (cle, source) in new[] { ("PageId", "PageId"), ("QuestionId", "QuestionId"), ("ReponseId", "ReponseId"), ("Valeur", "Valeur"), ("Commentaire", "Commentaire"),
                                                      ("PlanAction", "PlanAction"), ("LockInCv", "BloqueEnContreVisite"), ("DateMaj", "DateMaj") })
                    if (r[source] != null) reponse[cle] = r[source].DeepClone();
                return (JsonNode)reponse;
            }).ToArray();
            return new JsonObject
            {
                ["id_audit"] = id, ["Nom"] = audit["Nom"]?.DeepClone(), ["Etape"] = audit["Type"]?.DeepClone(), ["DateCreation"] = audit["DateCreation"]?.DeepClone(),
                ["IdQuestionnaire"] = idQuestionnaire, ["NewQuestionnaire"] = idQuestionnaire, ["Parametres"] = audit["Parametres"]?.DeepClone(),
                ["Reponses"] = new JsonArray(reponses), ["Messages"] = new JsonArray(),
            };
        }

        /// <summary>Valeur du paramètre principal d'un audit, lue dans ses Parametres (la réponse du contrôle des paramètres).</summary>
        static string ParametrePrincipal(JsonObject audit)
        {
            try
            {
                var parametres = JsonNode.Parse((string)audit["Parametres"] ?? "{}").AsObject();
                return parametres.Select(p => p.Value as JsonArray).Where(a => a != null && (bool?)a[0]?["param_principal_audit"] == true).Select(a => (string)a[0]["param_principal"]).FirstOrDefault();
            }
            catch (System.Text.Json.JsonException) { return null; }
        }

        /// <summary>Score : somme des poids des réponses choisies, pris dans le questionnaire de l'audit.</summary>
        static int Score(Donnees d, JsonObject audit)
        {
            var poids = d.Questionnaires.Where(q => (string)q["id"] == audit["IdQuestionnaire"]?.ToString())
                .SelectMany(q => q["pages"].AsArray()).SelectMany(p => p["questions"].AsArray()).SelectMany(q => q["reponses"]?.AsArray() ?? new JsonArray())
                .ToDictionary(r => (string)r["id_reponse"], r => (int?)r["poids"] ?? 0);
            return (audit["Reponses"]?.AsArray() ?? new JsonArray()).Sum(r => poids.GetValueOrDefault(r["ReponseId"]?.ToString() ?? "", 0));
        }
    }
}
