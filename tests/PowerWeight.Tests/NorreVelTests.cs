/*
 * Exercises NorreVel's Ethernet link against PairModbus, a local peer whose registers the tests
 * seed and read back. The tests cover register reads and writes over ModbusTCP and JBus, and
 * failure on a bad CRC or a silent peer. They also cover the link's lock, which one thread can
 * take twice but other threads cannot take meanwhile, and ServeurModbus throwing when its port is
 * taken. SurUnAutreThread runs a lock attempt on a separate thread so that ownership is tested
 * across threads.
 */
using System.Threading;
using NorreVel;
using PowerWeight.Tests.Helpers;
using Xunit;

namespace PowerWeight.Tests
{
    public class NorreVelTests
    {
        [Fact]
        public void ModbusTCP_lit_et_ecrit_des_registres_par_Ethernet()
        {
            using (var pair = new PairModbus())
            {
                // Two 16-bit registers from 0x10. Reading four bytes there must give them back
                // high byte first: 12 34 AB CD.
                pair.EcrireMots(0x10, 0x1234, 0xABCD);
                var liaison = new Ethernet(new ModbusTCP(1), "127.0.0.1", pair.Port, 500);
                byte[] data = new byte[8];
                int lg = 0;
                Assert.True(liaison.lire(1, new byte[] { 0, 0x10 }, 4, ref data, ref lg));
                Assert.Equal(4, lg);
                Assert.Equal(new byte[] { 0x12, 0x34, 0xAB, 0xCD }, new[] { data[0], data[1], data[2], data[3] });

                // Four bytes written at 0x20 land as two registers: 0x20 = 0x0007 and 0x21 =
                // 0x0102.
                Assert.True(liaison.ecrire(1, new byte[] { 0, 0x20 }, new byte[] { 0, 7, 1, 2 }, 4));
                Assert.Equal(7, pair.Lire(0x20));
                Assert.Equal(0x0102, pair.Lire(0x21));
                liaison.Dispose();
            }
        }

        [Fact]
        public void JBus_lit_ecrit_et_refuse_un_CRC_faux()
        {
            using (var pair = new PairModbus(rtu: true))
            {
                pair.EcrireMots(5, 0x0A0B);
                var liaison = new Ethernet(new JBus(3), "127.0.0.1", pair.Port, 300);
                byte[] data = new byte[4];
                int lg = 0;
                Assert.True(liaison.lire(new byte[] { 0, 5 }, 2, ref data, ref lg));
                Assert.Equal(2, lg);
                Assert.Equal(0x0A, data[0]);
                Assert.Equal(0x0B, data[1]);
                Assert.True(liaison.ecrire(new byte[] { 0, 6 }, new byte[] { 0, 9 }, 2));
                Assert.Equal(9, pair.Lire(6));

                // From here on the peer sends a wrong CRC, and the same read that succeeded above
                // must return false.
                pair.CrcFaux = true;
                lg = 0;
                Assert.False(liaison.lire(new byte[] { 0, 5 }, 2, ref data, ref lg));
                liaison.Dispose();
            }
        }

        [Fact]
        public void Un_pair_muet_donne_un_echec_apres_le_timeout()
        {
            using (var pair = new PairModbus { Muet = true })
            {
                // A 100 ms timeout keeps the test short; the read must return false rather than
                // hang.
                var liaison = new Ethernet(new ModbusTCP(1), "127.0.0.1", pair.Port, 100);
                byte[] data = new byte[4];
                int lg = 0;
                Assert.False(liaison.lire(1, new byte[] { 0, 0 }, 2, ref data, ref lg));
                liaison.Dispose();
            }
        }

        [Fact]
        public void Le_verrou_est_reentrant_et_refuse_aux_autres_threads()
        {
            // Port 1 is never connected to, because the lock test needs no peer.
            var liaison = new Ethernet("127.0.0.1", 1, 100);
            Assert.True(liaison.verrouilleRessource(100, "test"));
            // A second acquisition by the same thread succeeds, so two releases are needed below
            // before another thread can take the lock.
            Assert.True(liaison.verrouilleRessource(100, "test"));
            // While the test thread holds the lock, a 50 ms attempt from another thread is
            // refused.
            Assert.False(SurUnAutreThread(() => liaison.verrouilleRessource(50, "autre")));
            liaison.deverrouilleRessource();
            liaison.deverrouilleRessource();
            Assert.True(SurUnAutreThread(() =>
            {
                bool pris = liaison.verrouilleRessource(50, "autre");
                liaison.deverrouilleRessource();
                return pris;
            }));
        }

        [Fact]
        public void Une_commande_pendant_la_lecture_de_scrutation_ModbusTCP_reussit()
        {
            using (var pair = new PairModbus())
            using (var liaison = new Ethernet(new ModbusTCP(1), "127.0.0.1", pair.Port, 200))
            {
                // la scrutation réserve la liaison puis lit (Winstar.PoidsVolee) ; une commande part d'un autre thread entre les deux
                Assert.True(liaison.verrouilleRessource(1000, "scrutation"));
                bool commande = false;
                // Issued from another thread while this thread holds the lock; it must still
                // succeed.
                var thread = new Thread(() => commande = liaison.ecrire(1, new byte[] { 0, 0x20 }, new byte[] { 0, 5 }, 2));
                thread.Start();
                // Gives the writer thread time to start before this thread reads under the lock.
                Thread.Sleep(300);
                byte[] data = new byte[2];
                int lg = 0;
                Assert.True(liaison.lire(1, new byte[] { 0, 0x10 }, 2, ref data, ref lg));
                liaison.deverrouilleRessource();
                // Joined before commande is checked, so the writer's result is final.
                thread.Join();
                Assert.True(commande);
                // The bytes 0, 5 written at 0x20 make that register 5.
                Assert.Equal(5, pair.Lire(0x20));
            }
        }

        // le port du serveur est déjà pris : le constructeur le signale au lieu de rendre un serveur qui n'écoute pas
        [Fact]
        public void ServeurModbus_signale_un_port_deja_pris()
        {
            // Port 0 makes this listener take a free port, which ServeurModbus is then asked to
            // use.
            var occupe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            occupe.Start();
            try
            {
                int port = ((System.Net.IPEndPoint)occupe.LocalEndpoint).Port;
                Assert.ThrowsAny<System.Net.Sockets.SocketException>(() => new ServeurModbus("127.0.0.1", port, 300, 1));
            }
            finally
            {
                // Stopped in finally so the port is released even when the assertion fails.
                occupe.Stop();
            }
        }

        private static bool SurUnAutreThread(System.Func<bool> action)
        {
            // Written by the thread and read only after Join returns.
            bool resultat = false;
            var thread = new Thread(() => resultat = action());
            thread.Start();
            thread.Join();
            return resultat;
        }
    }
}
