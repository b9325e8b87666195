/*
 * Cycles through a list of texts or message ids, showing one entry per launch on the same targets
 * and group page as ActionAfficheMessage. Launches are thinned by Frequence using a call counter,
 * and both the counter and the list position reset when more than 20 seconds pass between calls.
 * Each launch sends entry indiceListe to every matching Borne and Afficheur the same way the base
 * action does. It then advances the position once with wrap-around and updates the group page with
 * the entry captured before advancing. This state lives in the instance, so successive Execute
 * calls on the same object share it.
 */
using RenleNix;
using ValmeTia;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.GestionPeripheriques;
using ZennoTor.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor.Actions
{
    /// <summary>
    /// Classe représentant une action qui permet d'afficher des message sur les borne et afficheurs.
    /// </summary>
    public class ActionAfficheMessageAlternant : ActionAfficheMessage
    {
        /// <summary>
        /// Liste des messages à alterner.
        /// </summary>
        public virtual List<String> ListeMessages { get; set; }
        /// <summary>
        /// When not null, these ids are used instead of ListeMessages, each turned into a localized
        /// label at send time.
        /// </summary>
        public virtual List<int> ListeMessagesId { get; set; }
        /// <summary>
        /// A value of 1 or less launches on every call; a value n launches once every n calls.
        /// </summary>
        public virtual int Frequence { get; set; }

        /// <summary>
        /// Position of the entry to show next; it wraps to 0 after the last entry.
        /// </summary>
        private int indiceListe = 0;
        /// <summary>
        /// Counts calls since the last launch and is compared with Frequence.
        /// </summary>
        private int indiceFrequence = 1;
        /// <summary>
        /// Time of the previous call, whether it launched or not; MinValue makes the first call
        /// reset the counters.
        /// </summary>
        private DateTime derniereExecution = DateTime.MinValue;

        /// <summary>
        /// Constructeur avec message donné en paramètre.
        /// </summary>
        public ActionAfficheMessageAlternant(Boolean Avant, Boolean Apres, Boolean Echec, Boolean Pendant, ETypePeripherique TypePeripherique, int NoLigne, List<String> ListeMessages, int Frequence
            , Nullable<Boolean> EnCoursDUtilisation = null, Nullable<int> NoPeripherique = null)
            : base(Avant, Apres, Echec, Pendant, TypePeripherique, NoLigne, "", EnCoursDUtilisation, NoPeripherique)
        {
            // The base receives an empty Message; the alternating entries are picked in Execute
            // instead.
            indiceFrequence = 1;
            indiceListe = 0;
            this.ListeMessages = ListeMessages;
            // Null makes Execute use the string list.
            this.ListeMessagesId = null;
            this.Frequence = Frequence;
        }

        public ActionAfficheMessageAlternant(Boolean Avant, Boolean Apres, Boolean Echec, Boolean Pendant, ETypePeripherique TypePeripherique, int NoLigne, List<int> ListeMessagesId, int Frequence
            , Nullable<Boolean> EnCoursDUtilisation = null, Nullable<int> NoPeripherique = null)
            : this(Avant, Apres, Echec, Pendant, TypePeripherique, NoLigne, new List<String>(), Frequence, EnCoursDUtilisation, NoPeripherique)
        {
            // The string list stays empty, and the now non-null id list takes over.
            this.ListeMessagesId = ListeMessagesId;
        }

        /// <summary>
        /// Affiche les messages sur les borne et afficheurs du groupe donné avec une frequence indiquée par la variable frequence.
        /// </summary>
        public override bool Execute(GroupePeripherique groupePeripherique)
        {
            Boolean lancementAction = false;

            // After a pause, a new sequence starts again from the first entry.
            if( derniereExecution < (DateTime.Now.AddSeconds(-20)))
            {
                // si je n'ai pas envoye de message depuis > 20sec je remet a 0.
                indiceListe = 0;
                // Resetting to 0 rather than 1 delays the first launch by one call. Example with
                // Frequence = 3: after a reset the counter reads 0, 1, 2, 3 on four calls and only
                // the fourth launches, setting it back to 1. Later launches come every third call
                // (1, 2, 3).
                indiceFrequence = 0;
            }
            // Updated on every call, so the 20-second gap is measured between consecutive calls,
            // not between launches.
            derniereExecution = DateTime.Now;
            //frequence de l'action : 1 = a chaque cycle, 5 = 1 cycle sur 5.
            if (Frequence <= 1)
            {
                lancementAction = true;
            }
            else
            {
                // The post-increment compares the old value and then advances it; on a match the
                // counter restarts at 1.
                lancementAction = (indiceFrequence++ == Frequence);
                if (lancementAction)
                    indiceFrequence = 1;
            }

            
            if (lancementAction)
            {


                // Checked after the counters have moved, so a call with no group still uses up a
                // frequency slot; this is the only false return.
                if (groupePeripherique == null)
                    return false;

                IEnumerable<Peripherique> listPeripherique = null;
                // Kept because indiceListe is advanced after the device loop, while the group page
                // must show the same entry the devices just received.
                int indiceMessage = indiceListe;
                // Same device filter as ActionAfficheMessage.Execute.
                if (Tous)
                {
                    listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique);
                }
                else if (EnCoursDUtilisation)
                {
                    if (NoPeripherique > 0)
                        listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique && w.EnCoursDUtilisation);
                    else
                        listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.EnCoursDUtilisation);
                }
                else
                {
                    if (NoPeripherique > 0)
                        listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique);
                    else
                        listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && !w.EnCoursDUtilisation);
                }

                if (listPeripherique != null)
                {
                    foreach (Peripherique peripherique in listPeripherique)
                    {
                        if (peripherique is Borne)
                        {
                            Object[] param = { NoLigne, "" };
                            if (ListeMessagesId == null)
                            {
                                // With a null or empty list, param[1] stays empty and the Borne
                                // still receives a command with an empty text.
                                if (ListeMessages != null && ListeMessages.Count > 0)
                                {
                                    param[1] = ListeMessages[indiceListe];
                                }
                            }
                            else
                            {
                                if (ListeMessagesId.Count > 0)
                                {
                                    param[1] = Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32( ListeMessagesId[indiceListe]));
                                }
                            }
                            CommandePeripherique commandePeripherique = new CommandePeripherique(peripherique,
                                peripherique.GetType().GetMethod("AfficheMessage"), param, false);
                            GestionCommandes.ExecuteAsync(commandePeripherique);
                        }
                        else if (peripherique is Afficheur)
                        {
                            try
                            {
                                if (ListeMessagesId == null)
                                {
                                    if (NoLigne == 0 && ListeMessages != null && ListeMessages.Count > 0 && ListeMessages[indiceListe].Length > 16)
                                    {
                                        for (int i = 0; i < 8; i++)
                                        {
                                            try
                                            {
                                                if ( ListeMessages[indiceListe].Length < (i * 16))
                                                    (peripherique as Afficheur).dernierMessageAffiche[i] = "";
                                                else
                                                    (peripherique as Afficheur).dernierMessageAffiche[i] = ListeMessages[indiceListe].Substring(i * 16, Math.Min(16, ListeMessages[indiceListe].Length - (i * 16)));
                                                
                                            }
                                            catch { }
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise the whole entry goes to line NoLigne. An empty
                                        // list writes nothing, but AfficheDernierMessage is still
                                        // called.
                                        if (ListeMessages != null && ListeMessages.Count > 0)
                                        {
                                            (peripherique as Afficheur).dernierMessageAffiche[NoLigne] = ListeMessages[indiceListe];
                                        }
                                    }
                                }
                                else
                                {
                                    if (ListeMessagesId.Count > 0)
                                    {
                                        // The label is fetched once per Afficheur, using the
                                        // group's LangueId.
                                        String texte = Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(ListeMessagesId[indiceListe]));

                                        if (NoLigne == 0 && texte.Length > 16)
                                        {
                                            for (int i = 0; i < 8; i++)
                                            {
                                                try
                                                {
                                                    if (texte.Length < (i * 16))
                                                        (peripherique as Afficheur).dernierMessageAffiche[i] = "";
                                                    else
                                                        (peripherique as Afficheur).dernierMessageAffiche[i] = texte.Substring(i * 16, Math.Min(16, texte.Length - (i * 16)));
                                                }
                                                catch { }
                                            }
                                        }
                                        else
                                        {
                                            (peripherique as Afficheur).dernierMessageAffiche[NoLigne] = texte;
                                        }
                                    }
                                }

                                // Same redraw call as the base action, issued whether or not a
                                // line was written.
                                CommandePeripherique commandePeripherique = new CommandePeripherique(peripherique,
                                            peripherique.GetType().GetMethod("AfficheDernierMessage"), null, false);
                                GestionCommandes.ExecuteAsync(commandePeripherique);
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Advanced once per launch, not once per device, even when no device matched.
                    // Example with 3 entries: positions go 0, 1, 2, 0. With an empty string list,
                    // the incremented value 1 is >= 0 and falls back to 0.
                    if (ListeMessagesId == null)
                    {
                        if (ListeMessages != null)
                            if (++indiceListe >= ListeMessages.Count)
                                indiceListe = 0;
                    }
                    else
                    {
                        if (++indiceListe >= ListeMessagesId.Count)
                            indiceListe = 0;
                    }
                }

                // Affichage du message sur la page du groupe de périphériques.
                try
                {
                    // Same page condition as the base action; an empty list sends an empty text to
                    // line NoLigne.
                    if (TypePeripherique == ETypePeripherique.Afficheur)
                        if (Tous || EnCoursDUtilisation)
                            if (groupePeripherique != null)
                            {
                                String message = "";
                                if (ListeMessagesId == null)
                                {
                                    if (ListeMessages != null && ListeMessages.Count > 0)
                                    {
                                        message = ListeMessages[indiceMessage];
                                    }
                                }
                                else
                                {
                                    if (ListeMessagesId.Count > 0)
                                    {
                                        message = ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(ListeMessagesId[indiceMessage]));
                                    }
                                }
                                groupePeripherique.setMessage(this.NoLigne, message);
                            }
                }
                catch (Exception e)
                { }
            }

            // True is also returned for calls skipped by the frequency counter.
            return true;

        }
    }
}
