/*
 * Keeps one process-wide list of localized texts keyed by language and numeric Id. initMessages
 * installs the caller's list object itself, and the other methods read or edit whichever list was
 * installed last.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor.Messages
{
    public static class Messages
    {
        private static List<Message> ListeMessages { get; set; } = new List<Message>();

        public static void initMessages(List<Message> ListeMessages)
        {
            Messages.ListeMessages = ListeMessages;
        }
        public static void setMessage(Message Message)
        {
            Message messageExistant = getMessage(Message.LangueId, Message.Id);
            if (messageExistant != null)
            {
                // The old entry is removed and the new one appended, so an updated message moves
                // to the end of the list.
                ListeMessages.Remove(messageExistant);
            }
            ListeMessages.Add(Message);
        }
        public static string getLibelleMessage(string LangueId, int Id)
        {
            Message message = ListeMessages.FirstOrDefault(w => w.Id == Id && w.LangueId == LangueId);
            // Fallback example: Id 42 in an unknown language yields "42".
            if (message == null)
                return Id.ToString();
            else
                return message.Libelle;
        }
        public static Message getMessage(string LangueId, int Id)
        {
            return ListeMessages.FirstOrDefault(w => w.Id == Id && w.LangueId == LangueId);
        }
    }

    public class Message
    {
        public string LangueId;
        public int Id;
        public string Libelle;
    }
}
