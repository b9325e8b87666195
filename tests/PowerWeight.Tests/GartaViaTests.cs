/*
 * Runs the GartaVia RNDTS and TD interfaces against PairHttp servers, checking the method, path,
 * headers and JSON body each call sends and how replies, errors included, are read back. Each test
 * queues its replies in call order, and serveur.Requetes holds what was received in that same
 * order. RNDTS settings come per activity id from the ParametrageRNDTS singleton and are pointed
 * at the local server before each call. The TD interface keeps its URL and key in static fields,
 * so each TD test sets urlBase itself.
 */
using System;
using System.Net;
using EvbeRel.Work;
using GartaVia.RNDTS;
using Newtonsoft.Json.Linq;
using PowerWeight.Tests.Helpers;
using Xunit;
using TD = GartaVia.Trackdechets;

namespace PowerWeight.Tests
{
    public class GartaViaTests
    {
        /// <summary>
        /// Builds the one weighing used by every test. The activity id selects the RNDTS settings,
        /// and sens is 1 in the entrant tests and 2 in the sortant test. Numero, PoidsNet and
        /// DateHeure are the values traced into the JSON bodies below.
        /// </summary>
        private static FHPesees Pesee(string activite, int sens) => new FHPesees
        {
            PAActivite = new PAActivite { Id = activite }, FGSensMouvement_Sens = sens, Numero = 42, PoidsNet = 12340m,
            DateHeure = new DateTime(2024, 3, 5, 8, 30, 0), FGCodeNomenclatureDechet_Id = "20 03 01",
            FGCodeTraitementDechet_Id = "R3", FGProduit_Designation = "Encombrants", FGTransporteur_Designation = "Transports X"
        };

        /// <summary>
        /// Returns the activity's settings after pointing them at the local server and marking them
        /// active. Tests edit the returned object afterwards and expect the next call to use the
        /// change.
        /// </summary>
        private static ParametrageDechetNonDangereux Parametrage(string activite, string url)
        {
            var p = ParametrageRNDTS.GetInstance().GetParametrageActivite(activite);
            p.UrlBase = url; p.UserKey = "cle-api"; p.IdEtablissement = "12345678900011"; p.Actif = true;
            return p;
        }

        [Fact]
        public void RNDTS_poste_une_pesee_en_dechet_entrant()
        {
            using (var serveur = new PairHttp(Tuple.Create(201, "{\"id\":\"DND-1\",\"createdYearUtc\":\"2024\",\"codeDechet\":\"20 03 01\"}")))
            {
                Parametrage("RNDTS-E", serveur.Url);
                var reponse = Interface.AjoutDechet(Pesee("RNDTS-E", 1));

                // Item1 is the server reply read back, with its status. Item2 is expected to be 1
                // after a successful post.
                Assert.Equal(HttpStatusCode.Created, reponse.Item1.statusCode);
                Assert.Equal(1, reponse.Item2);
                Assert.Equal("DND-1", Interface.getValueResponse(reponse.Item1, "id"));
                var requete = serveur.Requetes[0];
                Assert.Equal("POST /api/public/v1/dechets-non-dangereux-entrants", requete.Methode + " " + requete.Chemin);
                Assert.Equal("cle-api", requete.Entetes["X-API-KEY"]);
                Assert.Equal("12345678900011", requete.Entetes["X-ETABLISSEMENT-NUMERO-IDENTIFICATION"]);
                // Numero 42 is expected as the string "42", and PoidsNet 12340 with unit "T" as
                // 12.3. DateHeure 2024-03-05 08:30 is split into a date and an HH:mm time.
                var corps = JObject.Parse(requete.Corps);
                Assert.Equal("42", (string)corps["identifiantMetier"]);
                Assert.Equal(12.3m, (decimal)corps["quantite"]);
                Assert.Equal("T", (string)corps["codeUnite"]);
                Assert.Equal("2024-03-05", (string)corps["dateReception"]);
                Assert.Equal("08:30", (string)corps["heurePeseeDechet"]);
                Assert.Equal("Transports X", (string)corps["transporteurs"][0]["raisonSociale"]);
                // Only the file name of the settings path is fixed by the test.
                Assert.Equal("GartaVia.json", System.IO.Path.GetFileName(ParametrageRNDTS.fichierParam));
            }
        }

