/*
 * GroupePeripherique groups devices under one id and label, with an active flag, a language code
 * that starts as "FR" and a four-line message buffer. setMessage fills that buffer and moves text
 * past 16 characters onto the next line. PointAcces and Pont extend this class.
 */
using System;
using System.Collections.Generic;
using RalroTix;

namespace RalroTix.GroupesPeripheriques
{
    public class GroupePeripherique
    {
        public virtual Int32 Id { get; private set; }
        public virtual String Libelle { get; private set; }
        public virtual Boolean Actif { get; set; }
        public virtual IEnumerable<Peripherique> Peripherique { get; protected set; }

        public virtual String LangueId { get; set; }
        public virtual String[] MessagesEnCours { get; set; }

        public GroupePeripherique(Int32 Id, String Libelle, List<Peripherique> Peripherique, Boolean Actif)
        {
            this.Id = Id;
            this.Libelle = Libelle;
            this.Peripherique = Peripherique;
            this.Actif = Actif;
            this.LangueId = "FR";
            this.MessagesEnCours = new String[4];
        }

        public void setMessage(Int32 noLigne, String message)
        {
            if (this.MessagesEnCours != null)
                if (this.MessagesEnCours.Length >= noLigne)
                {
                    if (message.Length > 16)
                    {
                        this.MessagesEnCours[noLigne - 1] = message.Substring(0, 16);
                        if (this.MessagesEnCours.Length > noLigne)
                            this.MessagesEnCours[noLigne] = message.Substring(16);
                    }
                    else
                    {
                        this.MessagesEnCours[noLigne - 1] = message;
                    }
                }
        }
    }
}
