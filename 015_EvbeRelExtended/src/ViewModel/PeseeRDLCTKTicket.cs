/*
 * Turns one weighing record into single-value properties for a ticket report. The constructor
 * keeps the ticket, then fill copies the weight, DSD, passage point, timestamp and user from
 * either the second or the first weighing, and builds display strings for the date and time. Call
 * fill before reading these properties, since the nullable ones stay null until then.
 */
using EvbeRel.Params;
using EvbeRel.Work;

namespace EvbeRel.Extended.ViewModel
{

    public class PeseeRDLCTKTicket : PeseeRDLC
    {

        public FHPesees FHPesees { get; private set; }

        public decimal? Poids { get; private set; }

        public int? DSD { get; private set; }

        public int? PMPointPassage_Id { get; private set; }

        public string PMPointPassage_Designation { get; private set; }

        public System.DateTime? DateHeure { get; private set; }

        public string Date { get; private set; }

        public string Heure { get; private set; }

        public System.DateTime DateHeureMaintenant { get; set; }

        public string Utilisateur { get; private set; }

        #region constructors

        internal PeseeRDLCTKTicket(TKTicket tKTicket)
        {
            TKTicket = tKTicket;
        }

        #endregion

        public override void fill(FHPesees fHPesees, PAActivite_Impression pAActivite_Impression = null)
        {

            FHPesees = fHPesees;

            // This is when the ticket was filled, not when the weighing happened.
            DateHeureMaintenant = System.DateTime.Now;

            /// 19/01/2016 : Modif pour prendre en compte le type de pesée réalisé pour l'impression du ticket

            if (fHPesees.Type == (int)FHPassage.Type_E.Pesée2)
            {
                Poids = fHPesees.Poids2;
                DSD = fHPesees.DSD2;
                PMPointPassage_Id = fHPesees.PMPointPassage2_Id;
                PMPointPassage_Designation = fHPesees.PMPointPassage2_Designation;
                DateHeure = fHPesees.DateHeure2;
                Utilisateur = fHPesees.Z_Utilisateur2_Id;

            }
            else
            {
                // Every type other than Pesée2 uses the first weighing's fields.
                Poids = fHPesees.Poids1;
                DSD = fHPesees.DSD1;
                PMPointPassage_Id = fHPesees.PMPointPassage1_Id;
                PMPointPassage_Designation = fHPesees.PMPointPassage1_Designation;
                DateHeure = fHPesees.DateHeure1;
                Utilisateur = fHPesees.Z_Utilisateur1_Id;
            }

            // Without a timestamp, Date and Heure keep their previous values. Otherwise they use
            // current-culture short formats, for example 14:05.
            if (DateHeure.HasValue)
            {
                Date = DateHeure.Value.ToShortDateString();
                Heure = DateHeure.Value.ToShortTimeString();
            }
        }

    }
}
