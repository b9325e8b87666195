/*
 * Builds a new FHBordereau from an FHPesees weighing record, and checks whether a bordereau
 * already exists for a weighing. CreationBordereau opens one workEntities context and reloads the
 * weighing's activity. It then gets or builds that activity's ParametrageActiviteBordereau, which
 * is kept in a static list, and uses its four FromTable choices. Each choice picks which source
 * fills the emitter, destination, négociant and transporteur blocks: the activity itself, or one
 * of the chantier, destination, négociant, origine, transporteur or tiers copies held on the
 * weighing. Addresses and contacts are joined by concatString, and titles and the transport mode
 * come from Z_Liste codes turned into text by Messages.getMessage. The waste block is copied from
 * the weighing and then falls back on static defaults. CreationBordereau never calls SaveChanges,
 * so the caller must persist the result; ExisteBordereau reads bordereaux back by the
 * FHMouvement_Id key that CreationBordereau writes.
 */
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PW.Api
{
    /// <summary>
    /// The only state is the static parametrage cache below. Each method opens and disposes its own
    /// workEntities context, so no entity is tracked from one call to the next.
    /// </summary>
    public static class BordereauApi
    {
        /// <summary>
        /// Per-activity cache of which source feeds each party block. CreationBordereau fills it
        /// the first time it builds a bordereau for an activity, and the shown code never clears or
        /// refreshes it. Later edits to an activity's FichierBordereau* columns are therefore not
        /// seen until the list starts empty again, for example in a new process. Being public and
        /// static, it is shared by every caller in the process.
        /// </summary>
        public static List<ParametrageActiviteBordereau> parametrageActiviteBordereaux = new List<ParametrageActiviteBordereau>();

        public static void initParametrage()
        {

        }

        /// <summary>
        /// Numéro suivant des bordereaux : le plus grand numéro entier plus un (Numero est du texte, où "9" passe "10")
        /// </summary>
        public static string getNumero(workEntities d)
        {
            // ToList pulls every Numero into memory, so the parse runs over the whole column
            // client-side. Null, non-numeric or out-of-range text counts as 0. Example: "7", "12"
            // and "B4" give 7, 12 and 0, so the result is "13"; an empty table gives
            // DefaultIfEmpty's 0 and so "1". The number is not reserved: until a bordereau
            // carrying it is saved, another call returns the same value.
            return (d.FHBordereau.Select(p => p.Numero).ToList().Select(n => int.TryParse(n, out int num) ? num : 0).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        /// <summary>
        /// Returns a new, unsaved FHBordereau filled from fHPesee, never null. Any exception is
        /// caught by the outer try, and the caller gets whatever fields were set before the
        /// failure, possibly none. That includes a null PAActivite navigation on the weighing. If
        /// the activity is not found, the bordereau comes back with every field at its default: no
        /// Numero and no FHMouvement_Id.
        /// </summary>
        public static FHBordereau CreationBordereau(FHPesees fHPesee)
        {
            // Created before the try so the final catch still has an object to return.
            var bordereau = new FHBordereau();
            try
            {
                // _Z_Liste and civilite are declared once and reused by every block. civilite is
                // only overwritten when a Z_Liste row is found, so a block whose title lookup
                // finds nothing keeps the title text of the last block whose lookup succeeded.
                Z_Liste _Z_Liste;
                string civilite = "";
                _Z_Liste = null;
                // One context serves every lookup in the method and is disposed on exit. The
                // bordereau is never added to it, so nothing is inserted here.
                using (var d = new workEntities())
                {
                    // Reloads the activity by the id of the weighing's PAActivite navigation. If
                    // that navigation is null, reading its Id throws and the outer catch returns
                    // the empty bordereau.
                    var activite = d.PAActivite.FirstOrDefault(w => w.Id == fHPesee.PAActivite.Id);
                    // Everything that fills the bordereau sits inside this check.
                    if (activite != null)
                    {
                        // Cache lookup by activity id. A hit skips the rebuild below, so the
                        // FichierBordereau* columns are read at most once per activity while the
                        // list lives.
                        var parametrage = parametrageActiviteBordereaux.FirstOrDefault(w => w.PAActivite_Id == activite.Id);
                        if (parametrage == null)
                        {
                            // Built only on a cache miss. Any source that is not overridden below
                            // keeps the value the ParametrageActiviteBordereau constructor gave
                            // it.
                            parametrage = new ParametrageActiviteBordereau(activite.Id);
                            // A stored value is cast to FromTable only if it is below the number
                            // of FromTable members. With a FromTable of seven members numbered 0
                            // to 6, a stored 3 becomes the fourth member, while 7 or null leaves
                            // the constructor's choice. The same test guards each of the four
                            // columns.
                            if (activite.FichierBordereauEmetteur.HasValue && activite.FichierBordereauEmetteur.Value < Enum.GetValues(typeof(ParametrageActiviteBordereau.FromTable)).Length)
                                parametrage.ToEmetteur = (ParametrageActiviteBordereau.FromTable)activite.FichierBordereauEmetteur.Value;
                            if (activite.FichierBordereauDestination.HasValue && activite.FichierBordereauDestination.Value < Enum.GetValues(typeof(ParametrageActiviteBordereau.FromTable)).Length)
                                parametrage.ToDestination = (ParametrageActiviteBordereau.FromTable)activite.FichierBordereauDestination.Value;
                            if (activite.FichierBordereauNegociant.HasValue && activite.FichierBordereauNegociant.Value < Enum.GetValues(typeof(ParametrageActiviteBordereau.FromTable)).Length)
                                parametrage.ToNegociant = (ParametrageActiviteBordereau.FromTable)activite.FichierBordereauNegociant.Value;
                            if (activite.FichierBordereauTransporteur.HasValue && activite.FichierBordereauTransporteur.Value < Enum.GetValues(typeof(ParametrageActiviteBordereau.FromTable)).Length)
                                parametrage.ToTransporteur = (ParametrageActiviteBordereau.FromTable)activite.FichierBordereauTransporteur.Value;
                            // Added before any bordereau field is filled, so the settings stay
                            // cached even when a later step throws.
                            parametrageActiviteBordereaux.Add(parametrage);
                        }
                        // Links the bordereau to the weighing. ExisteBordereau searches on this
                        // same FHMouvement_Id, so both methods must keep using the weighing's Id
                        // as the key.
                        bordereau.FHMouvement_Id = fHPesee.Id;
                        bordereau.Type = 0;
                        // The number advances only once a bordereau holding it has been saved; see
                        // getNumero.
                        bordereau.Numero = getNumero(d);

                        // The signature date is the current local date with no time part, not the
                        // weighing's date.
                        bordereau.Emetteur_DateSignature = DateTime.Today;
                        // Each of the four party blocks has its own try. A failure while filling
                        // the emitter still lets the destination, négociant and transporteur
                        // blocks run, and the fields set before the failure are kept.
                        try
                        {
                            // Set from the activity before the switch, so the emitter type comes
                            // from the activity whichever source ToEmetteur picks.
                            if (activite.TypeEmetteur.HasValue) bordereau.Emetteur_Type = activite.TypeEmetteur.Value;
                            // No default branch. A ToEmetteur value outside the listed cases
                            // leaves every Emetteur_ field unset except Type and DateSignature.
                            switch (parametrage.ToEmetteur)
                            {
                                // Activity as emitter: every field comes from the PAActivite row
                                // loaded above, with the activity's own Nom and Prenom as the
                                // contact.
                                case ParametrageActiviteBordereau.FromTable.PAActivite:
                                    if (activite.TypeEmetteur.HasValue) bordereau.Emetteur_Type = activite.TypeEmetteur.Value;
                                    bordereau.Emetteur_Siret = activite.Siret;
                                    // concatString drops null or empty parts. Adresse1 "Zone A",
                                    // Adresse2 null and Adresse3 "Bloc 2" give "Zone A Bloc 2",
                                    // and the second address line joins postcode and town the same
                                    // way.
                                    bordereau.Emetteur_Adresse1 = concatString(" ", activite.Adresse1, activite.Adresse2, activite.Adresse3);
                                    bordereau.Emetteur_Adresse2 = concatString(" ", activite.CodePostal, activite.Ville);
                                    bordereau.Emetteur_Nom = activite.Designation;
                                    // Title lookup: the Z_Liste row whose NoParam equals the
                                    // stored Civilite code, for field Civilite of table
                                    // PAActivite. Messages.getMessage turns its PMessage_Id into
                                    // text; with no row, civilite is left as it was.
                                    _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == activite.Civilite && w.RefChamp == "Civilite" && w.RefTable == "PAActivite");
                                    if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                    // Contact is title, surname and first name joined by spaces,
                                    // with empty parts skipped. An empty title, Nom "A" and Prenom
                                    // "B" give "A B".
                                    bordereau.Emetteur_Contact = concatString(" ", civilite, activite.Nom, activite.Prenom);
                                    bordereau.Emetteur_Fax = activite.Fax;
                                    bordereau.Emetteur_Mail = activite.Mail;
                                    // Country is set only when the activity has an FGPays;
                                    // otherwise Emetteur_Pays stays unset.
                                    if (activite.FGPays != null)
                                        bordereau.Emetteur_Pays = activite.FGPays.Id;
                                    bordereau.Emetteur_Tel = activite.Telephone;
                                    break;
                                // Each party case takes Siret, address and name from the copies
                                // stored on the weighing itself. It then reads the live row only
                                // for contact, mail, fax and phone.
                                case ParametrageActiviteBordereau.FromTable.FGChantier:
                                    bordereau.Emetteur_Siret = fHPesee.FGChantier_Siret;
                                    bordereau.Emetteur_Adresse1 = concatString(" ", fHPesee.FGChantier_Adresse1, fHPesee.FGChantier_Adresse2, fHPesee.FGChantier_Adresse3);
                                    bordereau.Emetteur_Adresse2 = concatString(" ", fHPesee.FGChantier_CodePostal, fHPesee.FGChantier_Ville);
                                    bordereau.Emetteur_Nom = fHPesee.FGChantier_Designation;
                                    // Inner try: if the live row lookup throws, the fields copied
                                    // from the weighing stay, and the country below is still set.
                                    try
                                    {
                                        // Matched on the id stored on the weighing. No match
                                        // leaves contact, mail, fax and phone unset while the
                                        // copied fields remain.
                                        var item = d.FGChantier.FirstOrDefault(w => w.Id == fHPesee.FGChantier_Id);
                                        if (item != null)
                                        {
                                            // The title code is looked up under this row's own
                                            // table name, so each source can have its own list of
                                            // titles.
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGChantier");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Emetteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Emetteur_Mail = item.Email;
                                            bordereau.Emetteur_Fax = item.Fax;
                                            // ?? falls back to Mobile only when Tel is null; an
                                            // empty Tel string is kept as is.
                                            bordereau.Emetteur_Tel = item.Tel ?? item.Mobile;
                                        }
                                    }
                                    catch (Exception) { }
                                    // Country comes from the weighing's copy, outside the inner
                                    // try, so it is set even when the live row is missing.
                                    bordereau.Emetteur_Pays = fHPesee.FGChantier_FGPays_Id;
                                    break;
                                // Same pattern as FGChantier, using the weighing's FGDestination_
                                // copies and the live FGDestination row.
                                case ParametrageActiviteBordereau.FromTable.FGDestination:
                                    bordereau.Emetteur_Siret = fHPesee.FGDestination_Siret;
                                    bordereau.Emetteur_Adresse1 = concatString(" ", fHPesee.FGDestination_Adresse1, fHPesee.FGDestination_Adresse2, fHPesee.FGDestination_Adresse3);
                                    bordereau.Emetteur_Adresse2 = concatString(" ", fHPesee.FGDestination_CodePostal, fHPesee.FGDestination_Ville);
                                    bordereau.Emetteur_Nom = fHPesee.FGDestination_Designation;
                                    try
                                    {
                                        var item = d.FGDestination.FirstOrDefault(w => w.Id == fHPesee.FGDestination_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGDestination");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Emetteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Emetteur_Mail = item.Email;
                                            bordereau.Emetteur_Fax = item.Fax;
                                            bordereau.Emetteur_Tel = item.Tel ?? item.Mobile;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Emetteur_Pays = fHPesee.FGDestination_FGPays_Id;
                                    break;
                                // Same pattern, using the FGNegociant_ copies and the live
                                // FGNegociant row.
                                case ParametrageActiviteBordereau.FromTable.FGNegociant:
                                    bordereau.Emetteur_Siret = fHPesee.FGNegociant_Siret;
                                    bordereau.Emetteur_Adresse1 = concatString(" ", fHPesee.FGNegociant_Adresse1, fHPesee.FGNegociant_Adresse2, fHPesee.FGNegociant_Adresse3);
                                    bordereau.Emetteur_Adresse2 = concatString(" ", fHPesee.FGNegociant_CodePostal, fHPesee.FGNegociant_Ville);
                                    bordereau.Emetteur_Nom = fHPesee.FGNegociant_Designation;
                                    try
                                    {
                                        var item = d.FGNegociant.FirstOrDefault(w => w.Id == fHPesee.FGNegociant_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGNegociant");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Emetteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Emetteur_Mail = item.Email;
                                            bordereau.Emetteur_Fax = item.Fax;
                                            bordereau.Emetteur_Tel = item.Tel ?? item.Mobile;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Emetteur_Pays = fHPesee.FGNegociant_FGPays_Id;
                                    break;
                                // Same pattern, using the FGOrigine_ copies and the live FGOrigine
                                // row.
                                case ParametrageActiviteBordereau.FromTable.FGOrigine:
                                    bordereau.Emetteur_Siret = fHPesee.FGOrigine_Siret;
                                    bordereau.Emetteur_Adresse1 = concatString(" ", fHPesee.FGOrigine_Adresse1, fHPesee.FGOrigine_Adresse2, fHPesee.FGOrigine_Adresse3);
                                    bordereau.Emetteur_Adresse2 = concatString(" ", fHPesee.FGOrigine_CodePostal, fHPesee.FGOrigine_Ville);
                                    bordereau.Emetteur_Nom = fHPesee.FGOrigine_Designation;
                                    try
                                    {
                                        var item = d.FGOrigine.FirstOrDefault(w => w.Id == fHPesee.FGOrigine_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGOrigine");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Emetteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Emetteur_Mail = item.Email;
                                            bordereau.Emetteur_Fax = item.Fax;
                                            bordereau.Emetteur_Tel = item.Tel ?? item.Mobile;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Emetteur_Pays = fHPesee.FGOrigine_FGPays_Id;
                                    break;
                                // The transporteur copy has a Siren field rather than a Siret, and
                                // that Siren is what fills Emetteur_Siret here.
                                case ParametrageActiviteBordereau.FromTable.FGTransporteur:
                                    bordereau.Emetteur_Siret = fHPesee.FGTransporteur_Siren;
                                    bordereau.Emetteur_Adresse1 = concatString(" ", fHPesee.FGTransporteur_Adresse1, fHPesee.FGTransporteur_Adresse2, fHPesee.FGTransporteur_Adresse3);
                                    bordereau.Emetteur_Adresse2 = concatString(" ", fHPesee.FGTransporteur_CodePostal, fHPesee.FGTransporteur_Ville);
                                    bordereau.Emetteur_Nom = fHPesee.FGTransporteur_Designation;
                                    try
                                    {
                                        // Live transporteur row, used only for contact details as
                                        // in the other cases.
                                        var item = d.FGTransporteur.FirstOrDefault(w => w.Id == fHPesee.FGTransporteur_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTransporteur");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Emetteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Emetteur_Mail = item.Email;
                                            bordereau.Emetteur_Fax = item.Fax;
                                            bordereau.Emetteur_Tel = item.Tel ?? item.Mobile;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Emetteur_Pays = fHPesee.FGTransporteur_FGPays_Id;
                                    break;
                                // Same pattern, using the FGTiers_ copies and the live FGTiers
                                // row.
                                case ParametrageActiviteBordereau.FromTable.FGTiers:
                                    bordereau.Emetteur_Siret = fHPesee.FGTiers_Siret;
                                    bordereau.Emetteur_Adresse1 = concatString(" ", fHPesee.FGTiers_Adresse1, fHPesee.FGTiers_Adresse2, fHPesee.FGTiers_Adresse3);
                                    bordereau.Emetteur_Adresse2 = concatString(" ", fHPesee.FGTiers_CodePostal, fHPesee.FGTiers_Ville);
                                    bordereau.Emetteur_Nom = fHPesee.FGTiers_Designation;
                                    try
                                    {
                                        var item = d.FGTiers.FirstOrDefault(w => w.Id == fHPesee.FGTiers_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTiers");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Emetteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Emetteur_Mail = item.Email;
                                            bordereau.Emetteur_Fax = item.Fax;
                                            bordereau.Emetteur_Tel = item.Tel ?? item.Mobile;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Emetteur_Pays = fHPesee.FGTiers_FGPays_Id;
                                    break;
                            }
                        }
                        catch (Exception) { }
                        // The CAP and treatment code come from the weighing whatever ToDestination
                        // picks. They are set outside the block's try, so they survive a failure
                        // inside it.
                        bordereau.Destination_CAP = fHPesee.FGCAP_Id;
                        bordereau.Destination_CodeTraitementDechet = fHPesee.FGCodeTraitementDechet_Id;
                        // Every bordereau built here is marked as not provisional.
                        bordereau.Destination_Provisoire = false;
                        try
                        {
                            // No default branch: an unlisted ToDestination leaves address, contact
                            // and identity fields unset. Unlike the emitter block, no Type is
                            // copied for the destination.
                            switch (parametrage.ToDestination)
                            {
                                // Activity as destination: the same activity fields as the emitter
                                // case, with the title looked up under table PAActivite.
                                case ParametrageActiviteBordereau.FromTable.PAActivite:
                                    bordereau.Destination_Adresse1 = concatString(" ", activite.Adresse1, activite.Adresse2, activite.Adresse3);
                                    bordereau.Destination_Adresse2 = concatString(" ", activite.CodePostal, activite.Ville);
                                    // As for the emitter, the country is copied only when the
                                    // activity has an FGPays.
                                    if (activite.FGPays != null)
                                        bordereau.Destination_Pays = activite.FGPays.Id;
                                    bordereau.Destination_Siret = activite.Siret;
                                    bordereau.Destination_Nom = activite.Designation;
                                    _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == activite.Civilite && w.RefChamp == "Civilite" && w.RefTable == "PAActivite");
                                    if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                    bordereau.Destination_Contact = concatString(" ", civilite, activite.Nom, activite.Prenom);
                                    bordereau.Destination_Mail = activite.Mail;
                                    bordereau.Destination_Tel = activite.Telephone;
                                    bordereau.Destination_Fax = activite.Fax;
                                    break;
                                // From here each case sets address, country, Siret and name from
                                // the weighing's copies first, then fills contact, mail, phone and
                                // fax from the live row inside an inner try.
                                case ParametrageActiviteBordereau.FromTable.FGChantier:
                                    bordereau.Destination_Adresse1 = concatString(" ", fHPesee.FGChantier_Adresse1, fHPesee.FGChantier_Adresse2, fHPesee.FGChantier_Adresse3);
                                    bordereau.Destination_Adresse2 = concatString(" ", fHPesee.FGChantier_CodePostal, fHPesee.FGChantier_Ville);
                                    bordereau.Destination_Pays = fHPesee.FGChantier_FGPays_Id;
                                    bordereau.Destination_Siret = fHPesee.FGChantier_Siret;
                                    bordereau.Destination_Nom = fHPesee.FGChantier_Designation;
                                    try
                                    {
                                        // A failing or missing live chantier row keeps the five
                                        // fields already copied above.
                                        var item = d.FGChantier.FirstOrDefault(w => w.Id == fHPesee.FGChantier_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGChantier");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Destination_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Destination_Mail = item.Email;
                                            bordereau.Destination_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Destination_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                                // Same pattern, using the FGDestination_ copies and the live
                                // FGDestination row.
                                case ParametrageActiviteBordereau.FromTable.FGDestination:
                                    bordereau.Destination_Adresse1 = concatString(" ", fHPesee.FGDestination_Adresse1, fHPesee.FGDestination_Adresse2, fHPesee.FGDestination_Adresse3);
                                    bordereau.Destination_Adresse2 = concatString(" ", fHPesee.FGDestination_CodePostal, fHPesee.FGDestination_Ville);
                                    bordereau.Destination_Pays = fHPesee.FGDestination_FGPays_Id;
                                    bordereau.Destination_Siret = fHPesee.FGDestination_Siret;
                                    bordereau.Destination_Nom = fHPesee.FGDestination_Designation;
                                    try
                                    {
                                        var item = d.FGDestination.FirstOrDefault(w => w.Id == fHPesee.FGDestination_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGDestination");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Destination_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Destination_Mail = item.Email;
                                            bordereau.Destination_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Destination_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                                // Same pattern, using the FGNegociant_ copies and the live
                                // FGNegociant row.
                                case ParametrageActiviteBordereau.FromTable.FGNegociant:
                                    bordereau.Destination_Adresse1 = concatString(" ", fHPesee.FGNegociant_Adresse1, fHPesee.FGNegociant_Adresse2, fHPesee.FGNegociant_Adresse3);
                                    bordereau.Destination_Adresse2 = concatString(" ", fHPesee.FGNegociant_CodePostal, fHPesee.FGNegociant_Ville);
                                    bordereau.Destination_Pays = fHPesee.FGNegociant_FGPays_Id;
                                    bordereau.Destination_Siret = fHPesee.FGNegociant_Siret;
                                    bordereau.Destination_Nom = fHPesee.FGNegociant_Designation;
                                    try
                                    {
                                        var item = d.FGNegociant.FirstOrDefault(w => w.Id == fHPesee.FGNegociant_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGNegociant");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Destination_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Destination_Mail = item.Email;
                                            bordereau.Destination_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Destination_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                                // Same pattern, using the FGOrigine_ copies and the live FGOrigine
                                // row.
                                case ParametrageActiviteBordereau.FromTable.FGOrigine:
                                    bordereau.Destination_Adresse1 = concatString(" ", fHPesee.FGOrigine_Adresse1, fHPesee.FGOrigine_Adresse2, fHPesee.FGOrigine_Adresse3);
                                    bordereau.Destination_Adresse2 = concatString(" ", fHPesee.FGOrigine_CodePostal, fHPesee.FGOrigine_Ville);
                                    bordereau.Destination_Pays = fHPesee.FGOrigine_FGPays_Id;
                                    bordereau.Destination_Siret = fHPesee.FGOrigine_Siret;
                                    bordereau.Destination_Nom = fHPesee.FGOrigine_Designation;
                                    try
                                    {
                                        var item = d.FGOrigine.FirstOrDefault(w => w.Id == fHPesee.FGOrigine_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGOrigine");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Destination_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Destination_Mail = item.Email;
                                            bordereau.Destination_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Destination_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                                // The transporteur's Siren again fills the destination's Siret
                                // field.
                                case ParametrageActiviteBordereau.FromTable.FGTransporteur:
                                    bordereau.Destination_Adresse1 = concatString(" ", fHPesee.FGTransporteur_Adresse1, fHPesee.FGTransporteur_Adresse2, fHPesee.FGTransporteur_Adresse3);
                                    bordereau.Destination_Adresse2 = concatString(" ", fHPesee.FGTransporteur_CodePostal, fHPesee.FGTransporteur_Ville);
                                    bordereau.Destination_Pays = fHPesee.FGTransporteur_FGPays_Id;
                                    bordereau.Destination_Siret = fHPesee.FGTransporteur_Siren;
                                    bordereau.Destination_Nom = fHPesee.FGTransporteur_Designation;
                                    try
                                    {
                                        var item = d.FGTransporteur.FirstOrDefault(w => w.Id == fHPesee.FGTransporteur_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTransporteur");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Destination_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Destination_Mail = item.Email;
                                            bordereau.Destination_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Destination_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                                // Same pattern, using the FGTiers_ copies and the live FGTiers
                                // row.
                                case ParametrageActiviteBordereau.FromTable.FGTiers:
                                    bordereau.Destination_Adresse1 = concatString(" ", fHPesee.FGTiers_Adresse1, fHPesee.FGTiers_Adresse2, fHPesee.FGTiers_Adresse3);
                                    bordereau.Destination_Adresse2 = concatString(" ", fHPesee.FGTiers_CodePostal, fHPesee.FGTiers_Ville);
                                    bordereau.Destination_Pays = fHPesee.FGTiers_FGPays_Id;
                                    bordereau.Destination_Siret = fHPesee.FGTiers_Siret;
                                    bordereau.Destination_Nom = fHPesee.FGTiers_Designation;
                                    try
                                    {
                                        var item = d.FGTiers.FirstOrDefault(w => w.Id == fHPesee.FGTiers_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTiers");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Destination_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Destination_Mail = item.Email;
                                            bordereau.Destination_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Destination_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                            }
                        }
                        catch (Exception) { }
                        // Négociant block, with its own try, independent of the emitter and
                        // destination blocks.
                        try
                        {
                            // The négociant identity goes into a Siren field, filled from the
                            // chosen source's Siret, or from the transporteur's Siren. No default
                            // branch, so an unlisted ToNegociant leaves the négociant fields
                            // unset.
                            switch (parametrage.ToNegociant)
                            {
                                // For the activity, the contact fields sit in their own try. A
                                // failing title lookup still lets country, Siren and name below be
                                // set.
                                case ParametrageActiviteBordereau.FromTable.PAActivite:
                                    bordereau.Negociant_Adresse1 = concatString(" ", activite.Adresse1, activite.Adresse2, activite.Adresse3);
                                    bordereau.Negociant_Adresse2 = concatString(" ", activite.CodePostal, activite.Ville);
                                    try
                                    {
                                        _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == activite.Civilite && w.RefChamp == "Civilite" && w.RefTable == "PAActivite");
                                        if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                        bordereau.Negociant_Contact = concatString(" ", civilite, activite.Nom, activite.Prenom);
                                        bordereau.Negociant_Mail = activite.Mail;
                                        bordereau.Negociant_Tel = activite.Telephone;
                                        bordereau.Negociant_Fax = activite.Fax;
                                    }
                                    catch (Exception) { }
                                    // Country copied only when the activity has an FGPays, as in
                                    // the other blocks.
                                    if (activite.FGPays != null)
                                        bordereau.Negociant_Pays = activite.FGPays.Id;
                                    // The activity's Siret is stored in the négociant Siren field.
                                    bordereau.Negociant_Siren = activite.Siret;
                                    bordereau.Negociant_Nom = activite.Designation;
                                    break;
                                // Address first, then contact details from the live row in an
                                // inner try, then country, Siren and name from the weighing's
                                // copies. Because those last fields are set after the inner try,
                                // they survive its failure.
                                case ParametrageActiviteBordereau.FromTable.FGChantier:
                                    bordereau.Negociant_Adresse1 = concatString(" ", fHPesee.FGChantier_Adresse1, fHPesee.FGChantier_Adresse2, fHPesee.FGChantier_Adresse3);
                                    bordereau.Negociant_Adresse2 = concatString(" ", fHPesee.FGChantier_CodePostal, fHPesee.FGChantier_Ville);
                                    try
                                    {
                                        var item = d.FGChantier.FirstOrDefault(w => w.Id == fHPesee.FGChantier_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGChantier");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Negociant_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Negociant_Mail = item.Email;
                                            bordereau.Negociant_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Negociant_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Negociant_Pays = fHPesee.FGChantier_FGPays_Id;
                                    bordereau.Negociant_Siren = fHPesee.FGChantier_Siret;
                                    bordereau.Negociant_Nom = fHPesee.FGChantier_Designation;
                                    break;
                                // Same pattern, using the FGDestination_ copies and the live
                                // FGDestination row.
                                case ParametrageActiviteBordereau.FromTable.FGDestination:
                                    bordereau.Negociant_Adresse1 = concatString(" ", fHPesee.FGDestination_Adresse1, fHPesee.FGDestination_Adresse2, fHPesee.FGDestination_Adresse3);
                                    bordereau.Negociant_Adresse2 = concatString(" ", fHPesee.FGDestination_CodePostal, fHPesee.FGDestination_Ville);
                                    try
                                    {
                                        var item = d.FGDestination.FirstOrDefault(w => w.Id == fHPesee.FGDestination_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGDestination");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Negociant_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Negociant_Mail = item.Email;
                                            bordereau.Negociant_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Negociant_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Negociant_Pays = fHPesee.FGDestination_FGPays_Id;
                                    bordereau.Negociant_Siren = fHPesee.FGDestination_Siret;
                                    bordereau.Negociant_Nom = fHPesee.FGDestination_Designation;
                                    break;
                                // Only the FGNegociant and FGTransporteur sources carry receipt
                                // data. For them the receipt number, department, exemption and
                                // validity limit are copied too; every other source leaves those
                                // four fields unset.
                                case ParametrageActiviteBordereau.FromTable.FGNegociant:
                                    bordereau.Negociant_Adresse1 = concatString(" ", fHPesee.FGNegociant_Adresse1, fHPesee.FGNegociant_Adresse2, fHPesee.FGNegociant_Adresse3);
                                    bordereau.Negociant_Adresse2 = concatString(" ", fHPesee.FGNegociant_CodePostal, fHPesee.FGNegociant_Ville);
                                    try
                                    {
                                        var item = d.FGNegociant.FirstOrDefault(w => w.Id == fHPesee.FGNegociant_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGNegociant");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Negociant_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Negociant_Mail = item.Email;
                                            bordereau.Negociant_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Negociant_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Negociant_Pays = fHPesee.FGNegociant_FGPays_Id;
                                    bordereau.Negociant_Recepisse = fHPesee.FGNegociant_Recepisse;
                                    bordereau.Negociant_Siren = fHPesee.FGNegociant_Siret;
                                    bordereau.Negociant_Nom = fHPesee.FGNegociant_Designation;
                                    // The receipt's department, exemption and expiry date are
                                    // copied from the weighing's négociant copy with no check on
                                    // their values.
                                    bordereau.Negociant_Departement = fHPesee.FGNegociant_DepartementRecepisse;
                                    bordereau.Negociant_ExemptionRecepisse = fHPesee.FGNegociant_ExemptionRecepisse;
                                    bordereau.Negociant_LimiteValidite = fHPesee.FGNegociant_DateEcheanceRecepisse;
                                    break;
                                // Same pattern, using the FGOrigine_ copies and the live FGOrigine
                                // row.
                                case ParametrageActiviteBordereau.FromTable.FGOrigine:
                                    bordereau.Negociant_Adresse1 = concatString(" ", fHPesee.FGOrigine_Adresse1, fHPesee.FGOrigine_Adresse2, fHPesee.FGOrigine_Adresse3);
                                    bordereau.Negociant_Adresse2 = concatString(" ", fHPesee.FGOrigine_CodePostal, fHPesee.FGOrigine_Ville);
                                    try
                                    {
                                        var item = d.FGOrigine.FirstOrDefault(w => w.Id == fHPesee.FGOrigine_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGOrigine");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Negociant_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Negociant_Mail = item.Email;
                                            bordereau.Negociant_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Negociant_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Negociant_Pays = fHPesee.FGOrigine_FGPays_Id;
                                    bordereau.Negociant_Siren = fHPesee.FGOrigine_Siret;
                                    bordereau.Negociant_Nom = fHPesee.FGOrigine_Designation;
                                    break;
                                // Transporteur as négociant: its Siren and its receipt number,
                                // department, exemption and expiry date are copied, as in the
                                // FGNegociant case.
                                case ParametrageActiviteBordereau.FromTable.FGTransporteur:
                                    bordereau.Negociant_Adresse1 = concatString(" ", fHPesee.FGTransporteur_Adresse1, fHPesee.FGTransporteur_Adresse2, fHPesee.FGTransporteur_Adresse3);
                                    bordereau.Negociant_Adresse2 = concatString(" ", fHPesee.FGTransporteur_CodePostal, fHPesee.FGTransporteur_Ville);
                                    try
                                    {
                                        var item = d.FGTransporteur.FirstOrDefault(w => w.Id == fHPesee.FGTransporteur_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTransporteur");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Negociant_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Negociant_Mail = item.Email;
                                            bordereau.Negociant_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Negociant_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Negociant_Pays = fHPesee.FGTransporteur_FGPays_Id;
                                    bordereau.Negociant_Recepisse = fHPesee.FGTransporteur_Recepisse;
                                    bordereau.Negociant_Siren = fHPesee.FGTransporteur_Siren;
                                    bordereau.Negociant_Nom = fHPesee.FGTransporteur_Designation;
                                    bordereau.Negociant_Departement = fHPesee.FGTransporteur_DepartementRecepisse;
                                    bordereau.Negociant_ExemptionRecepisse = fHPesee.FGTransporteur_ExemptionRecepisse;
                                    bordereau.Negociant_LimiteValidite = fHPesee.FGTransporteur_DateEcheanceRecepisse;
                                    break;
                                // Same pattern, using the FGTiers_ copies and the live FGTiers
                                // row; no receipt data.
                                case ParametrageActiviteBordereau.FromTable.FGTiers:
                                    bordereau.Negociant_Adresse1 = concatString(" ", fHPesee.FGTiers_Adresse1, fHPesee.FGTiers_Adresse2, fHPesee.FGTiers_Adresse3);
                                    bordereau.Negociant_Adresse2 = concatString(" ", fHPesee.FGTiers_CodePostal, fHPesee.FGTiers_Ville);
                                    try
                                    {
                                        var item = d.FGTiers.FirstOrDefault(w => w.Id == fHPesee.FGTiers_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTiers");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Negociant_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Negociant_Mail = item.Email;
                                            bordereau.Negociant_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Negociant_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Negociant_Pays = fHPesee.FGTiers_FGPays_Id;
                                    bordereau.Negociant_Siren = fHPesee.FGTiers_Siret;
                                    bordereau.Negociant_Nom = fHPesee.FGTiers_Designation;
                                    break;
                            }
                        }
                        catch (Exception) { }

                        // The weighing's vehicle id goes unchanged into the registration field. It
                        // is set outside any try, before the transporteur block.
                        bordereau.Transporteur_Immatriculation = fHPesee.FGVehicule_Id;
                        // Only the date part of the weighing's DateHeure is kept. A weighing at
                        // 14:30 gives that day at midnight; with no DateHeure the pick-up date
                        // stays unset.
                        if (fHPesee.DateHeure.HasValue)
                            bordereau.Transporteur_DatePriseEnCharge = fHPesee.DateHeure.Value.Date;
                        try
                        {
                            // The transporteur block mirrors the négociant block field for field.
                            // Only the FGTransporteur case adds the transport mode label. There is
                            // no default branch.
                            switch (parametrage.ToTransporteur)
                            {
                                // Activity as transporteur: the contact lookup has its own try,
                                // and country, Siren and name are set after it.
                                case ParametrageActiviteBordereau.FromTable.PAActivite:
                                    bordereau.Transporteur_Adresse1 = concatString(" ", activite.Adresse1, activite.Adresse2, activite.Adresse3);
                                    bordereau.Transporteur_Adresse2 = concatString(" ", activite.CodePostal, activite.Ville);
                                    try
                                    {
                                        _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == activite.Civilite && w.RefChamp == "Civilite" && w.RefTable == "PAActivite");
                                        if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                        bordereau.Transporteur_Contact = concatString(" ", civilite, activite.Nom, activite.Prenom);
                                        bordereau.Transporteur_Mail = activite.Mail;
                                        bordereau.Transporteur_Tel = activite.Telephone;
                                        bordereau.Transporteur_Fax = activite.Fax;
                                    }
                                    catch (Exception) { }
                                    if (activite.FGPays != null)
                                        bordereau.Transporteur_Pays = activite.FGPays.Id;
                                    // The activity's Siret is stored in the transporteur Siren
                                    // field.
                                    bordereau.Transporteur_Siren = activite.Siret;
                                    bordereau.Transporteur_Nom = activite.Designation;
                                    break;
                                // Address first, contact from the live chantier row, then country,
                                // Siren and name from the weighing's copies.
                                case ParametrageActiviteBordereau.FromTable.FGChantier:
                                    bordereau.Transporteur_Adresse1 = concatString(" ", fHPesee.FGChantier_Adresse1, fHPesee.FGChantier_Adresse2, fHPesee.FGChantier_Adresse3);
                                    bordereau.Transporteur_Adresse2 = concatString(" ", fHPesee.FGChantier_CodePostal, fHPesee.FGChantier_Ville);
                                    try
                                    {
                                        var item = d.FGChantier.FirstOrDefault(w => w.Id == fHPesee.FGChantier_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGChantier");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Transporteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Transporteur_Mail = item.Email;
                                            bordereau.Transporteur_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Transporteur_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Transporteur_Pays = fHPesee.FGChantier_FGPays_Id;
                                    bordereau.Transporteur_Siren = fHPesee.FGChantier_Siret;
                                    bordereau.Transporteur_Nom = fHPesee.FGChantier_Designation;
                                    break;
                                // Same pattern, using the FGDestination_ copies and the live
                                // FGDestination row.
                                case ParametrageActiviteBordereau.FromTable.FGDestination:
                                    bordereau.Transporteur_Adresse1 = concatString(" ", fHPesee.FGDestination_Adresse1, fHPesee.FGDestination_Adresse2, fHPesee.FGDestination_Adresse3);
                                    bordereau.Transporteur_Adresse2 = concatString(" ", fHPesee.FGDestination_CodePostal, fHPesee.FGDestination_Ville);
                                    try
                                    {
                                        var item = d.FGDestination.FirstOrDefault(w => w.Id == fHPesee.FGDestination_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGDestination");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Transporteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Transporteur_Mail = item.Email;
                                            bordereau.Transporteur_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Transporteur_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Transporteur_Pays = fHPesee.FGDestination_FGPays_Id;
                                    bordereau.Transporteur_Siren = fHPesee.FGDestination_Siret;
                                    bordereau.Transporteur_Nom = fHPesee.FGDestination_Designation;
                                    break;
                                // Same pattern, using the FGNegociant_ copies and the live row,
                                // plus the receipt fields below.
                                case ParametrageActiviteBordereau.FromTable.FGNegociant:
                                    bordereau.Transporteur_Adresse1 = concatString(" ", fHPesee.FGNegociant_Adresse1, fHPesee.FGNegociant_Adresse2, fHPesee.FGNegociant_Adresse3);
                                    bordereau.Transporteur_Adresse2 = concatString(" ", fHPesee.FGNegociant_CodePostal, fHPesee.FGNegociant_Ville);
                                    try
                                    {
                                        var item = d.FGNegociant.FirstOrDefault(w => w.Id == fHPesee.FGNegociant_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGNegociant");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Transporteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Transporteur_Mail = item.Email;
                                            bordereau.Transporteur_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Transporteur_Fax = item.Fax;
                                        }
                                    }

                                    catch (Exception) { }
                                    // Receipt number, department, exemption and expiry come from
                                    // the weighing's négociant copy, as in the négociant block.
                                    bordereau.Transporteur_Pays = fHPesee.FGNegociant_FGPays_Id;
                                    bordereau.Transporteur_Recepisse = fHPesee.FGNegociant_Recepisse;
                                    bordereau.Transporteur_Siren = fHPesee.FGNegociant_Siret;
                                    bordereau.Transporteur_Nom = fHPesee.FGNegociant_Designation;
                                    bordereau.Transporteur_Departement = fHPesee.FGNegociant_DepartementRecepisse;
                                    bordereau.Transporteur_ExemptionRecepisse = fHPesee.FGNegociant_ExemptionRecepisse;
                                    bordereau.Transporteur_LimiteValidite = fHPesee.FGNegociant_DateEcheanceRecepisse;
                                    break;
                                // Same pattern, using the FGOrigine_ copies and the live FGOrigine
                                // row; no receipt data.
                                case ParametrageActiviteBordereau.FromTable.FGOrigine:
                                    bordereau.Transporteur_Adresse1 = concatString(" ", fHPesee.FGOrigine_Adresse1, fHPesee.FGOrigine_Adresse2, fHPesee.FGOrigine_Adresse3);
                                    bordereau.Transporteur_Adresse2 = concatString(" ", fHPesee.FGOrigine_CodePostal, fHPesee.FGOrigine_Ville);
                                    try
                                    {
                                        var item = d.FGOrigine.FirstOrDefault(w => w.Id == fHPesee.FGOrigine_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGOrigine");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Transporteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Transporteur_Mail = item.Email;
                                            bordereau.Transporteur_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Transporteur_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Transporteur_Pays = fHPesee.FGOrigine_FGPays_Id;
                                    bordereau.Transporteur_Siren = fHPesee.FGOrigine_Siret;
                                    bordereau.Transporteur_Nom = fHPesee.FGOrigine_Designation;
                                    break;
                                // The transporteur as its own source: receipt data plus a
                                // transport mode label, which no other case sets.
                                case ParametrageActiviteBordereau.FromTable.FGTransporteur:
                                    bordereau.Transporteur_Adresse1 = concatString(" ", fHPesee.FGTransporteur_Adresse1, fHPesee.FGTransporteur_Adresse2, fHPesee.FGTransporteur_Adresse3);
                                    bordereau.Transporteur_Adresse2 = concatString(" ", fHPesee.FGTransporteur_CodePostal, fHPesee.FGTransporteur_Ville);
                                    try
                                    {
                                        var item = d.FGTransporteur.FirstOrDefault(w => w.Id == fHPesee.FGTransporteur_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTransporteur");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Transporteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Transporteur_Mail = item.Email;
                                            bordereau.Transporteur_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Transporteur_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Transporteur_Pays = fHPesee.FGTransporteur_FGPays_Id;
                                    bordereau.Transporteur_Recepisse = fHPesee.FGTransporteur_Recepisse;
                                    bordereau.Transporteur_Siren = fHPesee.FGTransporteur_Siren;
                                    bordereau.Transporteur_Nom = fHPesee.FGTransporteur_Designation;
                                    bordereau.Transporteur_Departement = fHPesee.FGTransporteur_DepartementRecepisse;
                                    bordereau.Transporteur_ExemptionRecepisse = fHPesee.FGTransporteur_ExemptionRecepisse;
                                    bordereau.Transporteur_LimiteValidite = fHPesee.FGTransporteur_DateEcheanceRecepisse;
                                    // A separate try, so a failing mode lookup keeps every
                                    // transporteur field set above.
                                    try
                                    {
                                        // Starts empty rather than null, so a missing Z_Liste row
                                        // stores an empty label rather than leaving the field
                                        // unset.
                                        string libelleModeTransport = "";
                                        // Looks up the weighing's FGTransporteur_ModeTransport
                                        // code in Z_Liste under field ModeTransport. This is the
                                        // same code-to-message scheme used for the titles.
                                        _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == fHPesee.FGTransporteur_ModeTransport && w.RefChamp == "ModeTransport" && w.RefTable == "FGTransporteur");
                                        if (_Z_Liste != null) libelleModeTransport = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                        bordereau.Transporteur_LibelleModeTransport = libelleModeTransport;
                                    }
                                    catch (Exception) { }

                                    break;
                                // Same pattern, using the FGTiers_ copies and the live FGTiers
                                // row; no receipt data.
                                case ParametrageActiviteBordereau.FromTable.FGTiers:
                                    bordereau.Transporteur_Adresse1 = concatString(" ", fHPesee.FGTiers_Adresse1, fHPesee.FGTiers_Adresse2, fHPesee.FGTiers_Adresse3);
                                    bordereau.Transporteur_Adresse2 = concatString(" ", fHPesee.FGTiers_CodePostal, fHPesee.FGTiers_Ville);
                                    try
                                    {
                                        var item = d.FGTiers.FirstOrDefault(w => w.Id == fHPesee.FGTiers_Id);
                                        if (item != null)
                                        {
                                            _Z_Liste = d.Z_Liste.FirstOrDefault(w => w.NoParam == item.Civilite && w.RefChamp == "Civilite" && w.RefTable == "FGTiers");
                                            if (_Z_Liste != null) civilite = EvbeRel.API.Messages.getMessage(_Z_Liste.PMessage_Id,false);
                                            bordereau.Transporteur_Contact = concatString(" ", civilite, item.Nom, item.Prenom);
                                            bordereau.Transporteur_Mail = item.Email;
                                            bordereau.Transporteur_Tel = item.Tel ?? item.Mobile;
                                            bordereau.Transporteur_Fax = item.Fax;
                                        }
                                    }
                                    catch (Exception) { }
                                    bordereau.Transporteur_Pays = fHPesee.FGTiers_FGPays_Id;
                                    bordereau.Transporteur_Siren = fHPesee.FGTiers_Siret;
                                    bordereau.Transporteur_Nom = fHPesee.FGTiers_Designation;
                                    break;
                            }
                        }
                        catch (Exception) { }

                        // The waste block is filled straight from the weighing, whatever the
                        // parametrage says. It has no inner try, so an exception here skips the
                        // remaining waste fields and the defaults below, and the outer catch
                        // returns what was set so far.
                        bordereau.Dechet_CodeDechet = fHPesee.FGCodeNomenclatureDechet_Id;
                        bordereau.Dechet_CodeONU = fHPesee.FGCodeONU_Id;
                        // The UN code's designation becomes the second regulatory mention. An
                        // empty or null value is replaced by the default further down.
                        bordereau.Dechet_MentionsReglements2 = fHPesee.FGCodeONU_Designation;
                        // Every bordereau built here is marked hazardous, and its quantity type is
                        // fixed at 0 below.
                        bordereau.Dechet_Dangereux = true;
                        bordereau.Dechet_Conditionnement = fHPesee.FGConditionnement_TypeConditionnement;
                        bordereau.Dechet_ConditionnementDescription = fHPesee.FGConditionnement_Designation;
                        // Package count is fixed at 1 for every bordereau built here.
                        bordereau.Dechet_ConditionnementNombreColis = 1;
                        bordereau.Dechet_Consistance = fHPesee.FGProduit_Consistance;
                        bordereau.Dechet_Nom = fHPesee.FGProduit_Designation;
                        bordereau.Dechet_PolluantOrganiquePersistant = fHPesee.FGProduit_PolluantOrganiquePersistant;
                        // Quantity is the absolute value of PoidsNet divided by 1000, so a net
                        // weight of -2500 gives 2.5, or 2 if PoidsNet is an integer type, since
                        // the division happens before Math.Abs. With no net weight the quantity
                        // stays unset.
                        if(fHPesee.PoidsNet.HasValue)
                            bordereau.Dechet_Quantite = Math.Abs(fHPesee.PoidsNet.Value / 1000);
                        bordereau.Dechet_TypeQuantite = 0;

                        // Fallbacks come from static defaults on ParametrageActiviteBordereau and
                        // apply only to values still null or empty. MentionsReglements1 is not set
                        // anywhere above, so it takes the default on every bordereau built here.
                        if (string.IsNullOrEmpty(bordereau.Dechet_MentionsReglements1))
                            bordereau.Dechet_MentionsReglements1 = ParametrageActiviteBordereau.Dechet_MentionsReglements1;
                        // Applies when the weighing's UN code designation was null or empty.
                        if (string.IsNullOrEmpty(bordereau.Dechet_MentionsReglements2))
                            bordereau.Dechet_MentionsReglements2 = ParametrageActiviteBordereau.Dechet_MentionsReglements2;
                        // Applies when the weighing has no conditionnement type.
                        if (!bordereau.Dechet_Conditionnement.HasValue)
                            bordereau.Dechet_Conditionnement = ParametrageActiviteBordereau.Dechet_Conditionnement;
                        if (!bordereau.Dechet_ConditionnementNombreColis.HasValue)
                            bordereau.Dechet_ConditionnementNombreColis = ParametrageActiviteBordereau.Dechet_ConditionnementNombreColis;

                    }
                }
            }
            catch (Exception) { }
            return bordereau;
        }



        /// <summary>
        /// Reports whether a bordereau already points at this weighing, using the FHMouvement_Id
        /// key that CreationBordereau writes. It returns (true, Numero) for a match and (false,
        /// null) otherwise. A null argument or a database error also gives (false, null), so a
        /// failure reads the same as no bordereau. When a match is found, its Numero may itself be
        /// null.
        /// </summary>
        public static Tuple<bool,string> ExisteBordereau(FHPesees fHPesees)
        {
            // These defaults are returned when no bordereau matches or the query throws.
            bool b = false;
            string numBordereau = null;
            FHBordereau bordereau;
            try
            {
                using (var d = new workEntities())
                {
                    // If several bordereaux share the weighing id, FirstOrDefault returns one of
                    // them without any ordering, so which Numero comes back is not fixed.
                    bordereau = d.FHBordereau.FirstOrDefault(w=>w.FHMouvement_Id == fHPesees.Id);
                    if (bordereau != null)
                    {
                        b = true;
                        numBordereau = bordereau.Numero;
                    }
                }
            }
            catch (Exception) { }
            var result = new Tuple<bool,string>(b,numBordereau);
            return result;
        }

        /// <summary>
        /// Joins the non-empty parts with separateur, in order. Null and empty strings are skipped
        /// without adding a separator, so (" ", "A", "", null, "B") gives "A B". If every part is
        /// empty, or none is given, the result is null rather than an empty string, and the
        /// bordereau field it feeds stays null.
        /// </summary>
        private static string concatString(string separateur, params string[] s)
        {
            string result = null;
            foreach (var t in s)
            {
                if (!string.IsNullOrEmpty(t))
                {
                    // The first part kept starts the result, and each later one is preceded by the
                    // separator. A whitespace-only part such as " " counts as non-empty and is
                    // kept, adding extra spaces.
                    if ( string.IsNullOrEmpty(result)) result = t;
                    else result += separateur + t;
                }
            }
            return result;
        }
    }

}
