/*
 * Process-wide first-in, first-out queue of alarms: producers call Enfile, a consumer takes alarms
 * with Defile until it returns null, and Count gives the backlog. The static constructor creates
 * the queue once, and an Alarme cannot change after it is constructed.
 */
using System;
using System.Collections.Generic;

namespace ZennoTor
{
    public static class GestionAlarmes
    {
        static GestionAlarmes()
        {
            listeAlarmes = new Queue<Alarme>();
        }

        /// <summary>
        /// Enqueue failures are swallowed, so a lost alarm is not reported anywhere.
        /// </summary>
        public static void Enfile(Alarme Alarme)
        {
            try
            {
                listeAlarmes.Enqueue(Alarme);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the queue is empty.
        /// </summary>
        public static Alarme Defile()
        {
            if (listeAlarmes != null)
            {
                if (listeAlarmes.Count > 0)
                    return listeAlarmes.Dequeue();
            }
            return null;
        }

        public static int Count
        {
            get
            {
                if (listeAlarmes == null)
                    return 0;
                return listeAlarmes.Count;
            }
            // The setter discards its value, so Count always reflects the queue's length.
            private set
            { }

        }

        public static Queue<Alarme> listeAlarmes
        {
            get; private set;
        }
    }

    public class Alarme
    {
        /// <summary>
        /// The group and peripheral ids are nullable and are stored as given.
        /// </summary>
        public Alarme(EAlarme alarme, DateTime dateHeure, int? idGroupePeripherique, Type typeGroupePeripherique, int? idPeripherique, Type typePeripherique, string information)
        {
            this.alarme = alarme;
            this.dateHeure = dateHeure;
            this.idGroupePeripherique = idGroupePeripherique;
            this.typeGroupePeripherique = typeGroupePeripherique;
            this.idPeripherique = idPeripherique;
            this.typePeripherique = typePeripherique;
            this.information = information;
        }

        public EAlarme alarme { get; private set; }
        public DateTime dateHeure { get; private set; }
        public int? idGroupePeripherique { get; private set; }
        public Type typeGroupePeripherique { get; private set; }
        public int? idPeripherique { get; private set; }
        public Type typePeripherique { get; private set; }
        public string information { get; private set; }
    }
}
