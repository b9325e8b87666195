/*
 * Process-wide first-in, first-out queue of events, filled by the steps' exception handlers and
 * emptied through Defile. It works like the alarm queue: a static constructor creates it, Enfile
 * swallows enqueue failures, and Defile returns null when the queue is empty. An Evenement takes
 * one of two shapes: an exception record holding the step name and message, or a client and order
 * record holding the client and command id.
 */
using System;
using System.Collections.Generic;

namespace ZennoTor
{
    public static class GestionEvenements
    {
        static GestionEvenements()
        {
            listeEvenements = new Queue<Evenement>();
        }

        /// <summary>
        /// Errors while enqueuing are dropped, so a failure here never propagates into the step
        /// that reported it.
        /// </summary>
        public static void Enfile(Evenement evt)
        {
            try
            {
                listeEvenements.Enqueue(evt);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Null signals an empty queue.
        /// </summary>
        public static Evenement Defile()
        {
            if (listeEvenements != null)
            {
                if (listeEvenements.Count > 0)
                    return listeEvenements.Dequeue();
            }
            return null;
        }

        public static int Count
        {
            get
            {
                if (listeEvenements == null)
                    return 0;
                return listeEvenements.Count;
            }
            private set
            { }

        }

        public static Queue<Evenement> listeEvenements
        {
            get; private set;
        }
    }

    public class Evenement
    {
        /// <summary>
        /// Exception form: etapeProcess holds the step name passed in, while client becomes empty
        /// and commandeProcessId null.
        /// </summary>
        public Evenement(ETypeEvenement type, DateTime dateHeure, string etape, int? idGroupePeripherique, Type typeGroupePeripherique, int? idPeripherique, Type typePeripherique, string designation, string exceptionMessage)
        {
            this.type = type;
            this.dateHeure = dateHeure;
            this.idGroupePeripherique = idGroupePeripherique;
            this.idPeripherique = idPeripherique;
            this.designation = designation;
            this.exceptionMessage = exceptionMessage;
            etapeProcess = etape;
            client = "";
            commandeProcessId = null;
            this.typeGroupePeripherique = typeGroupePeripherique;
            this.typePeripherique = typePeripherique;
        }

        /// <summary>
        /// Client and order form: etapeProcess is empty, and exceptionMessage is never assigned, so
        /// it stays null.
        /// </summary>
        public Evenement(ETypeEvenement type, DateTime dateHeure, string client, int? commandeProcessId, int? idGroupePeripherique, Type typeGroupePeripherique, int? idPeripherique, Type typePeripherique, string designation)
        {
            this.type = type;
            this.dateHeure = dateHeure;
            this.idGroupePeripherique = idGroupePeripherique;
            this.idPeripherique = idPeripherique;
            this.designation = designation;
            this.client = client;
            this.commandeProcessId = commandeProcessId;
            etapeProcess = "";
            this.typeGroupePeripherique = typeGroupePeripherique;
            this.typePeripherique = typePeripherique;
        }
        public ETypeEvenement type { get; private set; }
        public DateTime dateHeure { get; private set; }
        public int? idGroupePeripherique { get; private set; }
        public Type typeGroupePeripherique { get; private set; }
        public int? idPeripherique { get; private set; }
        public Type typePeripherique { get; private set; }
        public string designation { get; private set; }
        public string exceptionMessage { get; private set; }
        public string etapeProcess { get; private set; }
        public string client { get; private set; }
        public int? commandeProcessId { get; private set; }
    }
}
