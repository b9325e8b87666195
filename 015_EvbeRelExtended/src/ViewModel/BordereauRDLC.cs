/*
 * Builds the printable layout of a waste tracking slip. A factory creates the view model and calls
 * fill, which picks a scale and one or two copies and hands each copy to the layout method. The
 * layout method appends text blocks, frames and an optional signature image to the TKObjet list of
 * the shared TKTicket, moving a vertical cursor down as it goes. Most field values are read from
 * the FHBordereau through reflection by property name and joined into strings. Positions and font
 * sizes come from instance fields, which fill shrinks before drawing when the ticket format is 1
 * or 2.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;
using Microsoft.Win32;
using EvbeRel.Work;

namespace EvbeRel.Extended.ViewModel
{
    public partial class BordereauRDLC
    {
        /// <summary>
        /// Returns null when no bordereau is given, so callers must check the result; otherwise the
        /// default portrait ticket is filled.
        /// </summary>
        public static BordereauRDLC New(FHBordereau fHBordereau, PAActivite_Impression pAActivite_Impression=null)
        {
            BordereauRDLC vm = null;
            if (fHBordereau != null)
            {
                vm = new BordereauRDLC();
                if (vm != null) vm.fill(fHBordereau);
            }
            return vm;
        }

        /// <summary>
        /// Lays the bordereau out onto the given ticket, which replaces the default one; objects
        /// are appended to its existing TKObjet list, which is never cleared.
        /// </summary>
        public static BordereauRDLC New(FHBordereau fHBordereau, TKTicket tKTicket)
        {
            var vm = new BordereauRDLC(tKTicket);
            if (vm != null) vm.fill(fHBordereau);
            return vm;
        }

        #region TKTicket
        /// <summary>
        /// Default target ticket, portrait with Cambria; Format 4 is passed through as is.
        /// </summary>
        public TKTicket TKTicket { get; set; } = new TKTicket() { Paysage = false, Font = "Cambria", Format = 4 };
        #endregion TKTicket

        #region variable de sauvegarde/d'init
        /// <summary>
        /// Id given to the signature image of each drawn copy; with format 2, a fresh instance
        /// gives the two copies 5000 and 5001.
        /// </summary>
        private int idImage = 5000;
              
        /// <summary>
        /// 0 lays out one full-size copy; 1 and 2 shrink the layout, and 2 also adds a second copy
        /// beside the first.
        /// </summary>
        protected Int32 typeFormatTicket = 0;
        /// <summary>
        /// Scales positions and sizes in the layout, except the second-copy offset: 1.0 for the
        /// default format, 0.70 for the ticket formats.
        /// </summary>
        protected decimal multiplicateurPosition = 1.0M;
        /// <summary>
        /// Left unchanged by the ticket formats, unlike the other sizes.
        /// </summary>
        protected int fontSize7 = 7;
        protected int fontSize8 = 8;
        protected int fontSize9 = 9;
        protected int fontSize10 = 10;
        protected int fontSize12 = 12;
        protected int fontSize14 = 14;
        protected int fontSize16 = 16;
        protected int fontSize18 = 18;
        protected int fontSize20 = 20;
        #endregion

        #region constructeur
        
        internal BordereauRDLC(TKTicket tKTicket) : this() { TKTicket = tKTicket; }

        internal BordereauRDLC()
        {
        }
        #endregion constructeur
        
        #region Methode utilitaire
        /// <summary>
        /// Reads the named properties through typeof(T), so only properties on the static type
        /// count. Output order follows GetProperties, not the order of columnsName. Names with no
        /// matching property and null values are skipped, and a duplicate name adds nothing twice.
        /// Values are joined with single spaces: a Tel of "01" and a null Fax give "01", and no
        /// names give "".
        /// </summary>
        public string getFHBordereauStringValueFromProperties<T>(T objectT, params String[] columnsName)
        {
            string value = "";
            if (columnsName != null && columnsName.Count() > 0)
            {
                var propertiesObjectT_columnsName = typeof(T).GetProperties()
                    .Where(w => columnsName.Contains(w.Name))
                    .ToArray();
                if (propertiesObjectT_columnsName != null && propertiesObjectT_columnsName.Count() > 0)
                {
                    List<String> listValue = new List<String>();
                    foreach (var p in propertiesObjectT_columnsName)
                    {
                        var v = p.GetValue(objectT);
                        if (v != null) listValue.Add(v.ToString());                        
                    }
                    value = string.Join(" ", listValue) ?? "";
                }
            }
            return value;
        }
        /// <summary>
        /// Applies the single-object overload to each element and joins the results with ", ". An
        /// element with no values still leaves an empty slot, as in "a, , b". A null collection
        /// throws in the foreach.
        /// </summary>
        public string getFHBordereauStringValueFromProperties<T>(ICollection<T> objectsT, params String[] columnsName)
        {
            string value = "";
            List<String> listValue = new List<String>();
            foreach (var oT in objectsT)
            {
                listValue.Add(getFHBordereauStringValueFromProperties(oT, columnsName));
            }
            value = string.Join(", ", listValue) ?? "";
            return value;
        }                
        #endregion

        /// <summary>
        /// The layout method reads these fields when it runs, so the sizes must be set first. They
        /// are assigned, not multiplied, so repeated calls do not shrink them further, but each
        /// call appends a new set of objects to TKTicket.
        /// </summary>
        public virtual void fill(FHBordereau fHBordereau)
        {            
            if (typeFormatTicket == 1 || typeFormatTicket == 2)
            {
                //Ticket
                multiplicateurPosition = 0.70M;
                fontSize8 = 5;
                fontSize9 = 6;
                fontSize10 = 7;
                fontSize12 = 8;
                fontSize14 = 10;
                fontSize16 = 12;
                fontSize18 = 13;
                fontSize20 = 14;                
            }

            // Formats 0, 1 and any other value draw one copy; 2 draws a second copy offset to the
            // right.
            switch (typeFormatTicket)
            {
                case 1:
                    ajoutObjetsTKTicket(fHBordereau, false);
                    break;
                case 2:
                    ajoutObjetsTKTicket(fHBordereau, false);
                    ajoutObjetsTKTicket(fHBordereau, true);
                    break;
                default: //0
                    ajoutObjetsTKTicket(fHBordereau, false );
                    break;
            }

        }

        #region Mise en page
        /// <summary>
        /// Bordereau de suivi des déchets : un cadre par partie (émetteur, destination, déchet, négociant, transporteur, signature).
        /// </summary>
        private void ajoutObjetsTKTicket(FHBordereau fHBordereau, bool deuxiemeTicket)
        {
            // The second copy starts 14.85 further right, and this offset is not scaled. With the
            // 0.70 ticket scale, the first copy starts at 0.7 and the second at 15.55, each 13.3
            // wide.
            decimal gauche = 1 * multiplicateurPosition + (deuxiemeTicket && typeFormatTicket == 2 ? 14.85M : 0);
            decimal largeur = 19 * multiplicateurPosition;
            decimal marge = 0.2M * multiplicateurPosition;
            decimal largeurLibelle = 4.5M * multiplicateurPosition;
            decimal hauteurLigne = 0.45M * multiplicateurPosition;
            // haut is the vertical cursor shared by the local functions below. texte reads it when
            // called, so call order decides where each element lands.
            decimal haut = 1 * multiplicateurPosition;

            // Appends one unframed, left-aligned line at the current cursor height; a null label
            // prints as empty.
            void texte(string libelle, int taille, string style, decimal left, decimal width)
            {
                TKTicket.TKObjet.Add(new TKTextBlockValeur
                {
                    Libelle = libelle ?? "",
                    Cadre = false,
                    FontStyle = style,
                    FontSize = taille,
                    Align = "Left",
                    Left = left,
                    Top = haut,
                    Width = width,
                    Height = hauteurLigne
                });
            }
            // Pairs a label with the space-joined values of the given FHBordereau properties,
            // forming one row for partie.
            string[] ligne(string libelle, params string[] colonnes) => new[] { libelle, getFHBordereauStringValueFromProperties(fHBordereau, colonnes) };
            // Short date in the current culture; no date gives an empty cell.
            string date(DateTime? valeur) => valeur.HasValue ? valeur.Value.ToString("d") : "";
            // Maps a coded value to its label by index; null, negative or out-of-range codes give
            // "". For example, Emetteur_Type 2 gives "Installation de transit".
            string choix(int? valeur, params string[] libelles) => valeur.HasValue && valeur.Value >= 0 && valeur.Value < libelles.Length ? libelles[valeur.Value] : "";
            // Draws one framed section: a title line, one label/value row per entry (each entry
            // needs at least two strings), then a frame from the starting cursor. At scale 1 with
            // two rows, the frame is 0.1 + 0.45 + 0.9 + 0.1 = 1.55 high, and the cursor ends 0.2
            // lower to leave a gap before the next section.
            void partie(string titre, params string[][] lignes)
            {
                decimal debut = haut;
                haut += marge / 2;
                texte(titre, fontSize10, "Bold", gauche + marge, largeur - 2 * marge);
                haut += hauteurLigne;
                foreach (string[] l in lignes)
                {
                    texte(l[0], fontSize8, "Default", gauche + marge, largeurLibelle);
                    texte(l[1], fontSize8, "Default", gauche + marge + largeurLibelle, largeur - largeurLibelle - 2 * marge);
                    haut += hauteurLigne;
                }
                haut += marge / 2;
                // The frame is added after its text, once the final height is known.
                TKTicket.TKObjet.Add(new TKCadre { Left = gauche, Top = debut, Width = largeur, Height = haut - debut, BorderSize = 1 });
                haut += marge;
            }

            // Title and number share the first line, and their widths of 12 and 7 times the scale
            // add up to largeur; the cursor then skips two line heights.
            texte("Bordereau de suivi des déchets", fontSize14, "Bold", gauche, 12 * multiplicateurPosition);
            texte("N° " + fHBordereau.Numero, fontSize12, "Bold", gauche + 12 * multiplicateurPosition, 7 * multiplicateurPosition);
            haut += 2 * hauteurLigne;

            partie("1. Émetteur : " + choix(fHBordereau.Emetteur_Type, "Producteur", "Collecteur", "Installation de transit", "Autre détenteur"),
                ligne("SIRET", nameof(Work.FHBordereau.Emetteur_Siret)),
                ligne("Nom", nameof(Work.FHBordereau.Emetteur_Nom)),
                ligne("Adresse", nameof(Work.FHBordereau.Emetteur_Adresse1), nameof(Work.FHBordereau.Emetteur_Adresse2)),
                ligne("Téléphone / Fax", nameof(Work.FHBordereau.Emetteur_Tel), nameof(Work.FHBordereau.Emetteur_Fax)),
                ligne("Mail / Contact", nameof(Work.FHBordereau.Emetteur_Mail), nameof(Work.FHBordereau.Emetteur_Contact)),
                ligne("Chantier", nameof(Work.FHBordereau.Chantier_Nom), nameof(Work.FHBordereau.Chantier_Adresse), nameof(Work.FHBordereau.Chantier_CodePostal), nameof(Work.FHBordereau.Chantier_Ville)),
                ligne("Informations chantier", nameof(Work.FHBordereau.Chantier_Infos)));
            // A null or false Destination_Provisoire shows as final destination.
            partie("2. Destination : " + (fHBordereau.Destination_Provisoire == true ? "Entreposage provisoire" : "Destination finale"),
                ligne("SIRET", nameof(Work.FHBordereau.Destination_Siret)),
                ligne("Nom", nameof(Work.FHBordereau.Destination_Nom)),
                ligne("Adresse", nameof(Work.FHBordereau.Destination_Adresse1), nameof(Work.FHBordereau.Destination_Adresse2)),
                ligne("Téléphone / Fax", nameof(Work.FHBordereau.Destination_Tel), nameof(Work.FHBordereau.Destination_Fax)),
                ligne("Mail / Contact", nameof(Work.FHBordereau.Destination_Mail), nameof(Work.FHBordereau.Destination_Contact)),
                ligne("N° CAP", nameof(Work.FHBordereau.Destination_CAP)),
                ligne("Code de traitement", nameof(Work.FHBordereau.Destination_CodeTraitementDechet)));
            // Some rows bypass ligne because their values are coded or formatted. Conditionnement
            // gets a space before the description even when the code has no label, and the
            // quantity prints with default number formatting.
            partie("3. Déchet",
                ligne("Code déchet", nameof(Work.FHBordereau.Dechet_CodeDechet)),
                ligne("Dénomination", nameof(Work.FHBordereau.Dechet_Nom)),
                new[] { "Consistance", choix(fHBordereau.Dechet_Consistance, "Solide", "Liquide", "Gazeux") },
                ligne("Code ONU", nameof(Work.FHBordereau.Dechet_CodeONU)),
                ligne("Mentions réglementaires", nameof(Work.FHBordereau.Dechet_MentionsReglements1), nameof(Work.FHBordereau.Dechet_MentionsReglements2)),
                new[] { "Conditionnement", choix(fHBordereau.Dechet_Conditionnement, "Benne", "Citerne", "GRV", "Fûts", "Autre") + " " + getFHBordereauStringValueFromProperties(fHBordereau, nameof(Work.FHBordereau.Dechet_ConditionnementDescription)) },
                ligne("Nombre de colis", nameof(Work.FHBordereau.Dechet_ConditionnementNombreColis)),
                new[] { "Quantité (t)", string.Format("{0} {1}", fHBordereau.Dechet_Quantite, choix(fHBordereau.Dechet_TypeQuantite, "Réelle", "Estimée")) });
            // Récépissé joins number, department and validity date with spaces, so missing parts
            // leave extra spaces.
            partie("4. Négociant",
                ligne("SIREN", nameof(Work.FHBordereau.Negociant_Siren)),
                ligne("Nom", nameof(Work.FHBordereau.Negociant_Nom)),
                ligne("Adresse", nameof(Work.FHBordereau.Negociant_Adresse1), nameof(Work.FHBordereau.Negociant_Adresse2)),
                new[] { "Récépissé", string.Format("{0} {1} {2}", fHBordereau.Negociant_Recepisse, fHBordereau.Negociant_Departement, date(fHBordereau.Negociant_LimiteValidite)) },
                ligne("Téléphone / Mail", nameof(Work.FHBordereau.Negociant_Tel), nameof(Work.FHBordereau.Negociant_Mail)));
            partie("5. Transporteur",
                ligne("SIREN", nameof(Work.FHBordereau.Transporteur_Siren)),
                ligne("Nom", nameof(Work.FHBordereau.Transporteur_Nom)),
                ligne("Adresse", nameof(Work.FHBordereau.Transporteur_Adresse1), nameof(Work.FHBordereau.Transporteur_Adresse2)),
                ligne("Téléphone / Mail", nameof(Work.FHBordereau.Transporteur_Tel), nameof(Work.FHBordereau.Transporteur_Mail)),
                new[] { "Récépissé", string.Format("{0} {1} {2}", fHBordereau.Transporteur_Recepisse, fHBordereau.Transporteur_Departement, date(fHBordereau.Transporteur_LimiteValidite)) },
                ligne("Immatriculation", nameof(Work.FHBordereau.Transporteur_Immatriculation)),
                ligne("Mode de transport", nameof(Work.FHBordereau.Transporteur_LibelleModeTransport)),
                new[] { "Date de prise en charge", date(fHBordereau.Transporteur_DatePriseEnCharge) });
            // Cursor position before the signature frame, needed afterwards to fit the image
            // inside it.
            decimal hautSignature = haut;
            partie("6. Signature de l'émetteur",
                ligne("Signataire", nameof(Work.FHBordereau.Emetteur_Signataire)),
                new[] { "Date", date(fHBordereau.Emetteur_DateSignature) });
            // The image fills the right half of the signature frame, starting marge below its top.
            // Since haut has already moved marge past the frame, the image height is the frame
            // height minus marge: 1.55 − 0.2 = 1.35 at scale 1. Its bottom therefore meets the
            // frame bottom.
            if (fHBordereau.Emetteur_Signature != null)
                TKTicket.TKObjet.Add(new TKImage
                {
                    Left = gauche + largeur / 2,
                    Top = hautSignature + marge,
                    Width = largeur / 2 - marge,
                    Height = haut - hautSignature - 2 * marge,
                    Image = fHBordereau.Emetteur_Signature,
                    Id = idImage
                });
            // Incremented even when no image was added, keeping one id per drawn copy.
            idImage++;
        }
        #endregion Mise en page
    }
}
