/*
 * Loads one language's messages from the parameter database into a static list and answers label
 * lookups by numeric id from that list. initMessages must run first, because every other method
 * reads Langue or MessagesRepo. changeMessage and personnalisationMessageTable only change the
 * cached texts and save nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeRel.Param;

namespace EvbeRel.API
{
     
    public static class Messages
    {
        public static PLangue Langue { get; private set; }

        public static void initMessages(string langue)
        {
            using (var ctx = new paramsEntities())
            {
                // langue must match an existing PLangue Id; otherwise Langue is null and the next
                // line throws. ToList runs inside the using block, so the messages are loaded
                // before the context is disposed.
                Langue = ctx.PLangue.FirstOrDefault(w => w.Id == langue);
                MessagesRepo = Langue.PMessage.ToList();
            }
        }

        /// <summary>
        /// Liste des message en local
        /// </summary>
        private static List<PMessage> MessagesRepo { set; get; }

        /// <summary>
        /// Renvoie le libellé du message
        /// </summary>
        /// <param name="id"> ID du message</param>
        /// <param name="isShort"> Retourne le libellé court si true, défaut false</param>
        /// <returns></returns>
        public static string getMessage(int? id, bool isShort = false)
        {
            // A null id matches no message, so it yields Notwrited.
            var message = MessagesRepo.FirstOrDefault(w => w.Id == id);
            string strMessage = "";
            if (message == null)
                strMessage = Notwrited;
            else
            {
                // The short form falls back to Message, then to a fixed literal when both texts
                // are null.
                if (isShort)
                    strMessage = message.MessageCourt ?? (message.Message ?? "Not writed");
                else
                    strMessage = message.Message ?? Notwrited;
            }
            return strMessage;
        }

        public static string getMessage(int? id, int? tableLiaisonId, bool isShort = false)
        {
            bool inverted = Langue.Inversion;
            // Example: if id 5 gives "Nom" and 8 gives "Client", the result is "Nom Client", or
            // "Client Nom" when the language sets Inversion.
            return string.Format("{0} {1}", getMessage(inverted ? tableLiaisonId : id, isShort),
                getMessage(inverted ? id : tableLiaisonId, isShort));
            
        }

        public static void changeMessage(int id, string message)
        {
                var msg = MessagesRepo.FirstOrDefault(w => w.Id == id);
                // An unknown id is ignored.
                if (msg != null) msg.Message=message;
        }

        public static void personnalisationMessageTable(string table, string oldLibelle, string newLibelle)
        {
            foreach (var message in MessagesRepo)
            {
                if (message.Tables != null)
                {
                    var tables = message.Tables.Split('|');
                    if (tables != null)
                    {
                        // Tables is a pipe-separated list compared entry by entry, so the table
                        // name must match exactly. Only the first of the exact, lower-case and
                        // upper-case forms found is replaced. For example, "Client" to "Tiers"
                        // turns "Nouveau client" into "Nouveau tiers".
                        if (tables.Contains(table) && message.Message.Contains(oldLibelle))
                        {
                            message.Message = message.Message.Replace(oldLibelle, newLibelle);
                        }
                            //Others Cas
                        else if (tables.Contains(table) && message.Message.Contains(oldLibelle.ToLower()))
                        {
                            message.Message = message.Message.Replace(oldLibelle.ToLower(), newLibelle.ToLower());
                        }
                        else if (tables.Contains(table) && message.Message.Contains(oldLibelle.ToUpper()))
                        {
                            message.Message = message.Message.Replace(oldLibelle.ToUpper(), newLibelle.ToUpper());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Public and writable; returned when no message or long text is found.
        /// </summary>
        public static string Notwrited = "#undefined";
    }
}
