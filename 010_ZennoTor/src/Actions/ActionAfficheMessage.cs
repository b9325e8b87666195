using System;
using System.Collections.Generic;
using System.Linq;

using RalroTix.GroupesPeripheriques;
using ValmeTia;
using ZennoTor.GestionPeripheriques;
using RalroTix;
using RenleNix;

namespace ZennoTor.Actions
{
    /// <summary>
    /// Classe représentant une action qui permet d'afficher des message sur les borne et afficheurs.
    /// </summary>
    public class ActionAfficheMessage : ActionEtape
    {
        /// <summary>
        /// Holds -1 when no device number was given; Execute only filters on Id when this is above
        /// 0, so 0 also selects no particular device.
        /// </summary>
        public virtual int NoPeripherique { get; set; }
        /// <summary>
        /// True only when neither a device number nor an in-use flag was passed to the constructor;
        /// it then overrides the other two filters in Execute.
        /// </summary>
        public virtual Boolean Tous { get; set; }
        public virtual Boolean EnCoursDUtilisation { get; set; }
        public virtual int NoLigne { get; set; }
        /// <summary>
        /// Message à afficher.
        /// </summary>
        public virtual String Message { get; set; }
        /// <summary>
        /// When set, it replaces Message: the text is looked up through getLibelleMessage in the
        /// group's language at each Execute.
        /// </summary>
        public virtual int? MessageId { get; set; }
        /// <summary>
        /// Type de péripherique sur lequel afficher le message.
        /// </summary>
        public virtual ETypePeripherique TypePeripherique { get; set; }


        #region constructeurs

        /// <summary>
        /// Constructeur avec message donné en paramètre.
        /// </summary>
        public ActionAfficheMessage(Boolean Avant, Boolean Apres, Boolean Echec, Boolean Pendant, ETypePeripherique TypePeripherique, int NoLigne, String Message
            , Nullable<Boolean> EnCoursDUtilisation = null, Nullable<int> NoPeripherique = null)
            : base(Avant, Apres, Echec, Pendant)
        {
            this.TypePeripherique = TypePeripherique;
            this.NoLigne = NoLigne;
            this.Message = Message;
            MessageId = null;

            // The null combinations map as follows: both null gives Tous with no device; only a
            // device number gives that device with in-use false; only a flag keeps the flag with
            // no device; both given keeps both. Example: EnCoursDUtilisation null and
            // NoPeripherique 7 give Tous false, NoPeripherique 7, EnCoursDUtilisation false.
            if( NoPeripherique ==null && EnCoursDUtilisation==null)
            {
                Tous = true;
                this.NoPeripherique = -1;
                this.EnCoursDUtilisation = false;
            }else if( EnCoursDUtilisation ==null)
            {
                Tous = false;
                this.NoPeripherique = Convert.ToInt32( NoPeripherique);
                this.EnCoursDUtilisation = false;
            }else if (NoPeripherique == null)
            {
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
                Tous = false;
                this.NoPeripherique = -1;
            }
            else
            {
                Tous = false;
                this.NoPeripherique = Convert.ToInt32(NoPeripherique);
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
            }

        }

        /// <summary>
        /// Same as the main constructor with Pendant set to false.
        /// </summary>
        public ActionAfficheMessage(Boolean Avant, Boolean Apres, Boolean Echec, ETypePeripherique TypePeripherique, int NoLigne, String Message
            , Nullable<Boolean> EnCoursDUtilisation = null, Nullable<int> NoPeripherique = null)
            : this(Avant, Apres, Echec, false, TypePeripherique, NoLigne, Message, EnCoursDUtilisation, NoPeripherique)
        {
        }

        public ActionAfficheMessage(Boolean Avant, Boolean Apres, Boolean Echec, ETypePeripherique TypePeripherique, int NoLigne, int MessageId
            , Nullable<Boolean> EnCoursDUtilisation = null, Nullable<int> NoPeripherique = null)
            : this(Avant, Apres, Echec, false, TypePeripherique, NoLigne, MessageId, EnCoursDUtilisation, NoPeripherique)
        {
        }

        /// <summary>
        /// The chained constructor sets Message to the empty string; the MessageId assigned
        /// afterwards makes Execute ignore Message.
        /// </summary>
        public ActionAfficheMessage(Boolean Avant, Boolean Apres, Boolean Echec, Boolean Pendant, ETypePeripherique TypePeripherique, int NoLigne, int MessageId
            , Nullable<Boolean> EnCoursDUtilisation = null, Nullable<int> NoPeripherique = null)
            : this(Avant, Apres, Echec, Pendant, TypePeripherique, NoLigne, "", EnCoursDUtilisation, NoPeripherique)
        {

            this.MessageId = MessageId;
        }

