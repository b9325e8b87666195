/*
 * Turns the file fields configured on a Pesee's PAActivite into SaisieClavier input steps. It
 * decides from the Pesee's current values which of those fields still have to be asked, supplies
 * the candidate values for each field, and writes an accepted value back onto the Pesee.
 * ConstructionSaisies and SaisieAEffectuer share one decision rule built on DonneeDejaRenseignee
 * and DonneeRenseignee, and every SaisieClavier receives the caller's list and validation
 * delegates. ConstructionListe and ValiditationSaisie each reload the PAActivite_Fichier by its
 * Guid and branch on PGFichier.Table. No state is kept between calls: everything comes from the
 * Pesee, the repository, Parametres and the NbMaxRemorque and NbMaxContainer settings, and many
 * failures are caught and logged through GestionEvenement, so callers get an empty, partial or
 * default result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using ZennoTor.Actions;
using ZennoTor.Saisies;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Messages;
using VelvaVo.Parametrage;


namespace VelvaVo.Processus.Etapes
{
    /// <summary>
    /// Every member is static and works only on its arguments, the repository and configuration.
    /// ValiditationSaisie is the only method here that calls the Pesee's set methods; the others
    /// only read the Pesee.
    /// </summary>
    public static class GestionSaisies
    {


        /// <summary>
        /// Builds the ordered list of input steps for one Pesee. Each PAActivite_Fichier of the
        /// activity is reloaded and checked against the effective weighing type and against what
        /// the Pesee already holds. It then becomes one SaisieClavier, or several numbered ones for
        /// FGContainer and FGRemorque. FonctionGetListe and FonctionValidationSaisie are not called
        /// here; they are handed unchanged to every step. The returned list is never null.
        /// </summary>
        public static List<Saisie> ConstructionSaisies(Historiques.Pesee Pesee, 
            Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, object, List<String>> FonctionGetListe,
            Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, object, string, Tuple<bool, List<ActionEtape>>> FonctionValidationSaisie)
        {
            // Created before the try so that whatever was added before an exception is still
            // returned. For example, a failure while handling the third field yields the steps of
            // the first two.
            List<Saisie> listRetour = new List<Saisie>();
            try
            {
                // No activity or no file list gives an empty result. A null Pesee makes this check
                // throw; the outer catch logs it and the empty list is returned.
                if (Pesee.PAActivite != null && Pesee.PAActivite.PAActivite_Fichier != null)
                {
                    // Fields are visited in ascending Ordre. OrderBy is stable, so fields with
                    // equal Ordre keep the order of the collection. The loop item only supplies
                    // the Id; every decision below reads the freshly loaded record.
                    foreach (PAActivite_Fichier PAActivitePAActivite_Fichier in Pesee.PAActivite.PAActivite_Fichier.OrderBy(w => w.Ordre))
                    {
                        // Reset for every field, so a failed lookup cannot reuse the previous
                        // field's record.
                        PAActivite_Fichier PAActivite_Fichier = null;
                        // Starts empty for every field and only becomes non-empty when an existing
                        // value is to be prefilled. It is the last argument of each SaisieClavier
                        // built for the field.
                        String Saisie = "";
                        try
                        {
                            // A lookup that throws is ignored and leaves PAActivite_Fichier null,
                            // just as a lookup that finds nothing does. ajout then stays false, so
                            // the field is skipped without a log entry.
                            PAActivite_Fichier = Repository<PAActivite_Fichier>.GetFirstOrDefault(w => w.Id == PAActivitePAActivite_Fichier.Id);
                        }
                        catch (Exception Exception)
                        {

                        }

                        // Only set to true inside the switch, so a true value also guarantees that
                        // PAActivite_Fichier is not null when it is used after the if blocks.
                        bool ajout = false;

                        if (PAActivite_Fichier != null)
                        {
                            // A reloaded record without Ordre is skipped, even when its flags
                            // would ask for input.
                            if (PAActivite_Fichier.Ordre != null)
                            {

                                // For a PeseeAutonome, the value in
                                // saisieEtControlePourPeseeAutonome replaces the type, so an
                                // autonomous Pesee configured as PeseeSortie follows exactly the
                                // PeseeSortie branch. A value that matches no case, including
                                // PeseeAutonome itself, adds nothing because the switch has no
                                // default.
                                switch (Pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeAutonome ? Pesee.saisieEtControlePourPeseeAutonome : Pesee.TypePesee)
                                {
                                    // Inconnu never produces a step.
                                    case Historiques.Pesee.ETypePesee.Inconnu:
                                        break;
                                    case Historiques.Pesee.ETypePesee.PeseeEntree:
                                        // Rule shared by the three weighing types. The field must
                                        // first be enabled for this type. If the Pesee has no
                                        // value yet, the step is added empty. If it already has
                                        // one, the step is added only when
                                        // SaisieBorneAvecDonneePreRenseignee is true, and it is
                                        // then prefilled with that value. For example, FGTiers
                                        // enabled for PeseeEntree, with Pesee.FGTiers set and
                                        // prefilled input disabled, gives no step at all.
                                        if (PAActivite_Fichier.SaisiePeseeEntreeBorne == true)
                                        {
                                            // Asks whether the Pesee already carries a value for
                                            // this field's table. For FGRemorque and FGContainer,
                                            // that means the collection has reached its configured
                                            // maximum.
                                            if (DonneeDejaRenseignee(Pesee, PAActivite_Fichier.PGFichier))
                                            {
                                                if (PAActivite_Fichier.SaisieBorneAvecDonneePreRenseignee == true)
                                                {
                                                    ajout = true;
                                                    // DonneeRenseignee returns the CalcReference of the
                                                    // current value. It has no case for FGContainer and
                                                    // FGRemorque and returns an empty string for them,
                                                    // so those steps are never prefilled.
                                                    Saisie = DonneeRenseignee(Pesee, PAActivite_Fichier.PGFichier);
                                                }
                                            }
                                            else
                                            {
                                                // No existing value: the step is added and Saisie
                                                // stays empty.
                                                ajout = true;
                                            }
                                        }

                                        break;
                                    case Historiques.Pesee.ETypePesee.PeseeSortie:
                                        // Same rule as PeseeEntree, driven by
                                        // SaisiePeseeSortieBorne instead.
                                        if (PAActivite_Fichier.SaisiePeseeSortieBorne == true)
                                        {
                                            if (DonneeDejaRenseignee(Pesee, PAActivite_Fichier.PGFichier))
                                            {
                                                if (PAActivite_Fichier.SaisieBorneAvecDonneePreRenseignee == true)
                                                {
                                                    ajout = true;
                                                    Saisie = DonneeRenseignee(Pesee, PAActivite_Fichier.PGFichier);
                                                }
                                            }
                                            else
                                            {
                                                ajout = true;
                                            }
                                        }

                                        break;
                                    case Historiques.Pesee.ETypePesee.PeseeAvecTare:
                                        // Same rule again, driven by SaisiePeseeAvecTareBorne.
                                        if (PAActivite_Fichier.SaisiePeseeAvecTareBorne == true)
                                        {
                                            if (DonneeDejaRenseignee(Pesee, PAActivite_Fichier.PGFichier))
                                            {
                                                if (PAActivite_Fichier.SaisieBorneAvecDonneePreRenseignee == true)
                                                {
                                                    ajout = true;
                                                    Saisie = DonneeRenseignee(Pesee, PAActivite_Fichier.PGFichier);
                                                }
                                            }
                                            else
                                            {
                                                //OK RAS
                                                ajout = true;
                                            }
                                        }

                                        break;
                                }

                               
                            }
                        }

                        // FGContainer and FGRemorque get one step per allowed item. Every other
                        // table, FGCAP included, gets exactly one step.
                        if (ajout == true)
                        {
                            //on rempli les saisies
                            if (PAActivite_Fichier.PGFichier.Table == "FGContainer" ||
                                PAActivite_Fichier.PGFichier.Table == "FGRemorque")
                            {
                                // The step count comes from NbMaxContainer or NbMaxRemorque.
                                // Because the loop below starts at 1, a setting of 0 or less
                                // builds no step for the field.
                                int NbMaxSaisie = 1;
                                if (PAActivite_Fichier.PGFichier.Table == "FGContainer")
                                {
                                    // The same setting tells DonneeDejaRenseignee when the
                                    // containers count as complete. Changing it therefore changes
                                    // both the number of steps and when the field is skipped.
                                    NbMaxSaisie = Properties.Settings.Default.NbMaxContainer;
                                }
                                else
                                {
                                    NbMaxSaisie = Properties.Settings.Default.NbMaxRemorque;
                                }

                                // Numbering starts at 1 and is appended to the table name to pick
                                // the label: with NbMaxRemorque = 3, the steps use the labels of
                                // FGRemorque1, FGRemorque2 and FGRemorque3. All of them carry the
                                // same PAActivite_Fichier.Id, so each is validated against the
                                // same field, and all receive the same Saisie.
                                for (int remmorquenb = 1; remmorquenb <= NbMaxSaisie; remmorquenb++)
                                {
                                    // When SaisieBorneLibre is false, both of the two boolean
                                    // arguments before FonctionGetListe are true; otherwise both
                                    // are false. The other constant arguments are identical for
                                    // every SaisieClavier built in this class.
                                    listRetour.Add(new ZennoTor.Saisies.SaisieClavier(PAActivite_Fichier.Id, true, true,
                                        MessagesBorne.GetIdLibelleTable(PAActivite_Fichier.PGFichier.Table + remmorquenb.ToString()),
                                        3, false,
                                        15, 4, 1, PAActivite_Fichier.SaisieBorneLibre == false ? true : false, PAActivite_Fichier.SaisieBorneLibre == false ? true : false, FonctionGetListe,
                                        FonctionValidationSaisie, Saisie));
                                }
                            }
                            else
                            {
                                // Single step labelled by the table name itself, for example
                                // FGTiers, with the same arguments as the numbered steps.
                                listRetour.Add(new ZennoTor.Saisies.SaisieClavier(PAActivite_Fichier.Id, true, true,
                                    MessagesBorne.GetIdLibelleTable(PAActivite_Fichier.PGFichier.Table),
                                    3, false,
                                    15, 4, 1, PAActivite_Fichier.SaisieBorneLibre == false ? true : false, PAActivite_Fichier.SaisieBorneLibre == false ? true : false, FonctionGetListe,
                                    FonctionValidationSaisie, Saisie));
                            }
                        }

                    }
                }
            }
            catch (Exception Exception)
            {
                // Logs the exception message with the method's own name, taken from a new
                // StackFrame, giving GestionSaisies.ConstructionSaisies. It then falls through to
                // return whatever was collected.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception,
                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            return listRetour;
        }

        /// <summary>
        /// Tells whether one step, identified by the Id object a SaisieClavier carries, still has
        /// to be asked for this Pesee, using the same per-type rule as ConstructionSaisies. It
        /// leans towards asking: whenever the decision cannot be made, it returns true.
        /// </summary>
        public static bool SaisieAEffectuer(Historiques.Pesee Pesee, object Id)
        {
            // True is the answer when the activity has no file list, when Id is not a Guid, when
            // the record is not found or its lookup throws, or when any exception occurs, as a
            // null Pesee triggers. None of these cases is logged. The int -1 used by
            // ConstructionSaisieActivite is not a Guid, so it also gives true.
            bool retour = true;
            try
            {
                if (Pesee.PAActivite != null && Pesee.PAActivite.PAActivite_Fichier != null)
                {
                    // Stays null unless Id is a Guid whose record is found.
                    PAActivite_Fichier PAActivite_Fichier = null;
                    try
                    {
                        if (Id is Guid)
                        {
                            // Id is a boxed Guid here, so the cast through Guid? unboxes it. The
                            // local copy is what the lookup lambda captures.
                            Guid GuidID = (Guid)(Id as Guid?);
                            PAActivite_Fichier = Repository<PAActivite_Fichier>.GetFirstOrDefault(w => w.Id == GuidID);
                        }
                    }
                    catch (Exception Exception)
                    {

                    }

                    // Without a record there is nothing to judge, and retour keeps its default of
                    // true.
                    if (PAActivite_Fichier != null)
                    {
                        bool ajout = false;
                        // Same decision as in ConstructionSaisies, except that Ordre is not
                        // checked here. A PeseeAutonome again switches on
                        // saisieEtControlePourPeseeAutonome.
                        switch (Pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeAutonome ? Pesee.saisieEtControlePourPeseeAutonome : Pesee.TypePesee)
                        {
                            case Historiques.Pesee.ETypePesee.PeseeEntree:
                                if (PAActivite_Fichier.SaisiePeseeEntreeBorne == true)
                                {
                                    if (DonneeDejaRenseignee(Pesee, PAActivite_Fichier.PGFichier))
                                    {
                                        if (PAActivite_Fichier.SaisieBorneAvecDonneePreRenseignee == true)
                                        {
                                            ajout = true;
                                            string s = DonneeRenseignee(Pesee, PAActivite_Fichier.PGFichier);
                                        }
                                    }
                                    else
                                    {
                                        ajout = true;
                                    }
                                }

                                break;
                            case Historiques.Pesee.ETypePesee.PeseeSortie:
                                if (PAActivite_Fichier.SaisiePeseeSortieBorne == true)
                                {
                                    if (DonneeDejaRenseignee(Pesee, PAActivite_Fichier.PGFichier))
                                    {
                                        if (PAActivite_Fichier.SaisieBorneAvecDonneePreRenseignee == true)
                                        {
                                            ajout = true;
                                            string s = DonneeRenseignee(Pesee, PAActivite_Fichier.PGFichier);
                                        }
                                    }
                                    else
                                    {
                                        ajout = true;
                                    }
                                }

                                break;
                            case Historiques.Pesee.ETypePesee.PeseeAvecTare:
                                if (PAActivite_Fichier.SaisiePeseeAvecTareBorne == true)
                                {
                                    if (DonneeDejaRenseignee(Pesee, PAActivite_Fichier.PGFichier))
                                    {
                                        if (PAActivite_Fichier.SaisieBorneAvecDonneePreRenseignee == true)
                                        {
                                            ajout = true;
                                            string s = DonneeRenseignee(Pesee, PAActivite_Fichier.PGFichier);
                                        }
                                    }
                                    else
                                    {
                                        //OK RAS
                                        ajout = true;
                                    }
                                }

                                break;
                            case Historiques.Pesee.ETypePesee.Inconnu:
                                break;
                        }

                        // The switch decides once the record is found; Inconnu or an unmatched
                        // type gives false.
                        retour = ajout;
                    }
                }
            }
            catch (Exception Exception)
            {
            }

            return retour;
        }

        /// <summary>
        /// Builds the single step used to choose the activity itself. It carries the Id -1 rather
        /// than a PAActivite_Fichier Guid, starts with an empty value and has both boolean options
        /// on. getListeActivite and FonctionValidationSaisie are only passed through.
        /// </summary>
        public static List<Saisie> ConstructionSaisieActivite(
            Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, object, List<String>> getListeActivite,
            Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, object, string, Tuple<bool, List<ActionEtape>>> FonctionValidationSaisie)
        {
            List<Saisie> listRetour = new List<Saisie>();
            try
            {
                // Parametres.ModeFonctionnementActivite selects only the label. 1 uses the
                // FGProduit table label, 2 the FGTiers label, and any other value, 0 included, the
                // MessageConstruitActivite message.
                if (Parametres.ModeFonctionnementActivite == 1)
                {
                    // FGProduit label, Id -1, empty prefill; the remaining arguments match every
                    // other step built here.
                    listRetour.Add(new SaisieClavier(-1, true, true,
                        MessagesBorne.GetIdLibelleTable("FGProduit"), 3,
                        false, 15, 4, 1, true, true, getListeActivite, FonctionValidationSaisie,
                        ""));
                }
                else if (Parametres.ModeFonctionnementActivite == 2)
                {
                    listRetour.Add(new SaisieClavier(-1, true, true,
                        MessagesBorne.GetIdLibelleTable("FGTiers"), 3,
                        false, 15, 4, 1, true, true, getListeActivite, FonctionValidationSaisie,
                        ""));
                }
                else
                {
                    listRetour.Add(new SaisieClavier(-1, true, true,
                        MessagesBorne.GetIdMessage(MessagesBorne.EMessageBorne.MessageConstruitActivite), 3,
                        false, 15, 4, 1, true, true, getListeActivite, FonctionValidationSaisie,
                        ""));
                }
            }
            catch (Exception Exception)
            {
                // An exception from a label lookup or from the constructor is logged, and the list
                // is returned empty, so the caller gets no activity step.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception,
                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            return listRetour;
        }

        /// <summary>
        /// Reports whether the Pesee already holds a value for the table named by PGFichier.Table.
        /// ConstructionSaisies and SaisieAEffectuer call it to choose between asking, prefilling
        /// and skipping a field. A null Pesee or PGFichier, or a table without a case here such as
        /// FGCAP, gives false, which those callers treat as not yet filled.
        /// </summary>
        public static bool DonneeDejaRenseignee(Historiques.Pesee Pesee, PGFichier PGFichier)
        {
            // Remains false unless a case below finds a value.
            bool retour = false;
            if (Pesee != null && PGFichier != null)
            {
                // Table names are matched exactly, case included, so a name that differs only in
                // case falls through to false.
                switch (PGFichier.Table)
                {
                    case "FGChantier":
                        // For single-valued tables, any non-null reference counts as filled.
                        if (Pesee.FGChantier != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGProduit":
                        if (Pesee.FGProduit != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGTiers":
                        if (Pesee.FGTiers != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGTransporteur":
                        if (Pesee.FGTransporteur != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGNegociant":
                        if (Pesee.FGNegociant != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGOrigine":
                        if (Pesee.FGOrigine != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGDestination":
                        if (Pesee.FGDestination != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGVehicule":
                        if (Pesee.FGVehicule != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGTournee":
                        if (Pesee.FGTournee != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGRemorque":
                        // A collection counts as filled only when full. With NbMaxRemorque = 2,
                        // one FGRemorque gives false, so the steps are built again, and two give
                        // true. A NbMaxRemorque of 0 makes even an empty list count as filled, but
                        // a null list never does.
                        if (Pesee.FGRemorque != null && Pesee.FGRemorque.Count >= Properties.Settings.Default.NbMaxRemorque)
                        {
                            retour = true;
                        }
                        break;
                    case "FGContainer":
                        // Same rule for FGContainer, measured against NbMaxContainer.
                        if (Pesee.FGContainer != null && Pesee.FGContainer.Count >= Properties.Settings.Default.NbMaxContainer)
                        {
                            retour = true;
                        }
                        break;
                    case "FGFichier1":
                        if (Pesee.FGFichier1 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier2":
                        if (Pesee.FGFichier2 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier3":
                        if (Pesee.FGFichier3 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier4":
                        if (Pesee.FGFichier4 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier5":
                        if (Pesee.FGFichier5 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier6":
                        if (Pesee.FGFichier6 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier7":
                        if (Pesee.FGFichier7 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier8":
                        if (Pesee.FGFichier8 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGFichier9":
                        if (Pesee.FGFichier9 != null)
                        {
                            retour = true;
                        }

                        break;
                    case "FGSensMouvement":
                        if (Pesee.FGSensMouvement != null)
                        {
                            retour = true;
                        }

                        break;
                }
            }

            return retour;
        }

        /// <summary>
        /// Returns the text used to prefill a step for the table named by PGFichier.Table. It
        /// returns an empty string when the Pesee or PGFichier is null, when the table has no case
        /// (FGRemorque, FGContainer and FGCAP have none), or when the Pesee has no value for it.
        /// </summary>
        public static string DonneeRenseignee(Historiques.Pesee Pesee, PGFichier PGFichier)
        {
            // The empty string is also the result for every case whose entity is null on the
            // Pesee.
            String retour = "";
            // Held at true, so each case below takes its CalcReference branch; the Id branches run
            // only if this initial value is changed.
            bool ModeValeurReference = true;
            if (Pesee != null && PGFichier != null)
            {
                switch (PGFichier.Table)
                {
                    case "FGChantier":
                        if (Pesee.FGChantier != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                // CalcReference is the same property ConstructionListe puts in its
                                // lists, so a prefilled value has the same form as a value picked
                                // from the list.
                                retour = Pesee.FGChantier.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGChantier.Id;
                            }
                        }

                        break;
                    case "FGProduit":
                        if (Pesee.FGProduit != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGProduit.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGProduit.Id;
                            }
                        }

                        break;
                    case "FGTiers":
                        if (Pesee.FGTiers != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGTiers.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGTiers.Id;
                            }
                        }

                        break;
                    case "FGTransporteur":
                        if (Pesee.FGTransporteur != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGTransporteur.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGTransporteur.Id;
                            }
                        }

                        break;
                    case "FGNegociant":
                        if (Pesee.FGNegociant != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGNegociant.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGNegociant.Id;
                            }
                        }

                        break;
                    case "FGOrigine":
                        if (Pesee.FGOrigine != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGOrigine.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGOrigine.Id;
                            }
                        }

                        break;
                    case "FGDestination":
                        if (Pesee.FGDestination != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGDestination.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGDestination.Id;
                            }
                        }

                        break;
                    case "FGVehicule":
                        if (Pesee.FGVehicule != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGVehicule.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGVehicule.Id;
                            }
                        }

                        break;
                    case "FGTournee":
                        if (Pesee.FGTournee != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGTournee.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGTournee.Id;
                            }
                        }

                        break;
                    case "FGFichier1":
                        if (Pesee.FGFichier1 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier1.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier1.Id;
                            }
                        }

                        break;
                    case "FGFichier2":
                        if (Pesee.FGFichier2 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier2.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier2.Id;
                            }
                        }

                        break;
                    case "FGFichier3":
                        if (Pesee.FGFichier3 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier3.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier3.Id;
                            }
                        }

                        break;
                    case "FGFichier4":
                        if (Pesee.FGFichier4 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier4.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier4.Id;
                            }
                        }

                        break;
                    case "FGFichier5":
                        if (Pesee.FGFichier5 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier5.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier5.Id;
                            }
                        }

                        break;
                    case "FGFichier6":
                        if (Pesee.FGFichier6 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier6.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier6.Id;
                            }
                        }

                        break;
                    case "FGFichier7":
                        if (Pesee.FGFichier7 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier7.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier7.Id;
                            }
                        }

                        break;
                    case "FGFichier8":
                        if (Pesee.FGFichier8 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier8.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier8.Id;
                            }
                        }

                        break;
                    case "FGFichier9":
                        if (Pesee.FGFichier9 != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGFichier9.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGFichier9.Id;
                            }
                        }

                        break;
                    case "FGSensMouvement":
                        if (Pesee.FGSensMouvement != null)
                        {
                            if (ModeValeurReference == true)
                            {
                                retour = Pesee.FGSensMouvement.CalcReference;
                            }
                            else
                            {
                                retour = Pesee.FGSensMouvement.Id;
                            }
                        }

                        break;
                }
            }

            return retour;
        }

        /// <summary>
        /// Returns the candidate values, as CalcReference strings, for the step whose
        /// PAActivite_Fichier has the given Id. FGChantier and FGProduit are narrowed by what the
        /// Pesee already holds, and most of the other tables list their active rows. FGFichier1 to
        /// FGFichier9 and FGSensMouvement list every row. Each failure is logged as ExceptionBDD
        /// and leaves the list with what was gathered so far.
        /// </summary>
        public static List<string> ConstructionListe(Historiques.Pesee Pesee, Guid PAActivite_FichierId)
        {
            // Built before any lookup, so every exit path returns a list, never null, though
            // possibly empty.
            List<String> listRetour = new List<string>();
            PAActivite_Fichier PAActiviteFichier = null;
            try
            {
                // A failed lookup is logged but not rethrown; the null record then makes the
                // method return an empty list.
                PAActiviteFichier = Repository<PAActivite_Fichier>.GetFirstOrDefault(w => w.Id == PAActivite_FichierId);
            }
            catch (Exception Exception)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            // A null Pesee, a missing record or a record without PGFichier also gives an empty
            // list, and so does a table name that has no case below.
            if (Pesee != null && PAActiviteFichier != null)
            {
                if (PAActiviteFichier.PGFichier != null)
                {
                    switch (PAActiviteFichier.PGFichier.Table)
                    {
                        //fiche chantier
                        case "FGChantier":
                            // Badge restriction first: the chantiers linked to the Pesee's
                            // FGBadge, keeping only active ones.
                            List<String> listChantierBadge = new List<string>();//par badge chantier
                            if (Pesee.FGBadge != null)
                            {
                                try
                                {
                                    // Every FGBadge_Chantier row whose badge has the same Id as
                                    // the Pesee's badge.
                                    List<FGBadge_Chantier> listBadgeChantier =
                                        Repository<FGBadge_Chantier>.Get(
                                            w => w.FGBadge.Id == Pesee.FGBadge.Id);
                                    if (listBadgeChantier.Count > 0)
                                    {
                                        foreach (FGBadge_Chantier FGBadgeChantier in listBadgeChantier)
                                        {
                                            // Inactive chantiers are dropped, so a badge whose
                                            // chantiers are all inactive behaves like a badge with
                                            // none and falls back to the full list below.
                                            if (FGBadgeChantier.FGChantier.Actif == true)
                                            {
                                                listChantierBadge.Add(FGBadgeChantier.FGChantier.CalcReference);
                                            }
                                        }
                                    }
                                }
                                catch (Exception Exception)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                        Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }

                            // The badge list is used when it has at least one entry; otherwise
                            // every active FGChantier is offered. A badge lookup that throws
                            // before adding anything is logged and also leads to this fallback.
                            if (listChantierBadge.Count > 0)
                            {
                                foreach (String listChantierBadgeValeur in listChantierBadge)
                                {
                                    listRetour.Add(listChantierBadgeValeur);
                                }
                            }
                            else
                            {
                                try
                                {
                                    // All active chantiers, in the order the repository returns
                                    // them.
                                    List<FGChantier> listChantier = Repository<FGChantier>.Get(
                                        w => w.Actif == true);
                                    if (listChantier.Count > 0)
                                    {
                                        foreach (FGChantier FGChantier in listChantier)
                                        {
                                            listRetour.Add(FGChantier.CalcReference);
                                        }
                                    }
                                }
                                catch (Exception Exception)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                        Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }

                            break;

                        //fiche produit
                        case "FGProduit":
                            //par badge produit
                            List<String> listProduitBadge = new List<string>();
                            // Three independent restrictions on products. Each holds the
                            // CalcReference of active products linked to the Pesee's badge,
                            // chantier or tiers. A restriction whose source is null on the Pesee
                            // stays empty and is ignored when they are combined.
                            List<String> listProduitChantier = new List<string>();
                            List<String> listProduitTiers = new List<string>();
                            if (Pesee.FGBadge != null)
                            {
                                try
                                {
                                    // Links between the Pesee's badge and products, read the same
                                    // way as for chantiers.
                                    List<FGBadge_Produit> FGBadgeProduit =
                                        Repository<FGBadge_Produit>.Get(
                                            w => w.FGBadge.Id == Pesee.FGBadge.Id);
                                    if (FGBadgeProduit.Count > 0)
                                    {
                                        foreach (FGBadge_Produit FGBadgeProduitValeur in FGBadgeProduit)
                                        {
                                            if (FGBadgeProduitValeur.FGProduit.Actif == true)
                                            {
                                                listProduitBadge.Add(FGBadgeProduitValeur.FGProduit.CalcReference);
                                            }
                                        }
                                    }
                                }
                                catch (Exception Exception)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                        Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }

                            //par chantier
                            if (Pesee.FGChantier != null)
                            {
                                // Products linked to the FGChantier already set on the Pesee, so a
                                // chantier chosen in an earlier step narrows this list.
                                try
                                {
                                    List<FGChantier_Produit> FGChantiersProduit =
                                        Repository<FGChantier_Produit>.Get(
                                            w => w.FGChantier.Id == Pesee.FGChantier.Id);
                                    if (FGChantiersProduit.Count > 0)
                                    {
                                        foreach (FGChantier_Produit FGChantierProduitValeur in FGChantiersProduit)
                                        {
                                            if (FGChantierProduitValeur.FGProduit.Actif == true)
                                            {
                                                listProduitChantier.Add(
                                                    FGChantierProduitValeur.FGProduit.CalcReference);
                                            }
                                        }
                                    }
                                }
                                catch (Exception Exception)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                        Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }

                            //par tiers
                            if (Pesee.FGTiers != null)
                            {
                                // Products linked to the Pesee's FGTiers, filtered to active
                                // products the same way.
                                try
                                {
                                    List<FGTiers_Produit> FGTiersProduit =
                                        Repository<FGTiers_Produit>.Get(
                                            w => w.FGTiers.Id == Pesee.FGTiers.Id);
                                    if (FGTiersProduit.Count > 0)
                                    {
                                        foreach (FGTiers_Produit FGTiersProduitValeur in FGTiersProduit)
                                        {
                                            if (FGTiersProduitValeur.FGProduit.Actif == true)
                                            {
                                                listProduitTiers.Add(FGTiersProduitValeur.FGProduit.CalcReference);
                                            }
                                        }
                                    }
                                }
                                catch (Exception Exception)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                        Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }

                            // At least one restriction found something, so the result is the
                            // intersection of the non-empty ones. For example, badge {A, B, C}, an
                            // empty chantier list and tiers {B, C, D} give {B, C}, in badge order.
                            // If the non-empty restrictions share nothing, such as badge {A} and
                            // tiers {B}, the list is empty and there is no fallback to all
                            // products.
                            if (listProduitBadge.Count > 0 || listProduitChantier.Count > 0 ||
                                listProduitTiers.Count > 0)
                            {
                                // The nested calls fold the lists in the order badge, chantier,
                                // tiers, starting from null. The first non-empty list becomes the
                                // base, and its order and duplicates are what survive.
                                foreach (string Produit in AdditionDeRestrictions(
                                             AdditionDeRestrictions(
                                                 AdditionDeRestrictions(null, listProduitBadge),
                                                 listProduitChantier), listProduitTiers))
                                {
                                    listRetour.Add(Produit);
                                }
                            }
                            else
                            {
                                //tous
                                try
                                {
                                    // No restriction applies, either because the Pesee has no
                                    // badge, chantier or tiers or because none of them is linked
                                    // to an active product, so every active FGProduit is offered.
                                    List<FGProduit> Produit = Repository<FGProduit>
                                        .Get(w => w.Actif == true);
                                    if (Produit.Count > 0)
                                    {
                                        foreach (FGProduit FGProduit in Produit)
                                        {
                                            listRetour.Add(FGProduit.CalcReference);
                                        }
                                    }
                                }
                                catch (Exception Exception)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                        Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }

                            break;
                        // From here on, no table is narrowed by the Pesee; FGTiers lists every
                        // active tiers in repository order.
                        case "FGTiers":
                            try
                            {
                                List<FGTiers> Tiers = Repository<FGTiers>.Get(w => w.Actif == true);
                                if (Tiers.Count > 0)
                                {
                                    foreach (FGTiers FGTiers in Tiers)
                                    {
                                        listRetour.Add(FGTiers.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        // FGTransporteur, FGNegociant, FGOrigine, FGDestination, FGTournee,
                        // FGVehicule, FGRemorque and FGContainer below follow the same pattern:
                        // every active row, no narrowing by the Pesee, and a logged ExceptionBDD
                        // on failure.
                        case "FGTransporteur":
                            try
                            {
                                List<FGTransporteur> Transporteur = Repository<FGTransporteur>
                                    .Get(w => w.Actif == true);
                                if (Transporteur.Count > 0)
                                {
                                    foreach (FGTransporteur FGTransporteur in Transporteur)
                                    {
                                        listRetour.Add(FGTransporteur.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGNegociant":
                            try
                            {
                                List<FGNegociant> Negociant = Repository<FGNegociant>
                                    .Get(w => w.Actif == true);
                                if (Negociant.Count > 0)
                                {
                                    foreach (FGNegociant FGNegociant in Negociant)
                                    {
                                        listRetour.Add(FGNegociant.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGOrigine":
                            try
                            {
                                List<FGOrigine> Origine = Repository<FGOrigine>.Get(w => w.Actif == true);
                                if (Origine.Count > 0)
                                {
                                    foreach (FGOrigine FGorigine in Origine)
                                    {
                                        listRetour.Add(FGorigine.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGDestination":
                            try
                            {
                                List<FGDestination> Destination = Repository<FGDestination>
                                    .Get(w => w.Actif == true);
                                if (Destination.Count > 0)
                                {
                                    foreach (FGDestination FGDestination in Destination)
                                    {
                                        listRetour.Add(FGDestination.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGTournee":
                            try
                            {
                                List<FGTournee> Tournee = Repository<FGTournee>.Get(w => w.Actif == true);
                                if (Tournee.Count > 0)
                                {
                                    foreach (FGTournee FGTournee in Tournee)
                                    {
                                        listRetour.Add(FGTournee.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGVehicule":
                            try
                            {
                                List<FGVehicule> vehicule = Repository<FGVehicule>.Get(w => w.Actif == true);
                                if (vehicule.Count > 0)
                                {
                                    foreach (FGVehicule FGVehicule in vehicule)
                                    {
                                        listRetour.Add(FGVehicule.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        // Each numbered FGRemorque step, and likewise each FGContainer step, asks
                        // for this same list, since all of them share one PAActivite_Fichier Id.
                        case "FGRemorque":
                            try
                            {
                                List<FGRemorque> Remorque = Repository<FGRemorque>.Get(w => w.Actif == true);
                                if (Remorque.Count > 0)
                                {
                                    foreach (FGRemorque FGRemorque in Remorque)
                                    {
                                        listRetour.Add(FGRemorque.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGContainer":
                            try
                            {
                                List<FGContainer> Container = Repository<FGContainer>.Get(w => w.Actif == true);
                                if (Container.Count > 0)
                                {
                                    foreach (FGContainer FGContainer in Container)
                                    {
                                        listRetour.Add(FGContainer.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier1":
                            try
                            {
                                // FGFichier1 to FGFichier9 and FGSensMouvement are read without an
                                // Actif filter, so every row is offered, active or not.
                                List<FGFichier1> Fichier = Repository<FGFichier1>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier1 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier2":
                            try
                            {
                                List<FGFichier2> Fichier = Repository<FGFichier2>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier2 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier3":
                            try
                            {
                                List<FGFichier3> Fichier = Repository<FGFichier3>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier3 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier4":
                            try
                            {
                                List<FGFichier4> Fichier = Repository<FGFichier4>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier4 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier5":
                            try
                            {
                                List<FGFichier5> Fichier = Repository<FGFichier5>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier5 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier6":
                            try
                            {
                                List<FGFichier6> Fichier = Repository<FGFichier6>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier6 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier7":
                            try
                            {
                                List<FGFichier7> Fichier = Repository<FGFichier7>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier7 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier8":
                            try
                            {
                                List<FGFichier8> Fichier = Repository<FGFichier8>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier8 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGFichier9":
                            try
                            {
                                List<FGFichier9> Fichier = Repository<FGFichier9>.Get();
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGFichier9 FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGSensMouvement":
                            try
                            {
                                List<FGSensMouvement> Sens = Repository<FGSensMouvement>.Get();
                                if (Sens.Count > 0)
                                {
                                    foreach (FGSensMouvement FGSensMouvement in Sens)
                                    {
                                        listRetour.Add(FGSensMouvement.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                        case "FGCAP":
                            try
                            {
                                // FGCAP has a list here and a setter in ValiditationSaisie, but no
                                // case in DonneeDejaRenseignee, so ConstructionSaisies always
                                // treats it as not yet filled and never prefills it.
                                List<FGCAP> Fichier = Repository<FGCAP>
                                    .Get(w => w.Actif == true);
                                if (Fichier.Count > 0)
                                {
                                    foreach (FGCAP FGFichier in Fichier)
                                    {
                                        listRetour.Add(FGFichier.CalcReference);
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }

                            break;
                    }
                }
            }

            return listRetour;
        }

        /// <summary>
        /// Outcome of ValiditationSaisie.
        /// </summary>
        public enum RetourValidationSaisie
        {
            /// <summary>
            /// Either empty input accepted because the field is optional, or a value the Pesee's
            /// setter accepted.
            /// </summary>
            Reussie,
            /// <summary>
            /// Empty input for a field whose SaisieBorneFacultative is not true.
            /// </summary>
            EchecDonneeObligoire,
            /// <summary>
            /// Non-empty input that the setter rejected while SaisieLibre was false.
            /// </summary>
            EchecDonneeNonValide,
            /// <summary>
            /// Default outcome: record or Pesee missing, no PGFichier, or a rejection while
            /// SaisieLibre was true.
            /// </summary>
            ErreurInconnue
        }

        /// <summary>
        /// Applies one typed value to the Pesee and classifies the outcome. The field is found
        /// again by PAActivite_FichierId, and the value is routed by PGFichier.Table to the
        /// matching set method of the Pesee, which receives GestionListe and SaisieLibre unchanged.
        /// Acceptance is whatever that method returns.
        /// </summary>
        public static RetourValidationSaisie ValiditationSaisie(Historiques.Pesee Pesee, Guid PAActivite_FichierId,
            bool GestionListe, bool SaisieLibre, String Saisie)
        {
            // Stays ErreurInconnue on every path that never reaches a decision.
            RetourValidationSaisie retour = RetourValidationSaisie.ErreurInconnue;

            PAActivite_Fichier PAActivite_Fichier = null;
            try
            {
                // A failing lookup is logged as ExceptionBDD; the null record then leaves the
                // result at ErreurInconnue.
                PAActivite_Fichier = Repository<PAActivite_Fichier>.GetFirstOrDefault(w => w.Id == PAActivite_FichierId);
            }
            catch (Exception Exception)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD,
                    Exception.Message,  new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            // Both the Pesee and the record are required; otherwise nothing is changed and
            // ErreurInconnue is returned.
            if (Pesee != null && PAActivite_Fichier != null)
            {
                // Saisie must not be null, since its Length is read directly. Empty input never
                // reaches a setter, so the Pesee keeps any value it already had.
                if (Saisie.Length == 0)
                {
                    // An empty value passes only when SaisieBorneFacultative is true.
                    if (PAActivite_Fichier.SaisieBorneFacultative == true)
                    {
                        retour = RetourValidationSaisie.Reussie;
                    }
                    else
                    {
                        retour = RetourValidationSaisie.EchecDonneeObligoire;
                    }
                }
                else
                {
                    // Non-empty input on a record without PGFichier cannot be routed and ends as
                    // ErreurInconnue.
                    if (PAActivite_Fichier.PGFichier != null)
                    {
                        // Stays false unless a setter reports success.
                        bool ModifOK = false;
                        // Tables are matched exactly. A name without a case leaves ModifOK false,
                        // which is reported below as a rejection.
                        switch (PAActivite_Fichier.PGFichier.Table)
                        {
                            case "FGChantier":
                                ModifOK = Pesee.setFGChantier(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGProduit":
                                ModifOK = Pesee.setFGProduit(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGTiers":
                                ModifOK = Pesee.setFGTiers(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGTransporteur":
                                ModifOK = Pesee.setFGTransporteur(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGNegociant":
                                ModifOK = Pesee.setFGNegociant(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGOrigine":
                                ModifOK = Pesee.setFGOrigine(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGDestination":
                                ModifOK = Pesee.setFGDestination(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGVehicule":
                                ModifOK = Pesee.setFGVehicule(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGRemorque":
                                // FGRemorque and FGContainer go through one setter, whichever
                                // numbered step produced the value, since all those steps share
                                // this record's Id.
                                ModifOK = Pesee.setFGRemorque(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGContainer":
                                ModifOK = Pesee.setFGContainer(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier1":
                                // The nine generic tables share setFGFichierX, selected by the
                                // number in the table name, 1 to 9.
                                ModifOK = Pesee.setFGFichierX(1, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier2":
                                ModifOK = Pesee.setFGFichierX(2, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier3":
                                ModifOK = Pesee.setFGFichierX(3, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier4":
                                ModifOK = Pesee.setFGFichierX(4, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier5":
                                ModifOK = Pesee.setFGFichierX(5, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier6":
                                ModifOK = Pesee.setFGFichierX(6, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier7":
                                ModifOK = Pesee.setFGFichierX(7, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier8":
                                ModifOK = Pesee.setFGFichierX(8, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGFichier9":
                                ModifOK = Pesee.setFGFichierX(9, Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGCAP":
                                ModifOK = Pesee.setFGCAP(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGSensMouvement":
                                ModifOK = Pesee.setFGSensMouvement(Saisie, GestionListe, SaisieLibre);
                                break;
                            case "FGTournee":
                                ModifOK = Pesee.setFGTournee(Saisie, GestionListe, SaisieLibre);
                                break;
                        }

                        // The setter accepted the value.
                        if (ModifOK == true)
                        {
                            retour = RetourValidationSaisie.Reussie;
                        }
                        else
                        {
                            // A rejected value maps to ErreurInconnue when SaisieLibre is true and
                            // to EchecDonneeNonValide when it is false.
                            if (SaisieLibre == true)
                            {
                                retour = RetourValidationSaisie.ErreurInconnue;
                            }
                            else
                            {
                                retour = RetourValidationSaisie.EchecDonneeNonValide;
                            }
                        }
                    }
                }
            }

            return retour;
        }

        /// <summary>
        /// Folds one more restriction into the running product list. An empty or null add leaves
        /// sum as it is, and a null sum takes a copy of add. Otherwise the result keeps the items
        /// of sum that also occur in add. Matching uses List.Contains, so it is exact and
        /// case-sensitive, and the order and duplicates of sum are kept.
        /// </summary>
        private static List<String> AdditionDeRestrictions(List<String> sum, List<String> add)
        {
            List<String> listRetour = new List<string>();
            // Skipping empty lists keeps an absent restriction from emptying the others.
            if (add != null && add.Count > 0)
            {
                //on choisi la liste de badge le cas échéant
                if (sum == null)
                {
                    // First non-empty restriction: copied, so the result is a new list and not the
                    // caller's own.
                    listRetour = new List<string>();
                    foreach (string s in add)
                    {
                        listRetour.Add(s);
                    }
                }
                else
                {
                    // Walks sum rather than add, so the result follows the order of the earlier
                    // restriction.
                    foreach (String listProduitBadgeValeur in sum)
                    {
                        // Linear search for each item: with n items in sum and m in add, this
                        // makes up to n times m comparisons.
                        if (add.Contains(listProduitBadgeValeur) == true)
                        {
                            listRetour.Add(listProduitBadgeValeur);
                        }
                    }
                }
            }
            else
            {
                // Returns the same instance, which is null while no restriction has been
                // non-empty. For example, (null, empty) gives null, and the next call then starts
                // from the following list.
                listRetour = sum;
            }

            return listRetour;
        }
    }
}
