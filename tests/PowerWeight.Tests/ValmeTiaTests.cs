/*
 * Tests the ValmeTia terminals. Vigile and Gardiane are driven over JBus on a loopback link to
 * PairModbus, a simulated bank of words read and written by address. Diva goes through its WCF
 * service, which ServiceDiva hosts in the test process, and BorneDemo keeps everything in memory.
 * Each test first puts into the peer what the device would present, such as status, badge, key or
 * typed code. It then calls the terminal and reads the peer back to see what the terminal wrote.
 * The last test checks that a silent Modbus peer and a WCF address with no listener both give
 * ErreurCommunication.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Text;
using DivaService;
using NorreVel;
using PowerWeight.Tests.Helpers;
using RalroTix;
using ValmeTia;
using ValmeTia.ServiceReferenceDiva;
using Xunit;
using FichierLog = ValmeTia.FichierLog;
using static RalroTix.EReponseFonction;

namespace PowerWeight.Tests
{
    public class ValmeTiaTests
    {
        // Vigile n°1 : état 0x16A2, touche 0x16AA, badge 0x16B2, lignes hautes 0x152A, sorties 0x168A
        private static void EcrireOctets(PairModbus pair, int adresse, byte[] octets)
        {
            // Packs two bytes per word with the first byte high, and an odd last byte gets a zero
            // low byte. For example, "AB" becomes 0x4142 at adresse.
            for (int i = 0; i < octets.Length; i += 2)
                pair.EcrireMots(adresse + i / 2, (ushort)(octets[i] << 8 | (i + 1 < octets.Length ? octets[i + 1] : 0)));
        }

        /// <summary>
        /// Reverse of EcrireOctets: it takes the high byte and then the low byte of each word. Only
        /// trailing NULs are trimmed, so a cleared area reads as "" while NULs between two texts
        /// stay.
        /// </summary>
        private static string LireTexte(PairModbus pair, int adresse, int nbMots)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < nbMots; i++)
                sb.Append((char)(pair.Lire(adresse + i) >> 8)).Append((char)(pair.Lire(adresse + i) & 0xFF));
            return sb.ToString().TrimEnd('\0');
        }

        [Fact]
        public void Vigile_affiche_lit_badge_et_touche_et_pilote_ses_relais_en_JBus()
        {
            using (var pair = new PairModbus(rtu: true))
            using (var liaison = new Ethernet(new JBus(), "127.0.0.1", pair.Port, 300))
            {
                // l'automate recopie ses sorties dans le mot d'état (octet bas, bits 0-3)
                pair.ApresEcriture = (adresse, nb) =>
                {
                    // The mask 0xFFF0 keeps the status bits above the four outputs, so the 0x8010
                    // flags survive each copy.
                    if (adresse == 0x168A) pair.EcrireMots(0x16A2, (ushort)(pair.Lire(0x16A2) & 0xFFF0 | pair.Lire(0x168A) & 0x0F));
                };
                pair.EcrireMots(0x16A2, 0x8010); // en service, entrée 1 active
                var v = new Vigile(1, "Vigile", liaison, 2, 1, true, true);
                Assert.Equal(ETypePeripherique.Borne, v.TypePeripherique);

                Assert.Equal(FonctionReussie, v.AfficheMessage(1, "PESEE EN COURS"));
                Assert.Equal(FonctionReussie, v.AfficheMessage(2, "1250 kg"));
                Assert.Equal("PESEE EN COURS\0\01250 kg", LireTexte(pair, 0x152A, 16));
                EcrireOctets(pair, 0x152A, new byte[32]);
                Assert.Equal(FonctionReussie, v.AfficheDernierMessage(1));
                Assert.Equal("PESEE EN COURS", LireTexte(pair, 0x152A, 8));
                Assert.Equal(FonctionReussie, v.LectureMessageAffiche());
                // StartsWith, because the line read back may carry padding after its text.
                Assert.StartsWith("PESEE EN COURS", v.messageAffiche[0]);
                Assert.Equal(ErreurCommandeImpossible, v.AfficheMessage(5, "x"));

                string badge = "";
                Assert.Equal(FonctionReussie, v.LectureBadge(ref badge));
                // With bit 0x1000 of the status off, no badge is reported and the text stays
                // empty.
                Assert.Equal("", badge);
                EcrireOctets(pair, 0x16B2, Encoding.ASCII.GetBytes("0004521789"));
                // Adding 0x1000 to 0x8010 marks a badge as present, so only now is the text at
                // 0x16B2 read.
                pair.EcrireMots(0x16A2, 0x8010 | 0x1000);
                Assert.Equal(FonctionReussie, v.LectureBadge(ref badge));
                // The ten characters fill five words, and TrimEnd drops any NUL padding the read
                // takes beyond them.
                Assert.Equal("0004521789", badge.TrimEnd('\0'));
                Assert.Equal(FonctionReussie, v.EffaceBadge());
                // Erasing zeroes the whole badge area, so the 12 words read back as empty.
                Assert.Equal("", LireTexte(pair, 0x16B2, 12));

                // The key is put into the key word. Reading it with true then clears that word, as
                // the zero read back shows.
                pair.EcrireMots(0x16AA, 0x000D);
                byte touche = 0;
                Assert.Equal(FonctionReussie, v.LectureTouche(ref touche, true));
                Assert.Equal(0x0D, touche);
                Assert.Equal(0, pair.Lire(0x16AA));

                bool actif = false;
                Assert.Equal(FonctionReussie, v.EcritureRelaisSortie(3, true));
                // Output 3 is bit 2 of the outputs word.
                Assert.Equal(0x04, pair.Lire(0x168A));
                Assert.Equal(FonctionReussie, v.LectureRelaisSortie(3, ref actif));
                Assert.True(actif);
                Assert.Equal(FonctionReussie, v.EcritureRelaisSortie(3, false));
                Assert.Equal(FonctionReussie, v.LectureRelaisSortie(3, ref actif));
                Assert.False(actif);
                Assert.Equal(FonctionReussie, v.LectureRelaisEntree(1, ref actif));
                Assert.True(actif);
                // The status copy holds only four output bits, and output 5 is refused.
                Assert.Equal(ErreurCommandeImpossible, v.EcritureRelaisSortie(5, true));
                // List entry is not offered by this terminal.
                Assert.Equal(FonctionIndisponible, v.LanceSaisieListe(new List<string> { "a" }, false, ""));
            }
        }

        [Fact]
        public void Vigile_rend_la_liaison_apres_un_message_hors_latin1()
        {
            using (var pair = new PairModbus(rtu: true))
            using (var liaison = new Ethernet(new JBus(), "127.0.0.1", pair.Port, 300))
            {
                var v = new Vigile(1, "Vigile", liaison, 2, 1, true, true);
                // « Œ » (U+0152) ne tient pas dans un octet : la conversion échoue pendant que la ligne 2 est réservée
                Assert.Throws<OverflowException>(() => v.AfficheMessage(2, "CŒUR"));
                // The lock is taken from another thread, so pris is true only if the failed
                // AfficheMessage left the link released.
                bool pris = false;
                var autre = new System.Threading.Thread(() => { pris = liaison.verrouilleRessource(100, "autre"); liaison.deverrouilleRessource(); });
                autre.Start();
                autre.Join();
                Assert.True(pris);
            }
        }

        [Fact]
        public void Gardiane_lit_badge_et_code_et_pilote_ses_relais_sans_afficheur()
        {
            using (var pair = new PairModbus(rtu: true))
            using (var liaison = new Ethernet(new JBus(), "127.0.0.1", pair.Port, 300))
            {
                // The active log file exists while the Gardiane is built. Building it creates
                // ValmeTia_9003.log, named from its id, in FichierLog.repertoire, which is checked
                // and then deleted.
                File.WriteAllText(FichierLog.nomFichierLogActif, "");
                var g = new Gardiane(9003, "Gardiane", liaison, 1, 1, true);
                File.Delete(FichierLog.nomFichierLogActif);
                string log = Path.Combine(FichierLog.repertoire, "ValmeTia_9003.log");
                Assert.True(File.Exists(log));
                File.Delete(log);

                // Gardiane has no display, so both message calls answer FonctionIndisponible
                // rather than an error.
                Assert.Equal(FonctionIndisponible, g.AfficheMessage(1, "x"));
                Assert.Equal(FonctionIndisponible, g.AfficheDernierMessage(1));

                // The badge text goes at 0x3004, and flag 1 in 0x3002 announces it.
                EcrireOctets(pair, 0x3004, Encoding.ASCII.GetBytes("E200341201"));
                pair.EcrireMots(0x3002, 0x0001);
                string badge = "";
                Assert.Equal(FonctionReussie, g.LectureBadge(ref badge));
                Assert.Equal("E200341201", badge.TrimEnd('\0'));
                // EffaceBadge clears both the flag word and the text area.
                Assert.Equal(FonctionReussie, g.EffaceBadge());
                Assert.Equal(0, pair.Lire(0x3002));
                Assert.Equal("", LireTexte(pair, 0x3004, 12));

                // The same text area carries a typed code when the flag is 2, and LectureSaisie
                // returns its bytes with their length in lg.
                EcrireOctets(pair, 0x3004, Encoding.ASCII.GetBytes("1234"));
                pair.EcrireMots(0x3002, 0x0002);
                byte[] code = new byte[32];
                int lg = 0;
                Assert.Equal(FonctionReussie, g.LectureSaisie(ref code, ref lg));
                Assert.Equal("1234", Encoding.ASCII.GetString(code, 0, lg).TrimEnd('\0'));

                bool actif = false;
                Assert.Equal(FonctionReussie, g.EcritureRelaisSortie(2, true));
                Assert.Equal(FonctionReussie, g.EcritureRelaisSortie(1, true));
                Assert.Equal(FonctionReussie, g.EcritureRelaisSortie(1, false));
                // Output 2 on, then 1 on and off, leaves only bit 1 (0x02) at 0x3000, so each
                // write keeps the other outputs' bits.
                Assert.Equal(0x02, pair.Lire(0x3000));
                Assert.Equal(FonctionReussie, g.LectureRelaisSortie(2, ref actif));
                Assert.True(actif);
                // Output 5 is outside the terminal's outputs and is refused.
                Assert.Equal(ErreurCommandeImpossible, g.EcritureRelaisSortie(5, true));
            }
        }

        [Fact]
        public void Diva_passe_par_son_service_WCF()
        {
            // ServiceDiva records what the client sends (Lignes, Boutons, Tickets, RelaisSorties)
            // and lets the test inject a badge, a key, an input or typed text.
            using (var service = new ServiceDiva())
            using (var liaison = new WCFClient<IDivaServiceCommunication>(new EndpointAddress("net.tcp://127.0.0.1:" + service.Port + "/DivaServiceCommunication/ServiceDiva")))
            {
                var d = new Diva(3, "Diva", liaison, 1, 1, true);
                Assert.Equal(FonctionReussie, d.AfficheMessage(1, "  1250 kg"));
                Assert.Equal(FonctionReussie, d.AfficheMessage(3, "Passez votre badge"));
                Assert.Equal("Passez votre badge", service.Lignes[2]);
                // The line is blanked on the service side, so AfficheDernierMessage(3) has to send
                // it again from the client's copy.
                service.AfficheMessage(3, "");
                Assert.Equal(FonctionReussie, d.AfficheDernierMessage(3));
                Assert.Equal("Passez votre badge", service.Lignes[2]);
                Assert.Equal(FonctionReussie, d.LectureMessageAffiche());
                // Leading spaces survive the read-back.
                Assert.Equal("  1250 kg", d.messageAffiche[0]);
                Assert.Equal(ErreurCommandeImpossible, d.AfficheMessage(5, "x"));

                service.PresenteBadge("0004521789");
                string badge = "";
                Assert.Equal(FonctionReussie, d.LectureBadge(ref badge));
                Assert.Equal("0004521789", badge);
                Assert.Equal(FonctionReussie, d.EffaceBadge());
                // Erasing clears the code kept by the service too.
                Assert.Equal("", service.CodeBadge);

                service.AppuieTouche(0x0D);
                byte touche = 0;
                Assert.Equal(FonctionReussie, d.LectureTouche(ref touche, true));
                Assert.Equal(0x0D, touche);
                Assert.Equal(0, service.Touche);

                bool valider = false, annuler = false, enCours = false;
                string saisie = "";
                Assert.Equal(FonctionReussie, d.LanceSaisieBoutons(new List<Tuple<string, byte[]>> { Tuple.Create("Apport", new byte[] { 1, 2 }) }));
                Assert.Equal("Apport", service.Boutons[0].Item1);
                Assert.Equal(FonctionReussie, d.LanceSaisie(true, 6, 4, 1));
                // The entry started with 6 as its second argument comes back cut to six characters
                // out of the nine typed, validated and no longer in progress.
                service.Saisit("123456789", true);
                Assert.Equal(FonctionReussie, d.LectureEtatSaisie(ref valider, ref annuler, ref enCours, ref saisie));
                Assert.True(valider);
                Assert.False(enCours);
                Assert.Equal("123456", saisie);

                bool actif = false;
                Assert.Equal(FonctionReussie, d.EcritureRelaisSortie(2, true));
                // Relays are numbered from 1 on the terminal and from 0 in RelaisSorties.
                Assert.True(service.RelaisSorties[1]);
                Assert.Equal(FonctionReussie, d.LectureRelaisSortie(2, ref actif));
                Assert.True(actif);
                service.ActiveEntree(4, true);
                Assert.Equal(FonctionReussie, d.LectureRelaisEntree(4, ref actif));
                Assert.True(actif);
                // Output 9 is beyond the terminal's outputs and is refused.
                Assert.Equal(ErreurCommandeImpossible, d.EcritureRelaisSortie(9, true));

                Assert.Equal(FonctionReussie, d.Impression("Ticket 42", true));
                Assert.Equal(FonctionReussie, d.ImpressionDecoupePapier(true));
                // The printed text reaches the service as one ticket ending in CRLF.
                Assert.Equal("Ticket 42\r\n", service.Tickets[0]);
                Assert.Equal(FonctionReussie, d.TestLiaison());
                // the link leaves no transaction of its own on the thread: a database opened next would enlist in it and keep its lock
                Assert.Null(System.Transactions.Transaction.Current);
            }
        }

        [Fact]
        public void BorneDemo_garde_ses_lignes_en_memoire()
        {
            var b = new BorneDemo(4, "Demo", 1, 1, true);
            Assert.Equal(FonctionReussie, b.AfficheMessage(1, "Bonjour"));
            Assert.Equal(FonctionReussie, b.AfficheMessage(3, "Pesee en cours 1250 kg"));
            Assert.Equal(new[] { "Bonjour", "", "Pesee en cours 1", "250 kg" }, b.messageAffiche);
            Assert.Equal(ErreurCommandeImpossible, b.AfficheMessage(5, "x"));
            // The demo terminal has no badge to erase.
            Assert.Equal(FonctionIndisponible, b.EffaceBadge());
        }

        [Fact]
        public void Un_pair_muet_ou_absent_donne_ErreurCommunication()
        {
            // Muet keeps the peer from ever answering, so a link test and a display command both
            // end as communication errors.
            using (var pair = new PairModbus(rtu: true) { Muet = true })
            using (var liaison = new Ethernet(new JBus(), "127.0.0.1", pair.Port, 50))
            {
                var v = new Vigile(5, "Vigile", liaison, 1, 1, true, false);
                Assert.Equal(ErreurCommunication, v.TestLiaison());
                Assert.Equal(ErreurCommunication, v.AfficheMessage(1, "x"));
            }
            int port;
            // This peer is opened only to get a free port and is disposed at once, so nothing
            // listens there when the WCF client connects.
            using (var libre = new PairModbus()) port = libre.Port;
            using (var liaison = new WCFClient<IDivaServiceCommunication>(new EndpointAddress("net.tcp://127.0.0.1:" + port + "/DivaServiceCommunication/ServiceDiva")))
                Assert.Equal(ErreurCommunication, new Diva(6, "Diva", liaison, 1, 1, true).TestLiaison());
        }
    }
}
