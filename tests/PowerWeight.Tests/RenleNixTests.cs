/*
 * Drives the Ditel display over a loopback TCP link to a scripted peer and checks the exact bytes
 * it sends and how it reacts to replies. The first peer records every byte and answers ACK (0x06)
 * after each carriage return, and the second answers NAK (0x15) to anything. A third link points
 * at a free port with nothing listening.
 */
using System.Collections.Generic;
using NorreVel;
using PowerWeight.Tests.Helpers;
using RalroTix;
using RenleNix;
using Xunit;

namespace PowerWeight.Tests
{
    public class RenleNixTests
    {
        [Fact]
        public void Ditel_affiche_les_lignes()
        {
            var recu = new List<byte>();
            // The peer acknowledges only on byte 13, so the display gets a reply only if it ends
            // its frame with a carriage return.
            using (var pair = new PairTcpScript(flux => { int b; while ((b = flux.ReadByte()) >= 0) { recu.Add((byte)b); if (b == 13) flux.WriteByte(6); } }))
            using (var liaison = new Ethernet("127.0.0.1", pair.Port, 1500))
            {
                var afficheur = new Ditel_DT_NE(1, "Afficheur", liaison, 1, 1, true);
                afficheur.dernierMessageAffiche[0] = "Pesée";
                afficheur.dernierMessageAffiche[1] = "OK";
                Assert.Equal(EReponseFonction.FonctionReussie, afficheur.AfficheDernierMessage());
                // The two lines are joined by a line feed (10) and closed by a carriage return
                // (13), and 'é' goes out as the single byte 0x82, not as UTF-8.
                Assert.Equal(new byte[] { (byte)'P', (byte)'e', (byte)'s', 0x82, (byte)'e', 10, (byte)'O', (byte)'K', 13 }, recu.ToArray());
                Assert.False(afficheur.horsService);
                Assert.Equal(ETypePeripherique.Afficheur, afficheur.TypePeripherique);
            }
        }

        [Fact]
        public void Ditel_refus_et_liaison_absente_mettent_hors_service()
        {
            using (var pair = new PairTcpScript(flux => { while (flux.ReadByte() >= 0) flux.WriteByte(0x15); }))
            using (var liaison = new Ethernet("127.0.0.1", pair.Port, 1500))
            {
                var afficheur = new Ditel_DT_NE(1, "Afficheur", liaison, 1, 1, true);
                // A NAK gives ErreurCommandeImpossible rather than a communication error, and it
                // sets all three out-of-service flags together.
                Assert.Equal(EReponseFonction.ErreurCommandeImpossible, afficheur.AfficheLignes(new[] { "A" }));
                Assert.True(afficheur.horsService && afficheur.DebutHorsService && afficheur.ErreurCommunication);
            }
            // PortLibre gives a port with no listener, so the failure comes from the link itself
            // and is reported as ErreurCommunication.
            using (var absente = new Ethernet("127.0.0.1", PairTcpScript.PortLibre(), 200))
                Assert.Equal(EReponseFonction.ErreurCommunication, new Ditel_DT_NE(1, "Afficheur", absente, 1, 1, true).AfficheLignes(new[] { "A" }));
        }
    }
}
