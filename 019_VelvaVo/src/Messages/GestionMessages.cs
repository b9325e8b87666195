using System.Globalization;
using System.Linq;
using System.Text;
using EvbeRel.Param;

namespace VelvaVo.Messages
{
    /// <summary>
    /// Libellés des messages (PMessage) : ceux de la langue courante d'EvbeRel.API.Messages, ou ceux de la langue demandée
    /// </summary>
    public static class GestionMessages
    {
        public static string getMessage(int id, bool isShort = false, string langue = null)
        {
            if (langue == null || (EvbeRel.API.Messages.Langue != null && EvbeRel.API.Messages.Langue.Id == langue))
                return EvbeRel.API.Messages.getMessage(id, isShort);

            using (paramsEntities context = new paramsEntities())
            {
                PMessage message = context.PMessage.FirstOrDefault(w => w.Id == id && w.PLangue_Id == langue);
                if (message == null)
                    return EvbeRel.API.Messages.Notwrited;
                if (isShort)
                    return message.MessageCourt ?? message.Message;
                return message.Message;
            }
        }

        /// <summary>
        /// Message sans accents (minuscules et majuscules), pour les afficheurs et les bornes
        /// </summary>
        public static string getMessageSansAccent(string message)
        {
            return new string(message.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
