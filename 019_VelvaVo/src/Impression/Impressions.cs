/*
 * Prints the ticket for one Pesee, Acces or Apport record, either as text sent command by command
 * to a terminal's receipt printer or as a report sent to a named printer and, when configured,
 * mailed as a PDF. Each instance wraps the single record given to its constructor, and the
 * Mouvement and Passage properties expose it to the printing code. Automatic printing starts at
 * LanceImpressionsAutomatiques, which reads the activity's print configurations and passes each
 * enabled one to LanceImpressionAutomatique, where TypeImprimante picks the terminal or report
 * path; LanceImpressionManuelle reaches the same two paths from an explicit request. Terminal
 * tickets are built on a background task from fixed-width text helpers and escape sequences, while
 * report tickets go through the report view-model classes, with EnvoyerTicketDematerialise mailing
 * the PDF. Most database and device failures are caught and either logged as events or turned into
 * a false result rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

using VelvaVo.Evenements;
using VelvaVo.Historiques;
using VelvaVo.Donnees;
using VelvaVo.Messages;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Parametrage;
using VelvaVo.Outils;
using RalroTix;
using ValmeTia;
using ZennoTor.GestionPeripheriques;

using EvbeRel.Work;
using EvbeRel.Params;
using System.Diagnostics;
using System.Reflection;

namespace VelvaVo.Impression
{
    /// <summary>
    /// Holds one record at a time: each constructor sets exactly one of Pesee, Acces or Apport and
    /// leaves the other two null, and the printing methods read the record through those fields or
    /// through the Mouvement and Passage properties.
    /// </summary>
    public class Impressions
    {
        /// <summary>
        /// Print kinds stored as integers in PAActivite_Impression.Type and in the manual request's
        /// Type; the code compares them through casts such as (int)ETypeImpression.TicketPesee, so
        /// the numeric values must stay exactly as they are or stored configurations will stop
        /// matching.
        /// </summary>
        public enum ETypeImpression
        {
            TicketPesee        = 0,
            TicketAcces        = 1,
            TicketApport       = 2,
            Facture            = 3,
        }

        /// <summary>
        /// Only one of these three is non-null for a given instance; which one it is decides the
        /// matching rules in LanceImpressionAutomatique and which sections a terminal ticket
        /// contains.
        /// </summary>
        Pesee Pesee  = null;
        Acces Acces  = null;
        Apport Apport = null;

        /// <summary>
        /// Returns the wrapped record as its common base type, checking Pesee, then Acces, then
        /// Apport. The terminal ticket reads the activity, the FG files and the Id for containers,
        /// trailers and axles through this property, so that part of the ticket is built the same
        /// way for all three kinds.
        /// </summary>
        Mouvement Mouvement
        {
            get
            {
                if (Pesee != null)
                    return Pesee;
                else if (Acces != null)
                    return Acces;
                else if (Apport != null)
                    return Apport;
                else
                    return null;
            }
            set
            {

            }
        }
        /// <summary>
        /// Like Mouvement but limited to Pesee and Acces: an Apport-only instance yields null here,
        /// and the ticket then skips the passage-point and weighing detail block entirely.
        /// </summary>
        Passage Passage
        {
            get
            {
                if (Pesee != null)
                    return Pesee;
                else if (Acces != null)
                    return Acces;
                else
                    return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Wraps a Pesee; Acces and Apport stay null, so Mouvement and Passage both return this
        /// record.
        /// </summary>
        public Impressions(Pesee Pesee)
        {
            this.Pesee = Pesee;
        }

        /// <summary>
        /// Wraps an Acces; Pesee and Apport stay null, so the Pesee-only ticket sections are left
        /// out.
        /// </summary>
        public Impressions(Acces Acces)
        {
            this.Acces = Acces;
        }

        /// <summary>
        /// Wraps an Apport; Passage returns null for such an instance, and only the Apport report
        /// path and the TicketApport configurations apply.
        /// </summary>
        public Impressions(Apport Apport)
        {
            this.Apport = Apport;
        }

        /// <summary>
        /// Shows a message on the terminal display. The method is found by name on the device's
        /// runtime type, wrapped in a CommandePeripherique and run through
        /// GestionCommandes.ExecuteAsync with 50 as the second argument, and its Boolean result is
        /// returned; any exception is swallowed and reported as false, so the ticket code can test
        /// every step with a single if.
        /// </summary>
        private static bool BorneAfficheMessage(Borne Borne, int noLigne, string message)
        {
            try
            {
                return GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("AfficheMessage"), new object[] { noLigne, message }, false), 50);
            }
            catch (Exception)
            {
            }
            // Reached only after an exception was swallowed; a normal call returns the device
            // command's own result above.
            return false;
        }

        /// <summary>
        /// Sends one piece of text to the terminal's printer. The ticket passes finLigne true for
        /// complete lines and false when more text will follow on the same line, as with a label
        /// followed by a code and a designation.
        /// </summary>
        private static bool BorneImpression(Borne Borne, string texte, bool finLigne)
        {
            try
            {
                // The parameter types are given to GetMethod because Impression is looked up both
                // as a (string, bool) and a (byte[], int) method; a lookup by name alone throws
                // AmbiguousMatchException when a type has two overloads of that name, and the
                // exception would then end as false.
                return GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("Impression", new Type[] { typeof(string), typeof(bool) }), new object[] { texte, finLigne }, false), 50);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Sends raw bytes, such as the escape sequences from ESCSequence or a QR code image; every
        /// caller in this class passes the array's full Length as longueur.
        /// </summary>
        private static bool BorneImpression(Borne Borne, byte[] tableau, int longueur)
        {
            try
            {
                // Selects the (byte[], int) overload explicitly, for the same reason as the text
                // overload.
                return GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("Impression", new Type[] { typeof(byte[]), typeof(int) }), new object[] { tableau, longueur }, false), 50);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Feeds nbLignes blank lines; the ticket uses 1 between sections, 2 after the footer and
        /// after the random code, 5 before the cut and 8 when QR identification is enabled.
        /// </summary>
        private static bool BorneImpressionSautLigne(Borne Borne, int nbLignes)
        {
            try
            {
                return GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("ImpressionSautLigne"), new object[] { nbLignes }, false), 50);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Cuts the paper; partielle is passed straight to the device method, and the ticket always
        /// calls it with false.
        /// </summary>
        private static bool BorneImpressionDecoupePapier(Borne Borne, bool partielle)
        {
            try
            {
                return GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("ImpressionDecoupePapier"), new object[] { partielle }, false), 50);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Entry point for automatic printing: reads the record's activity from the repository and
        /// runs every print configuration of that activity whose PeseeBorne flag is true, on the
        /// given device. Returns true when there is nothing to print or every configuration
        /// succeeded.
        /// </summary>
        public bool LanceImpressionsAutomatiques(Peripherique Peripherique)
        {
            // Starts at true so an activity with no enabled configuration, or one that could not
            // be read, counts as success.
            bool retour = true;
            
            PAActivite pAActivite = null;
            // Only the activity Id is taken from the record; the activity with its
            // PAActivite_Impression collection is then read from the repository by that Id.
            if (Pesee != null)
            {
                if (Pesee.PAActivite != null)
                {
                    try
                    {
                        // GetFirstOrDefault gives null when no activity has that Id, which the
                        // check further down treats exactly like a failed read.
                        pAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Pesee.PAActivite.Id);
                    }
                    catch (Exception e)
                    {
                        // A database failure is recorded as an ExceptionBDD event named after this
                        // class and method, and pAActivite stays null, so the method returns true
                        // without printing anything.
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
            else if (Apport != null)
            {
                if (Apport.PAActivite != null)
                {
                    try
                    {
                        pAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Apport.PAActivite.Id);
                    }
                    catch (Exception e)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
            else if (Acces != null)
            {
                if (Acces.PAActivite != null)
                {
                    try
                    {
                        pAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Acces.PAActivite.Id);
                    }
                    catch (Exception e)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }

            // Without an activity nothing is printed and the initial true is returned.
            if (pAActivite != null)
            {
                // A null collection is treated like an empty one: no configuration runs and the
                // result is true.
                if (pAActivite.PAActivite_Impression != null)
                {
                    foreach (PAActivite_Impression item in pAActivite.PAActivite_Impression)
                    {
                        // PeseeBorne is nullable: null and false both skip the configuration.
                        if (item.PeseeBorne != null)
                        {
                            if (item.PeseeBorne.Value)
                            {
                                // The &= keeps calling LanceImpressionAutomatique for each
                                // remaining configuration even after a false, because compound &
                                // on bool does not short-circuit; with results true, false, true
                                // all three configurations run and the method returns false.
                                retour &= LanceImpressionAutomatique(Peripherique, item.Id);
                            }
                        }
                    }
                }
            }

            return retour;
        }

        /// <summary>
        /// Prints on request for one activity, using the printer choices carried in DataImpression
        /// rather than those stored in a configuration. Returns false when the activity cannot be
        /// found or the chosen path fails, and true when the request asks for nothing this method
        /// prints.
        /// </summary>
        public bool LanceImpressionManuelle(string PAActiviteId, WCF.DataImpression DataImpression)
        {
            bool retour = false;

            // The activity is read only to check that it exists; none of its values are used
            // below.
            PAActivite pAActivite = null;
            try
            {
                pAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == PAActiviteId);
            }
            catch (Exception e)
            {
                // A failed read leaves pAActivite null and is logged as an ExceptionBDD event; the
                // request then returns false.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            if (pAActivite != null)
            {
                // Only TicketPesee requests with at least one copy are printed: NbEdition 2 with
                // Type 0 goes into the switch, while NbEdition 0 or Type 1 returns true with
                // nothing printed.
                if (DataImpression.NbEdition > 0 && DataImpression.Type == (int)ETypeImpression.TicketPesee) // Pesee
                {
                    // TypeImprimante 0 sends a report to a named printer and 1 prints text on a
                    // terminal; any other value leaves the result false.
                    switch (DataImpression.TypeImprimante)
                    {
                        case 0: // Graphique
                            switch (DataImpression.TypeImpression)
                            {
                                case 0: // Ticket
                                    // Starts the report on a background task and returns true once
                                    // it has started, so a later printing error is only logged,
                                    // not reported to the caller.
                                    retour = ImpressionTicketGraphique(DataImpression.Imprimante, DataImpression.NbEdition, DataImpression.pAActiviteImpression_Id);
                                    break;
                                case 1: // Facture
                                    break;
                            }
                            break;
                        case 1: // Borne
                            // The terminal is found among the configured device groups by
                            // PMBorne_Id; its RalroTix device is what receives the print commands.
                            VelvaVo.Peripheriques.Peripherique pont = GestionGroupesPeripheriques.getPeripherique<VelvaVo.Peripheriques.Borne>(DataImpression.PMBorne_Id);
                            // Starts empty so that, when the configuration cannot be read, the
                            // ticket is still printed but without a QR code, since
                            // ImpressionTicketBorne skips an empty value.
                            string qrCode = "";
                            try
                            {
                                // Only the QRCode text of the requested configuration is needed
                                // here; lookup errors are ignored and leave qrCode empty.
                                PAActivite_Impression pAActiviteImpression = Repository<PAActivite_Impression>.GetFirstOrDefault(w => w.Id == DataImpression.pAActiviteImpression_Id);
                                if (pAActiviteImpression != null)
                                {
                                    qrCode = pAActiviteImpression.QRCode;
                                }
                            }
                            catch(Exception)
                            {

                            }
                            // An unknown terminal leaves the result false and prints nothing.
                            if (pont != null)
                                retour = ImpressionTicketBorne(pont.RalroTix, DataImpression.NbEdition, qrCode);
                            break;
                    }
                }
                else
                {
                    retour = true;
                }
            }
            else
            {
                retour = false;
            }
            return retour;
        }

        /// <summary>
        /// Runs one stored print configuration for the wrapped record. A configuration that cannot
        /// be read gives false; one with no copies gives true; one whose kind does not match the
        /// record prints nothing and still gives true.
        /// </summary>
        private bool LanceImpressionAutomatique(Peripherique Peripherique, Guid PAActivite_ImpressionId)
        {
            // Starts true, so a configuration that does not match the record, or an unknown
            // TypeImprimante, counts as success.
            bool retour = true;

            PAActivite_Impression pAActiviteImpression = null;
            try
            {
                // Read by Id from the repository; a read failure is logged as ExceptionBDD and
                // leaves it null, which makes the method return false.
                pAActiviteImpression = Repository<PAActivite_Impression>.GetFirstOrDefault(w => w.Id == PAActivite_ImpressionId);
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            if (pAActiviteImpression != null)
            {
                // NbEdition is the copy count; zero or negative switches this configuration off
                // and the result is true.
                if (pAActiviteImpression.NbEdition > 0)
                {
                    // Decides whether the configuration applies to this record. A Pesee matches
                    // only when the stored TypePesee equals its own TypePesee and Type is
                    // TicketPesee, so a configuration stored for PeseeEntree is not used for a
                    // PeseeSortie record; an Acces compares its TypeAcces against the same
                    // TypePesee column with Type TicketAcces; an Apport needs only Type
                    // TicketApport.
                    if ((Pesee != null && pAActiviteImpression.TypePesee == (int)Pesee.TypePesee && pAActiviteImpression.Type == (int)ETypeImpression.TicketPesee) ||
                        (Acces != null && pAActiviteImpression.TypePesee == (int)Acces.TypeAcces && pAActiviteImpression.Type == (int)ETypeImpression.TicketAcces) ||
                        (Apport != null && pAActiviteImpression.Type == (int)ETypeImpression.TicketApport)
                        ) // Pesee // Acces // Apport
                    {
                        // TypeImprimante 0 is the report path and 1 the terminal path, as in
                        // LanceImpressionManuelle; on the report path only TypeImpression 0 prints
                        // a ticket.
                        switch (pAActiviteImpression.TypeImprimante)
                        {
                            case 0: // Graphique
                                switch (pAActiviteImpression.TypeImpression)
                                {
                                    case 0: // Ticket
                                        // Prints synchronously through the report classes with the
                                        // configuration's printer and copy count.
                                        retour = ImpressionTicketGraphique(pAActiviteImpression);
                                        break;
                                    case 1: // Facture
                                        break;
                                }
                                break;
                            case 1: // Borne
                                // Looks up the terminal that triggered the printing by the
                                // Peripherique's Id; the as cast gives null when that Id is not a
                                // Borne, and then nothing is printed.
                                VelvaVo.Peripheriques.Borne borne = GestionGroupesPeripheriques.getPeripherique<VelvaVo.Peripheriques.Borne>(Peripherique.Id) as VelvaVo.Peripheriques.Borne;
                                if (borne != null)
                                {
                                    // A terminal with its own printer prints directly; otherwise
                                    // ImprimanteAutreBorne may name another terminal whose printer
                                    // is used instead, provided that one has a printer of its own.
                                    // The chain is followed one terminal deep only.
                                    if (borne.Imprimante)
                                    {
                                        // Prints on the device passed in, with the configuration's
                                        // copy count and QR code source.
                                        retour = ImpressionTicketBorne(Peripherique, pAActiviteImpression.NbEdition, pAActiviteImpression.QRCode);
                                    }
                                    else if (borne.ImprimanteAutreBorne != null)
                                    {
                                        // The Value of the nullable ImprimanteAutreBorne is the
                                        // other terminal's Id.
                                        VelvaVo.Peripheriques.Borne borneAutre = GestionGroupesPeripheriques.getPeripherique<VelvaVo.Peripheriques.Borne>(borne.ImprimanteAutreBorne.Value) as VelvaVo.Peripheriques.Borne;
                                        if (borneAutre != null && borneAutre.Imprimante)
                                        {
                                            // Prints through the other terminal's RalroTix device
                                            // with this configuration's count and QR code.
                                            retour = ImpressionTicketBorne(borneAutre.RalroTix, pAActiviteImpression.NbEdition, pAActiviteImpression.QRCode);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                else
                {
                    retour = true;
                }
            }
            else
            {
                retour = false;
            }

            return retour;
        }

        /// <summary>
        /// Builds the text ticket on a terminal printer and returns as soon as the print task has
        /// started, so true means the job was queued, not that paper came out. Nothing is queued,
        /// and false is returned, when there is no record, no device, a device that is not a Borne,
        /// or a Borne whose defautImprimante flag is set.
        /// </summary>
        bool ImpressionTicketBorne(RalroTix.Peripherique Peripherique, int nbTicket, string QRCode = "")
        {
            bool retour = false;
            try
            {
                // Mouvement supplies the activity, the FG files and the Id used for containers,
                // trailers and axles, so a wrapper with no record prints nothing.
                if (Mouvement != null)
                {
                    if (Peripherique != null)
                    {
                        if (Peripherique is Borne)
                        {
                            Borne borne = Peripherique as Borne;
                            // With defautImprimante set on the device the job is not started at
                            // all and the result stays false.
                            if (!borne.defautImprimante)
                            {
                                // The whole ticket is produced on a new Task so the caller is not
                                // held while the many device commands run one after another; every
                                // command goes through the Borne helpers and is checked for
                                // failure.
                                var taskImpressio = new Task(() =>
                                {
                                    BorneAfficheMessage(borne, 3, MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.ImpressionEnCours));
                                    // One pass per copy: with nbTicket 2 the full ticket, cut
                                    // included, is sent twice. At the top level of this loop a
                                    // failed command breaks out, so the current copy stops where
                                    // it failed and no further copies are printed.
                                    for (int i = 0; i < nbTicket; i++)
                                    {
                                        // The ticket is laid out for 40 columns: this rule is 40
                                        // dashes, and TexteCentre centres on 40 by default.
                                        string separateur = "".PadRight(40, '-');

                                        // Two-space indent used for designation second lines and
                                        // for container, trailer and axle rows.
                                        string espaceDebutLigne = "".PadRight(2, ' ');

                                        // The printer model decides the escape dialect:
                                        // typeImprimante 0 uses ESCPOS with accents kept, 1 uses
                                        // the CBMMODS sequences and forces ASCII-only text; any
                                        // other value keeps the ESCPOS defaults set here.
                                        bool caracteresAsciiUniquement = false;
                                        ESCSequence.ETypeSequence typeSequence = ESCSequence.ETypeSequence.ESCPOS;
                                        switch (borne.typeImprimante)
                                        {
                                            case 0: // POS
                                                typeSequence = ESCSequence.ETypeSequence.ESCPOS;
                                                break;
                                            case 1: // MODS
                                                caracteresAsciiUniquement = true;
                                                typeSequence = ESCSequence.ETypeSequence.CBMMODS;
                                                break;
                                        }
                                        // The second argument tells ESCSequence whether the device
                                        // is a Vigile; the same flag is passed again when the QR
                                        // code image is built.
                                        ESCSequence escSequence = new ESCSequence(typeSequence, borne is Vigile);

                                        // Header lines come from the activity: designation, each
                                        // non-empty address line, then postcode and town on one
                                        // line. With CodePostal "75001" and Ville "Paris" the last
                                        // line is "75001 Paris"; with only Ville it is "Paris";
                                        // with neither it is left out.
                                        List<string> listeEnTeteLignes = new List<string>();
                                        if (Mouvement.PAActivite != null)
                                        {
                                            // Designation is added whenever it is non-null, while
                                            // the address fields below also need a non-zero
                                            // length.
                                            if (Mouvement.PAActivite.Designation != null)
                                            {
                                                listeEnTeteLignes.Add(Mouvement.PAActivite.Designation);
                                            }
                                            // Address lines are added only when non-null and
                                            // non-empty, so no blank line appears in the header.
                                            if (Mouvement.PAActivite.Adresse1 != null && Mouvement.PAActivite.Adresse1.Length > 0)
                                            {
                                                listeEnTeteLignes.Add(Mouvement.PAActivite.Adresse1);
                                            }
                                            if (Mouvement.PAActivite.Adresse2 != null && Mouvement.PAActivite.Adresse2.Length > 0)
                                            {
                                                listeEnTeteLignes.Add(Mouvement.PAActivite.Adresse2);
                                            }
                                            if (Mouvement.PAActivite.Adresse3 != null && Mouvement.PAActivite.Adresse3.Length > 0)
                                            {
                                                listeEnTeteLignes.Add(Mouvement.PAActivite.Adresse3);
                                            }
                                            string lig = "";
                                            if (Mouvement.PAActivite.CodePostal != null && Mouvement.PAActivite.CodePostal.Length > 0)
                                            {
                                                lig += Mouvement.PAActivite.CodePostal;
                                            }
                                            if (Mouvement.PAActivite.Ville != null && Mouvement.PAActivite.Ville.Length > 0)
                                            {
                                                // The separating space is added only when a postcode
                                                // is already on the line.
                                                if (lig.Length > 0)
                                                {
                                                    lig += " ";
                                                }
                                                lig += Mouvement.PAActivite.Ville;
                                            }
                                            if (lig.Length > 0)
                                            {
                                                listeEnTeteLignes.Add(lig);
                                            }
                                        }
                                        // Each header line is printed bold and centred, bracketed
                                        // by the Gras and FinGras sequences so bold mode is
                                        // switched off before the next line.
                                        foreach (string ligne in listeEnTeteLignes)
                                        {
                                            if (!BorneImpression(borne, escSequence.Gras, escSequence.Gras.Length))
                                                break;
                                            // TexteCentre pads to 40 before TexteImprimable runs;
                                            // the ASCII filter replaces characters one for one, so
                                            // the centring is kept.
                                            if (!BorneImpression(borne, TexteImprimable(TexteCentre(ligne), caracteresAsciiUniquement), true))
                                                break;
                                            if (!BorneImpression(borne, escSequence.FinGras, escSequence.FinGras.Length))
                                                break;
                                        }
                                        // A blank line and a rule separate the header from the
                                        // ticket title.
                                        if (!BorneImpressionSautLigne(borne, 1))
                                            break;
                                        if (!BorneImpression(borne, separateur, true))
                                            break;
                                        // The title is printed in the Etendu mode and centred on
                                        // 20 columns, half the usual 40, then FinEtendu restores
                                        // normal text.
                                        if (!BorneImpression(borne, escSequence.Etendu, escSequence.Etendu.Length))
                                            break;
                                        if (!BorneImpression(borne, TexteImprimable(TexteCentre(GestionMessages.getMessage(60100, true, "FR"), 20), caracteresAsciiUniquement), false))
                                            break;
                                        if (!BorneImpression(borne, escSequence.FinEtendu, escSequence.FinEtendu.Length))
                                            break;
                                        // For a PeseeAutonome record a second title line is
                                        // printed the same way. The || chain sends Etendu, the
                                        // text and FinEtendu in order and stops at the first
                                        // false, and that failure breaks out of the copy loop; for
                                        // any other record the && makes the test false at once and
                                        // nothing is sent.
                                        if ((Pesee != null && Pesee.TypePesee == Pesee.ETypePesee.PeseeAutonome) && (!BorneImpression(borne, escSequence.Etendu, escSequence.Etendu.Length) || !BorneImpression(borne, TexteImprimable(TexteCentre(GestionMessages.getMessage(60108, true, "FR"), 20), caracteresAsciiUniquement), false) || !BorneImpression(borne, escSequence.FinEtendu, escSequence.FinEtendu.Length)))
                                            break;
                                        // Blank line and rule close the title block.
                                        if (!BorneImpressionSautLigne(borne, 1))
                                            break;

                                        if (!BorneImpression(borne, separateur, true))
                                            break;

                                        // The record number line is printed for every Pesee except
                                        // PeseeAutonome, with the label uppercased and padded to
                                        // 12 columns before ": " and the Numero.
                                        if (Pesee != null && Pesee.TypePesee != Pesee.ETypePesee.PeseeAutonome)
                                        {
                                            if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(11002, true, "FR").ToUpper(), false, 12) + ": " + Pesee.Numero.ToString(), caracteresAsciiUniquement), true))
                                                break;
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }

                                        // Passage-point and weighing details exist only for Pesee
                                        // and Acces records; for an Acces the two point labels are
                                        // built but no line is printed, since the switch below
                                        // runs only for a Pesee.
                                        if (Passage != null)
                                        {
                                            // Each point label is the message text, ": ", the
                                            // point Id, "-" and its designation, cut or padded to
                                            // exactly 20 columns so it fills the space left after
                                            // the DSD field.
                                            string pm1 = TexteLongueurFixe(GestionMessages.getMessage(60103, true, "FR") + ": " + Passage.PMPointPassage1_Id.ToString() + "-" + Passage.PMPointPassage1_Designation, false, 20);
                                            string pm2 = TexteLongueurFixe(GestionMessages.getMessage(60103, true, "FR") + ": " + Passage.PMPointPassage2_Id.ToString() + "-" + Passage.PMPointPassage2_Designation, false, 20);

                                            if (Pesee != null)
                                            {
                                                // PeseeEntree, PeseeAutonome and PeseeAvecTare print
                                                // one block for the first weighing; PeseeSortie
                                                // prints the first and the second. Each block is a
                                                // date line, a DSD line with the passage point and a
                                                // weight line.
                                                switch (Pesee.TypePesee)
                                                {
                                                    // Inconnu prints no detail lines.
                                                    case Historiques.Pesee.ETypePesee.Inconnu:
                                                        break;
                                                    case Historiques.Pesee.ETypePesee.PeseeEntree:
                                                        // The label with its " 1" suffix is padded to 12
                                                        // columns; with DateHeure1 null the line ends right
                                                        // after ": ".
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(60101, true, "FR") + " 1", false, 12) + ": " + ((Pesee.DateHeure1 == null) ? "" : Pesee.DateHeure1.Value.ToString()), caracteresAsciiUniquement), true))
                                                            break;
                                                        // Layout of the DSD line: a 1-column indent, label
                                                        // and DSD value in 18 columns, a space, then the
                                                        // 20-column point label, 40 columns in total.
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60102, true, "FR") + ": " + Pesee.DSD1.ToString(), false, 18) + " " + pm1, caracteresAsciiUniquement), true))
                                                            break;
                                                        // The weight uses format "#0.#": 12345.67 prints as
                                                        // "12345.7" and 0 as "0"; the indent plus the
                                                        // 35-column field give 36 columns.
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60107, true, "FR") + ": " + Pesee.Poids1.Value.ToString("#0.#") + " kg", false, 35), caracteresAsciiUniquement), true))
                                                            break;
                                                        break;
                                                    case Historiques.Pesee.ETypePesee.PeseeAutonome:
                                                        // Same block without the " 1" suffix on the date
                                                        // label, since an autonomous weighing has a single
                                                        // weighing.
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(60101, true, "FR"), false, 12) + ": " + ((Pesee.DateHeure1 == null) ? "" : Pesee.DateHeure1.Value.ToString()), caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60102, true, "FR") + ": " + Pesee.DSD1.ToString(), false, 18) + " " + pm1, caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60107, true, "FR") + ": " + Pesee.Poids1.Value.ToString("#0.#") + " kg", false, 35), caracteresAsciiUniquement), true))
                                                            break;
                                                        break;
                                                    case Historiques.Pesee.ETypePesee.PeseeSortie:
                                                        // Exit weighing: the first weighing block comes
                                                        // first, with the " 1" suffix.
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(60101, true, "FR") + " 1", false, 12) + ": " + ((Pesee.DateHeure1 == null) ? "" : Pesee.DateHeure1.Value.ToString()), caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60102, true, "FR") + ": " + Pesee.DSD1.ToString(), false, 18) + " " + pm1, caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60107, true, "FR") + ": " + Pesee.Poids1.Value.ToString("#0.#") + " kg", false, 35), caracteresAsciiUniquement), true))
                                                            break;
                                                        // The second weighing block uses DateHeure2, DSD2,
                                                        // pm2 and Poids2 and the " 2" suffix, mirroring the
                                                        // first.
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(60101, true, "FR") + " 2", false, 12) + ": " + ((Pesee.DateHeure2 == null) ? "" : Pesee.DateHeure2.Value.ToString()), caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60102, true, "FR") + ": " + Pesee.DSD2.ToString(), false, 18) + " " + pm2, caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60107, true, "FR") + ": " + Pesee.Poids2.Value.ToString("#0.#") + " kg", false, 35), caracteresAsciiUniquement), true))
                                                            break;
                                                        break;
                                                    case Historiques.Pesee.ETypePesee.PeseeAvecTare:
                                                        // A tare weighing prints only its single weighing
                                                        // here; PoidsBrut, PoidsTare and PoidsNet appear in
                                                        // the totals section further down.
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(60101, true, "FR"), false, 12) + ": " + ((Pesee.DateHeure1 == null) ? "" : Pesee.DateHeure1.Value.ToString()), caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60102, true, "FR") + ": " + Pesee.DSD1.ToString(), false, 18) + " " + pm1, caracteresAsciiUniquement), true))
                                                            break;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe("", false, 1) + TexteLongueurFixe(GestionMessages.getMessage(60107, true, "FR") + ": " + Pesee.Poids1.Value.ToString("#0.#") + " kg", false, 35), caracteresAsciiUniquement), true))
                                                            break;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        // Blank line before the configurable file lines.
                                        if (!BorneImpressionSautLigne(borne, 1))
                                            break;

                                        #region Lignes clients paramétrables
                                        // Width of the label column on configurable lines: 18 when
                                        // the record has no activity, otherwise the longest active
                                        // file label, at least 8 and at most 18.
                                        int longueurChampTicket = 18;
                                        if (Mouvement.PAActivite != null)
                                        {
                                            longueurChampTicket = calculLongueurMaxNomFichier(Mouvement.PAActivite.Id);
                                        }
                                        // Each FG file line is printed only when GestionActivites
                                        // reports the file active with printing enabled for this
                                        // activity. FGBadge uses a simple layout: padded label, ":
                                        // ", the code, then a line feed; the label is printed even
                                        // when the record has no FGBadge.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGBadge"))
                                        {
                                            // The label is padded to longueurChampTicket columns
                                            // and followed by ": ", so every code starts in the
                                            // same column: with a width of 11, codes start after
                                            // 13 columns.
                                            if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGBadge", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                break;
                                            if (Mouvement.FGBadge != null)
                                            {
                                                // Only the code is printed for FGBadge and
                                                // FGVehicule, never the designation.
                                                if (!BorneImpression(borne, Mouvement.FGBadge.Id, false))
                                                    break;
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGVehicule line, same layout as FGBadge.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGVehicule"))
                                        {
                                            if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGVehicule", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                break;
                                            if (Mouvement.FGVehicule != null)
                                            {
                                                if (!BorneImpression(borne, Mouvement.FGVehicule.Id, false))
                                                    break;
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }

                                        // FGTiers and the files after it choose between two
                                        // layouts through Impression2Lignes: one line holding
                                        // label, code and designation, or the code on the label
                                        // line with the designation on an indented second line.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGTiers"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGTiers"))
                                            {
                                                // lg is the length of what follows the label and
                                                // fixes the room left for the designation: the
                                                // code's length, or the designation's length when
                                                // there is no code.
                                                int lg = 0;
                                                // On the one-line layout the label is printed only
                                                // when the record has a code or a designation for
                                                // this file; an empty file still gets the final line
                                                // feed, which leaves a blank line.
                                                if (Mouvement.FGTiers != null && Mouvement.FGTiers.Id != null)
                                                {
                                                    lg = Mouvement.FGTiers.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTiers", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGTiers != null && Mouvement.FGTiers.Designation != null)
                                                {
                                                    lg = Mouvement.FGTiers.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTiers", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                // The code is printed whenever the file row exists,
                                                // followed by the designation when that is
                                                // non-empty.
                                                if (Mouvement.FGTiers != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGTiers.Id, false))
                                                        break;
                                                    if (Mouvement.FGTiers.Designation != null && Mouvement.FGTiers.Designation.Length > 0)
                                                    {
                                                        // The designation gets what remains of 39 columns
                                                        // after the label, ": ", the code and one column.
                                                        // With longueurChampTicket 11 and code "T042" the
                                                        // field is 39 - (11 + 2 + 4 + 1) = 21 characters
                                                        // including the leading space, so the line is 38
                                                        // columns. When the sum reaches 39 or more the width
                                                        // is zero or negative and TexteLongueurFixe returns
                                                        // an empty string.
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGTiers.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Two-line layout: the label is printed whether or
                                                // not the record has a value for this file.
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTiers", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGTiers != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGTiers.Id, false))
                                                        break;
                                                    if (Mouvement.FGTiers.Designation != null && Mouvement.FGTiers.Designation.Length > 0)
                                                    {
                                                        // The designation moves to its own line, so the code
                                                        // line ends here.
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        // Indent plus designation make 2 + 37 = 39 columns;
                                                        // a longer designation is cut on the right.
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGTiers.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            // Ends the last line of this file's entry, in either
                                            // layout.
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGProduit entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGProduit"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGProduit"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGProduit != null && Mouvement.FGProduit.Id != null)
                                                {
                                                    lg = Mouvement.FGProduit.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGProduit", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGProduit != null && Mouvement.FGProduit.Designation != null)
                                                {
                                                    lg = Mouvement.FGProduit.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGProduit", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGProduit != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGProduit.Id, false))
                                                        break;
                                                    if (Mouvement.FGProduit.Designation != null && Mouvement.FGProduit.Designation.Length > 0)
                                                    {
                                                        // Same 39-column budget as for FGTiers:
                                                        // longueurChampTicket, ": ", the code length and one
                                                        // column are taken first.
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGProduit.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGProduit", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGProduit != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGProduit.Id, false))
                                                        break;
                                                    if (Mouvement.FGProduit.Designation != null && Mouvement.FGProduit.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGProduit.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGTransporteur entry, with the same two layouts and
                                        // column rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGTransporteur"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGTransporteur"))
                                            {
                                                int lg = 0;
                                                if(Mouvement.FGTransporteur != null && Mouvement.FGTransporteur.Id != null)
                                                {
                                                    lg = Mouvement.FGTransporteur.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTransporteur", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGTransporteur != null && Mouvement.FGTransporteur.Designation != null)
                                                {
                                                    lg = Mouvement.FGTransporteur.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTransporteur", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGTransporteur != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGTransporteur.Id, false))
                                                        break;
                                                    if (Mouvement.FGTransporteur.Designation != null && Mouvement.FGTransporteur.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGTransporteur.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTransporteur", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGTransporteur != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGTransporteur.Id, false))
                                                        break;
                                                    if (Mouvement.FGTransporteur.Designation != null && Mouvement.FGTransporteur.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGTransporteur.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGChantier entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGChantier"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGChantier"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGChantier != null && Mouvement.FGChantier.Id != null)
                                                {
                                                    lg = Mouvement.FGChantier.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGChantier", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGChantier != null && Mouvement.FGChantier.Designation != null)
                                                {
                                                    lg = Mouvement.FGChantier.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGChantier", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGChantier != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGChantier.Id, false))
                                                        break;
                                                    if (Mouvement.FGChantier.Designation != null && Mouvement.FGChantier.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGChantier.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGChantier", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGChantier != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGChantier.Id, false))
                                                        break;
                                                    if (Mouvement.FGChantier.Designation != null && Mouvement.FGChantier.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGChantier.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGNegociant entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGNegociant"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGNegociant"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGNegociant != null && Mouvement.FGNegociant.Id != null)
                                                {
                                                    lg = Mouvement.FGNegociant.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGNegociant", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGNegociant != null && Mouvement.FGNegociant.Designation != null)
                                                {
                                                    lg = Mouvement.FGNegociant.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGNegociant", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGNegociant != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGNegociant.Id, false))
                                                        break;
                                                    if (Mouvement.FGNegociant.Designation != null && Mouvement.FGNegociant.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGNegociant.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGNegociant", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGNegociant != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGNegociant.Id, false))
                                                        break;
                                                    if (Mouvement.FGNegociant.Designation != null && Mouvement.FGNegociant.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGNegociant.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGOrigine entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGOrigine"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGOrigine"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGOrigine != null && Mouvement.FGOrigine.Id != null)
                                                {
                                                    lg = Mouvement.FGOrigine.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGOrigine", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGOrigine != null && Mouvement.FGOrigine.Designation != null)
                                                {
                                                    lg = Mouvement.FGOrigine.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGOrigine", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGOrigine != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGOrigine.Id, false))
                                                        break;
                                                    if (Mouvement.FGOrigine.Designation != null && Mouvement.FGOrigine.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGOrigine.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGOrigine", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGOrigine != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGOrigine.Id, false))
                                                        break;
                                                    if (Mouvement.FGOrigine.Designation != null && Mouvement.FGOrigine.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGOrigine.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGDestination entry, with the same two layouts and
                                        // column rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGDestination"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGDestination"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGDestination != null && Mouvement.FGDestination.Id != null)
                                                {
                                                    lg = Mouvement.FGDestination.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGDestination", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGDestination != null && Mouvement.FGDestination.Designation != null)
                                                {
                                                    lg = Mouvement.FGDestination.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGDestination", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGDestination != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGDestination.Id, false))
                                                        break;
                                                    if (Mouvement.FGDestination.Designation != null && Mouvement.FGDestination.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGDestination.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGDestination", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGDestination != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGDestination.Id, false))
                                                        break;
                                                    if (Mouvement.FGDestination.Designation != null && Mouvement.FGDestination.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGDestination.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGTournee entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGTournee"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGTournee"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGTournee != null && Mouvement.FGTournee.Id != null)
                                                {
                                                    lg = Mouvement.FGTournee.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTournee", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGTournee != null && Mouvement.FGTournee.Designation != null)
                                                {
                                                    lg = Mouvement.FGTournee.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTournee", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGTournee != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGTournee.Id, false))
                                                        break;
                                                    if (Mouvement.FGTournee.Designation != null && Mouvement.FGTournee.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGTournee.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGTournee", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGTournee != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGTournee.Id, false))
                                                        break;
                                                    if (Mouvement.FGTournee.Designation != null && Mouvement.FGTournee.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGTournee.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGCAP entry, with the same two layouts and column rules
                                        // as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGCAP"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGCAP"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGCAP != null && Mouvement.FGCAP.Id != null)
                                                {
                                                    lg = Mouvement.FGCAP.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGCAP", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGCAP != null && Mouvement.FGCAP.Designation != null)
                                                {
                                                    lg = Mouvement.FGCAP.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGCAP", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGCAP != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGCAP.Id, false))
                                                        break;
                                                    if (Mouvement.FGCAP.Designation != null && Mouvement.FGCAP.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGCAP.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGCAP", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGCAP != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGCAP.Id, false))
                                                        break;
                                                    if (Mouvement.FGCAP.Designation != null && Mouvement.FGCAP.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGCAP.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier1 entry; its one-line branch follows the
                                        // FGTiers rules.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier1"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier1"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier1 != null && Mouvement.FGFichier1.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier1.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier1", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier1 != null && Mouvement.FGFichier1.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier1.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier1", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier1 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier1.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier1.Designation != null && Mouvement.FGFichier1.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier1.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier1", true), false, 18) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier1 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier1.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier1.Designation != null && Mouvement.FGFichier1.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier1.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier2 entry; its one-line branch follows the
                                        // FGTiers rules.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier2"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier2"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier2 != null && Mouvement.FGFichier2.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier2.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier2", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier2 != null && Mouvement.FGFichier2.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier2.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier2", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier2 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier2.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier2.Designation != null && Mouvement.FGFichier2.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier2.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else if (Mouvement.FGFichier2 != null)
                                            {
                                                if (!BorneImpression(borne, Mouvement.FGFichier2.Id, false))
                                                    break;
                                                if (Mouvement.FGFichier2.Designation != null && Mouvement.FGFichier2.Designation.Length > 0)
                                                {
                                                    if (!BorneImpressionSautLigne(borne, 1))
                                                        break;
                                                    if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier2.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                        break;
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier3 entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier3"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier3"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier3 != null && Mouvement.FGFichier3.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier3.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier3", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier3 != null && Mouvement.FGFichier3.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier3.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier3", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier3 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier3.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier3.Designation != null && Mouvement.FGFichier3.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier3.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier3", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier3 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier3.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier3.Designation != null && Mouvement.FGFichier3.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier3.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier4 entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier4"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier4"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier4 != null && Mouvement.FGFichier4.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier4.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier4", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier4 != null && Mouvement.FGFichier4.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier4.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier4", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier4 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier4.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier4.Designation != null && Mouvement.FGFichier4.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier4.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier4", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier4 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier4.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier4.Designation != null && Mouvement.FGFichier4.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier4.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier5 entry. Its one-line branch prints the label
                                        // before looking at the record, so the label appears even
                                        // when the file has no value; the designation width uses
                                        // the same formula as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier5"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier5"))
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier5", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier5 != null)
                                                {
                                                    int lg = 0;
                                                    if (Mouvement.FGFichier5.Id != null)
                                                    {
                                                        lg = Mouvement.FGFichier5.Id.Length;
                                                        if (!BorneImpression(borne, Mouvement.FGFichier5.Id, false))
                                                            break;
                                                    }
                                                    else if (Mouvement.FGFichier5 != null && Mouvement.FGFichier5.Designation != null)
                                                    {
                                                        lg = Mouvement.FGFichier5.Designation.Length;
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier5", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                            break;
                                                    }
                                                    if (Mouvement.FGFichier5.Designation != null && Mouvement.FGFichier5.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier5.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier5", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier5 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier5.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier5.Designation != null && Mouvement.FGFichier5.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier5.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier6 entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier6"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier6"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier6 != null && Mouvement.FGFichier6.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier6.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier6", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier6 != null && Mouvement.FGFichier6.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier6.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier6", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier6 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier6.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier6.Designation != null && Mouvement.FGFichier6.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier6.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier6", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier6 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier6.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier6.Designation != null && Mouvement.FGFichier6.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier6.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier7 entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier7"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier7"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier7 != null && Mouvement.FGFichier7.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier7.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier7", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier7 != null && Mouvement.FGFichier7.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier7.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier7", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier7 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier7.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier7.Designation != null && Mouvement.FGFichier7.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier7.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier7", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier7 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier7.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier7.Designation != null && Mouvement.FGFichier7.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier7.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier8 entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier8"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier8"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier8 != null && Mouvement.FGFichier8.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier8.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier8", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier8 != null && Mouvement.FGFichier8.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier8.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier8", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier8 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier8.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier8.Designation != null && Mouvement.FGFichier8.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier8.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier8", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier8 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier8.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier8.Designation != null && Mouvement.FGFichier8.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier8.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }
                                        // FGFichier9 entry, with the same two layouts and column
                                        // rules as FGTiers.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGFichier9"))
                                        {
                                            if (!GestionActivites.Impression2Lignes(Mouvement.PAActivite.Id, "FGFichier9"))
                                            {
                                                int lg = 0;
                                                if (Mouvement.FGFichier9 != null && Mouvement.FGFichier9.Id != null)
                                                {
                                                    lg = Mouvement.FGFichier9.Id.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier9", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                else if (Mouvement.FGFichier9 != null && Mouvement.FGFichier9.Designation != null)
                                                {
                                                    lg = Mouvement.FGFichier9.Designation.Length;
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier9", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                        break;
                                                }
                                                if (Mouvement.FGFichier9 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier9.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier9.Designation != null && Mouvement.FGFichier9.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteLongueurFixe(" " + Mouvement.FGFichier9.Designation, false, 39 - (longueurChampTicket + 2 + lg + 1)), false))
                                                            return;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGFichier9", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), false))
                                                    break;
                                                if (Mouvement.FGFichier9 != null)
                                                {
                                                    if (!BorneImpression(borne, Mouvement.FGFichier9.Id, false))
                                                        break;
                                                    if (Mouvement.FGFichier9.Designation != null && Mouvement.FGFichier9.Designation.Length > 0)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, espaceDebutLigne + TexteLongueurFixe(Mouvement.FGFichier9.Designation, false, 39 - espaceDebutLigne.Length), false))
                                                            break;
                                                    }
                                                }
                                            }
                                            if (!BorneImpressionSautLigne(borne, 1))
                                                break;
                                        }

                                        // Containers are listed only when FGContainer is active
                                        // with printing enabled. When any linked row has
                                        // FHPesees_Type 0, rows are printed in two groups, type 0
                                        // then type 1, each under its own heading; otherwise all
                                        // linked rows are printed under the padded label.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGContainer"))
                                        {
                                            // A repository failure drops the container section
                                            // silently and the ticket carries on with the next
                                            // section.
                                            try
                                            {
                                                // The Count query only chooses the layout; the rows
                                                // themselves are fetched afterwards.
                                                if (Repository<FHMouvement_Container>.Count(w => w.FHMouvement.Id == Mouvement.Id && w.FHPesees_Type == 0) > 0)
                                                {
                                                    List<FHMouvement_Container> listeContainer = Repository<FHMouvement_Container>.Get(w => w.FHMouvement.Id == Mouvement.Id && w.FHPesees_Type == 0);
                                                    if (listeContainer != null && listeContainer.Count > 0)
                                                    {
                                                        // The heading is the container label, a space and
                                                        // message 90031 uppercased with accents removed, and
                                                        // it ends its own line.
                                                        if (!BorneImpression(borne, TexteImprimable(MessagesBorne.GetLibelleTable("FGContainer", true) + " " + GestionMessages.getMessageSansAccent(GestionMessages.getMessage(90031, true, "FR").ToUpper()) + " : ", caracteresAsciiUniquement), true))
                                                            break;
                                                        foreach (FHMouvement_Container cont in listeContainer)
                                                        {
                                                            string ligneCont = "";
                                                            if (cont.FGContainer_Tare != null)
                                                            {
                                                                // Each row is the container Id and, when known, its
                                                                // tare: Id "C12" with tare 450.5 gives "C12 - 450.5
                                                                // kg", with tare 450 gives "C12 - 450 kg", without
                                                                // tare just "C12". It is printed after the 2-space
                                                                // indent and ends its own line.
                                                                ligneCont = cont.FGContainer_Id + " - " + cont.FGContainer_Tare.Value.ToString("0.#") + " kg";
                                                            }
                                                            else
                                                            {
                                                                ligneCont = cont.FGContainer_Id;
                                                            }
                                                            if (!BorneImpression(borne, espaceDebutLigne + ligneCont, true))
                                                                break;
                                                        }
                                                    }
                                                    // Second group: rows with FHPesees_Type 1 under a
                                                    // heading built the same way from message 90032.
                                                    listeContainer = Repository<FHMouvement_Container>.Get(w => w.FHMouvement.Id == Mouvement.Id && w.FHPesees_Type == 1);
                                                    if (listeContainer != null && listeContainer.Count > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteImprimable(MessagesBorne.GetLibelleTable("FGContainer", true) + " " + GestionMessages.getMessageSansAccent(GestionMessages.getMessage(90032, true, "FR").ToUpper()) + " : ", caracteresAsciiUniquement), true))
                                                            break;
                                                        foreach (FHMouvement_Container cont in listeContainer)
                                                        {
                                                            string ligneCont = "";
                                                            if (cont.FGContainer_Tare != null)
                                                            {
                                                                ligneCont = cont.FGContainer_Id + " - " + cont.FGContainer_Tare.Value.ToString("0.#") + " kg";
                                                            }
                                                            else
                                                            {
                                                                ligneCont = cont.FGContainer_Id;
                                                            }
                                                            if (!BorneImpression(borne, espaceDebutLigne + ligneCont, true))
                                                                break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // No type 0 rows: every linked container is listed,
                                                    // whatever its FHPesees_Type, under the label padded
                                                    // to the label column.
                                                    List<FHMouvement_Container> listeContainer = Repository <FHMouvement_Container>.Get(w => w.FHMouvement.Id == Mouvement.Id);
                                                    if (listeContainer != null && listeContainer.Count > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGContainer", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), true))
                                                            break;
                                                        foreach (FHMouvement_Container cont in listeContainer)
                                                        {
                                                            string ligneCont = "";
                                                            if (cont.FGContainer_Tare != null)
                                                            {
                                                                ligneCont = cont.FGContainer_Id + " - " + cont.FGContainer_Tare.Value.ToString("0.#") + " kg";
                                                            }
                                                            else
                                                            {
                                                                ligneCont = cont.FGContainer_Id;
                                                            }
                                                            if (!BorneImpression(borne, espaceDebutLigne + ligneCont, true))
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        // FGRemorque rows follow the container rules exactly,
                                        // using FGRemorque_Id and FGRemorque_Tare and the same two
                                        // grouping layouts.
                                        if (Mouvement.PAActivite != null && GestionActivites.FichierActifEtImpressionActive(Mouvement.PAActivite.Id, "FGRemorque"))
                                        {
                                            try
                                            {
                                                // The count of type 0 rows chooses between the
                                                // grouped and the single-list layout, as for
                                                // containers.
                                                if (Repository<FHMouvement_Remorque>.Count(w => w.FHMouvement.Id == Mouvement.Id && w.FHPesees_Type == 0) > 0)
                                                {
                                                    List<FHMouvement_Remorque> listeremorque = Repository<FHMouvement_Remorque>.Get(w => w.FHMouvement.Id == Mouvement.Id && w.FHPesees_Type == 0);
                                                    if (listeremorque != null && listeremorque.Count > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteImprimable(MessagesBorne.GetLibelleTable("FGRemorque", true) + " " + GestionMessages.getMessageSansAccent(GestionMessages.getMessage(90031, true, "FR").ToUpper()) + " : ", caracteresAsciiUniquement), true))
                                                            break;
                                                        foreach (FHMouvement_Remorque cont in listeremorque)
                                                        {
                                                            string ligneCont = "";
                                                            if (cont.FGRemorque_Tare != null)
                                                            {
                                                                // Same row format as a container: Id, then " - " and
                                                                // the tare with format "0.#" and " kg" when a tare
                                                                // is known.
                                                                ligneCont = cont.FGRemorque_Id + " - " + cont.FGRemorque_Tare.Value.ToString("0.#") + " kg";
                                                            }
                                                            else
                                                            {
                                                                ligneCont = cont.FGRemorque_Id;
                                                            }
                                                            if (!BorneImpression(borne, espaceDebutLigne + ligneCont, true))
                                                                break;
                                                        }
                                                    }
                                                    listeremorque = Repository<FHMouvement_Remorque>.Get(w => w.FHMouvement.Id == Mouvement.Id && w.FHPesees_Type == 1);
                                                    if (listeremorque != null && listeremorque.Count > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteImprimable(MessagesBorne.GetLibelleTable("FGRemorque", true) + " " + GestionMessages.getMessageSansAccent(GestionMessages.getMessage(90032, true, "FR").ToUpper()) + " : ", caracteresAsciiUniquement), true))
                                                            break;
                                                        foreach (FHMouvement_Remorque cont in listeremorque)
                                                        {
                                                            string ligneCont = "";
                                                            if (cont.FGRemorque_Tare != null)
                                                            {
                                                                ligneCont = cont.FGRemorque_Id + " - " + cont.FGRemorque_Tare.Value.ToString("0.#") + " kg";
                                                            }
                                                            else
                                                            {
                                                                ligneCont = cont.FGRemorque_Id;
                                                            }
                                                            if (!BorneImpression(borne, espaceDebutLigne + ligneCont, true))
                                                                break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // No type 0 rows: every linked FGRemorque row is
                                                    // listed under the padded label.
                                                    List<FHMouvement_Remorque> listeremorque = Repository<FHMouvement_Remorque>.Get(w => w.FHMouvement.Id == Mouvement.Id);
                                                    if (listeremorque != null && listeremorque.Count > 0)
                                                    {
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(MessagesBorne.GetLibelleTable("FGRemorque", true), false, longueurChampTicket) + ": ", caracteresAsciiUniquement), true))
                                                            break;
                                                        foreach (FHMouvement_Remorque cont in listeremorque)
                                                        {
                                                            string ligneCont = "";
                                                            if (cont.FGRemorque_Tare != null)
                                                            {
                                                                ligneCont = cont.FGRemorque_Id + " - " + cont.FGRemorque_Tare.Value.ToString("0.#") + " kg";
                                                            }
                                                            else
                                                            {
                                                                ligneCont = cont.FGRemorque_Id;
                                                            }
                                                            if (!BorneImpression(borne, espaceDebutLigne + ligneCont, true))
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        #region mesure PFI
                                        // Axle rows from FHPesees_Essieu linked to this record are
                                        // printed whenever they exist, with no file activation
                                        // check. They use the same type 0 / type 1 grouping as the
                                        // containers, and errors reading them are ignored.
                                        try
                                        {
                                            if (Repository<FHPesees_Essieu>.Count(w => w.FHPesees.Id == Mouvement.Id && w.FHPesees_Type == 0) > 0)
                                            {
                                                List<FHPesees_Essieu> listeEssieu = Repository<FHPesees_Essieu>.Get(w => w.FHPesees.Id == Mouvement.Id && w.FHPesees_Type == 0);
                                                if (listeEssieu != null && listeEssieu.Count > 0)
                                                {
                                                    // Heading built from messages 10138 and 90031, both
                                                    // uppercased with accents removed.
                                                    if (!BorneImpression(borne, TexteImprimable(GestionMessages.getMessageSansAccent(GestionMessages.getMessage(10138, true, "FR").ToUpper()) + " " + GestionMessages.getMessageSansAccent(GestionMessages.getMessage(90031, true, "FR").ToUpper()) + " : ", caracteresAsciiUniquement), true))
                                                        break;
                                                    // Rows are sorted by Ordre so axles print in
                                                    // sequence whatever order the repository returns.
                                                    foreach (FHPesees_Essieu essieu in listeEssieu.OrderBy(w => w.Ordre))
                                                    {
                                                        int ordre = essieu.Ordre;
                                                        // Axle line: the order number, " : ", the weight
                                                        // rounded to whole units by format "0" and
                                                        // right-aligned in 8 columns, then " kg". Ordre 2
                                                        // with Poids 7350.6 gives "2 :     7351 kg", printed
                                                        // after the 2-space indent.
                                                        string ligneEssieu = ordre.ToString() + " : " + essieu.Poids.ToString("0").PadLeft(8) + " kg";
                                                        if (!BorneImpression(borne, espaceDebutLigne + ligneEssieu, true))
                                                            break;
                                                    }
                                                }
                                                // Type 1 axle rows follow under the heading built
                                                // with message 90032.
                                                listeEssieu = Repository<FHPesees_Essieu>.Get(w => w.FHPesees.Id == Mouvement.Id && w.FHPesees_Type == 1);
                                                if (listeEssieu != null && listeEssieu.Count > 0)
                                                {
                                                    if (!BorneImpression(borne, TexteImprimable(GestionMessages.getMessageSansAccent(GestionMessages.getMessage(10138, true, "FR").ToUpper()) + " " + GestionMessages.getMessageSansAccent(GestionMessages.getMessage(90032, true, "FR").ToUpper()) + " : ", caracteresAsciiUniquement), true))
                                                        break;
                                                    foreach (FHPesees_Essieu essieu in listeEssieu.OrderBy(w => w.Ordre))
                                                    {
                                                        int ordre = essieu.Ordre;
                                                        string ligneEssieu = ordre.ToString() + " : " + essieu.Poids.ToString("0").PadLeft(8) + " kg";
                                                        if (!BorneImpression(borne, espaceDebutLigne + ligneEssieu, true))
                                                            break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // No type 0 rows: all axle rows of the record are
                                                // printed under the heading built with message
                                                // 90031.
                                                List<FHPesees_Essieu> listeEssieu = Repository<FHPesees_Essieu>.Get(w => w.FHPesees.Id == Mouvement.Id);
                                                if (listeEssieu != null && listeEssieu.Count > 0)
                                                {
                                                    if (!BorneImpression(borne, TexteImprimable(GestionMessages.getMessageSansAccent(GestionMessages.getMessage(10138, true, "FR").ToUpper()) + " " + GestionMessages.getMessageSansAccent(GestionMessages.getMessage(90031, true, "FR").ToUpper()) + " : ", caracteresAsciiUniquement), true))
                                                        break;
                                                    foreach (FHPesees_Essieu essieu in listeEssieu.OrderBy(w => w.Ordre))
                                                    {
                                                        int ordre = essieu.Ordre;
                                                        string ligneEssieu = ordre.ToString() + " : " + essieu.Poids.ToString("0").PadLeft(8) + " kg";
                                                        if (!BorneImpression(borne, espaceDebutLigne + ligneEssieu, true))
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        #endregion
                                        #endregion
                                        // Blank line before the weight totals.
                                        if (!BorneImpressionSautLigne(borne, 1))
                                            break;

                                        // Totals in the Etendu mode: PeseeEntree and PeseeAutonome
                                        // show Poids1; PeseeSortie and PeseeAvecTare show
                                        // PoidsBrut, PoidsTare and PoidsNet, each only when it has
                                        // a value.
                                        if (Pesee != null)
                                        {
                                            switch (Pesee.TypePesee)
                                            {
                                                case Historiques.Pesee.ETypePesee.Inconnu:
                                                    break;
                                                case Historiques.Pesee.ETypePesee.PeseeEntree:
                                                case Historiques.Pesee.ETypePesee.PeseeAutonome:
                                                    if (Pesee.Poids1 != null)
                                                    {
                                                        if (!BorneImpression(borne, escSequence.Etendu, escSequence.Etendu.Length))
                                                            break;
                                                        // Total line: a 6-column label, ":", and the weight
                                                        // right-aligned in 12 columns, 19 columns in all,
                                                        // within the 20 used in the Etendu mode. Poids1
                                                        // 12500 gives "12500 kg" padded on the left to "
                                                        // 12500 kg".
                                                        if (!BorneImpression(borne, TexteLongueurFixe(GestionMessages.getMessage(60107, true, "FR"), false, 6) + ":" + TexteLongueurFixe(Pesee.Poids1.Value.ToString("#0.#") + " kg", true, 12), true))
                                                            break;
                                                        if (!BorneImpression(borne, escSequence.FinEtendu, escSequence.FinEtendu.Length))
                                                            break;
                                                    }
                                                    break;
                                                case Historiques.Pesee.ETypePesee.PeseeSortie:
                                                case Historiques.Pesee.ETypePesee.PeseeAvecTare:
                                                    // Each of the three figures is printed only when it
                                                    // is present, so a missing tare simply leaves its
                                                    // line out.
                                                    if (Pesee.PoidsBrut != null)
                                                    {
                                                        if (!BorneImpression(borne, escSequence.Etendu, escSequence.Etendu.Length))
                                                            break;
                                                        if (!BorneImpression(borne, TexteLongueurFixe(GestionMessages.getMessage(60104, true, "FR"), false, 6) + ":" + TexteLongueurFixe(Pesee.PoidsBrut.Value.ToString("#0.#") + " kg", true, 12), true))
                                                            break;
                                                        if (!BorneImpression(borne, escSequence.FinEtendu, escSequence.FinEtendu.Length))
                                                            break;
                                                    }
                                                    if (Pesee.PoidsTare != null)
                                                    {
                                                        if (!BorneImpression(borne, escSequence.Etendu, escSequence.Etendu.Length))
                                                            break;
                                                        if (!BorneImpression(borne, TexteLongueurFixe(GestionMessages.getMessage(60105, true, "FR"), false, 6) + ":" + TexteLongueurFixe(Pesee.PoidsTare.Value.ToString("#0.#") + " kg", true, 12), true))
                                                            break;
                                                        if (!BorneImpression(borne, escSequence.FinEtendu, escSequence.FinEtendu.Length))
                                                            break;
                                                    }
                                                    if (Pesee.PoidsNet != null)
                                                    {
                                                        if (!BorneImpression(borne, escSequence.Etendu, escSequence.Etendu.Length))
                                                            break;
                                                        if (!BorneImpression(borne, TexteLongueurFixe(GestionMessages.getMessage(60106, true, "FR"), false, 6) + ":" + TexteLongueurFixe(Pesee.PoidsNet.Value.ToString("#0.#") + " kg", true, 12), true))
                                                            break;
                                                        if (!BorneImpression(borne, escSequence.FinEtendu, escSequence.FinEtendu.Length))
                                                            break;
                                                    }
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                        // The announced weight is printed only for a Pesee that
                                        // has one and an activity whose GestionPoidsAnnonce is
                                        // true; a null flag counts as false. The label takes 14
                                        // columns plus ":", and the value is right-aligned in 12.
                                        if (Pesee != null && Pesee.PoidsAnnonce != null)
                                        {
                                            if (Mouvement.PAActivite != null)
                                            {
                                                if (Mouvement.PAActivite.GestionPoidsAnnonce == true)
                                                {
                                                    // TexteImprimable filters only the label part; the
                                                    // number and " kg" are plain ASCII already.
                                                    if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(11996, true, "FR"), false, 14) + ":", caracteresAsciiUniquement) + TexteLongueurFixe(Pesee.PoidsAnnonce.Value.ToString("#0.#") + " kg", true, 12), true))
                                                        break;
                                                }
                                            }
                                        }
                                        if (!BorneImpressionSautLigne(borne, 1))
                                            break;

                                        // Footer lines: MessageFinTicket1 and MessageFinTicket2
                                        // when non-empty, each on its own line, followed by two
                                        // blank lines.
                                        List<string> listePiedTicketLignes = new List<string>();
                                        if (Mouvement.PAActivite != null)
                                        {
                                            if (Mouvement.PAActivite.MessageFinTicket1 != null && Mouvement.PAActivite.MessageFinTicket1.Length > 0)
                                            {
                                                listePiedTicketLignes.Add(Mouvement.PAActivite.MessageFinTicket1);
                                            }
                                            if (Mouvement.PAActivite.MessageFinTicket2 != null && Mouvement.PAActivite.MessageFinTicket2.Length > 0)
                                            {
                                                listePiedTicketLignes.Add(Mouvement.PAActivite.MessageFinTicket2);
                                            }
                                        }
                                        foreach (string piedTicketLigne in listePiedTicketLignes)
                                        {
                                            if (!BorneImpression(borne, TexteImprimable(piedTicketLigne, caracteresAsciiUniquement), true))
                                                break;
                                        }
                                        if (!BorneImpressionSautLigne(borne, 2))
                                            break;

                                        // The random identification code is printed only on
                                        // PeseeEntree tickets, when the Pont setting
                                        // IdentificationParCodeAleatoireSurUnPont is on and the
                                        // record has a CodeAleatoire.
                                        if (Pesee != null)
                                        {
                                            if (Pesee.TypePesee == Pesee.ETypePesee.PeseeEntree)
                                            {
                                                if (GroupesPeripheriques.Pont.IdentificationParCodeAleatoireSurUnPont)
                                                {
                                                    if (Pesee.CodeAleatoire != null)
                                                    {
                                                        // Label padded to 18 columns and ": ", then the code
                                                        // on the same line.
                                                        if (!BorneImpression(borne, TexteImprimable(TexteLongueurFixe(GestionMessages.getMessage(11628, true, "FR"), false, 18) + ": ", caracteresAsciiUniquement), false))
                                                            break;
                                                        if (!BorneImpression(borne, Pesee.CodeAleatoire.ToString(), false))
                                                            break;
                                                        if (!BorneImpressionSautLigne(borne, 2))
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                        // With the IdentificationParQRCode parameter on, 8 line
                                        // feeds are added before the QR code section.
                                        if (VelvaVo.Parametrage.Parametres.IdentificationParQRCode)
                                        {
                                            if (!BorneImpressionSautLigne(borne, 8))
                                                break;
                                        }
                                        // The QRCode value is either the name of a Mouvement
                                        // property or literal text: when it names a property, the
                                        // code encodes that property's value as text; a value such
                                        // as "ABC" that matches no property is encoded as written.
                                        // A null or empty value prints no code, and exceptions
                                        // here are swallowed so each copy still gets its feeds and
                                        // cut.
                                        try
                                        {
                                            if (QRCode != null)
                                            {
                                                string valeurQRCode = QRCode;
                                                if (valeurQRCode.Length > 0)
                                                {
                                                    byte[] imgQRCode = null;
                                                    if (Reflection.GetProperty<Mouvement>(valeurQRCode) != null)
                                                    {
                                                        // Reflection.GetValue reads the property from the
                                                        // wrapped record and ToString turns it into the
                                                        // code's text; a null value throws and is caught
                                                        // below, leaving no code on the ticket.
                                                        imgQRCode = escSequence.QRCode(Reflection.GetValue<Mouvement>(Mouvement, valeurQRCode).ToString(), borne is Vigile);
                                                    }
                                                    else
                                                    {
                                                        imgQRCode = escSequence.QRCode(valeurQRCode, borne is Vigile);
                                                    }
                                                    // The image bytes are framed by single line feeds.
                                                    if (imgQRCode != null)
                                                    {
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                        if (!BorneImpression(borne, imgQRCode, imgQRCode.Length))
                                                            break;
                                                        if (!BorneImpressionSautLigne(borne, 1))
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {

                                        }
                                        // Five feeds, a full cut with partielle false and one more
                                        // feed close each copy.
                                        if (!BorneImpressionSautLigne(borne, 5))
                                            break;
                                        if (!BorneImpressionDecoupePapier(borne, false))
                                            break;
                                        if (!BorneImpressionSautLigne(borne, 1))
                                            break;
                                        retour = true;
                                    }
                                });
                                // The task is started without being awaited, so exceptions thrown
                                // inside it never reach the catch below, which covers only the
                                // checks and the task setup.
                                taskImpressio.Start();
                                // True here means only that the job was started.
                                retour = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Setup failures are logged as an Exception event named after this class and
                // method, and the result stays false.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
            return retour;
        }

        /// <summary>
        /// Prints a report ticket synchronously for one stored configuration. For a Pesee the
        /// FHPesees row is reloaded with its activity's file and print lists; for an Apport without
        /// Acces the FHApport is reloaded by Numero with its details. An Acces-only record prints
        /// nothing and returns false, and a configuration marked Dematerialise also has its report
        /// mailed as a PDF.
        /// </summary>
        private bool ImpressionTicketGraphique(PAActivite_Impression pAActiviteImpression)
        {
            bool retour = false;

            try
            {
                if (Pesee != null)
                {
                    // GetFirstOrDefault returns null when the row is missing; nothing is printed
                    // then and the result stays false.
                    FHPesees fHPesees = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == Pesee.Id);
                    if (fHPesees != null)
                    {
                        // The activity's PAActivite_Fichier and PAActivite_Impression lists are
                        // filled from the repository before the report object is built, so the
                        // report receives the row with these lists loaded.
                        fHPesees.PAActivite.PAActivite_Fichier = Repository<PAActivite_Fichier>.Get(w => w.PAActivite.Id == fHPesees.PAActivite.Id);
                        fHPesees.PAActivite.PAActivite_Impression = Repository<PAActivite_Impression>.Get(w => w.PAActivite.Id == fHPesees.PAActivite.Id);
                        EvbeRel.Extended.ViewModel.ReeditionTicketRDLC etatTicket = null;
                        TKTicket tKTicket = null;
                        if (pAActiviteImpression != null)
                        {
                            // A configuration may name its own ticket layout through TKTicket_Id;
                            // when the id is missing or the lookup fails, the constructor without
                            // a TKTicket is used.
                            if (pAActiviteImpression.TKTicket_Id != null)
                            {
                                try
                                {
                                    tKTicket = Repository<TKTicket>.GetFirstOrDefault(x => x.Id == pAActiviteImpression.TKTicket_Id);
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        if(tKTicket != null)
                        {
                            // The report is built with the configuration's printer name and copy
                            // count, and with the chosen TKTicket layout.
                            etatTicket = new EvbeRel.Extended.ViewModel.ReeditionTicketRDLC(fHPesees, tKTicket, pAActiviteImpression.Imprimante, pAActiviteImpression.NbEdition, pAActiviteImpression);
                        }
                        else
                        {
                            etatTicket = new EvbeRel.Extended.ViewModel.ReeditionTicketRDLC(fHPesees, pAActiviteImpression.Imprimante, pAActiviteImpression.NbEdition, pAActiviteImpression);
                        }
                        // The result is true once the report object exists, before any mail is
                        // sent, so a mailing failure does not change it.
                        retour = true;
                        if (pAActiviteImpression != null)
                        {
                            if (pAActiviteImpression.Dematerialise == true)
                            {
                                if (etatTicket != null)
                                {
                                    // The PDF stream from ToPDF is passed with the reloaded row,
                                    // whose FGBadge, FGTiers and FGTransporteur ids supply the
                                    // mail recipients.
                                    EnvoyerTicketDematerialise(etatTicket.ToPDF(), fHPesees);
                                }
                            }
                        }
                        if (etatTicket != null)
                        {
                            // The report is disposed and a full collection is forced after each
                            // ticket, whether or not a mail was sent.
                            etatTicket.Dispose();
                            etatTicket = null;
                            GC.Collect();
                        }
                    }
                }
                else
                {
                    // The Apport report is used only when no Acces is set.
                    if ((Acces == null && Apport != null))
                    {
                        // The FHApport is found by Numero rather than by Id.
                        FHApport fHApport = Repository<FHApport>.GetFirstOrDefault(w => w.Numero == Apport.Numero);
                        // Details and the activity's PAActivite_Fichier_Apport and
                        // PAActivite_Impression lists are loaded onto the apport before the report
                        // is built.
                        fHApport.FHApportDetail = Repository<FHApportDetail>.Get(w => w.FHApport.Id == fHApport.Id);
                        fHApport.PAActivite.PAActivite_Fichier_Apport = Repository<PAActivite_Fichier_Apport>.Get(w => w.PAActivite.Id == fHApport.PAActivite.Id);
                        fHApport.PAActivite.PAActivite_Impression = Repository<PAActivite_Impression>.Get(w => w.PAActivite.Id == fHApport.PAActivite.Id);
                        EvbeRel.Extended.ViewModel.ReeditionTicketApportRDLC etatTicket = null;
                        TKTicket tKTicket = null;
                        if (pAActiviteImpression != null)
                        {
                            if (pAActiviteImpression.TKTicket_Id != null)
                            {
                                try
                                {
                                    tKTicket = Repository<TKTicket>.GetFirstOrDefault(x => x.Id == pAActiviteImpression.TKTicket_Id);
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        if (tKTicket != null)
                        {
                            etatTicket = new EvbeRel.Extended.ViewModel.ReeditionTicketApportRDLC(fHApport, tKTicket, pAActiviteImpression.Imprimante, pAActiviteImpression.NbEdition, pAActiviteImpression);
                        }
                        else
                        {
                            etatTicket = new EvbeRel.Extended.ViewModel.ReeditionTicketApportRDLC(fHApport, pAActiviteImpression.Imprimante, pAActiviteImpression.NbEdition, pAActiviteImpression);
                        }
                        retour = true;
                        if (pAActiviteImpression != null)
                        {
                            if (pAActiviteImpression.Dematerialise == true)
                            {
                                if (etatTicket != null)
                                {
                                    EnvoyerTicketDematerialise(etatTicket.ToPDF(), fHApport);
                                }
                            }
                        }
                        if (etatTicket != null)
                        {
                            etatTicket.Dispose();
                            etatTicket = null;
                            GC.Collect();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the error is logged, then a warning lists every installed printer
                // name, each followed by ";", such as "Printer A;Printer B;", which lets the
                // configured printer name be checked against the machine's printers.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                // Affichage des imprimantes dispo.
                try
                {
                    string defTxt = GestionMessages.getMessage(91059, true, "FR") + " ";
                    foreach (string imp in PrinterSettings.InstalledPrinters)
                    {
                        defTxt += imp + ";";
                    }
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, defTxt, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
                catch (Exception)
                { }
            }

            return retour;
        }

        /// <summary>
        /// Manual report printing for a Pesee: the work runs on a background task and the method
        /// returns true as soon as the task starts, false only when no Pesee is wrapped or the task
        /// could not be started. The printer name and copy count come from the caller, not from a
        /// configuration.
        /// </summary>
        private bool ImpressionTicketGraphique(string nomImprimante, int nbTicket, Guid pAActiviteImpression_Id)
        {
            bool retour = false;

            try
            {
                // Only Pesee records are handled; Acces and Apport instances return false with
                // nothing printed.
                if (Pesee != null)
                {
                    Task task = new Task(() =>
                    {
                        try
                        {
                            // The row is read inside the task, so a missing row or a database
                            // error affects only the log, not the returned value.
                            FHPesees fHPesees = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == Pesee.Id);
                            if (fHPesees != null)
                            {
                                EvbeRel.Extended.ViewModel.ReeditionTicketRDLC etatTicket = null;
                                PAActivite_Impression pAActiviteImpression = null;
                                // Guid.Empty means no configuration was chosen: the report is then
                                // built with a null configuration and no mail is sent.
                                if (pAActiviteImpression_Id != Guid.Empty)
                                {
                                    pAActiviteImpression = Repository<PAActivite_Impression>.GetFirstOrDefault(w => w.Id == pAActiviteImpression_Id);
                                }
                                // Same list loading as the synchronous overload, done before the
                                // report object is built.
                                fHPesees.PAActivite.PAActivite_Fichier = Repository<PAActivite_Fichier>.Get(w => w.PAActivite.Id == fHPesees.PAActivite.Id);
                                fHPesees.PAActivite.PAActivite_Impression = Repository<PAActivite_Impression>.Get(w => w.PAActivite.Id == fHPesees.PAActivite.Id);
                                if (pAActiviteImpression != null)
                                {
                                    TKTicket tKTicket = null;
                                    if (pAActiviteImpression.TKTicket_Id != null)
                                    {
                                        try
                                        {
                                            // Lookup failures for the layout are ignored, and the
                                            // default layout is used instead.
                                            tKTicket = Repository<TKTicket>.GetFirstOrDefault(x => x.Id == pAActiviteImpression.TKTicket_Id);
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }
                                    if (tKTicket != null)
                                    {
                                        // The chosen layout is combined with the caller's printer
                                        // name and copy count.
                                        etatTicket = new EvbeRel.Extended.ViewModel.ReeditionTicketRDLC(fHPesees, tKTicket, nomImprimante, nbTicket, pAActiviteImpression);
                                    }
                                    else
                                    {
                                        etatTicket = new EvbeRel.Extended.ViewModel.ReeditionTicketRDLC(fHPesees, nomImprimante, nbTicket, pAActiviteImpression);
                                    }
                                    // Mailing happens only when the chosen configuration is marked
                                    // Dematerialise.
                                    if (pAActiviteImpression.Dematerialise == true)
                                    {
                                        if (etatTicket != null)
                                        {
                                            EnvoyerTicketDematerialise(etatTicket.ToPDF(), fHPesees);
                                        }
                                    }
                                }
                                else
                                {
                                    // Default layout with the caller's printer name and count and
                                    // no configuration.
                                    etatTicket = new EvbeRel.Extended.ViewModel.ReeditionTicketRDLC(fHPesees, nomImprimante, nbTicket, null);
                                }
                                if (etatTicket != null)
                                {
                                    // Disposed once printing and any mailing are done.
                                    etatTicket.Dispose();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The logging call is itself guarded so that a failure while logging
                            // cannot escape from the task body.
                            try
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }
                            catch (Exception)
                            { }
                        }
                    });
                    // Started without being awaited; the catch below covers only creating and
                    // starting the task.
                    task.Start();

                    // True once the task is running, whatever the outcome of the printing.
                    retour = true;
                }
            }
            catch (Exception e)
            {
                // Reached when creating or starting the task fails; logs it and lists the
                // installed printers the same way as the synchronous overload.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                // Affichage des imprimantes dispo.
                try
                {
                    string defTxt = GestionMessages.getMessage(91059, true, "FR") + " ";
                    foreach (string imp in PrinterSettings.InstalledPrinters)
                    {
                        defTxt += imp + ";";
                    }
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, defTxt, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
                catch (Exception)
                { }
            }

            return retour;
        }

        /// <summary>
        /// Mails a ticket PDF to the addresses linked to the record. The subject and file name take
        /// the record's number, chosen by its runtime type FHPesees, FHApport or FHAcces;
        /// recipients are the Email of the record's FGBadge, FGTiers and FGTransporteur, looked up
        /// by their ids. Nothing is sent when none of them has an address.
        /// </summary>
        private void EnvoyerTicketDematerialise(System.IO.MemoryStream msTicket, FHMouvement fHMouvement)
        {
            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Erreur, "EnvoyerTicketDematerialise", "EnvoyerTicketDematerialise");

            // A null row sends nothing.
            if (fHMouvement != null)
            {
                List<string> destinataire = new List<string>();
                // The attachment name is the current local time formatted yyyyMMdd_HHmm, an
                // underscore and the record number; ".pdf" is appended when the attachment is
                // created.
                string nomFichier = DateTime.Now.ToString("yyyyMMdd_HHmm") + "_";
                List<string> corps = new List<string>();
                string sujet = "";

                // A row of another type keeps an empty subject and a name ending in the
                // underscore.
                if (fHMouvement is FHPesees)
                {
                    // Subject: the message text, a space and the record number.
                    sujet = GestionMessages.getMessage(90055, true, "FR") + " " + (fHMouvement as FHPesees).Numero.ToString();
                    nomFichier += (fHMouvement as FHPesees).Numero.ToString();
                }
                else if (fHMouvement is FHApport)
                {
                    sujet = GestionMessages.getMessage(90101, true, "FR") + " " + (fHMouvement as FHApport).Numero.ToString();
                    nomFichier += (fHMouvement as FHApport).Numero.ToString();
                }
                else if (fHMouvement is FHAcces)
                {
                    sujet = GestionMessages.getMessage(90056, true, "FR") + " " + (fHMouvement as FHAcces).Numero.ToString();
                    nomFichier += (fHMouvement as FHAcces).Numero.ToString();
                }

                // Each linked row is read only when its id is set, and a null Email is skipped;
                // the list keeps duplicates, so an address shared by two rows appears twice.
                if (fHMouvement.FGBadge_Id != null)
                {
                    FGBadge fGBadge = Repository<FGBadge>.GetFirstOrDefault(x => x.Id == fHMouvement.FGBadge_Id);
                    if (fGBadge != null)
                    {
                        if (fGBadge.Email != null)
                        {
                            destinataire.Add(fGBadge.Email);
                        }
                    }
                }
                if (fHMouvement.FGTiers_Id != null)
                {
                    FGTiers fGTiers = Repository<FGTiers>.GetFirstOrDefault(x => x.Id == fHMouvement.FGTiers_Id);
                    if (fGTiers != null)
                    {
                        if (fGTiers.Email != null)
                        {
                            destinataire.Add(fGTiers.Email);
                        }
                    }
                }
                if (fHMouvement.FGTransporteur_Id != null)
                {
                    FGTransporteur fGTransporteur = Repository<FGTransporteur>.GetFirstOrDefault(x => x.Id == fHMouvement.FGTransporteur_Id);
                    if (fGTransporteur != null)
                    {
                        if (fGTransporteur.Email != null)
                        {
                            destinataire.Add(fGTransporteur.Email);
                        }
                    }
                }

                // An empty recipient list ends here without contacting the mail server.
                if (destinataire.Count > 0)
                {
                    EnvoyerTicketDematerialise(msTicket, destinataire, sujet, nomFichier, corps);
                }
            }
        }

        /// <summary>
        /// Sends the PDF through Utils.API.MailApi with the sender, password, server and port from
        /// the application settings. A true result from SendMail is recorded as an Action event, a
        /// false one as an Erreur event, and any exception is caught and logged as an Exception
        /// event.
        /// </summary>
        private void EnvoyerTicketDematerialise(System.IO.MemoryStream msTicket, List<string> destinataire, string sujet, string nomFichier, List<string> corps)
        {
            try
            {
                string from = VelvaVo.Properties.Settings.Default.EMailFrom;
                string pwd = VelvaVo.Properties.Settings.Default.EMailPwd;
                string smtp = VelvaVo.Properties.Settings.Default.EMailSMTP;
                int port = VelvaVo.Properties.Settings.Default.EMailPort;

                // MailApi.New is called before each send with the setting values read just above.
                Utils.API.MailApi.New(from, pwd, smtp, port);
                
                if (msTicket != null)
                {
                    // The stream is rewound because the attachment reads from its current
                    // position, which may be at the end after ToPDF has written the document.
                    msTicket.Position = 0;
                }

                // corps is passed as an array; the only caller in this class passes an empty list.
                if (Utils.API.MailApi.SendMail(sujet, destinataire, null, null, new List<System.Net.Mail.Attachment>() { new System.Net.Mail.Attachment(msTicket, nomFichier + ".pdf") }, corps.ToArray()))
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Action, "SendMail : " + sujet, "EnvoyerTicketDematerialise");
                }
                else
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Erreur, "Erreur MailApi.SendMail", "EnvoyerTicketDematerialise");
                }
            }
            catch (Exception Exception)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exception.Message, "EnvoyerTicketDematerialise");
            }
        }

        /// <summary>
        /// Prepares text for printers limited to ASCII. Lower-case French accented letters lose
        /// their accent and any other character above 127 becomes "?": "Réception Noël" becomes
        /// "Reception Noel", and "Été" becomes "?te" because capitals are not mapped. Without the
        /// flag the text is returned unchanged; with it, texte must not be null. The output always
        /// has the input's length, so padding done before the call stays aligned.
        /// </summary>
        private string TexteImprimable(string texte, bool caracteresAsciiUniquement)
        {
            string retour = "";
            if (caracteresAsciiUniquement)
            {
                for (int i = 0; i < texte.Length; i++)
                {
                    char caractere = texte[i];
                    // Only lower-case letters are listed, so upper-case accented letters fall
                    // through to the "?" rule below.
                    switch (texte[i])
                    {
                        case 'à':
                        case 'â':
                        case 'ä':
                            caractere = 'a';
                            break;
                        case 'ç':
                            caractere = 'c';
                            break;
                        case 'è':
                        case 'é':
                        case 'ê':
                        case 'ë':
                            caractere = 'e';
                            break;
                        case 'î':
                        case 'ï':
                            caractere = 'i';
                            break;
                        case 'ô':
                        case 'ö':
                            caractere = 'o';
                            break;
                        case 'ù':
                        case 'û':
                        case 'ü':
                            caractere = 'u';
                            break;
                        case 'ÿ':
                            caractere = 'y';
                            break;
                    }
                    // Characters up to 127 pass through as they are.
                    if (caractere <= 127)
                    {
                        retour += caractere.ToString();
                    }
                    else
                    {
                        retour += "?";
                    }
                }
            }
            else
            {
                retour = texte;
            }
            return retour;
        }

        /// <summary>
        /// Centres text in lg columns, 40 by default: longer text is cut to lg, shorter text gets
        /// half the spare columns on the left, rounded down, and the rest on the right. lg 0 or
        /// less returns an empty string.
        /// </summary>
        private string TexteCentre(string texte, int lg = 40)
        {
            string retour = "";
            if (lg > 0)
            {
                if (texte.Length >= lg)
                {
                    retour = texte.Substring(0, lg);
                }
                else
                {
                    // nbEspaces / 2 is integer division: "ABC" in 10 columns leaves 7 spare,
                    // giving 3 spaces on the left and 4 on the right.
                    int nbEspaces = lg - texte.Length;
                    retour = new string(' ', nbEspaces / 2) + texte + new string(' ', lg - (texte.Length + nbEspaces / 2));
                }
            }
            return retour;
        }

        /// <summary>
        /// Fits text to exactly lg columns: text that is too long is cut from the right, and
        /// shorter text is padded on the right, or on the left when Numerique is set so figures
        /// line up. "12 kg" with Numerique and lg 8 gives "   12 kg"; "Transporteur" with lg 6
        /// gives "Transp". lg 0 or less returns an empty string, which is what a designation gets
        /// when its computed width is zero or negative.
        /// </summary>
        private string TexteLongueurFixe(string texte, bool Numerique = false, int lg = 18)
        {
            string retour = "";
            if (lg > 0)
            {
                if (texte.Length >= lg)
                {
                    retour = texte.Substring(0, lg);
                }
                else
                {
                    int nbEspaces = lg - texte.Length;
                    if (Numerique)
                    {
                        retour = new string(' ', nbEspaces) + texte;
                    }
                    else
                    {
                        retour = texte + new string(' ', nbEspaces);
                    }
                }
            }
            return retour;
        }

        /// <summary>
        /// Width of the label column on the terminal ticket: the longest label among the listed FG
        /// files that are active with printing enabled for the activity, never below 8 and capped
        /// at 18. Labels of 6 and 11 characters give 11; one of 22 gives 18; none active gives 8.
        /// </summary>
        private int calculLongueurMaxNomFichier(string ActiviteId)
        {
            int longueur = 8;
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGBadge");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGCAP");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGChantier");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGCommande");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGContainer");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGDestination");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGTournee");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier1");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier2");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier3");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier4");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier5");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier6");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier7");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier8");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGFichier9");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGNegociant");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGOrigine");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGProduit");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGRemorque");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGTiers");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGTransporteur");
            longueur = LongueurNomFichier(longueur, ActiviteId, "FGVehicule");
            // Capped at 18, the same width used when the record has no activity.
            if (longueur > 18)
            {
                longueur = 18;
            }
            return longueur;
        }

        /// <summary>
        /// Returns the file's label length when the file is active with printing enabled and its
        /// label is longer than lgMin, otherwise lgMin unchanged, so chaining the calls keeps a
        /// running maximum.
        /// </summary>
        private int LongueurNomFichier(int lgMin, string ActiviteId, string nomFichier)
        {
            if (GestionActivites.FichierActifEtImpressionActive(ActiviteId, nomFichier) && MessagesBorne.GetLibelleTable(nomFichier, true).Length > lgMin)
            {
                // The label is fetched again here for the returned length.
                return MessagesBorne.GetLibelleTable(nomFichier, true).Length;
            }
            return lgMin;
        }
    }
}
