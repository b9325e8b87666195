/*
 * Drives the ZennoTor engine end to end with demonstration peripherals and, for the access point,
 * two local Modbus peers that act as the badge reader and the barrier. Subclassed demo devices let
 * the test thread type a code or cut the indicator's link while the engine's own threads poll
 * them. Callbacks passed to the steps and inputs record what the engine did into lists. Attendre
 * then polls for each expected state, such as the current step, a recorded weighing or a register
 * value, within a time limit. The process-wide alarm queue is drained to count communication
 * alarms for one device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ElroVex;
using LanbeNo;
using NorreVel;
using PellaBex;
using PowerWeight.Tests.Helpers;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ValmeTia;
using Xunit;
using ZennoTor;
using ZennoTor.Actions;
using ZennoTor.Controles;
using ZennoTor.GestionPeripheriques;
using ZennoTor.Saisies;
using static RalroTix.EReponseFonction;

namespace PowerWeight.Tests
{
    // Le moteur tel que VelvaVo le monte : groupes Pont/PointAcces, étapes, fonctions de rappel, files d'alarmes.
    // Un périphérique en erreur de communication n'est relancé que toutes les 10 s (TachePeripherique) : d'où les attentes.
    // La file d'alarmes du moteur est celle du process : les tests où VelvaVo la vide (TachesGestionQueuesProcess) ne tournent pas en même temps.
    [Collection(BaseDeTest.Collection)]
    public class ZennoTorTests
    {
        // Borne de démonstration dont le clavier rend la saisie frappée
        private class BorneClavier : BorneDemo
        {
            /// <summary>
            /// Set by the test thread and read by the engine's polling; it is cleared on read so
            /// each typed code is delivered once.
            /// </summary>
            public string Frappe;
            private bool saisieLancee;
            public BorneClavier(int id) : base(id, "Borne", 1, 1, true) { }
            public override EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne) { saisieLancee = true; return FonctionReussie; }
            public override EReponseFonction AnnuleSaisie() { saisieLancee = false; return FonctionReussie; }
            /// <summary>
            /// Returns the typed text once, validates only when it is non-empty, and reports input
            /// still in progress while a LanceSaisie has not been cancelled or validated.
            /// </summary>
            public override EReponseFonction LectureEtatSaisie(ref bool valider, ref bool annuler, ref bool enCours, ref string saisie)
            {
                saisie = Frappe ?? "";
                Frappe = null;
                valider = saisie != "";
                enCours = saisieLancee && !valider;
                return FonctionReussie;
            }
        }

        // Indicateur de démonstration qui peut cesser de répondre
        private class IndicateurMuet : IndicateurDemo
        {
            /// <summary>
            /// Volatile because the test thread sets it while engine threads read it through
            /// PoidsVolee.
            /// </summary>
            public volatile bool Muet;
            public IndicateurMuet(int id) : base(id, "Indicateur", true, 1) { }
            /// <summary>
            /// While muted, the weight read fails with ErreurCommunication instead of giving the
            /// demo weight.
            /// </summary>
            public override EReponseFonction PoidsVolee() => Muet ? EReponseFonction.ErreurCommunication : base.PoidsVolee();
        }

        /// <summary>
        /// Polls every 50 ms and fails with the given description once the time limit in seconds
        /// has passed without the condition holding.
        /// </summary>
        internal static void Attendre(Func<bool> condition, int secondes, string quoi)
        {
            var chrono = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(chrono.Elapsed.TotalSeconds < secondes, "attendu : " + quoi);
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void Pont_pese_deux_camions_et_signale_la_perte_de_l_indicateur()
        {
            var indicateur = new IndicateurMuet(101);
            var borne = new BorneClavier(102);
            var detecteur = new DetecteurDemo(103, "Portique", null, 1, true);
            var pont = new Pont(100, "Pont", new List<Peripherique> { indicateur, borne, detecteur }, true, 500);
            // These counters and lists are filled by callbacks that run on engine threads, hence
            // the locks inside those callbacks.
            int controles = 0;
            Peripherique detecteurMesure = null;
            var pesees = new List<decimal>();
            var saisies = new List<string>();
            var alarmes = new List<Alarme>();
            // le même processus sert à chaque camion
            var pesage = new ZennoTor.Process(1, "PESEE", new List<Etape>
            {
                new EtapeControle(false, null, new List<Controle> { new ControleUnique(g => { controles++; return Tuple.Create(true, (List<ActionEtape>)null); }) }),
                new EtapeRadioactivite(false, null, (g, d) => { detecteurMesure = d; return true; }),
                new EtapePesage(false, null, 10),
                new EtapeEnregistrement(false, null, (g, p, dsd, brut, tare, net, date) => { lock (pesees) pesees.Add(brut); return true; }),
                new EtapeAttenteEvacuation(false, null),
            });
            // The validation callback records every code and accepts only AB123 and CD456, so any
            // other code is refused.
            var saisie = new SaisieClavier(1, true, true, 60031, 3, false, 10, 4, 1,
                (g, p, id, s) => { lock (saisies) saisies.Add(s); return Tuple.Create(s == "AB123" || s == "CD456", (List<ActionEtape>)null); }, "");
            // Every accepted identification hands the truck to the same pesage process.
            var identification = new EtapeIdentification(true, null, new List<Saisie> { saisie }, g => pesage);
            // Drains the whole alarm queue, keeps only alarms of pont 100 and indicator 101, and
            // counts by type across calls, so counts are cumulative: RepriseCommunication is 1 at
            // start-up and 2 after the link comes back.
            Func<EAlarme, int> nbAlarmes = type =>
            {
                for (Alarme a; (a = GestionAlarmes.Defile()) != null;)
                    if (a.idGroupePeripherique == 100 && a.idPeripherique == 101) alarmes.Add(a);
                return alarmes.Count(a => a.alarme == type);
            };

            // The load is on the scale before the engine starts, and the test expects the engine
            // to reach identification from that state.
            indicateur.setPoidsBrut(12340, 0, 0);
            using (var pg = new ProcessGeneral(pont, 50, 50, false, new EtapePontLibre(), identification, new EtapeHorsService(), new EtapeReservationRessource()))
            {
                Attendre(() => pg.EtapeEnCours == identification, 30, "identification du premier camion");
                Assert.Equal(1, nbAlarmes(EAlarme.RepriseCommunication));
                borne.Frappe = "ZZ999"; // inconnu : refusé, l'identification reprend
                // Waiting on the recorded code proves the refusal went through the callback before
                // the valid code is typed.
                Attendre(() => saisies.Contains("ZZ999"), 10, "saisie refusée");
                borne.Frappe = "AB123";
                Attendre(() => pesees.Count == 1, 15, "enregistrement de la première pesée");
                Assert.Equal(12340m, pesees[0]);
                Assert.Same(detecteur, detecteurMesure);
                // An empty scale lets the evacuation step finish and the engine return to its pont
                // libre step.
                indicateur.setPoidsBrut(0, 0, 0);
                Attendre(() => pg.EtapeEnCours == pg.EtapePontLibre, 10, "retour au pont libre");

                // A second load starts another pass through identification and the same pesage
                // process.
                indicateur.setPoidsBrut(15000, 0, 0);
                Attendre(() => pg.EtapeEnCours == identification, 10, "identification du second camion");
                borne.Frappe = "CD456";
                Attendre(() => pesees.Count == 2, 15, "enregistrement de la seconde pesée");
                Assert.Equal(15000m, pesees[1]);
                // The control step ran once per truck, two in all.
                Assert.Equal(2, controles);

                // Muting the indicator should first raise a loss alarm and then put the scale out
                // of service.
                indicateur.Muet = true;
                Attendre(() => nbAlarmes(EAlarme.PerteCommunication) == 1, 10, "alarme de perte de communication");
                Attendre(() => pg.EtapeEnCours == pg.EtapeHorsService, 5, "pont hors service");
                indicateur.Muet = false;
                // A device in communication error is retried only every 10 s, hence the 20 s limit
                // for the reprise alarm.
                Attendre(() => nbAlarmes(EAlarme.RepriseCommunication) == 2, 20, "alarme de reprise de communication");
                Attendre(() => pg.EtapeEnCours != pg.EtapeHorsService, 5, "pont remis en service");
            }
        }

        [Fact]
        public void Afficheur_garde_la_fin_d_un_message_de_plus_de_16_caracteres()
        {
            // The display keeps the lines it last showed in dernierMessageAffiche, which the
            // assertions read.
            var afficheur = new RenleNix.Ditel_DT_NE(9201, "Afficheur", null, 1, 1, true);
            var pont = new Pont(9200, "Pont", new List<Peripherique> { afficheur }, true, 500);
            // ligne 0 : le message est coupé par 16 sur les lignes de l'afficheur, la dernière part est plus courte
            Assert.True(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, "PONT LIBRE      AVANCEZ").Execute(pont));
            // The 23-character message splits into 16 characters and the remaining 7.
            Assert.Equal(new[] { "PONT LIBRE      ", "AVANCEZ" }, afficheur.dernierMessageAffiche);
            // de même pour un message donné par son numéro, comme VelvaVo les donne
            ZennoTor.Messages.Messages.setMessage(new ZennoTor.Messages.Message { LangueId = "FR", Id = 99204, Libelle = "PESEE EN COURS  SUR AUTRE BORNE" });
            Assert.True(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 99204).Execute(pont));
            // The 31-character text splits into 16 characters and 15.
            Assert.Equal(new[] { "PESEE EN COURS  ", "SUR AUTRE BORNE" }, afficheur.dernierMessageAffiche);
        }

        [Fact]
        public void Pont_reste_gere_quand_le_poids_depasse_la_ligne_de_la_borne()
        {
            var indicateur = new IndicateurDemo(9301, "Indicateur", true, 1);
            var borne = new BorneDemo(9302, "Borne", 1, 1, true);
            var pont = new Pont(9300, "Pont", new List<Peripherique> { indicateur, borne }, true, 500);
            // No input and no process are given, since only reaching identification matters here.
            var identification = new EtapeIdentification(true, null, new List<Saisie>(), g => null);
            indicateur.setPoidsBrut(12340.123456789m, 0, 0); // "12340.123456789 kg" : 18 caractères, la ligne de la borne en a 16
            using (var pg = new ProcessGeneral(pont, 50, 50, false, new EtapePontLibre(), identification, new EtapeHorsService(), new EtapeReservationRessource()))
                Attendre(() => pg.EtapeEnCours == identification, 20, "identification malgré un poids plus long que la ligne");
        }

        [Fact]
        public void PointAcces_ouvre_la_barriere_sur_un_badge_valide()
        {
            // The reader's peer uses RTU framing for the JBus link, while the barrier's peer uses
            // plain Modbus TCP.
            using (var pairBorne = new PairModbus(rtu: true))
            using (var pairBarriere = new PairModbus())
            using (var liaisonBorne = new Ethernet(new JBus(), "127.0.0.1", pairBorne.Port, 300))
            using (var liaisonBarriere = new Ethernet(new ModbusTCP(), "127.0.0.1", pairBarriere.Port, 300))
            {
                // Vigile : état 0x16A2 (0x8000 en service, 0x1000 badge présent), badge 0x16B2 ; l'effacer baisse le drapeau
                pairBorne.ApresEcriture = (adresse, nb) => { if (adresse == 0x16B2) pairBorne.EcrireMots(0x16A2, 0x8000); };
                // Packs the ASCII code two bytes per register, high byte first, from the badge
                // address; "0004521789" fills 5 registers, then the state is set to 0x9000, in
                // service with badge present.
                Action<string> presenter = code =>
                {
                    var octets = System.Text.Encoding.ASCII.GetBytes(code);
                    for (int i = 0; i < octets.Length; i += 2)
                        pairBorne.EcrireMots(0x16B2 + i / 2, (ushort)(octets[i] << 8 | octets[i + 1]));
                    pairBorne.EcrireMots(0x16A2, 0x9000);
                };
                var vigile = new Vigile(201, "Vigile", liaisonBorne, 2, 1, true, true);
                var barriere = new AutomaticSystemsPLA1300(202, "Barrière", liaisonBarriere, 1, true);
                var acces = new PointAcces(200, "Entrée", new List<Peripherique> { vigile, barriere }, true, false);
                var badges = new List<string>();
                var process = new ZennoTor.Process(201, "ACCES", new List<Etape>
                {
                    new EtapeAttenteEvacuation(false, new List<ActionEtape> { new ActionPeripherique(true, false, false, ETypePeripherique.Barriere, "OuvrirSiNonBloquee") }, 27, 1),
                });
                var identification = new EtapeIdentification(true, null, new List<Saisie>
                {
                    new LectureBadge(1, true, (g, p, id, code) => { code = code.TrimEnd('\0'); lock (badges) badges.Add(code); return Tuple.Create(code == "0004521789", (List<ActionEtape>)null); }),
                }, g => process);

                // The access point's engine takes no pont libre step, unlike the scale's.
                using (var pg = new ProcessGeneral(acces, 50, 50, identification, new EtapeHorsService(), new EtapeReservationRessource()))
                {
                    // lecture de l'état de la barrière, comme le poste opérateur la demande
                    pg.ExecuteCommandePeripheriqueAsync(new CommandePeripherique(barriere, barriere.GetType().GetMethod("LectureEtat")));
                    // Badges are presented only once the reader is in communication, or the first
                    // read could be missed.
                    Attendre(() => !vigile.ErreurCommunication, 30, "borne en communication");
                    presenter("0004521789");
                    // Polls the barrier peer's register until it holds the value the test expects
                    // after the opening command.
                    Attendre(() => pairBarriere.Lire(0x33) == 0x0004, 10, "ouverture de la barrière");
                    Assert.Equal(new[] { "0004521789" }, badges);
                    // Once evacuation ends, the engine returns to identification for the next
                    // badge.
                    Attendre(() => pg.EtapeEnCours == identification, 10, "retour à l'identification");
                }
            }
        }
    }
}
