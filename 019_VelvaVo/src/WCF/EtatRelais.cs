/*
 * Tracks one relay of a device. A per-instance timer limits how often a read is due, reads run on
 * a background task, and a static lock shared by every instance serialises access to the link.
 */
using VelvaVo.GroupesPeripheriques;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VelvaVo.WCF
{
    public partial class EtatRelais
    {
        private int IntervalleLectureRelaisSeconde = 3;
        private int IntervalleDefautRelaisSeconde = 20;
        private DateTime derniereCommandeModuleES = DateTime.Now;

        public int Id { get; private set; } = -1;
        public int noRelais { get; private set; } = -1;
        public DateTime dateHeure { get; private set; } = DateTime.MinValue;
        public DateTime dateHeureLectureReussie { get; private set; } = DateTime.MinValue;
        public bool defautLecture { get; private set; } = true;

        public EtatRelais(int Id, int noRelais)
        {
            this.Id = Id;
            this.noRelais = noRelais;
        }

        public bool actif { get; private set; }

        /// <summary>
        /// Returns true at most once per three seconds and restarts the interval when it does. The
        /// first call succeeds because dateHeure starts at MinValue, and exactly 3.0 seconds
        /// elapsed still returns false.
        /// </summary>
        public bool getLectureAFaire()
        {
            bool lectureAFaire = false;
            if ((DateTime.Now - dateHeure).TotalSeconds > IntervalleLectureRelaisSeconde)
            {
                dateHeure = DateTime.Now;
                lectureAFaire = true;
            }
            return lectureAFaire;
        }

        /// <summary>
        /// Starts the read without waiting for it; nothing happens when the group, the peripheral
        /// or the group's general process is null.
        /// </summary>
        public void Lecture<T>(GroupePeripherique groupePeripherique, RalroTix.Peripherique peripherique) where T : RalroTix.Peripherique
        {
            if (groupePeripherique != null && peripherique != null && groupePeripherique.AMKProcessGeneral != null)
            {
                Task tache = new Task(() => LectureRelais<T>(groupePeripherique, peripherique));
                tache.Start();
            }
        }

        /// <summary>
        /// Waits at most 10 ms for the shared lock and returns whether it was taken. Callers must
        /// call libereRessource only after a true result and on the same thread, as Monitor.Exit
        /// throws otherwise.
        /// </summary>
        public static bool reserveRessource()
        {
            bool reserve = false;
            if (Monitor.TryEnter(lockLiaison, 10))
            {
                reserve = true;
            }
            return reserve;
        }

        public static void libereRessource()
        {
            Monitor.Exit(lockLiaison);
        }

        private static object lockLiaison = new object();
    }
}
