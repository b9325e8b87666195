/*
 * Drives the PLA1300 barrier driver against a local Modbus peer. Commands are checked through the
 * word the driver writes to register 0x33. Status is fed by writing register 0x31 before
 * LectureEtat turns it into flags. The second test covers the process blocking, the close command
 * and a peer that stays silent.
 */
using LanbeNo;
using NorreVel;
using PowerWeight.Tests.Helpers;
using RalroTix;
using Xunit;

namespace PowerWeight.Tests
{
    public class LanbeNoTests
    {
        [Fact]
        public void PLA1300_ouvre_bloque_et_lit_son_etat()
        {
            using (var pair = new PairModbus())
            using (var liaison = new Ethernet(new ModbusTCP(), "127.0.0.1", pair.Port, 1500))
            {
                var barriere = new AutomaticSystemsPLA1300(1, "Barrière", liaison, 1, true);
                Assert.Equal(EReponseFonction.FonctionReussie, barriere.Ouvrir());
                // Ouvrir succeeds by writing 0x0004 to command register 0x33; BloquerFerme below
                // replaces it with 0x0040.
                Assert.Equal(0x0004, pair.Lire(0x33));
                Assert.Equal(EReponseFonction.FonctionReussie, barriere.BloquerFerme());
                Assert.Equal(0x0040, pair.Lire(0x33));

                pair.EcrireMots(0x31, 0x012A); // ouverte, bloquée ouverte, mode automatique, sans défaut
                Assert.Equal(EReponseFonction.FonctionReussie, barriere.LectureEtat());
                Assert.True(barriere.ouverte && barriere.bloqueeOuvert && barriere.modeAutomatique);
                Assert.False(barriere.fermee || barriere.bloqueeFerme || barriere.defaut);
                Assert.Equal(ETypePeripherique.Barriere, barriere.TypePeripherique);
            }
        }

        [Fact]
        public void PLA1300_blocage_process_fermeture_absente_et_pair_muet()
        {
            using (var pair = new PairModbus())
            using (var liaison = new Ethernet(new ModbusTCP(), "127.0.0.1", pair.Port, 1500))
            {
                var barriere = new AutomaticSystemsPLA1300(1, "Barrière", liaison, 1, true);
                pair.EcrireMots(0x31, 0x0021); // fermée, mode automatique
                Assert.Equal(EReponseFonction.FonctionReussie, barriere.BloquerFermeProcess());
                // The process blocking writes the same 0x0040 as BloquerFerme, so the command word
                // is not what sets bloqueeFermeProcess apart below.
                Assert.Equal(0x0040, pair.Lire(0x33));
                pair.EcrireMots(0x31, 0x0025); // l'automate la dit bloquée fermée : c'est le blocage process
                barriere.LectureEtat();
                // After a process blocking, a locked-closed status sets bloqueeFermeProcess
                // instead of bloqueeFerme, and defaut is raised as well.
                Assert.True(barriere.bloqueeFermeProcess && !barriere.bloqueeFerme && barriere.defaut);

                // Fermer reports FonctionIndisponible here instead of sending a command.
                Assert.Equal(EReponseFonction.FonctionIndisponible, barriere.Fermer());
                pair.Muet = true;
                // A separate link with a 100 ms wait, against 1500 above, lets the silent peer
                // produce ErreurCommunication quickly.
                using (var courte = new Ethernet(new ModbusTCP(), "127.0.0.1", pair.Port, 100))
                    Assert.Equal(EReponseFonction.ErreurCommunication, new AutomaticSystemsPLA1300(2, "Barrière", courte, 1, true).LectureEtat());
            }
        }
    }
}
