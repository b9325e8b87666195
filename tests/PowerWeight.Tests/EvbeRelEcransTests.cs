/*
 * Checks the client screens that the seeded base ships. Each menu block has one titled header and
 * at least one window. Every table, field, list, column, detail field, button target and unique
 * frame named in the params tables resolves to an entity property, a window or a frame type, and
 * has a text. The other tests check ADMIN's rights on the buttons of each menu window, that no
 * rights come back without a logged-in user, and that login takes a seat from a licence service
 * started locally whose licence allows one user. PWLicenceApi.Instance, a private static, is
 * cleared by reflection so that a licence client left by one test does not reach the next.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using AldaBex;
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.Work;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PWLicenceService.Hubs;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Les écrans du client livrés par les scripts 006_ (menu, listes, détails, fenêtres uniques, textes, droits d'ADMIN),
    /// et la place de licence prise à la connexion (UserApi contre le service de licences sur 127.0.0.1, licence d'1 utilisateur).
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class EvbeRelEcransTests
    {
        // the frame namespaces of EvbeRel and Power-Weight (their WPF types can't be loaded under Mono: found by name)
        private static readonly string[] EspacesFenetres = { "EvbeRel.Frames.LorriraFrames", "PW.Frames.LorriraFramesViews",
            "PW.Frames.LorriraFramesControls", "PW.Frames.LorriraFramesControls.FUniSpecifique" };

        // the field types TFrameDetail.switchControl builds a control for (the controls size their box by PDicoChamp.Taille)
        private static readonly string[] TypesChamps = { "int", "float", "numeric", "decimal", "text", "memo", "varchar", "liste",
            "listesystemrsimp", "listetable", "time", "date", "datetime", "bit", "image" };

        private static void SansClientLicence()
        {
            // Sets the private static Instance to null, so UserApi works with no licence client.
            typeof(PWLicenceApi).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        private static bool FenetreExiste(string nom)
        {
            // Searches both assemblies, and within each of them every frame namespace, for a type
            // named after the window.
            foreach (Assembly assembly in new[] { typeof(UserApi).Assembly, typeof(PW.Program).Assembly })
                foreach (string espace in EspacesFenetres)
                {
                    try
                    {
                        // With throwOnError false, a missing type gives null rather than an
                        // exception.
                        if (assembly.GetType(espace + "." + nom, false) != null)
                            return true;
                    }
                    catch (FileNotFoundException)
                    {
                        return true; // the type is there, its WPF base is not
                    }
                }
            return false;
        }

        [Fact]
        public void EcransLivres_FenetresChampsColonnesEtTextesResolus()
        {
            BaseDeTest.Creer();
            Messages.initMessages("FR");
            // Registers the entity types, so getTypeFromAssembly can resolve the table names
            // stored in the params tables.
            ReflectionAPI.setTypesFromAssemblyLocal(typeof(workEntities).Assembly.GetTypes());
            // A text counts only when its id is set and its message is not the Notwrited marker.
            Func<int?, bool> texte = id => id != null && Messages.getMessage(id) != Messages.Notwrited;
            using (var ctx = new paramsEntities())
            {
                List<PMenuTabBouton> menu = ctx.PMenuTabBouton.ToList();
                // a block: its header (no window) and its windows, each window a list, a detail or a unique frame
                foreach (var bloc in menu.GroupBy(w => w.PositionNiveau1))
                {
                    // Single fails when a block has no header or has two.
                    PMenuTabBouton entete = bloc.Single(w => w.PFenetre_Id == null);
                    // The header has no second-level position and has a text.
                    Assert.True(entete.PositionNiveau2 == null && texte(entete.PMessage_Id), "bloc " + bloc.Key);
                    Assert.Contains(bloc, w => w.PFenetre_Id != null);
                }
                // Every window the menu opens must exist in PFenetre.
                foreach (string id in menu.Where(w => w.PFenetre_Id != null).Select(w => w.PFenetre_Id))
                    Assert.True(ctx.PFenetre.Find(id) != null, id);

                // every table the screens name: an entity of WorkEntities with a label (the badge and vehicle labels ship in 005_)
                foreach (PDicoTable table in ctx.PDicoTable.ToList())
                    Assert.True(ReflectionAPI.getTypeFromAssembly(table.RefTable, true) != null && texte(table.PMessage_Id), table.RefTable);
                // Each field must be a property of its entity and have a text, a known type and a
                // size; the type is lowercased first, so "Int" matches "int".
                foreach (PDicoChamp champ in ctx.PDicoChamp.ToList())
                    Assert.True(ReflectionAPI.getTypeFromAssembly(champ.RefTable, true)?.GetProperty(champ.RefChamp) != null
                        && texte(champ.PMessage_Id) && TypesChamps.Contains(champ.PTypeChamp_Id.ToLower()) && champ.Taille != null, champ.RefTable + "." + champ.RefChamp);

                foreach (PFenetre_Liste liste in ctx.PFenetre_PFenetre_Liste.ToList())
                {
                    Assert.True(texte(liste.PMessage_Id), liste.Id);
                    List<PColonne> colonnes = ctx.PColonne.Where(w => w.ElementParent == liste.Id).ToList();
                    // A list with no columns fails, and so does a column on another table or one
                    // without a dictionary entry.
                    Assert.NotEmpty(colonnes);
                    Assert.All(colonnes, w => Assert.True(w.RefTable == liste.RefTable && w.PDicoChamp != null, liste.Id + "." + w.RefChamp));
                    // the buttons open a detail of the same table or a unique frame
                    foreach (string page in new[] { liste.BPConsulter, liste.BPAjouter, liste.BPModifier }.Where(w => w != null))
                    {
                        PFenetre fenetre = ctx.PFenetre.Find(page);
                        // A button that opens a list, or a window that is not found, makes the
                        // cast null and the check fail.
                        Assert.True(fenetre is PFenetre_Unique ? FenetreExiste(page) : (fenetre as PFenetre_Detail)?.RefTable == liste.RefTable, liste.Id + " → " + page);
                    }
                }
                foreach (PFenetre_Detail detail in ctx.PFenetre_PFenetre_Detail.ToList())
                {
                    List<PChamp> champs = ctx.PChamp.Where(w => w.ElementParent == detail.Id).ToList();
                    Assert.NotEmpty(champs);
                    // Every detail field needs a dictionary entry and a row and column on the
                    // grid.
                    Assert.All(champs, w => Assert.True(w.Reftable == detail.RefTable && w.PDicoChamp != null && w.NoLigne != null && w.NoColonne != null, detail.Id + "." + w.RefChamp));
                }
                foreach (PFenetre_Unique unique in ctx.PFenetre_PFenetre_Unique.ToList())
                    Assert.True(FenetreExiste(unique.Id) && texte(unique.PMessage_Id), unique.Id);

                // the texts the main window, the login and the frames read
                foreach (string ressource in new[] { "LLogin", "LMotDePasse", "LConnexion", "BPValider", "BPAnnuler", "BPDeconnexion", "BPAjouter",
                    "BPDupliquer", "BPModifier", "BPConsulter", "BPSupprimer", "BPImprimer", "BPExporter", "BPEnregistrer", "BPRemoveAllFilters",
                    "LTake", "LNbMaxUtilisateur" })
                    Assert.True(texte(PRessourceAPI.getPRessource(ressource)?.PMessage_Id), ressource);
            }
        }

        [Fact]
        public void Admin_DroitsSurLesBoutonsDeChaqueEcranDuMenu()
        {
            BaseDeTest.Creer();
            SansClientLicence();
            using (var cnx = new SQLiteConnection(workEntities.ConnectionString))
            {
                cnx.Open();
                // a second user: MenuBuilder then shows only the windows of the user's active rights
                new SQLiteCommand("INSERT INTO Z_Utilisateur (Id, MotDePasse) VALUES ('PESEUR', 'PESEUR')", cnx).ExecuteNonQuery();
            }
            // The seeded ADMIN logs in with password ADMIN.
            Assert.True(UserApi.connection("ADMIN", "ADMIN"));
            using (var ctx = new paramsEntities())
            {
                foreach (string id in ctx.PMenuTabBouton.Where(w => w.PFenetre_Id != null).Select(w => w.PFenetre_Id).ToList())
                {
                    // The active action ids ADMIN holds on this window.
                    List<int> actifs = UserApi.takeRules(id).Where(w => w.Actif).Select(w => w.Z_Action_Id).ToList();
                    Assert.True(actifs.Contains(1), id);
                    PFenetre_Liste liste = ctx.PFenetre.Find(id) as PFenetre_Liste;
                    // Windows that are not lists are checked only for action 1.
                    if (liste == null)
                        continue;
                    // FList shows a button when the window has it and the user the action
                    var boutons = new Dictionary<int, bool> { { 1, liste.BPConsulter != null }, { 2, liste.BPAjouter != null }, { 3, liste.BPModifier != null },
                        { 4, liste.BPSupprimerActif == true }, { 5, liste.BPImprimerActif == true }, { 6, liste.BPExporterActif == true } };
                    // The map above ties actions 1 to 6 to the consult, add, edit, delete, print
                    // and export buttons; only the buttons the list has are checked, so extra
                    // rights do not fail the test.
                    Assert.All(boutons.Where(w => w.Value), w => Assert.True(actifs.Contains(w.Key), id + " action " + w.Key));
                }
            }
            UserApi.deconnection();
            // Logging out clears the current user.
            Assert.Null(UserApi.CurrentUser);
        }

        [Fact]
        public void SansUtilisateurConnecte_AucunDroitSurUneFenetre()
        {
            SansClientLicence();
            UserApi.deconnection();
            Assert.Null(UserApi.CurrentUser);
            // With nobody logged in, takeRules returns no rights at all.
            Assert.Empty(UserApi.takeRules("FUniPesee"));
        }

        [Fact]
        public void Connexion_PrendUnePlaceDeLicence_LaSecondeRefusee_LaDeconnexionLaRend()
        {
            BaseDeTest.Creer();
            using (var cnx = new SQLiteConnection(workEntities.ConnectionString))
            {
                cnx.Open();
                new SQLiteCommand("INSERT INTO Z_Utilisateur (Id, MotDePasse) VALUES ('PESEUR', 'PESEUR')", cnx).ExecuteNonQuery();
            }
            // The private static Instance is the licence client that UserApi uses; swapping it
            // lets one process act as two stations.
            PropertyInfo instance = typeof(PWLicenceApi).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static);
            PWLicenceApi poste1 = null, poste2 = null;
            // Starts the licence service on a free port; disposing it stops the service.
            using (ServiceLicences.Demarrer(out int port))
            {
                try
                {
                    // Creating a client makes it the one UserApi uses, which is why Instance is
                    // set back by hand further down.
                    poste1 = PWLicenceApi<PWLicenceApi>.New("127.0.0.1", port, false);
                    Assert.True(UserApi.connection("ADMIN", "ADMIN"));
                    // ADMIN's login took the only seat.
                    Assert.Equal(1, poste1.NombreUtilisateurs);
                    // The service lists one user, ADMIN, in the form "User : ADMIN,…".
                    Assert.Single(PWLicenceApi.getUsers(), u => u.StartsWith("User : ADMIN,"));

                    // another station: the one seat is taken
                    poste2 = PWLicenceApi<PWLicenceApi>.New("127.0.0.1", port, false);
                    // poste2 is now the client in use. A wrong password is refused before any seat
                    // is asked for, so PlaceRefusee stays false.
                    Assert.False(UserApi.connection("PESEUR", "faux"));
                    Assert.False(UserApi.PlaceRefusee);
                    // The right password is refused because the one seat is taken, and
                    // PlaceRefusee reports it.
                    Assert.False(UserApi.connection("PESEUR", "PESEUR"));
                    Assert.True(UserApi.PlaceRefusee);

                    // the first station logs out: its seat goes back to the service
                    instance.SetValue(null, poste1);
                    // Logs out through poste1, whose seat goes back to the service, then switches
                    // back to poste2.
                    UserApi.deconnection();
                    instance.SetValue(null, poste2);
                    bool connecte = false;
                    // The release can take a moment to reach the service, so the login is retried
                    // up to 50 times, 200 ms apart: about 10 s.
                    for (int i = 0; i < 50 && !connecte; i++)
                    {
                        connecte = UserApi.connection("PESEUR", "PESEUR");
                        if (!connecte)
                            Thread.Sleep(200);
                    }
                    Assert.True(connecte);
                    Assert.Equal("PESEUR", UserApi.CurrentUser.Id);
                }
                finally
                {
                    // Each hub connection gets 2 s to stop; a client that was never created is
                    // skipped.
                    poste1?.HubConnection.Stop(TimeSpan.FromSeconds(2));
                    poste2?.HubConnection.Stop(TimeSpan.FromSeconds(2));
                    UserApi.deconnection();
                    // Logs out and clears Instance, so later tests start with no user and no
                    // licence client.
                    SansClientLicence();
                }
            }
        }
    }
}