        #endregion
        /// <summary>
        /// Affichage de message sur les borne et afficheurs du groupe concernés.
        /// </summary>
        public override Boolean Execute(GroupePeripherique groupePeripherique)
        {
            // With no group there is nothing to target, and this is the only path that returns
            // false.
            if (groupePeripherique == null)
                return false;

            IEnumerable<Peripherique> listPeripherique = null;
            // Tous takes every active device of the type. In-use mode keeps only devices in use,
            // narrowed to one Id when NoPeripherique > 0. Otherwise a given Id is taken whatever
            // its in-use state, and with no Id only idle devices are taken.
            if(Tous)
            {
                listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique);
            }
            else if (EnCoursDUtilisation)
            {
                if (NoPeripherique > 0)
                    listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique && w.EnCoursDUtilisation  );
                else
                    listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.EnCoursDUtilisation );
            }
            else
            {
                if (NoPeripherique > 0)
                    listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique );
                else
                    listPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && !w.EnCoursDUtilisation );
            }


            if (listPeripherique != null)
            {
                foreach (Peripherique peripherique in listPeripherique)
                {


                    // A Borne receives the whole text and the line number in one call, with no
                    // splitting.
                    if (peripherique is Borne)
                    {
                        Object[] param = { NoLigne, "" };
                        // The text comes from Message unless a MessageId was given, in which case
                        // the localized label is fetched for each device.
                        if (MessageId == null)
                        {
                            param[1] = Message;
                        }
                        else
                        {
                            param[1] = Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(MessageId));
                        }
                        // The method is resolved by name through reflection on the device's
                        // runtime type and given to the command together with param.
                        CommandePeripherique commandePeripherique = new CommandePeripherique(peripherique,
                            peripherique.GetType().GetMethod("AfficheMessage"), param, false);
                        GestionCommandes.ExecuteAsync(commandePeripherique);
                    }
                    else if (peripherique is Afficheur)
                    {
                        // Any failure while filling the lines or queuing the command for this
                        // Afficheur is swallowed, so the loop goes on with the next device.
                        try
                        {
                            if (MessageId == null)
                            {
                                if (NoLigne == 0 && Message.Length>16)
                                {
                                    for (int i = 0; i < 8; i++)
                                    {
                                        // The per-line catch lets the other lines still be written
                                        // when one fails.
                                        try
                                        {
                                            // When the text ends exactly on a 16 boundary, for
                                            // example 32 characters at i = 2, this test is false
                                            // and Substring(32, 0) yields an empty string.
                                            if (Message.Length < (i * 16 ))
                                                (peripherique as Afficheur).dernierMessageAffiche[i] = "";
                                            else
                                                (peripherique as Afficheur).dernierMessageAffiche[i] = Message.Substring(i * 16, Math.Min(16, Message.Length - i * 16));
                                        }
                                        catch { }
                                    }
                                }
                                else
                                {
                                    (peripherique as Afficheur).dernierMessageAffiche[NoLigne] = Message;
                                }
                            }
                            else
                            {
                                // The localized label goes through the same split rule as a
                                // literal Message.
                                String texte = Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(MessageId));

                                if (NoLigne == 0 && texte.Length > 16)
                                {
                                    for (int i = 0; i < 8; i++)
                                    {
                                        try
                                        {
                                            if( texte.Length<(i*16))
                                                (peripherique as Afficheur).dernierMessageAffiche[i] = "";
                                            else
                                                (peripherique as Afficheur).dernierMessageAffiche[i] = texte.Substring(i * 16, Math.Min(16, texte.Length - i * 16));
                                        }
                                        catch { }
                                    }
                                }else
                                {
                                    (peripherique as Afficheur).dernierMessageAffiche[NoLigne] = texte;
                                }

                            }

                            // The device is then asked to redraw from dernierMessageAffiche, where
                            // lines not written here keep their previous content.
                            CommandePeripherique commandePeripherique = new CommandePeripherique(peripherique,
                                        peripherique.GetType().GetMethod("AfficheDernierMessage"), null, false);
                            GestionCommandes.ExecuteAsync(commandePeripherique);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Affichage du message sur la page du groupe de périphériques.
            try
            {
                // The group page is updated only for Afficheur actions that target all devices or
                // devices in use, not for the idle-device selection; failures here are ignored.
                if (TypePeripherique == ETypePeripherique.Afficheur)
                    if (Tous || EnCoursDUtilisation)
                        if (groupePeripherique != null)
                        {
                            String message = "";
                            if (MessageId == null)
                                message = this.Message;
                            else
                                message = ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(this.MessageId));
                            // The page gets the unsplit text with the action's line number.
                            groupePeripherique.setMessage(this.NoLigne, message);
                        }
            }
            catch (Exception e)
            { }


                // True is returned whether or not any device matched or any command failed.
                return true;
        }
    }
}
