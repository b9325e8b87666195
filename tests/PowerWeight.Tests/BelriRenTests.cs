using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BelriRen;
using NorreVel;
using PowerWeight.Tests.Helpers;
using RalroTix;
using Xunit;

namespace PowerWeight.Tests
{
    public class BelriRenTests
    {
        /// <summary>
        /// Sends the text as ASCII bytes, which is the encoding the scripts' frames use.
        /// </summary>
        private static void Envoyer(NetworkStream flux, string texte)
        {
            byte[] octets = Encoding.ASCII.GetBytes(texte);
            flux.Write(octets, 0, octets.Length);
        }

        /// <summary>
        /// Polls every 50 ms for up to 20 s and returns quietly on timeout; the asserts that follow
        /// report the failure.
        /// </summary>
        private static void Attendre(Func<bool> condition)
        {
            var chrono = Stopwatch.StartNew();
            // le lecteur tourne sur le pool de threads, lent à démarrer au début d'une suite chargée
            while (!condition() && chrono.ElapsedMilliseconds < 20000)
                Thread.Sleep(50);
        }

        [Fact]
        public void TagMasterXT_1_salue_puis_lit_un_tag()
        {
            string salut = null;
            using (var pair = new PairTcpScript(flux =>
            {
                flux.ReadTimeout = 1500; // sans HELO, le pair ferme et le lecteur se reconnecte en saluant
                // The first line the reader sends after connecting is its greeting, which is
                // checked below.
                salut = new StreamReader(flux, Encoding.ASCII).ReadLine();
                Thread.Sleep(2000); // le lecteur vide sa réception 500 ms après le HELO (de la marge quand la machine est chargée)
                // The test expects this frame to give one tag with code "3086".
                Envoyer(flux, "EVNTTAG 20240101120000001%00%00%00%30%38%00%00%00%00%00\n");
                // Keeps the peer's side of the connection open while the test checks the reader.
                Thread.Sleep(5000);
            }))
            using (var liaison = new Ethernet("127.0.0.1", pair.Port, 1000))
            using (var lecteur = new TagMasterXT_1(1, "RFID", liaison, 0, true))
            {
                Attendre(() => lecteur.Count() > 0);
                Assert.Equal("HELOTAGP/2", salut);
                Assert.Equal(1, lecteur.Count());
                Assert.Equal("3086", lecteur.LastOrDefault().Code);
                // The reader must not report a communication error after the exchange.
                Assert.False(lecteur.ErreurCommunication);
            }
        }

        [Fact]
        public void CardinRCQ449W00_lit_les_trames_et_tient_la_liste_des_tags()
        {
            using (var pair = new PairTcpScript(flux =>
            {
                // The reader's answer is expected to hold two tags, one per valid frame.
                Envoyer(flux, "X A 000099999   \r\nR A 000012345   \r\nR B 000000042   \r\n"); // la première n'est pas une trame
                Thread.Sleep(5000);
            }))
            using (var liaison = new Ethernet("127.0.0.1", pair.Port, 1000))
            using (var lecteur = new CardinRCQ449W00(1, "RFID", liaison, 0, true))
            {
                Attendre(() => lecteur.Count() >= 2);
                Assert.Equal(2, lecteur.Count());
                // "R A 000012345" gives "A12345": the letter, then the number without its leading
                // zeros; likewise "R B 000000042" gives "B42".
                Assert.Equal("A12345", lecteur.FirstOrDefault().Code);
                Assert.Equal("B42", lecteur.LastOrDefault().Code);
                // The predicate overload of FirstOrDefault finds the B tag even though it is the
                // second one in the list.
                Assert.Equal("B42", lecteur.FirstOrDefault(t => t.Code.StartsWith("B")).Code);
                Assert.Equal(ETypePeripherique.TagRFID_RecepteurTelecommande, lecteur.TypePeripherique);
                // Clear empties the list of tags read.
                lecteur.Clear();
                Assert.Equal(0, lecteur.Count());
            }
        }
    }
}
