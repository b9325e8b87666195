/*
 * Drives the ElroVex indicator drivers against in-process fake peers reached over loopback TCP. A
 * PairModbus peer exposes a register table that a test fills with EcrireMots and can react to
 * writes through ApresEcriture. A PairIndicateurSerie peer answers each received frame through a
 * function that returns reply bytes or null. Each test builds a peer, connects an Ethernet link
 * through Relier and constructs a driver on it. It then checks the EReponseFonction codes, the
 * weights and DSD numbers the driver exposes, and what the peer received or stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ElroVex;
using NorreVel;
using FichierLog = ElroVex.FichierLog;
using PowerWeight.Tests.Helpers;
using RalroTix;
using Xunit;
using static ElroVex.Indicateur;
using static RalroTix.EReponseFonction;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Each test disposes its peer and link through using blocks, so ports and connections do not
    /// carry over to the next test.
    /// </summary>
    public class ElroVexTests
    {
        /// <summary>Sous Mono, l'ouverture d'une connexion attend un fil du pool (occupé par les tests voisins) : on la réessaie</summary>
        public static Ethernet Relier(int port, int timeout, Protocole protocole = null)
        {
            // connexion is called at most ten times, and the loop stops at the first success. The
            // link is returned even if every attempt failed, so a failed connection is not
            // reported here.
            var liaison = new Ethernet(protocole, "127.0.0.1", port, timeout);
            for (int i = 0; i < 10 && !liaison.connexion(); i++) { }
            return liaison;
        }

        [Fact]
        public void Winstar_pese_commande_et_pilote_ses_relais_en_ModbusTCP()
        {
            using (var pair = new PairModbus())
            using (var liaison = Relier(pair.Port, 500, new ModbusTCP()))
            {
                // volée : immobile, kg, 0 décimale ; brut 1234, tare 200, net 1034
                pair.EcrireMots(0x1692, 0x4000, 0x006B, 0, 1234, 0, 200, 0, 1034);
                // The callback below builds the reply to a command. It records the command, writes
                // 0x0101 at 0x2802 and packs this 36-character string into 18 registers from
                // 0x2803. Each register holds two ASCII characters with the first in the high
                // byte, so "00" becomes 0x3030.
                const string pesee = "001234000000001234000042150324101500"; // brut, tare, net, DSD, date, heure
                ushort commande = 0;
                pair.ApresEcriture = (adresse, nb) =>
                {
                    // Writes to other registers, and a zero command, are ignored, so clearing the
                    // command register does not trigger another reply.
                    if (adresse != 0x2800 || pair.Lire(0x2800) == 0) return;
                    commande = pair.Lire(0x2800);
                    pair.EcrireMots(0x2802, 0x0101);
                    for (int i = 0; i < 18; i++) pair.EcrireMots(0x2803 + i, (ushort)(pesee[2 * i] << 8 | pesee[2 * i + 1]));
                };
                // The active log file is created empty before construction and deleted after it.
                // The test then expects a separate log whose name carries the 9051 passed first to
                // the constructor.
                File.WriteAllText(FichierLog.nomFichierLogActif, "");
                var w = new Winstar(9051, "Winstar", liaison, 1, true, Winstar.CarteOption.carte4I4O);
                File.Delete(FichierLog.nomFichierLogActif);
                string log = Path.Combine(FichierLog.repertoire, "ElroVex_9051.log");
                Assert.True(File.Exists(log));
                File.Delete(log);
                Assert.Equal(ETypePeripherique.Indicateur, w.TypePeripherique);
                Assert.True(w.FonctionEstDisponible(FonctionIndicateur.testLiaison));

                // With zero decimals, the register values come back unchanged as brut, tare and
                // net.
                Assert.Equal(FonctionReussie, w.PoidsVolee());
                Assert.Equal(new[] { 1234m, 200m, 1034m }, new[] { w.brut, w.tare, w.net });
                Assert.True(w.immobilite);
                // PoidsImmobilite issues command 0x40 and reads the packed reply, giving DSD 42
                // and gross 1234. MiseAZero then writes command 2.
                Assert.Equal(FonctionReussie, w.PoidsImmobilite());
                Assert.Equal(0x40, commande);
                Assert.Equal(42, w.noDSD);
                Assert.Equal(1234m, w.pBrut);
                Assert.Equal(new DateTime(2024, 3, 15, 10, 15, 0), w.pDateHeure);
                Assert.Equal(FonctionReussie, w.MiseAZero());
                Assert.Equal(2, commande);
                Assert.Equal(FonctionReussie, w.TareManuelle(500));
                // The tare travels as ASCII text, so the test searches every frame the peer
                // received for its digits.
                Assert.Contains(pair.Recues, t => Encoding.ASCII.GetString(t).Contains("00500"));

                decimal seuil = 0;
                Assert.Equal(FonctionReussie, w.EcritureSeuilBas(300));
                Assert.Equal(FonctionReussie, w.LectureSeuilBas(ref seuil));
                Assert.Equal(300m, seuil);

                bool actif = false;
                // Output relays map to bits of register 0x168A. Relay 2 alone gives 0x02, and
                // adding relay 1 gives 0x03, so each write keeps the bits already set.
                Assert.Equal(FonctionReussie, w.EcritureRelaisSortie(2, true));
                Assert.Equal(0x02, pair.Lire(0x168A));
                Assert.Equal(FonctionReussie, w.LectureRelaisSortie(2, ref actif));
                Assert.True(actif);
                Assert.Equal(FonctionReussie, w.EcritureRelaisSortie(1, true));
                Assert.Equal(0x03, pair.Lire(0x168A));
                // Input relays report FonctionIndisponible on this driver, while output relays
                // work.
                Assert.Equal(FonctionIndisponible, w.LectureRelaisEntree(1, ref actif));

                // en tonnes (registre d'état) : 12 t lues 12 000 kg, une tare de 2 000 kg écrite 2 t
                pair.EcrireMots(0x1692, 0x4000, 0x0074, 0, 12, 0, 0, 0, 12);
                // Only the status word changed and the same driver object is reused, so the unit
                // follows the status word read by each PoidsVolee rather than anything fixed at
                // construction.
                Assert.Equal(FonctionReussie, w.PoidsVolee());
                Assert.Equal(12000m, w.brut);
                Assert.Equal(FonctionReussie, w.TareManuelle(2000));
                Assert.Contains(pair.Recues, t => Encoding.ASCII.GetString(t).Contains("00002"));
            }
        }

        [Fact]
        public void IndustrieModbusTCP_et_essieux_pesent_commandent_et_lisent_les_relais()
        {
            using (var pair = new PairModbus())
            using (var liaison = Relier(pair.Port, 500, new ModbusTCP()))
            {
                // E/S (entrées 1 et 3, sortie 2), état commande, DSD 42, brut 1500, tare 500, net 1000, immobile, essieux 400 et 300 kg
                pair.EcrireMots(0, 0x0025, 0, 0, 42, 0, 1500, 0, 500, 0, 1000, 0x0400, 4000, 3000);
                // Each write to register 1024 also sets register 1 to 1 when the low byte of
                // register 1025 is nonzero, and to 0 otherwise.
                pair.ApresEcriture = (adresse, nb) => { if (adresse == 1024) pair.EcrireMots(1, (ushort)((pair.Lire(1025) & 0xFF) != 0 ? 1 : 0)); };
                var ind = new IndustrieModbusTCP(1, "DSC", liaison, 1, true, UnitePoids.kilogramme);

                Assert.Equal(FonctionReussie, ind.PoidsVolee());
                Assert.Equal(new[] { 1500m, 500m, 1000m }, new[] { ind.brut, ind.tare, ind.net });
                Assert.True(ind.immobilite);
                bool entree3 = false, sortie2 = false;
                Assert.Equal(FonctionReussie, ind.LectureRelaisEntree(3, ref entree3));
                Assert.Equal(FonctionReussie, ind.LectureRelaisSortie(2, ref sortie2));
                Assert.True(entree3 && sortie2);
                // Output 4 is bit value 8 of register 1024, and switching it off clears only that
                // bit.
                Assert.Equal(FonctionReussie, ind.EcritureRelaisSortie(4, true));
                Assert.Equal(8, pair.Lire(1024));
                Assert.Equal(FonctionReussie, ind.EcritureRelaisSortie(4, false));
                Assert.Equal(0, pair.Lire(1024) & 8);
                // Zeroing writes 1 to register 1025. A manual tare writes 3 there, then 0 and the
                // tare value into the two following registers.
                Assert.Equal(FonctionReussie, ind.MiseAZero());
                Assert.Equal(1, pair.Lire(1025));
                Assert.Equal(FonctionReussie, ind.TareManuelle(500));
                Assert.Equal(new ushort[] { 3, 0, 500 }, new[] { pair.Lire(1025), pair.Lire(1026), pair.Lire(1027) });
                Assert.Equal(FonctionIndisponible, ind.EcritureDateHeure(DateTime.Now));

                // A second driver shares the same link and register table, and this one also reads
                // the axle weights.
                var essieux = new IndustrieModbusTCPAvecEssieux(2, "DSC essieux", liaison, 1, true, UnitePoids.kilogramme);
                Assert.Equal(FonctionReussie, essieux.PoidsVolee());
                Assert.Equal(new[] { 400m, 300m }, essieux.essieux.Select(e => e.Item2));
                Assert.Equal(FonctionReussie, essieux.PoidsImmobilite());
                Assert.Equal(42, essieux.noDSD);
                Assert.Equal(1500m, essieux.pBrut);
                Assert.Equal(2, essieux.pEssieux.Count);

                // Writing 0 to register 10 clears the 0x0400 written there above, so the stable
                // weighing is refused and noDSD is reset to -1.
                pair.EcrireMots(10, 0); // plus d'immobilité : la pesée est refusée
                Assert.Equal(ErreurCommandeImpossible, essieux.PoidsImmobilite());
                Assert.Equal(-1, essieux.noDSD);

                // In tonnes, gross 1500 reads as 1500000 kg, and a 2000 kg tare is written as 2.
                var tonnes = new IndustrieModbusTCP(3, "DSC t", liaison, 1, true, UnitePoids.tonne);
                Assert.Equal(FonctionReussie, tonnes.PoidsVolee());
                Assert.Equal(1500000m, tonnes.brut);
                Assert.Equal(FonctionReussie, tonnes.TareManuelle(2000));
                Assert.Equal(2, pair.Lire(1027));
            }
        }

        [Fact]
        public void ERIC_et_ERIC2_pesent_mettent_a_zero_et_tarent()
        {
            // All drivers below share this simulated device, so the Brut, Tare and Dsd values set
            // by earlier steps carry into later ones.
            var appareil = new AppareilEric();
            using (var pair = new PairIndicateurSerie(appareil.Repondre))
            using (var liaison = Relier(pair.Port, 500))
            {
                var eric = new ERIC(1, "ERIC", liaison, true, 0, 0, UnitePoids.kilogramme);
                Assert.Equal(FonctionReussie, eric.TestLiaison());
                Assert.Equal(FonctionReussie, eric.PoidsVolee());
                Assert.Equal(1234m, eric.brut);
                Assert.True(eric.immobilite);
                Assert.Equal(FonctionReussie, eric.PoidsImmobilite());
                Assert.Equal(41, eric.noDSD);
                Assert.Equal(new DateTime(2024, 3, 15, 10, 15, 0), eric.pDateHeure);
                // Zeroing sets the gross to 0. With gross then set to 700, a semi-automatic tare
                // takes all of it, leaving net 0.
                Assert.Equal(FonctionReussie, eric.MiseAZero());
                Assert.Equal(0m, eric.brut);
                appareil.Brut = 700;
                Assert.Equal(FonctionReussie, eric.TareSemiAutomatique());
                Assert.Equal(new[] { 700m, 0m }, new[] { eric.tare, eric.net });
                Assert.Equal(FonctionIndisponible, eric.EcritureSeuilBas(100));

                // This driver reads the same device in tonnes, so the 700 still held as gross
                // comes back as 700000 kg.
                var ericStation1 = new ERIC(3, "ERIC t", liaison, true, 1, 0, UnitePoids.tonne);
                Assert.Equal(FonctionReussie, ericStation1.TestLiaison());
                Assert.Equal(FonctionReussie, ericStation1.PoidsVolee());
                Assert.Equal(700000m, ericStation1.brut);

                // ERIC2 lit la dernière pesée à sa construction : seule une nouvelle pesée (DSD suivant) est rendue
                var eric2 = new ERIC2(2, "ERIC2", liaison, true, 1, 1, 0, UnitePoids.kilogramme);
                // Setting Dsd to 42 after construction makes a new weighing available. Its net is
                // 800 minus the 700 tare the device still holds, which gives 100. A second
                // PoidsImmobilite with no new DSD is refused.
                appareil.Brut = 800;
                appareil.Dsd = 42;
                Assert.Equal(FonctionReussie, eric2.PoidsVolee());
                Assert.Equal(800m, eric2.brut);
                Assert.Equal(FonctionReussie, eric2.PoidsImmobilite());
                Assert.Equal(new[] { 800m, 700m, 100m }, new[] { eric2.pBrut, eric2.pTare, eric2.pNet });
                Assert.Equal(42, eric2.noDSD);
                Assert.Equal(ErreurCommandeImpossible, eric2.PoidsImmobilite());
                // EffacementTare clears the tare held by the device itself.
                Assert.Equal(FonctionReussie, eric2.EffacementTare());
                Assert.Equal(0, appareil.Tare);
            }
        }

        [Fact]
        public void PT6S3_pese_et_met_a_zero()
        {
            var appareil = new AppareilPT6S3();
            using (var pair = new PairIndicateurSerie(appareil.Repondre))
            using (var liaison = Relier(pair.Port, 500))
            {
                var ind = new PT6S3(1, "PT6S3", liaison, true, 0, 0, UnitePoids.kilogramme);
                Assert.Equal(FonctionReussie, ind.PoidsVolee());
                Assert.Equal(1234m, ind.brut);
                Assert.Equal(FonctionReussie, ind.PoidsImmobilite());
                Assert.Equal(7, ind.noDSD);
                Assert.Equal(1234m, ind.pBrut);
                // The tonne driver on the same device turns 1234 into 1234000 kg. Zeroing through
                // the first driver then sets the device's gross to 0, and semi-automatic tare is
                // not offered by this driver.
                var tonnes = new PT6S3(2, "PT6S3 t", liaison, true, 0, 0, UnitePoids.tonne);
                Assert.Equal(FonctionReussie, tonnes.PoidsVolee());
                Assert.Equal(1234000m, tonnes.brut);
                Assert.Equal(FonctionReussie, ind.MiseAZero());
                Assert.Equal(0, appareil.Brut);
                Assert.Equal(FonctionIndisponible, ind.TareSemiAutomatique());
            }
        }

        [Fact]
        public void BilanciaiD410_pese_met_a_zero_et_tare()
        {
            var appareil = new AppareilBilanciai();
            string xb = null; // la réponse à XB quand le test la donne
            // While xb is set, an exact XB request is answered with that text; every other request
            // goes to the simulated device.
            using (var pair = new PairIndicateurSerie(t => xb != null && Encoding.ASCII.GetString(t) == "XB\r" ? PairIndicateurSerie.Ascii(xb) : appareil.Repondre(t)))
            using (var liaison = Relier(pair.Port, 500))
            {
                var ind = new BilanciaiD410(1, "D410", liaison, true);
                Assert.Equal(FonctionReussie, ind.PoidsVolee());
                Assert.True(ind.immobilite);
                Assert.Equal(1234m, ind.brut);
                Assert.Equal(FonctionReussie, ind.PoidsImmobilite());
                Assert.Equal(55, ind.noDSD);
                Assert.Equal(1234m, ind.pBrut);
                // A semi-automatic tare takes the current gross of 1234, while a manual tare of
                // 500 is stored on the device.
                Assert.Equal(FonctionReussie, ind.TareSemiAutomatique());
                Assert.Equal(1234m, ind.tare);
                Assert.Equal(FonctionReussie, ind.TareManuelle(500));
                Assert.Equal(500, appareil.Tare);
                Assert.Equal(FonctionReussie, ind.MiseAZero());
                Assert.Equal(0, appareil.Brut);
                Assert.Equal(FonctionIndisponible, ind.EcritureDateHeure(DateTime.Now));

                // l'unité de la trame : 12,340 t = 12 340 kg ; une trame de fin inattendue n'est pas un poids
                xb = "   12.340  tXB\r\n";
                Assert.Equal(FonctionReussie, ind.PoidsVolee());
                Assert.Equal(12340m, ind.brut);
                // Only the closing code differs from the frame above, XT instead of XB, and the
                // same weight text now gives ErreurInconnue.
                xb = "     1234 kgXT\r\n";
                Assert.Equal(ErreurInconnue, ind.PoidsVolee());
            }
        }

        [Fact]
        public void COMIDM_pese_dans_l_unite_de_sa_trame()
        {
            // prise de ligne (ENQ station) puis P : ACK et la trame (poids, décimales, unité, état, somme XOR en deux chiffres)
            using (var pair = new PairIndicateurSerie(t =>
            {
                // A frame starting with 0x05 gets a bare ACK reply. Only a 7-byte frame with P at
                // index 1 gets the weight frame, and anything else gets null.
                if (t[0] == 0x05) return PairIndicateurSerie.Ascii("\u0006\r\n");
                if (t.Length != 7 || t[1] != 'P') return null;
                byte[] r = PairIndicateurSerie.Ascii("\u0006\r\n\u0002+0001200000+000125t  I   00\r\n");
                // The check is the XOR of the 26 bytes from index 3, written into bytes 29 and 30
                // as 0x30 ORed with its high nibble, then with its low nibble. For example, a sum
                // of 0x5A gives '5' then ':'.
                int somme = r.Skip(3).Take(26).Aggregate(0, (x, o) => x ^ o);
                r[29] = (byte)(0x30 | somme >> 4);
                r[30] = (byte)(0x30 | somme & 0x0F);
                return r;
            }))
            using (var liaison = Relier(pair.Port, 300))
            {
                var ind = new COMIDM(1, "COM IDM", liaison, 1, true);
                Assert.Equal(FonctionReussie, ind.PoidsVolee());
                // The frame yields 12000 kg for gross and net with zero tare, and it counts as
                // stable.
                Assert.Equal(new[] { 12000m, 0m, 12000m }, new[] { ind.brut, ind.tare, ind.net });
                Assert.True(ind.immobilite);
            }
        }

        [Fact]
        public void SURCOM_pese_en_tonnes_et_refuse_un_DSD_illisible_ou_un_poids_instable()
        {
            // dsd and etat are captured by the responder, so changing them between calls changes
            // the next reply.
            string dsd = "000042";
            byte etat = 0x30; // poids brut calibré
            using (var pair = new PairIndicateurSerie(t =>
            {
                // Only 9-byte requests with P at index 4 are answered. The 39-byte reply copies
                // request bytes 1, 2 and 5 into its header, puts the date and DSD text at 6, the
                // state byte at 26 and the weight text at 27.
                if (t.Length != 9 || t[4] != 'P') return null;
                byte[] r = new byte[39];
                new byte[] { 1, t[1], t[2], 0x20, 0x50, t[5] }.CopyTo(r, 0);
                Encoding.ASCII.GetBytes("15032024101500" + dsd).CopyTo(r, 6);
                r[26] = etat;
                Encoding.ASCII.GetBytes("000000012").CopyTo(r, 27);
                // Byte 36 becomes the XOR of bytes 0 to 35. Byte 37 is a running check: each byte
                // is XORed in and the result is rotated right by one bit. Byte 38 is then set to
                // 4.
                for (int i = 0; i < 36; i++)
                {
                    r[36] ^= r[i];
                    int c = r[37] ^ r[i];
                    r[37] = (byte)((c >> 1 | c << 7) & 0xFF);
                }
                r[38] = 4;
                return r;
            }))
            using (var liaison = Relier(pair.Port, 300))
            {
                var ind = new SURCOM(1, "SURCOM", liaison, true, 1, 1, 1, 0, UnitePoids.tonne);
                // The weight text 12 read in tonnes gives 12000 kg, and the DSD text gives 42.
                Assert.Equal(FonctionReussie, ind.PoidsImmobilite());
                Assert.Equal(42, ind.noDSD);
                Assert.Equal(12000m, ind.pBrut);
                Assert.Equal(new DateTime(2024, 3, 15, 10, 15, 0), ind.pDateHeure);

                // A DSD containing a letter is refused, and so is state byte 0x31 even with a
                // valid DSD.
                dsd = "0000A2";
                Assert.NotEqual(FonctionReussie, ind.PoidsImmobilite());
                dsd = "000043";
                etat = 0x31; // non immobile
                Assert.NotEqual(FonctionReussie, ind.PoidsImmobilite());
            }
        }

        [Fact]
        public void IndicateurDemo_simule_poids_tare_et_relais()
        {
            // The demo indicator needs no link; setPoidsBrut sets its simulated gross directly.
            var demo = new IndicateurDemo(1, "Démo", true, 1);
            demo.setPoidsBrut(1234, 0, 0);
            Assert.Equal(FonctionReussie, demo.PoidsVolee());
            // A manual tare of 200 on gross 1234 leaves net 1034, which the stable weighing then
            // records as pNet.
            Assert.Equal(FonctionReussie, demo.TareManuelle(200));
            Assert.Equal(1034m, demo.net);
            Assert.Equal(FonctionReussie, demo.PoidsImmobilite());
            Assert.Equal(1034m, demo.pNet);
            Assert.Equal(FonctionReussie, demo.MiseAZero());
            Assert.Equal(0m, demo.brut);
            bool actif = false;
            Assert.Equal(FonctionReussie, demo.EcritureRelaisSortie(2, true));
            Assert.Equal(FonctionReussie, demo.LectureRelaisSortie(2, ref actif));
            Assert.True(actif);
            // Output 2 keeps the state just written, while reading input relay 5 fails with
            // ErreurInconnue.
            Assert.Equal(ErreurInconnue, demo.LectureRelaisEntree(5, ref actif));
            Assert.Equal(FonctionIndisponible, demo.EcritureSeuilBas(100));
            // FonctionEstDisponible agrees with the calls above: tareManuelle succeeded, and
            // ecritureSeuilBas returned FonctionIndisponible.
            Assert.True(demo.FonctionEstDisponible(FonctionIndicateur.tareManuelle));
            Assert.False(demo.FonctionEstDisponible(FonctionIndicateur.ecritureSeuilBas));
        }

        [Fact]
        public void Winstar_pont_vide_sonde_un_autre_modele_puis_rend_la_liaison_au_poids_stable_d_un_autre_thread()
        {
            using (var pair = new PairModbus())
            using (var liaison = Relier(pair.Port, 100, new ModbusTCP()))
            {
                // pont vide : la première volée sonde le bloc de l'IDE200 (0x1100), auquel l'indicateur répond des registres à zéro
                pair.EcrireMots(0x1692, 0x4000, 0x006B, 0, 0, 0, 0, 0, 0);
                const string pesee = "000000000000000000000043150324101500";
                // Unlike the first Winstar test, the callback answers only command 0x40, the
                // command PoidsImmobilite issued there, and its reply carries DSD 43.
                pair.ApresEcriture = (adresse, nb) =>
                {
                    if (adresse != 0x2800 || pair.Lire(0x2800) != 0x40) return;
                    pair.EcrireMots(0x2802, 0x0101);
                    for (int i = 0; i < 18; i++) pair.EcrireMots(0x2803 + i, (ushort)(pesee[2 * i] << 8 | pesee[2 * i + 1]));
                };
                var w = new Winstar(9052, "Winstar", liaison, 1, true);
                Assert.Equal(FonctionReussie, w.PoidsVolee());

                // le poids stable qu'un appel WCF demande sur un autre thread que celui de la scrutation
                EReponseFonction immobilite = ErreurInconnue;
                // PoidsImmobilite runs on a new thread after the earlier calls on the test thread.
                // Join waits for it to finish before the asserts read the result and noDSD.
                var thread = new System.Threading.Thread(() => immobilite = w.PoidsImmobilite());
                thread.Start();
                thread.Join();
                Assert.Equal(FonctionReussie, immobilite);
                Assert.Equal(43, w.noDSD);
            }
        }

        [Fact]
        public void Un_indicateur_muet_rend_ErreurCommunication()
        {
            // The Modbus peer is Muet, the serial responder returns null for every frame, and both
            // links are opened without Relier's retries. liaisonModbus is shared by two drivers
            // and liaison by three, and each PoidsVolee must return ErreurCommunication.
            using (var modbus = new PairModbus { Muet = true })
            using (var serie = new PairIndicateurSerie(t => null))
            using (var liaisonModbus = new Ethernet(new ModbusTCP(), "127.0.0.1", modbus.Port, 100))
            using (var liaison = new Ethernet("127.0.0.1", serie.Port, 100))
            {
                Assert.Equal(ErreurCommunication, new Winstar(1, "W", liaisonModbus, 1, true).PoidsVolee());
                Assert.Equal(ErreurCommunication, new IndustrieModbusTCP(2, "I", liaisonModbus, 1, true, UnitePoids.kilogramme).PoidsVolee());
                Assert.Equal(ErreurCommunication, new ERIC(3, "E", liaison, true, 0, 0, UnitePoids.kilogramme).PoidsVolee());
                Assert.Equal(ErreurCommunication, new PT6S3(4, "P", liaison, true, 0, 0, UnitePoids.kilogramme).PoidsVolee());
                Assert.Equal(ErreurCommunication, new BilanciaiD410(5, "B", liaison, true).PoidsVolee());
            }
        }
    }

    /// <summary>À part : l'Esclave A+ découvre son protocole au premier appel (plusieurs secondes d'écoute)</summary>
    public class ElroVexEsclaveAPlusTests
    {
        [Fact]
        public void EsclaveAPlus_decouvre_son_protocole_pese_met_a_zero_et_tare()
        {
            var appareil = new AppareilEsclaveAPlus();
            bool negatif = false; // bit 3 du premier octet d'état (bloc 04) : poids net négatif
            using (var pair = new PairIndicateurSerie(t =>
            {
                // When negatif is set, the reply's 040200 status prefix becomes 048200, changing
                // one hex digit of the first status byte. A null reply is passed through
                // unchanged.
                byte[] r = appareil.Repondre(t);
                return negatif && r != null ? Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(r).Replace("\u0002040200", "\u0002048200")) : r;
            }))
            using (var liaison = ElroVexTests.Relier(pair.Port, 300))
            {
                var ind = new EsclaveAPlus(1, "A+", liaison, true, 0);
                // After the failing first call, the driver has fixed the DSD reply length at 57,
                // and the same call then succeeds.
                Assert.Equal(ErreurCommunication, ind.PoidsVolee()); // premier appel : initialisation de la communication
                Assert.Equal(57, ind.longueurTrameReponseDSD);
                Assert.Equal(FonctionReussie, ind.PoidsVolee());
                Assert.Equal(new[] { 1234m, 0m, 1234m }, new[] { ind.brut, ind.tare, ind.net });
                Assert.True(ind.immobilite);
                Assert.Equal(FonctionReussie, ind.PoidsImmobilite());
                Assert.Equal(9, ind.noDSD);
                Assert.Equal(1234m, ind.pBrut);
                // The manual tare of 500 is read back through tare, and zeroing sets the device's
                // gross to 0. TestLiaison is not offered by this driver.
                Assert.Equal(FonctionReussie, ind.TareManuelle(500));
                Assert.Equal(500m, ind.tare);
                Assert.Equal(FonctionReussie, ind.MiseAZero());
                Assert.Equal(0m, appareil.Brut);
                Assert.Equal(FonctionIndisponible, ind.TestLiaison());

                // le bloc d'état suit les blocs de poids dans la trame du DSD
                negatif = true;
                // With gross 200, tare 0 and the negative flag set, gross and net come back as
                // -200, while tare stays 0.
                appareil.Brut = 200;
                appareil.Tare = 0;
                Assert.Equal(FonctionReussie, ind.PoidsImmobilite());
                Assert.Equal(new[] { -200m, 0m, -200m }, new[] { ind.pBrut, ind.pTare, ind.pNet });
            }
        }
    }
}
