/*
 * Builds and serves fixed-width, accent-free texts for the terminal and registers them for each
 * language through ZennoTor.Messages.Messages.setMessage. CreationListeMessageDeBase first gives
 * table labels sequential ids from 100001, then registers every EMessageBorne entry under its own
 * value. On the first language only, it also fills the static ListeLibelleTable, which
 * GetIdLibelleTable and GetLibelleTable search by table name. Until it has run, those lookups
 * return -1 or "#undefined". Lines are 16 characters wide, and a two-line text is 32 characters,
 * which GetMessage and GetMessageConstruit enforce by padding or cutting.
 */
using ZennoTor.Messages;
using VelvaVo.Donnees;
using EvbeRel.Param;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvaVo.Messages
{
    public static class MessagesBorne
    {
        /// <summary>
        /// Pairs of (assigned message id, table description), appended by
        /// CreationListeMessageDeBase and never cleared. A second call appends the same tables
        /// again, and lookups with FirstOrDefault keep returning the earliest pair.
        /// </summary>
        static List<Tuple<int, EvbeRel.Work.Z_PersoTable>> ListeLibelleTable = new List<Tuple<int, EvbeRel.Work.Z_PersoTable>>();

        /// <summary>
        /// First id handed out to table labels; it sits above the 60001–60048 range used by
        /// EMessageBorne, so the two id sets do not collide.
        /// </summary>
        const int indiceIdLibelleTable = 100001;

        /// <summary>
        /// Looks up the id given to a table name, including numbered queue names such as
        /// "FGRemorque2". Returns -1 when no pair matches or the list has not been built yet.
        /// </summary>
        public static int GetIdLibelleTable(string PGFichierTable)
        {
            try
            {
                if (ListeLibelleTable != null)
                {
                    Tuple<int, EvbeRel.Work.Z_PersoTable> tab = ListeLibelleTable.FirstOrDefault(w => w.Item2.Table == PGFichierTable);
                    if (tab != null)
                        return tab.Item1;
                }
            }
            catch (Exception)
            {
            }
            return -1;
        }

        /// <summary>
        /// Returns the stored table Libelle, not the padded 16-character message. Accents are
        /// removed first and the text is uppercased unless EnMajuscule is false. A missing table,
        /// or a null Libelle that makes the accent removal throw, yields "#undefined".
        /// </summary>
        public static string GetLibelleTable(string PGFichierTable, bool EnMajuscule = true)
        {
            try
            {
                if (ListeLibelleTable != null)
                {
                    Tuple<int, EvbeRel.Work.Z_PersoTable> tab = ListeLibelleTable.FirstOrDefault(w => w.Item2.Table == PGFichierTable);
                    if (tab != null)
                        return EnMajuscule ? RemoveDiacriticsStringReplace(tab.Item2.Libelle).ToUpper() : RemoveDiacriticsStringReplace(tab.Item2.Libelle);
                }
            }
            catch (Exception)
            {
            }
            return "#undefined";
        }

        /// <summary>
        /// Retourner l'Id d'un message
        /// </summary>
        static public int GetIdMessage(EMessageBorne EMessageBorne)
        {
            // The enum value is itself the message id, the same id CreationListeMessageDeBase
            // passes to setMessage.
            return (int)EMessageBorne;
        }

        /// <summary>
        /// Retourner le libellé d'un message
        /// </summary>
        static public string GetMessage(EMessageBorne EMessageBorne)
        {
            // Appending 32 spaces and keeping the first 32 characters makes the result exactly 32
            // long: short texts are padded and long ones cut. A null text becomes 32 spaces.
            return (GestionMessages.getMessage((int)EMessageBorne, true, "FR") + new string(' ', 32)).Substring(0, 32);
        }

        /// <summary>
        /// Retourner un libelle construit par 2 libelles préfixe et suffixe (Ex : Immatriculation / FGVehicule)
        /// </summary>
        static public string GetMessageConstruit(string messagePrefixe, string messageSuffixe, string separateur = "", bool uneSeuleLigne = false)
        {
            string message = "";
            string messagePre = RemoveDiacriticsStringReplace(messagePrefixe);
            string messageSuf = RemoveDiacriticsStringReplace(messageSuffixe);

            // One-line mode joins both parts and forces exactly 16 characters. For example,
            // "BADGE" + "/" + "VEHICULE" is 14 characters and gets 2 trailing spaces.
            if (uneSeuleLigne)
            {
                message = messagePre + separateur + messageSuf;
                if (message.Length < 16)
                {
                    message += new string(' ', 16 - message.Length);
                }
                else
                {
                    message = message.Substring(0, 16);
                }
            }
            else
            {
                // Two-line mode only splits when the parts plus separator exceed 16. The prefix
                // with its separator becomes a centred 16-character first line, and the suffix is
                // centred on the second.
                if (messagePre.Length + messageSuf.Length + separateur.Length > 16)
                {
                    if (messagePre.Length > 16 - separateur.Length)
                        messagePre = messagePre.Substring(0, 16 - separateur.Length);
                    messagePre += separateur;

                    // Centring puts half the free space on the left, rounded down. A 10-character
                    // prefix gets 3 spaces, and the next step pads its right side up to 16.
                    if (messagePre.Length < 15)
                        messagePre = new string(' ', (16 - messagePre.Length) / 2) + messagePre;
                    if (messagePre.Length < 16)
                        messagePre += new string(' ', 16 - messagePre.Length);

                    // The suffix only gets left padding here; the final step pads the whole text
                    // to 32, or cuts a suffix longer than 16.
                    if (messageSuf.Length < 15)
                        messageSuf = new string(' ', (16 - messageSuf.Length) / 2) + messageSuf;

                    // Example: prefix "IMMATRICULATION" (15), suffix "FGVEHICULE" (10), no
                    // separator. The total of 25 exceeds 16, so the prefix gets 1 trailing space
                    // to reach 16 and the suffix gets 3 leading spaces. That gives 29 characters,
                    // padded to 32.
                    message = messagePre + messageSuf;
                }
                else
                {
                    // When everything fits on one line, the text stays on the first line and the
                    // 32-character padding leaves the second line blank.
                    message = messagePre + separateur + messageSuf;
                }

                if (message.Length < 32)
                {
                    message += new string(' ', 32 - message.Length);
                }
                else
                {
                    message = message.Substring(0, 32);
                }
            }

            return message;
        }

        /// <summary>
        /// Retirer les accents des messages affichés sur la borne
        /// </summary>
        public static string RemoveDiacriticsStringReplace(string inputString)
        {
            // Only the listed lowercase accented letters are replaced, so uppercase accented
            // letters pass through unchanged. That is why callers remove accents before calling
            // ToUpper. A null input throws.
            return inputString.Replace('à', 'a')
                    .Replace('á', 'a')
                    .Replace('ä', 'a')
                    .Replace('â', 'a')
                    .Replace('ã', 'a')
                    .Replace('å', 'a')
                    .Replace('é', 'e')
                    .Replace('è', 'e')
                    .Replace('ê', 'e')
                    .Replace('ë', 'e')
                    .Replace('ì', 'i')
                    .Replace('í', 'i')
                    .Replace('ï', 'i')
                    .Replace('î', 'i')
                    .Replace('ò', 'o')
                    .Replace('ó', 'o')
                    .Replace('ô', 'o')
                    .Replace('ö', 'o')
                    .Replace('û', 'u')
                    .Replace('ü', 'u')
                    .Replace('ù', 'u')
                    .Replace('ú', 'u')
                    .Replace('ý', 'y')
                    .Replace('ÿ', 'y')
                    .Replace('ç', 'c')
                    .Replace('ñ', 'n');
        }

        /// <summary>
        /// Each language pass rebuilds all ids from the same starting value in the same table
        /// order, so every language gets identical ids. Any failure is swallowed, leaving whatever
        /// was registered up to that point.
        /// </summary>
        public static void CreationListeMessageDeBase()
        {
            try
            {
                // A null PLangues registers nothing. A null dicoTables skips the table labels but
                // still registers the enum messages. A null listTable makes every table lookup
                // throw and skip its entry, including the PMessage_Id fallback.
                List<PLangue> PLangues = PRepository<PLangue>.Get();
                List<EvbeRel.Work.Z_PersoTable> listTable = Repository<EvbeRel.Work.Z_PersoTable>.Get();
                List<PDicoTable> dicoTables = PRepository<PDicoTable>.Get();
                if (PLangues != null)
                {
                    // True only during the first language, so ListeLibelleTable receives one pair
                    // per id instead of one per language.
                    bool _recupIdTables = true;
                    foreach (PLangue pLangue in PLangues)
                    {
                        if (dicoTables != null)
                        {
                            // ID representatif TABLES - les ids peuvent changer en fonction du Numéro de station lié sur la borne ... ils sont donc recalculés à chaque démarnage de service / borne
                            int id_PGTable = indiceIdLibelleTable;

                            foreach (PDicoTable pDicoTable in dicoTables)
                            {
                                try
                                {
                                    // A matching table description takes precedence; after it is
                                    // handled, the continue skips the PMessage_Id fallback for
                                    // that entry.
                                    EvbeRel.Work.Z_PersoTable tableLibelle = listTable.FirstOrDefault(w => w.Table == pDicoTable.RefTable);
                                    if (tableLibelle != null)
                                    {
                                        try
                                        {
                                            // Example: a Libelle of "Véhicule" becomes "VEHICULE:"
                                            // followed by 7 spaces, which is 16 characters.
                                            string Libelle = (RemoveDiacriticsStringReplace(tableLibelle.Libelle).ToUpper() + ":" + new string(' ', 16)).Substring(0, 16);
                                            ZennoTor.Messages.Messages.setMessage(new Message() { Id = id_PGTable, LangueId = pLangue.Id, Libelle = Libelle });

                                            if (_recupIdTables)
                                                ListeLibelleTable.Add(new Tuple<int, EvbeRel.Work.Z_PersoTable>(id_PGTable, tableLibelle));

                                            // The id only advances after setMessage succeeds. If
                                            // registration throws, the catch continues and the
                                            // next table reuses the same id.
                                            id_PGTable++;

                                            // REGIE - Files d'attente FGContainer1 / FGContainer2 / FGContainer3 + FGRemorque1 / FGRemorque2 / FGRemorque3 
                                            if (pDicoTable.RefTable == "FGContainer" || pDicoTable.RefTable == "FGRemorque")
                                            {
                                                // These tables use 100 consecutive ids: the base one
                                                // plus 99 numbered variants. A label such as
                                                // "Conteneur" gives "CONTENEUR 12:" padded to 16.
                                                for (int numFi = 1; numFi <= 99; numFi++)
                                                {
                                                    Libelle = (RemoveDiacriticsStringReplace(tableLibelle.Libelle).ToUpper() + " " + numFi.ToString() + ":" + new string(' ', 16)).Substring(0, 16);
                                                    ZennoTor.Messages.Messages.setMessage(new Message() { Id = id_PGTable, LangueId = pLangue.Id, Libelle = Libelle });

                                                    // A copy whose Table name carries the number, so
                                                    // GetIdLibelleTable("FGContainer12") finds this
                                                    // variant's id.
                                                    if (_recupIdTables)
                                                        ListeLibelleTable.Add(new Tuple<int, EvbeRel.Work.Z_PersoTable>(id_PGTable, new EvbeRel.Work.Z_PersoTable { Actif = tableLibelle.Actif, Icone = tableLibelle.Icone, Id = tableLibelle.Id, Libelle = tableLibelle.Libelle, Table = tableLibelle.Table + numFi.ToString() }));

                                                    id_PGTable++;
                                                }
                                            }
                                            continue;
                                        }
                                        catch (Exception) { continue; }
                                    }

                                    // LIBELLE 
                                    if (pDicoTable.PMessage_Id.HasValue)
                                    {
                                        // Fallback for a table with no description: the label
                                        // comes from its French message. The stored Libelle is the
                                        // unpadded text, so GetLibelleTable returns it without the
                                        // colon. An entry with neither a description nor a
                                        // PMessage_Id gets no id.
                                        string Libelle = (GestionMessages.getMessage(pDicoTable.PMessage_Id.Value, true, "FR").ToUpper() + ":" + new string(' ', 16)).Substring(0, 16);
                                        ZennoTor.Messages.Messages.setMessage(new Message() { Id = id_PGTable, LangueId = pLangue.Id, Libelle = Libelle });

                                        if (_recupIdTables)
                                            ListeLibelleTable.Add(new Tuple<int, EvbeRel.Work.Z_PersoTable>(id_PGTable, new EvbeRel.Work.Z_PersoTable() { Id = pDicoTable.RefTable, Table = pDicoTable.RefTable, Libelle = GestionMessages.getMessage(pDicoTable.PMessage_Id.Value, true, "FR") }));

                                        id_PGTable++;
                                    }
                                }
                                catch (Exception) { continue; }
                            }
                        }

                        // Runs after the table labels, so the built messages below can read table
                        // labels from ListeLibelleTable, which is already filled during the first
                        // language.
                        foreach (EMessageBorne eMessageBorne in Enum.GetValues(typeof(EMessageBorne)))
                        {
                            try
                            {
                                string Libelle = "";

                                // Entries whose name contains "MessageConstruit" are composed from
                                // other texts. Every other entry is read directly by its own id.
                                if (eMessageBorne.ToString().Contains("MessageConstruit"))
                                {
                                    switch (eMessageBorne)
                                    {
                                        case EMessageBorne.MessageConstruitBadgeVehicule:
                                            // One-line mode returns 16 characters; keeping 15 and
                                            // adding ":" keeps the 16-character width.
                                            Libelle = (GetMessageConstruit(GetLibelleTable("FGBadge", true), GetLibelleTable("FGVehicule", true), "/", true).Substring(0, 15) + ":");
                                            break;
                                        case EMessageBorne.MessageConstruitQRCodeVehicule:
                                            Libelle = (GetMessageConstruit(GestionMessages.getMessage(90072, true, "FR").ToUpper(), GetLibelleTable("FGVehicule", true), "/", true).Substring(0, 15) + ":");
                                            break;
                                        case EMessageBorne.MessageConstruitActivite:
                                            // Passing 15 spaces as the suffix forces two-line mode
                                            // for any non-empty text, so the first line holds the
                                            // centred text. For an 8-character text, this takes 4
                                            // spaces, the text and 3 spaces, then adds ":".
                                            Libelle = (GestionMessages.getMessageSansAccent(GetMessageConstruit(GestionMessages.getMessage(10006, true, "FR").Trim().ToUpper(), "               ", "", false).Substring(0, 15) + ":"));
                                            break;
                                        case EMessageBorne.MessageConstruitImmatriculationDIVA:
                                            // These texts join two trimmed 32-character messages
                                            // with a single space; their length is not forced to
                                            // 16 or 32.
                                            Libelle = (GetMessage(EMessageBorne.OuSaisir).Trim() + " " + GetMessage(EMessageBorne.Immatriculation).Trim());
                                            break;
                                        case EMessageBorne.MessageConstruitIdentifiantDIVA:
                                            Libelle = (GetMessage(EMessageBorne.OuSaisir).Trim() + " " + GetMessage(EMessageBorne.Identifiant).Trim());
                                            break;
                                        case EMessageBorne.MessageConstruitCodeBadgeDIVA:
                                            Libelle = (GetMessage(EMessageBorne.OuSaisir).Trim() + " " + GetMessage(EMessageBorne.CodeBadge).Trim());
                                            break;
                                        case EMessageBorne.MessageConstruitPasserVotreBadgeDIVA:
                                            Libelle = (GetMessage(EMessageBorne.PasserVotreBadge).Trim());
                                            // Collapses runs of spaces; the loop repeats because
                                            // one Replace pass turns four spaces into two.
                                            do {
                                                Libelle = Libelle.Replace("  ", " ");
                                            } while (Libelle.Contains("  "));
                                            break;
                                        default:
                                            Libelle = "#undefined";
                                            break;
                                    }
                                }
                                else
                                {
                                    // Same 32-character padding as GetMessage.
                                    Libelle = (GestionMessages.getMessage((int)eMessageBorne, true, "FR") + new string(' ', 32)).Substring(0, 32);
                                }

                                try
                                {
                                    // If the accent removal throws, the unconverted text is still
                                    // registered instead of dropping the message.
                                    Libelle = GestionMessages.getMessageSansAccent(Libelle);
                                }
                                catch (Exception) { }

                                ZennoTor.Messages.Messages.setMessage(new Message() { Id = (int)eMessageBorne, LangueId = pLangue.Id, Libelle = Libelle });
                            }
                            catch (Exception) { continue; }
                        }

                        // Later languages register the same ids and texts but no longer add pairs
                        // to ListeLibelleTable.
                        _recupIdTables = false;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Each value is the message id read by getMessage and registered by setMessage. Names
        /// containing "MessageConstruit" switch an entry to composed text, so renaming an entry can
        /// change how its text is built.
        /// </summary>
        public enum EMessageBorne
        {
            LigneVide = 60001,
            PontLibre = 60002,
            PasserVotreBadge = 60003,
            PeseeSurAutreBorne = 60004,
            PontHorsService = 60005,
            PeseeEnCours = 60006,
            ErreurContacterOperateur = 60007,
            EnregistrementEnCours = 60008,
            AttenteEvacuationPont = 60009,
            CodeInconnu = 60010,
            CodeDesactive = 60011,
            BorneHorsService = 60012,
            PeseeOperateurEnCours = 60013,
            ErreurDonneeNonValide = 60014,
            ErreurDonneeObligatoire = 60015,
            ControlesEnCours = 60016,
            Surcharge = 60017,
            ImpressionEnCours = 60018,
            MessageConstruitBadgeVehicule = 60019,
            SensPassageInterdit = 60020,
            AccesAutorise = 60021,
            AccesRefuse = 60022,
            ZoneInterdite = 60023,
            Radioactif = 60024,
            ErreurPlaque = 60025,
            Immatriculation = 60026,
            Identifiant = 60027,
            CodeBadge = 60028,
            PasserLeBadge = 60029,
            OuSaisir = 60030,
            AttenteIdentification = 60031,
            AttenteSaisie = 60032,
            ImmatriculationInconnue = 60033,
            NoStation = 60034,
            SensPassageOuverture = 60035,
            BenneVide = 60036,
            BenneAEnlever = 60037,
            AttendreUnAgent = 60038,
            AttenteValidationAgent = 60039,
            SortieInterditeAvertirAgent = 60040,
            PeriodeNonValide = 60041,
            AllerA = 60042,
            MessageConstruitQRCodeVehicule = 60043,
            MessageConstruitActivite = 60044,
            MessageConstruitImmatriculationDIVA = 60045,
            MessageConstruitIdentifiantDIVA = 60046,
            MessageConstruitCodeBadgeDIVA = 60047,
            MessageConstruitPasserVotreBadgeDIVA = 60048,
        }
    }
}