        [Fact]
        public void RNDTS_communes_et_dechetPOP_donnes_en_constantes()
        {
            // Two replies, one for each AjoutDechet call below.
            using (var serveur = new PairHttp(Tuple.Create(201, "{\"id\":\"DND-3\"}"), Tuple.Create(201, "{\"id\":\"DND-4\"}")))
            {
                var p = Parametrage("RNDTS-C", serveur.Url);
                // A setting that starts with @ is sent as the constant after it: "@75056" as the
                // string 75056 and "@true" as a JSON boolean.
                p.DonneesEntrant.communes_codeInsee = "@75056"; p.DonneesEntrant.communes_libelle = "@Paris"; p.DonneesEntrant.dechetPOP = "@true";
                Interface.AjoutDechet(Pesee("RNDTS-C", 1));
                var corps = JObject.Parse(serveur.Requetes[0].Corps);
                Assert.Equal("75056", (string)corps["communes"][0]["codeInsee"]);
                Assert.Equal("Paris", (string)corps["communes"][0]["libelle"]);
                Assert.True((bool)corps["dechetPOP"]);

                // communes left empty: no commune, the producer is sent
                p.DonneesEntrant.communes_codeInsee = ""; p.DonneesEntrant.communes_libelle = "";
                // With no commune, the construction site designation is expected as the producer's
                // name.
                var pesee = Pesee("RNDTS-C", 1); pesee.FGChantier_Designation = "Chantier Y";
                Interface.AjoutDechet(pesee);
                corps = JObject.Parse(serveur.Requetes[1].Corps);
                // An absent communes field and an empty one both pass.
                Assert.True(corps["communes"] == null || !corps["communes"].HasValues);
                Assert.Equal("Chantier Y", (string)corps["producteur"]["raisonSociale"]);
            }
        }

        [Fact]
        public void RNDTS_relit_met_a_jour_un_dechet_sortant_et_lit_l_erreur()
        {
            // The 200 reply answers the GET that reads the record back. The 400 reply answers the
            // PUT and carries a field error nested under dechet.codeDechet.
            using (var serveur = new PairHttp(Tuple.Create(200, "{\"id\":\"DND-2\",\"communes\":[{\"codeInsee\":\"75056\",\"libelle\":\"Paris\"}]}"),
                Tuple.Create(400, "{\"httpCode\":400,\"code\":\"DONNEES_INVALIDES\",\"message\":\"Données invalides\",\"dechet\":{\"codeDechet\":[{\"message\":\"Code inconnu\"}]}}")))
            {
                var p = Parametrage("RNDTS-S", serveur.Url);
                // With dateReception and codeUnite cleared, the PUT is expected to carry
                // dateExpedition and the raw 12340 weight, with no conversion to tonnes.
                p.DonneesSortant.dateReception = null; p.DonneesSortant.codeUnite = null;
                var reponse = Interface.ModificationDechetSortant(2024, "DND-2", Pesee("RNDTS-S", 2));

                // The update first reads the record at year/id, then writes it back to the same
                // path.
                Assert.Equal("GET /api/public/v1/dechets-non-dangereux-sortants/2024/DND-2", serveur.Requetes[0].Methode + " " + serveur.Requetes[0].Chemin);
                Assert.Equal("PUT /api/public/v1/dechets-non-dangereux-sortants/2024/DND-2", serveur.Requetes[1].Methode + " " + serveur.Requetes[1].Chemin);
                var corps = JObject.Parse(serveur.Requetes[1].Corps);
                // The communes from the GET reply are carried over into the PUT body.
                Assert.Equal("75056", (string)corps["communes"][0]["codeInsee"]);
                Assert.Equal("2024-03-05", (string)corps["dateExpedition"]);
                Assert.Equal(12340m, (decimal)corps["quantite"]);

                // The result is the PUT's reply: its status, the error code, and each nested field
                // error as a propriete/message pair.
                Assert.Equal(HttpStatusCode.BadRequest, reponse.statusCode);
                Assert.Equal("DONNEES_INVALIDES", reponse.objetErreur.code);
                Assert.Equal("codeDechet", reponse.objetErreur.erreurs[0].propriete);
                Assert.Equal("Code inconnu", reponse.objetErreur.erreurs[0].message);
            }
        }

