/*
 * Abstract contract for a protocol framed over a Liaison. Every operation receives the link to
 * use, and some also take a station number. Derived protocols share the lockLireEcrire object for
 * their read and write sequences.
 */
namespace NorreVel
{
    /// <summary>
    /// Classe de base des protocoles transportés par une liaison (JBus, ModbusTCP)
    /// </summary>
    public abstract class Protocole
    {
        protected readonly object lockLireEcrire = new object();

        public abstract bool ecrire(Liaison liaison, byte[] adresse, byte[] data, int lgData);

        public abstract bool ecrire(Liaison liaison, int iNoStation, byte[] adresse, byte[] data, int lgData);

        public abstract bool lire(Liaison liaison, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData);

        public abstract bool lire(Liaison liaison, int iNoStation, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData);

        /// <summary>
        /// Liaison has no wrapper for this operation, so callers reach it through the protocol
        /// directly.
        /// </summary>
        public abstract bool lireRegistreEntree(Liaison liaison, int iNoStation, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData);
    }
}
