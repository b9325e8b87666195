/*
 * Tests the ioLogik input/output module against a Modbus TCP peer simulated by PairModbus. Inputs
 * are read from word 48 and outputs are written to word 32, one bit per channel, with channel n at
 * bit n-1. A silent peer turns a write into ErreurCommunication.
 */
using System;
using System.Collections.Generic;
using NorreVel;
using PowerWeight.Tests.Helpers;
using RalroTix;
using TelneTec;
using Xunit;

namespace PowerWeight.Tests
{
    public class TelneTecTests
    {
        [Fact]
        public void ioLogik_lit_ses_entrees_et_pilote_ses_sorties_en_ModbusTCP()
        {
            using (var pair = new PairModbus())
            using (var liaison = new Ethernet(new ModbusTCP(1), "127.0.0.1", pair.Port, 300))
            {
                // 0x0105 sets bits 0, 2 and 8, so inputs 1, 3 and 9 are on and input 2 is off, as
                // the next reads show.
                pair.EcrireMots(48, 0x0105);
                var module = new ioLogik(1, "ES", liaison, 1, true);
                bool valeur = false;
                Assert.Equal(EReponseFonction.FonctionReussie, module.LectureEntree(3, ref valeur));
                Assert.True(valeur);
                var valeurs = new List<bool>();
                Assert.Equal(EReponseFonction.FonctionReussie, module.LectureEntrees(new List<int> { 1, 2, 9 }, ref valeurs));
                Assert.Equal(new[] { true, false, true }, valeurs);

                Assert.Equal(EReponseFonction.FonctionReussie, module.ActiveSortie(3));
                // Output 3 is bit 2, so the output word becomes 0x0004.
                Assert.Equal(0x0004, pair.Lire(32));
                Assert.Equal(EReponseFonction.FonctionReussie, module.EcritureSorties(new List<Tuple<int, bool>> { Tuple.Create(9, true), Tuple.Create(3, false) }));
                // Both changes land in the one word: turning 9 on sets bit 8 (0x0100) and turning
                // 3 off clears 0x0004.
                Assert.Equal(0x0100, pair.Lire(32));
                Assert.Equal(EReponseFonction.FonctionReussie, module.LectureSortie(9, ref valeur));
                Assert.True(valeur);
                Assert.Equal(EReponseFonction.FonctionReussie, module.DesactiveSortie(9));
                // Turning 9 off leaves no output set, so the word reads zero.
                Assert.Equal(0, pair.Lire(32));
                Assert.Equal(ETypePeripherique.ModuleEntreesSorties, module.TypePeripherique);
            }
        }

        [Fact]
        public void ioLogik_muet_donne_ErreurCommunication()
        {
            // Muet keeps the peer from answering, so ActiveSortie gets no reply and reports
            // ErreurCommunication instead of hanging.
            using (var pair = new PairModbus { Muet = true })
            using (var liaison = new Ethernet(new ModbusTCP(1), "127.0.0.1", pair.Port, 100))
            {
                Assert.Equal(EReponseFonction.ErreurCommunication, new ioLogik(1, "ES", liaison, 1, true).ActiveSortie(1));
            }
        }
    }
}