        [Fact]
        public void Trackdechets_me_et_ecoOrganismes_par_GraphQL()
        {
            using (var serveur = new PairHttp(
                Tuple.Create(200, "{\"data\":{\"me\":{\"id\":\"u1\",\"email\":\"jean@exemple.fr\",\"isAdmin\":true,\"companies\":[{\"siret\":\"123\",\"userRole\":\"ADMIN\"}]}}}"),
                Tuple.Create(200, "{\"data\":{\"ecoOrganismes\":[{\"id\":\"e1\",\"name\":\"Citeo\",\"siret\":\"456\"}]}}")))
            {
                // urlBase and userKey are static and shared by every TD call until reset.
                TD.Interface.urlBase = serveur.Url;
                TD.Interface.userKey = "jeton";
                var me = TD.Interface.QuiSuisJe();
                var eco = TD.Interface.GetEcoOrganismes();

                // data is typed object and is cast to the shape of each query: a user for
                // QuiSuisJe, a list for GetEcoOrganismes.
                var user = (TD.User)me.data;
                Assert.Null(me.erreurs);
                Assert.Equal("jean@exemple.fr", user.email);
                Assert.Equal(TD.UserRole.ADMIN, user.companies[0].userRole);
                Assert.Equal("Citeo", ((System.Collections.Generic.List<TD.EcoOrganisme>)eco.data)[0].name);

                var requete = serveur.Requetes[0];
                Assert.Equal("POST", requete.Methode);
                // Each GraphQL call is a POST whose JSON body holds the query text, with the key
                // sent as a Bearer Authorization header.
                Assert.Equal("Bearer jeton", requete.Entetes["Authorization"]);
                Assert.StartsWith("{ me { id, email, name, isAdmin, phone, companies { id, ", (string)JObject.Parse(requete.Corps)["query"]);
                Assert.StartsWith("{ ecoOrganismes { id, name, siret", (string)JObject.Parse(serveur.Requetes[1].Corps)["query"]);
            }
        }

        [Fact]
        public void Trackdechets_erreurs_GraphQL_et_HTTP()
        {
            // A 400 that carries GraphQL errors, then a 500 whose body is not JSON.
            using (var serveur = new PairHttp(Tuple.Create(400, "{\"data\":{\"me\":null},\"errors\":[{\"message\":\"Vous n'êtes pas connecté\"}]}"), Tuple.Create(500, "panne")))
            {
                TD.Interface.urlBase = serveur.Url;
                var refus = TD.Interface.QuiSuisJe();
                var panne = TD.Interface.GetEcoOrganismes();

                // When GraphQL errors are present, data is null and erreurs lists their messages.
                // For the 500, the first error only has to contain the status name.
                Assert.Null(refus.data);
                Assert.Equal(new[] { "Vous n'êtes pas connecté" }, refus.erreurs);
                Assert.Null(panne.data);
                Assert.Contains("InternalServerError", panne.erreurs[0]);
            }
        }

        [Fact]
        public void Trackdechets_erreurs_GraphQL_sans_donnees()
        {
            // GraphQL errors that arrive with status 200 and null data must still be reported.
            using (var serveur = new PairHttp(Tuple.Create(200, "{\"data\":null,\"errors\":[{\"message\":\"Jeton invalide\"}]}"),
                Tuple.Create(200, "{\"data\":null,\"errors\":[{\"message\":\"Jeton expiré\"}]}")))
            {
                TD.Interface.urlBase = serveur.Url;
                var refus = TD.Interface.QuiSuisJe();
                var refusListe = TD.Interface.GetEcoOrganismes();

                Assert.Null(refus.data);
                Assert.Equal(new[] { "Jeton invalide" }, refus.erreurs);
                Assert.Null(refusListe.data);
                Assert.Equal(new[] { "Jeton expiré" }, refusListe.erreurs);
            }
        }
    }
}
