/*
 * Builds the printable layout of a delivery note as a list of positioned objects, on top of the
 * inherited FactureRDLC behaviour. fill runs the base fill first, and when valorise is false it
 * empties TKTicket.TKObjet and calls ajoutObjetsTKTicket once, or twice for typeFormatTicket 2,
 * with the second copy shifted right. Each call appends a logo, the fixed workshop lines, the
 * title and date, a delivery box filled from the movement linked to the piece's first weighed
 * line, a billing box from the piece's customer fields, and one grid row per piece line. Every
 * Left, Top, Height and Width is scaled by the inherited multiplicateurPosition, and the inherited
 * idImage counter is advanced once per copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using EvbeRel.Work;
using EvbeRel.Param;


namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Delivery-note variant of FactureRDLC that swaps the inherited ticket content for its own
    /// layout unless valorise is set.
    /// </summary>
    public class BLRDLC : FactureRDLC
    {
        /// <summary>
        /// Backing field for valorise. It starts false, so by default fill rebuilds the whole
        /// layout.
        /// </summary>
        private bool _valorise = false;
        /// <summary>
        /// Declared with new, so this property hides rather than overrides any inherited valorise.
        /// Code that reads valorise through a FactureRDLC reference, including code inside the base
        /// class, does not see this field. Only code typed as BLRDLC does.
        /// </summary>
        public new bool valorise
        {
            set
            {
                _valorise = value;
            }
            get
            {
                return _valorise;
            }
        }
        /// <summary>
        /// Adds no setup of its own. The object starts with valorise false and all other state
        /// comes from the base constructor.
        /// </summary>
        public BLRDLC()
            : base()
        {
        }

        /// <summary>
        /// Entry point for producing the ticket. The base fill runs first, so any state it sets,
        /// such as TKTicket, typeFormatTicket or PAActivite, is ready before the layout below is
        /// built.
        /// </summary>
        public override void fill(FHPiece fHPiece)
        {
            base.fill(fHPiece);
            // When valorise is true, whatever base.fill produced is kept unchanged and nothing
            // below runs.
            if (!valorise)
            {
                // Discards everything in TKTicket.TKObjet after base.fill, so the ticket holds
                // only what ajoutObjetsTKTicket appends. Without this, the two layouts would be
                // printed on top of each other.
                TKTicket.TKObjet.Clear();
                // Chooses how many copies of the layout to draw. Both copies append to the same
                // list, and the second call does not clear it.
                switch (typeFormatTicket)
                {
                    case 1:
                        ajoutObjetsTKTicket(fHPiece);
                        break;
                    // Format 2 draws the layout twice. The second call passes true, which moves
                    // every object right by gaucheAAjouter, so the copies sit side by side on one
                    // ticket.
                    case 2:
                        ajoutObjetsTKTicket(fHPiece);
                        ajoutObjetsTKTicket(fHPiece, true);
                        break;
                    // Any other format value behaves like format 1 and gives a single copy.
                    default:
                        ajoutObjetsTKTicket(fHPiece);
                        break;
                }
            }
        }
        /// <summary>
        /// Appends one full copy of the delivery-note layout to TKTicket.TKObjet. The copy is
        /// placed at the left edge, or offset when deuxiemeTicket is true under format 2. The data
        /// comes from fHPiece, plus one database lookup for the delivery site. The method never
        /// removes objects, so calling it twice yields two copies.
        /// </summary>
        private void ajoutObjetsTKTicket(FHPiece fHPiece, bool deuxiemeTicket = false)
        {
            // Layout sizes are written in base units and multiplied by multiplicateurPosition. For
            // example, with a multiplier of 1, 0.5 stays 0.5, and with 2 it becomes 1.0.
            decimal ecartHautBasParagraphe = (decimal)0.5 * multiplicateurPosition;
            decimal ecartHautParagrapheEnteteCorps = (decimal)0.4 * multiplicateurPosition;
            decimal ecartHautParagrapheCorpsPied = (decimal)0.2 * multiplicateurPosition;
            decimal ecartBasParagrapheCorpsPied = (decimal)0.2 * multiplicateurPosition;
            decimal gaucheGlobalCorps = (decimal)6.6 * multiplicateurPosition;
            decimal gaucheGlobalPied = (decimal)7.5 * multiplicateurPosition;
            decimal haut = (decimal)1 * multiplicateurPosition;
            // Hex RGB colour used as the background of the two column-header cells.
            string grey = "#d3d3d3";

            // Horizontal offset added to every Left in this copy. It is added after the
            // multiplication, so it is not scaled by multiplicateurPosition.
            decimal gaucheAAjouter;
            // The offset applies only when both deuxiemeTicket is true and the format is 2. A call
            // with true under any other format draws at offset 0 and lands on top of the first
            // copy.
            if (deuxiemeTicket == true)
            {
                if (typeFormatTicket == 2)
                    gaucheAAjouter = (decimal)14.85;
                else
                    gaucheAAjouter = (decimal)0.0;
            }
            else
            {
                gaucheAAjouter = (decimal)0.0;
            }

            // The site fields start as empty strings, so the delivery box prints blank lines
            // whenever the lookup below finds nothing or throws.
            string idChantier = "";
            string designationChantier = "";
            string adresse1Chantier = "";
            string adresse2Chantier = "";
            string adresse3Chantier = "";
            string codePostalChantier = "";
            string villeChantier = "";

            // Every failure in the lookup is swallowed, including database errors. The site fields
            // then keep whatever values they had, and the rest of the layout is still built.
            try
            {
                // A new context is opened for each copy and disposed at the end of the block, so
                // format 2 runs this query twice.
                using (workEntities myEntities = new workEntities())
                {
                    // Takes the first line of the piece, in collection order rather than by Ordre,
                    // that has an FHPesees_Id. If no line has one, FirstOrDefault returns null and
                    // the member access throws, and the catch then leaves the site fields empty.
                    Guid? mouvementId = fHPiece.FHLignePiece.Where(w => w.FHPesees_Id.HasValue).FirstOrDefault().FHPesees_Id;
                    if (mouvementId.HasValue)
                    {
                        // Uses that id as the key into FHMouvement. A missing row leaves mouvement
                        // null and the fields unchanged.
                        FHMouvement mouvement = myEntities.FHMouvement.Where(w => w.Id == mouvementId).FirstOrDefault();
                        if (mouvement != null)
                        {
                            // Copies the site designation and address parts from the movement row.
                            // They can still be null, which is why each later use falls back with
                            // ?? "".
                            idChantier = mouvement.FGChantier_Id;
                            designationChantier = mouvement.FGChantier_Designation;
                            adresse1Chantier = mouvement.FGChantier_Adresse1;
                            adresse2Chantier = mouvement.FGChantier_Adresse2;
                            adresse3Chantier = mouvement.FGChantier_Adresse3;
                            codePostalChantier = mouvement.FGChantier_CodePostal;
                            villeChantier = mouvement.FGChantier_Ville;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Height of the logo area, three base units.
            decimal hauRedchn = (decimal)3*multiplicateurPosition;

            // Post-increment: nbImage takes the current idImage and the shared counter moves up by
            // one. If idImage is 3, the image gets Id 3 and the counter becomes 4. The counter
            // advances even when no logo is added, so format 2 gives the copies different ids.
            int nbImage = idImage++;
            // The logo is drawn only if both the activity and its Logo are non-null. Otherwise the
            // top-left corner stays empty.
            if (PAActivite != null && PAActivite.Logo != null)
            {
                // Places the logo at Left 1, Top 0, 6 units wide and 3 high. The workshop lines
                // that follow are placed at Left 14, to its right.
                TKTicket.TKObjet.Add(new TKImage
                {
                    Left = (decimal)1 * multiplicateurPosition + gaucheAAjouter,
                    Top = (decimal)0 * multiplicateurPosition,
                    Height = hauRedchn,
                    Width = (decimal)6 * multiplicateurPosition,
                    Image = PAActivite.Logo,
                    Id = nbImage
                });
            }
            //adresse de l'atelier
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)14 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)1 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = 6.5M * multiplicateurPosition,
                Libelle = "1 rue de l'Exemple",
            });
            // The fixed workshop lines are stacked from Top 1 downward, each 0.5 units lower,
            // matching their 0.5 height so they touch without overlapping.
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)14 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)1.5M * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = 6.5M * multiplicateurPosition,
                Libelle = "00000 VILLE EXEMPLE",
            });
            // Third workshop line, at Top 2.
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)14 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)2 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = 6.5M * multiplicateurPosition,
                Libelle = "Tél\u00A0: 01 23 45 67 89",
            });
            // Last workshop line, at Top 2.5. It ends at 3, the bottom of the logo area.
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)14 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)2.5M * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = 6.5M * multiplicateurPosition,
                Libelle = "www.atelier.example",
            });
            //informations client
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize16,
                Align = "Center",
                Left = (decimal)0 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)4.25M * multiplicateurPosition,
                Height = 0.75M * multiplicateurPosition,
                Width = (decimal)21 * multiplicateurPosition,
                Libelle = "BON DE LIVRAISON N° " + fHPiece.Numero,
            });
            // The "DU" label shares row 5.25 with the date, which is added further down only when
            // DatePiece has a value. With no date, "DU" appears alone. The date itself is
            // formatted with {0:d}, the current culture's short date pattern.
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize16,
                Align = "Left",
                Left = (decimal)8.5M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)5.25M * multiplicateurPosition,
                Height = 0.75M * multiplicateurPosition,
                Width = (decimal)2 * multiplicateurPosition,
                Libelle = "DU",
            });
            //Entete
            //label "Livré à"
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Left = (decimal)1 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)6.5M * multiplicateurPosition,
                Height = 0.75M * multiplicateurPosition,
                Width = (decimal)4 * multiplicateurPosition,
                Libelle = "Livré à",
            });
            //label "Facturé à"
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Left = (decimal)11 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)6.5M * multiplicateurPosition,
                Height = 0.75M * multiplicateurPosition,
                Width = (decimal)4 * multiplicateurPosition,
                Libelle = "Facturé à",
            });
            //adresse de livraison
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = true,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Center",
                Left = (decimal)1 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)7 * multiplicateurPosition,
                Height = 3.5M * multiplicateurPosition,
                Width = 8.5M * multiplicateurPosition,
                Libelle = "",
            });
            //adresse de facturation
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = true,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Center",
                Left = (decimal)11 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)7 * multiplicateurPosition,
                Height = 3.5M * multiplicateurPosition,
                Width = 8.5M * multiplicateurPosition,
                Libelle = "",
            });
            //Entete corps
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = true,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Center",
                Left = (decimal)1 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)12 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = 15M * multiplicateurPosition,
                Libelle = "Désignation",
                BackgroundColor = grey,
            });
            // The Quantité header starts at 16, where the Désignation header ends (1 + 15), and
            // spans 3.5 units. The row cells in the loop reuse these Left and Width values, so the
            // grid lines up under the headers.
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = true,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Center",
                Left = (decimal)16 * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)12 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = 3.5M * multiplicateurPosition,
                Libelle = "Quantité",
                BackgroundColor = grey
            });
            //BLOC Affichage de la date
            if (fHPiece.DatePiece.HasValue)
            {

                //Date
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize16,
                    Align = "Left",
                    Left = (decimal)9.5 * multiplicateurPosition + gaucheAAjouter,
                    Top = (decimal)5.25 * multiplicateurPosition,
                    Height = 0.75M * multiplicateurPosition,
                    Width = (decimal)6 * multiplicateurPosition,
                    Libelle = string.Format("{0:d}", fHPiece.DatePiece.Value),
                });
            }
            //BLOC Adresse chantier

            //Nom du chantier
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)1.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)7.5M * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = designationChantier ?? "",
            });
            //Adresse Livraison 1
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)1.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)8.0M * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = adresse1Chantier ?? "",
            });
            //Adresse Livraison 2
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)1.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)8.5M * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = adresse2Chantier ?? "",
            });
            //Adresse Livraison 3
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)1.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)9.0 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = adresse3Chantier ?? "",
            });
            //Adresse Livraison CP et VILLE
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)1.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)9.5M * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = (codePostalChantier ?? "") + " " + (villeChantier ?? ""),
            });
            //BLOC Adresse FACTURATION

            //Nom du client
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)11.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)7.5M * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = fHPiece.FGTiers_Designation ?? "",
            });
            //Adresse Facturation 1
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)11.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)8.0 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = fHPiece.FGTiers_Adresse1 ?? "",
            });
            //Adresse Facturation 2
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)11.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)8.5 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = fHPiece.FGTiers_Adresse2 ?? "",
            });
            //Adresse Facturation 3
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)11.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)9.0 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = fHPiece.FGTiers_Adresse3 ?? "",
            });
            //Adresse Facturation CP VILLE
            TKTicket.TKObjet.Add(new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize11,
                Align = "Left",
                Left = (decimal)11.3M * multiplicateurPosition + gaucheAAjouter,
                Top = (decimal)9.5 * multiplicateurPosition,
                Height = 0.5M * multiplicateurPosition,
                Width = (decimal)8 * multiplicateurPosition,
                Libelle = fHPiece.FGTiers_CodePostal + " " + fHPiece.FGTiers_Ville ?? "",
            });
            gaucheGlobalCorps = (decimal)6.6 * multiplicateurPosition + (decimal)3.3 * multiplicateurPosition + ecartHautBasParagraphe * 2;
            //Début affichage objets
            decimal[] witdhColumn = new decimal[] { (decimal)3, (decimal)10, (decimal)6 };

            List<FHLignePiece> lignePieceList = new List<FHLignePiece>();
            // Copies the piece's lines into a list that the loop then sorts by Ordre.
            lignePieceList = fHPiece.FHLignePiece.ToList<FHLignePiece>();
            // gaucheGlobalCorps is used from here as the vertical cursor in base units, as the Top
            // of the current row before scaling. It starts at 12.5, directly under the header row
            // at Top 12 with height 0.5.
            gaucheGlobalCorps = 12.5M;

            // Rows are printed in ascending Ordre. Each line adds five objects: two framed empty
            // cells that draw the grid, then the designation, the complement and the quantity text
            // on top of them. There is no page limit, so rows keep going down for as many lines as
            // the piece has.
            foreach (FHLignePiece lignePiece in lignePieceList.OrderBy(w => w.Ordre))
            {
                // Framed empty cell spanning the designation column, from 1 to 16. Its text is
                // drawn by the two unframed blocks that follow.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = (decimal)1 * multiplicateurPosition + gaucheAAjouter,
                    Top = gaucheGlobalCorps * multiplicateurPosition,
                    Height = 0.5M * multiplicateurPosition,
                    Width = 15M * multiplicateurPosition,
                    Libelle = "",
                });
                // Framed empty cell for the quantity column, from 16 to 19.5, matching the
                // Quantité header.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = (decimal)16 * multiplicateurPosition + gaucheAAjouter,
                    Top = gaucheGlobalCorps * multiplicateurPosition,
                    Height = 0.5M * multiplicateurPosition,
                    Width = 3.5M * multiplicateurPosition,
                    Libelle = "",
                });
                // Main designation, indented 0.3 from the cell border and 7 units wide, so it ends
                // at 8.3, where the complement starts.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = (decimal)1.3M * multiplicateurPosition + gaucheAAjouter,
                    Top = gaucheGlobalCorps * multiplicateurPosition,
                    Height = 0.5M * multiplicateurPosition,
                    Width = (decimal)7 * multiplicateurPosition,
                    Libelle = lignePiece.FGProduit_Designation ?? "",
                });
                // The complement starts at 8.3 and is 7 wide, ending at 15.3, inside the
                // designation cell that ends at 16.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = (decimal)8.3M * multiplicateurPosition + gaucheAAjouter,
                    Top = gaucheGlobalCorps * multiplicateurPosition,
                    Height = 0.5M * multiplicateurPosition,
                    Width = (decimal)7 * multiplicateurPosition,
                    Libelle = lignePiece.FGProduit_DesignationComp1 ?? "",
                });
                // Prints the quantity followed by the unit, right-aligned in a 3.3-wide box within
                // the 3.5-wide cell. A null Quantite gives an empty cell. Otherwise the value uses
                // the current culture's ToString, and a null UniteVente formats as empty, leaving
                // a trailing space.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Right",
                    Left = (decimal)16 * multiplicateurPosition + gaucheAAjouter,
                    Top = gaucheGlobalCorps * multiplicateurPosition,
                    Height = 0.5M * multiplicateurPosition,
                    Width = (decimal)3.3 * multiplicateurPosition,
                    Libelle = lignePiece.Quantite == null ? "" : string.Format("{0} {1}", lignePiece.Quantite.Value.ToString(), lignePiece.UniteVente)
                });

                // Moves the cursor down by the row height. For example, the third row in Ordre
                // sorting gets Top (12.5 + 0.5 + 0.5) × multiplicateurPosition = 13.5 ×
                // multiplicateurPosition.
                gaucheGlobalCorps += 0.5M;
            }
            gaucheGlobalCorps += ecartHautBasParagraphe;
        }


    }

}
