/*
 * Builds the print layout of a first-weighing ticket from a weighing record. fill runs the base
 * fill, renames the ticket, and copies the first weight, DSD and weighbridge values into
 * properties. It then adds positioned text blocks and one frame to TKTicket.TKObjet through
 * ajoutObjetsTKTicket. Format 2 adds that set twice, the second copy shifted right. All positions
 * are scaled by multiplicateurPosition.
 */
using EvbeRel.API;
using EvbeRel.Work;

namespace EvbeRel.Extended.ViewModel
{
    public class PeseeRDLCP1: PeseeRDLC
    {
        /// <summary>
        /// Set only by fill and read back when the weight text is built, so it must be assigned
        /// before the objects are laid out. The weight prints with no decimals, so 12345.6 shows as
        /// "12346 kg", and a null weight prints as empty.
        /// </summary>
        public decimal? Poids1 { get; private set; }
        public int? DSD1 { get; private set; }
        public int? PMPont1_Id { get; private set; }
        public string PMPont1_Designation { get; private set; }

        /// <summary>
        /// Being internal, instances can only be created inside this assembly, and they stay empty
        /// until fill is called.
        /// </summary>
        internal PeseeRDLCP1() : base()
        {

        }


        public override void fill(FHPesees fHPesees, PAActivite_Impression pAActivite_Impression = null)
        {
            // The base call runs first, so the ticket identity set just after it replaces whatever
            // the base assigned.
            base.fill(fHPesees, pAActivite_Impression);
            TKTicket.Id = "Pesee1";
            TKTicket.Libelle = "Première pesée";
            TKTicket.TypeOfTicket = "PeseeRDLCP1";


            Poids1 = fHPesees.Poids1;
            DSD1 = fHPesees.DSD1;

            PMPont1_Id = fHPesees.PMPointPassage1_Id;
            PMPont1_Designation = fHPesees.PMPointPassage1_Designation;



            // Format 2 prints two copies side by side. Format 1 and every other value print one
            // copy, so the default case repeats case 1.
            switch (typeFormatTicket)
            {
                case 1:
                    ajoutObjetsTKTicket(fHPesees);
                    break;
                case 2:
                    ajoutObjetsTKTicket(fHPesees);
                    // Passing true makes every object of this second copy use the 148.5 horizontal
                    // offset.
                    ajoutObjetsTKTicket(fHPesees, true);
                    break;
                default:
                    ajoutObjetsTKTicket(fHPesees);
                    break;
            }
        }

        private void ajoutObjetsTKTicket(FHPesees fHPesees, bool deuxiemeTicket= false)
        {
            // The offset is added after scaling, so it is not multiplied by
            // multiplicateurPosition. With a multiplier of 2, the label's Left is 13 on the first
            // copy and 161.5 on the second.
            decimal dTemp = 0.0M;
            if (deuxiemeTicket)
            {
                switch (typeFormatTicket)
                {
                    case 2:
                        dTemp = 148.5M;  //deuxième ticket 
                      break;
                }
            }

            // This is the vertical anchor of the label and weight rows only; the frame and detail
            // lines use fixed tops. With 25.5 the rows sit at Top 26.5 × multiplier, and with 24.5
            // at 25.5 × multiplier.
            decimal topLibelle = 25.5M;

            // The rows move up one unit only when the record carries an announced weight and the
            // activity's flag is exactly true.
            if (fHPesees.PoidsAnnonce != null && PAActivite.GestionPoidsAnnonce==true)
                topLibelle = 24.5M;

            // libellé
            this.TKTicket.TKObjet.Add(new TKTextBlockValeur

            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize20,
                Align = "Left",
                Width = 4.0M * multiplicateurPosition,
                Height = 1.0M * multiplicateurPosition,
                Left = 6.5M * multiplicateurPosition + dTemp,
                Top = ((topLibelle + 1)) * multiplicateurPosition,
                Libelle = Messages.getMessage(11219)
            });

            // Poids
            this.TKTicket.TKObjet.Add(new TKTextBlockValeur

            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize20,
                Align = "Right",
                Width = 3.5M * multiplicateurPosition,
                Height = 1.0M * multiplicateurPosition,
                Left = 11.0M * multiplicateurPosition + dTemp,
                Top = (topLibelle + 1) * multiplicateurPosition,
                Libelle = Poids1 != null ? string.Format("{0:0} kg", Poids1) : ""
            });

            // Cadre Poids
            this.TKTicket.TKObjet.Add(new TKCadre
            { 
                Left = 10.7M * multiplicateurPosition + dTemp,
                Top = 3.8M * multiplicateurPosition,
                Height = 2.3M * multiplicateurPosition,
                Width = 8.8M * multiplicateurPosition,
                BorderSize = 1,
            });

            // DSD
            this.TKTicket.TKObjet.Add(new TKTextBlockValeur

            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Width = 38.5M * multiplicateurPosition,
                Height = 1.5M * multiplicateurPosition,
                Left = 11.0M * multiplicateurPosition + dTemp,
                Top = 4.0M * multiplicateurPosition,
                Libelle = string.Format("{0}: {1}", Messages.getMessage(11220), fHPesees.DSD1)
            });

            // pont
            this.TKTicket.TKObjet.Add(new TKTextBlockValeur

            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Width = 38.5M * multiplicateurPosition,
                Height = 1.5M * multiplicateurPosition,
                Left = 11.0M * multiplicateurPosition + dTemp,
                Top = 4.6M * multiplicateurPosition,
                Libelle = string.Format("{0}: {1}", Messages.getMessage(10017), fHPesees.PMPointPassage1_Designation)
            });

            // opérateur
            this.TKTicket.TKObjet.Add(new TKTextBlockValeur

            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Width = 38.5M * multiplicateurPosition,
                Height = 1.5M * multiplicateurPosition,
                Left = 11.0M * multiplicateurPosition + dTemp,
                Top = 5.2M * multiplicateurPosition,
                Libelle = string.Format("{0}:", Messages.getMessage(11251))
            });

            // Date Pesee
            this.TKTicket.TKObjet.Add(new TKTextBlockValeur

            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Width=38.5M * multiplicateurPosition,
                Height = 1.5M * multiplicateurPosition,
                Left = 11.0M * multiplicateurPosition + dTemp,
                Top = 5.6M * multiplicateurPosition,
                Libelle = fHPesees.DateHeure1 != null ? fHPesees.DateHeure1.ToString() : ""
            });


        }



    }
}
