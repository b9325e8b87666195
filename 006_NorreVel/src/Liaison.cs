/*
 * Base class for physical links. It holds the link timeout, the optional Protocole it carries, and
 * a reentrant Monitor lock that serialises use of the link. The raw I/O methods default to doing
 * nothing and returning false, and derived links override them. The lire overloads all funnel into
 * the four-argument virtual, filling in data.Length or the link timeout. The protocol-level ecrire
 * and lire take the lock, pass this link to the protocole, and release the lock in finally.
 */
using System;
using System.Threading;

namespace NorreVel
{
    /// <summary>
    /// Classe de base des liaisons physiques (Ethernet, RS, WCF) avec le protocole éventuel qu'elles transportent
    /// </summary>
    public abstract class Liaison : IDisposable
    {
        #region membres

        /// <summary>
        /// Expressed in milliseconds; lock waits use ten times this value.
        /// </summary>
        public int timeout { get; protected set; }

        protected Protocole protocole;

        private readonly object verrouRessource = new object();

        #endregion

        #region verrou de la ressource

        /// <summary>
        /// Réserve la liaison pour le thread appelant (verrou ré-entrant)
        /// </summary>
        public bool verrouilleRessource(int attente, string appelant)
        {
            // A negative wait means waiting indefinitely. Because Monitor is reentrant, a thread
            // that already holds the lock gets it again at once. Each successful call needs its
            // own deverrouilleRessource.
            return Monitor.TryEnter(verrouRessource, attente < 0 ? Timeout.Infinite : attente);
        }

        /// <summary>
        /// Libère une réservation de la liaison prise par le thread appelant
        /// </summary>
        public void deverrouilleRessource()
        {
            // Releases only when the calling thread holds the lock, so a call after a failed
            // reservation does not throw SynchronizationLockException.
            if (Monitor.IsEntered(verrouRessource))
                Monitor.Exit(verrouRessource);
        }

        #endregion

        #region entrées / sorties brutes

        public virtual bool ecrire(byte[] data, int lgData)
        {
            return false;
        }

        public virtual bool lire(int nbOctets, ref byte[] data, ref int lgData, int timeout)
        {
            lgData = 0;
            return false;
        }

        public virtual bool lire(int nbOctets, ref byte[] data, ref int lgData)
        {
            // Uses the link's own timeout when none is given.
            return lire(nbOctets, ref data, ref lgData, timeout);
        }

        public virtual bool lire(ref byte[] data, ref int lgData)
        {
            return lire(data.Length, ref data, ref lgData);
        }

        public virtual bool lire(ref byte[] data, ref int lgData, int timeout)
        {
            return lire(data.Length, ref data, ref lgData, timeout);
        }

        public virtual void videBufferReception()
        {
        }

        public virtual bool connexion()
        {
            return false;
        }

        public virtual bool deconnexion()
        {
            return false;
        }

        public virtual bool connexionOuverte()
        {
            return false;
        }

        public virtual void reinitialisation()
        {
            // By default this only disconnects; Ethernet overrides it to reconnect.
            deconnexion();
        }

        public virtual void Dispose()
        {
            deconnexion();
        }

        #endregion

        #region entrées / sorties via le protocole
        // La liaison est réservée avant le verrou du protocole, dans l'ordre où la prend un driver qui l'a réservée (Winstar.PoidsVolee)

        public bool ecrire(byte[] adresse, byte[] data, int lgData)
        {
            // Returns false without a protocol or when the lock cannot be taken within the wait.
            if (protocole == null || !verrouilleRessource(timeout * 10, "Liaison.ecrire")) return false;
            // The finally block releases the lock even when the protocol throws.
            try { return protocole.ecrire(this, adresse, data, lgData); }
            finally { deverrouilleRessource(); }
        }

        public bool ecrire(int noStation, byte[] adresse, byte[] data, int lgData)
        {
            if (protocole == null || !verrouilleRessource(timeout * 10, "Liaison.ecrire")) return false;
            try { return protocole.ecrire(this, noStation, adresse, data, lgData); }
            finally { deverrouilleRessource(); }
        }

        public bool lire(byte[] adresse, int nbOctets, ref byte[] data, ref int lgData)
        {
            if (protocole == null || !verrouilleRessource(timeout * 10, "Liaison.lire")) return false;
            try { return protocole.lire(this, adresse, nbOctets, ref data, ref lgData); }
            finally { deverrouilleRessource(); }
        }

        public bool lire(int noStation, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData)
        {
            if (protocole == null || !verrouilleRessource(timeout * 10, "Liaison.lire")) return false;
            try { return protocole.lire(this, noStation, adresse, nbOctets, ref data, ref lgData); }
            finally { deverrouilleRessource(); }
        }

        #endregion
    }
}
