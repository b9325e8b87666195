/*
 * Turns a badge, vehicle or QR-code read into the movement to process next, and runs the overload
 * and radioactivity checks on a weighing. For a Pont group it looks for a stored FHPesees row with
 * Type 1 and Annule false for the same badge or vehicle. When Parametres.V_SiteId is set, only
 * rows created on that site match. If such a row exists the Pesee is rebuilt from it; otherwise a
 * new Pesee starts from the badge or vehicle. PointAcces groups give an Acces whose kind depends
 * on the point's Type and, at entry points, on a matching FHAcces row. Failed lookups are logged
 * as ExceptionBDD events and treated as finding nothing.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Historiques;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Parametrage;
using System;
using System.Linq;
using System.Reflection;

namespace VelvaVo.Gestion
{
    public static class GestionMouvement
    {
        /// <summary>
        /// Returns null when the group is neither a Pont nor a PointAcces, when the badge's
        /// TypePassage has no branch for that group, or when building the movement throws.
        /// </summary>
        public static Historiques.Mouvement FGBadgeToMouvement(FGBadge FGBadge, GroupePeripherique GroupePeripherique)
        {
            Historiques.Mouvement Mouvement = null;

            if (GroupePeripherique is Pont)
            {
                // On a Pont, a null TypePassage is handled like Entree or Sortie and leads to a
                // weighing.
                if (FGBadge.TypePassage == null || FGBadge.TypePassage == (int)FGBadge.ETypePassage.Entree || FGBadge.TypePassage == (int)FGBadge.ETypePassage.Sortie)
                {
                    FHPesees FHPesee = null;

                    try
                    {
                        if (Parametres.V_SiteId != null)
                        {
                            // The query matches the badge Id, Type 1 and Annule false, plus the
                            // creation site when one is configured.
                            FHPesee = Repository<FHPesees>.GetFirstOrDefault(w => w.FGBadge_Id == FGBadge.Id && w.Type == 1 && w.Annule == false && w.V_SiteCreation_Id == Parametres.V_SiteId);
                        }
                        else
                        {
                            FHPesee = Repository<FHPesees>.GetFirstOrDefault(w => w.FGBadge_Id == FGBadge.Id && w.Type == 1 && w.Annule == false);
                        }

                    }
                    catch (Exception ex)
                    {
                        // The source string is the class and method name; FHPesee stays null, so
                        // the next block starts a new Pesee from the badge instead of continuing a
                        // stored one.
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, MethodBase.GetCurrentMethod().ReflectedType.Name + "." + MethodBase.GetCurrentMethod().Name);
                    }

                    try
                    {
                        // Pesee(FHPesee, false) continues the stored row, and Pesee(FGBadge)
                        // starts a new one; an exception here is only written to the console and
                        // leaves the result null.
                        if (FHPesee == null)
                            Mouvement = new Pesee(FGBadge);
                        else
                            Mouvement = new Pesee(FHPesee, false);
                    }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }
                else if (FGBadge.TypePassage == (int)FGBadge.ETypePassage.Inconnu)
                {
                    // An Inconnu passage on a Pont gives a simple access instead of a weighing;
                    // any other TypePassage value leaves the result null.
                    Mouvement = new Acces(Acces.ETypeAcces.Simple, FGBadge);
                }
            }
            else if (GroupePeripherique is GroupesPeripheriques.PointAcces)
            {
                // At an access point, a badge whose TypePassage is Sortie gets no movement and
                // null is returned.
                if (FGBadge.TypePassage == null || FGBadge.TypePassage == (int)FGBadge.ETypePassage.Entree || FGBadge.TypePassage == (int)FGBadge.ETypePassage.Inconnu)
                {
                    if ((GroupePeripherique as GroupesPeripheriques.PointAcces).Type == (int)GroupesPeripheriques.PointAcces.ETypePointAcces.Entree) // Entrée
                    {
                        FHAcces FHAcces = null;

                        try
                        {
                            // The match uses the badge Id, Type 1 and Annule false only, with no
                            // site condition.
                            FHAcces = Repository<FHAcces>.GetFirstOrDefault(w => w.FGBadge_Id == FGBadge.Id && w.Type == 1 && w.Annule == false);
                        }
                        catch (Exception ex)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, MethodBase.GetCurrentMethod().ReflectedType.Name + "." + MethodBase.GetCurrentMethod().Name);
                        }

                        try
                        {
                            // A matching row turns the read into the exit of that stored access;
                            // otherwise a new entry is opened from the badge. Exceptions here are
                            // swallowed and leave null.
                            if (FHAcces == null)
                                Mouvement = new Acces(Acces.ETypeAcces.Entree, FGBadge);
                            else
                                Mouvement = new Acces(Acces.ETypeAcces.Sortie, FHAcces);
                        }
                        catch (Exception ex) { }
                    }
                    else if ((GroupePeripherique as GroupesPeripheriques.PointAcces).Type == (int)GroupesPeripheriques.PointAcces.ETypePointAcces.Depotage) // Dépotage
                    {
                        // A Depotage point always gives a Depotage access, with no lookup.
                        Mouvement = new Acces(Acces.ETypeAcces.Depotage, FGBadge);
                    }
                    else if ((GroupePeripherique as GroupesPeripheriques.PointAcces).Type == (int)GroupesPeripheriques.PointAcces.ETypePointAcces.EntreeSortie) // Entrée/Sortie
                    {
                        Mouvement = new Acces(Acces.ETypeAcces.Simple, FGBadge);
                    }
                    else if ((GroupePeripherique as GroupesPeripheriques.PointAcces).Type == 3 || (GroupePeripherique as GroupesPeripheriques.PointAcces).Type == 4)
                    {
                        Mouvement = new Acces(Acces.ETypeAcces.Simple, FGBadge);
                    }
                }
            }

            return Mouvement;
        }

        /// <summary>
        /// Follows the badge overload for vehicles, matching on FGVehicule_Id. It has no
        /// TypePassage filter and no branch for point types 3 and 4, so those return null.
        /// </summary>
        public static Historiques.Mouvement FGBadgeToMouvement(GroupePeripherique groupePeripherique, FGVehicule FGVehicule)
        {
            Historiques.Mouvement Mouvement = null;

            if (groupePeripherique is Pont)
            {
                FHPesees FHPesee = null;

                try 
                { 
                    if (Parametres.V_SiteId != null)
                    {
                        // Same site restriction as the badge lookup when Parametres.V_SiteId is
                        // set.
                        FHPesee = Repository<FHPesees>.GetFirstOrDefault(w => w.FGVehicule_Id == FGVehicule.Id && w.Type == 1 && w.Annule == false && w.V_SiteCreation_Id == Parametres.V_SiteId);
                    }
                    else
                    {
                        FHPesee = Repository<FHPesees>.GetFirstOrDefault(w => w.FGVehicule_Id == FGVehicule.Id && w.Type == 1 && w.Annule == false);
                    }
                    
                }
                catch(Exception ex)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, MethodBase.GetCurrentMethod().ReflectedType.Name + "." + MethodBase.GetCurrentMethod().Name);
                }

                try
                {
                    // A stored row continues that weighing; otherwise a new Pesee starts from the
                    // vehicle. Construction errors are swallowed and give null.
                    if (FHPesee == null)
                        Mouvement = new Pesee(FGVehicule);
                    else
                        Mouvement = new Pesee(FHPesee, false);
                }
                catch (Exception ex) { }
            }
            else if (groupePeripherique is GroupesPeripheriques.PointAcces)
            {
                if ((groupePeripherique as GroupesPeripheriques.PointAcces).Type == (int)GroupesPeripheriques.PointAcces.ETypePointAcces.Entree) // Entrée
                {
                    FHAcces FHAcces = null;
                    
                    try
                    {
                        // The match uses the vehicle Id, Type 1 and Annule false only.
                        FHAcces = Repository<FHAcces>.GetFirstOrDefault(w => w.FGVehicule_Id == FGVehicule.Id && w.Type == 1 && w.Annule == false);
                    }
                    catch (Exception ex)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, MethodBase.GetCurrentMethod().ReflectedType.Name + "." + MethodBase.GetCurrentMethod().Name);
                    }
                    try
                    {
                        // Found row gives the exit of that access; otherwise a new entry is opened
                        // from the vehicle.
                        if (FHAcces == null)
                            Mouvement = new Acces(Acces.ETypeAcces.Entree, FGVehicule);
                        else
                            Mouvement = new Acces(Acces.ETypeAcces.Sortie, FHAcces);
                    }
                    catch (Exception ex) { }
                }
                else if ((groupePeripherique as GroupesPeripheriques.PointAcces).Type == (int)GroupesPeripheriques.PointAcces.ETypePointAcces.Depotage) // Dépotage
                {
                    Mouvement = new Acces(Acces.ETypeAcces.Depotage, FGVehicule);
                }
                else if ((groupePeripherique as GroupesPeripheriques.PointAcces).Type == (int)GroupesPeripheriques.PointAcces.ETypePointAcces.EntreeSortie) // Entrée/Sortie
                {
                    Mouvement = new Acces(Acces.ETypeAcces.Simple, FGVehicule);
                }
            }

            return Mouvement;
        }

        /// <summary>
        /// Needs no device group and produces only weighings. The text is matched first against
        /// FGVehicule_Id of a stored FHPesees row (Type 1, not annulled, site-filtered when
        /// configured), then against a vehicle Id. Null is returned when neither matches or a step
        /// throws.
        /// </summary>
        public static Historiques.Mouvement FGBadgeToMouvement(string QRCode)
        {
            Historiques.Mouvement Mouvement = null;

            FHPesees FHPesee = null;

            try
            {
                if (Parametres.V_SiteId != null)
                {
                    FHPesee = Repository<FHPesees>.GetFirstOrDefault(w => w.FGVehicule_Id == QRCode && w.Type == 1 && w.Annule == false && w.V_SiteCreation_Id == Parametres.V_SiteId);
                }
                else
                {
                    FHPesee = Repository<FHPesees>.GetFirstOrDefault(w => w.FGVehicule_Id == QRCode && w.Type == 1 && w.Annule == false);
                }

            }
            catch (Exception ex)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, MethodBase.GetCurrentMethod().ReflectedType.Name + "." + MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                // A stored weighing takes priority over starting a new one from the vehicle.
                if (FHPesee != null)
                    Mouvement = new Pesee(FHPesee, false);
                else
                {
                    // Pesee autonome si le FGVehicule correpond à sa lecture
                    FGVehicule FGVehicule = null;
                    try
                    {
                        // This is also reached when the first lookup threw, because FHPesee then
                        // stays null.
                        FGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == QRCode);
                        if (FGVehicule != null)
                        {
                            Mouvement = new Pesee(FGVehicule);
                        }
                    }
                    catch (Exception ex) { }
                }
                    
            }
            catch (Exception ex) { }

            return Mouvement;
        }

        /// <summary>
        /// Returns false only when a weight limit is known and the gross weight exceeds it for a
        /// weighing type the activity's setting enables. poidsMaximum is reset to 0 and then holds
        /// the limit used. It stays 0 when there is no Pesee, no activity or no limit.
        /// </summary>
        public static bool ControleSurchage(Pesee Pesee, decimal poidsBrutPesee, bool PeseeOperateur, ref decimal poidsMaximum)
        {
            bool controle = true;
            poidsMaximum = 0;

            try
            {

                int typeMouvement = 0;

                if (Pesee != null && Pesee.PAActivite != null)
                {
                    if (PeseeOperateur)
                    {
                        // The activity holds one setting for operator weighings and one for Borne
                        // weighings; the flag picks which one governs the switch below.
                        typeMouvement = Pesee.PAActivite.GestionPTACPeseeOperateur;
                    }
                    else
                    {
                        typeMouvement = Pesee.PAActivite.GestionPTACPeseeBorne;
                    }

                    // && binds tighter than ||, so this is true when there is at least one trailer
                    // or at least one container; the combined limit PTRA is then used instead of
                    // PTAC.
                    if (Pesee.FGRemorque != null && Pesee.FGRemorque.Count > 0 || Pesee.FGContainer != null && Pesee.FGContainer.Count > 0)
                    {
                        // The vehicle's own value takes precedence over the value on its vehicle
                        // type.
                        if (Pesee.FGVehicule != null && Pesee.FGVehicule.PTRA != null)
                            poidsMaximum = (decimal)Pesee.FGVehicule.PTRA;
                        else if (Pesee.FGVehicule != null && Pesee.FGVehicule.FGTypeVehicule != null && Pesee.FGVehicule.FGTypeVehicule.PTRA != null)
                            poidsMaximum = (decimal)Pesee.FGVehicule.FGTypeVehicule.PTRA;
                    }
                    else
                    {
                        // Same precedence for PTAC: the vehicle first, then its type.
                        if (Pesee.FGVehicule != null && Pesee.FGVehicule.PTAC != null)
                            poidsMaximum = (decimal)Pesee.FGVehicule.PTAC;
                        else if (Pesee.FGVehicule != null && Pesee.FGVehicule.FGTypeVehicule != null && Pesee.FGVehicule.FGTypeVehicule.PTAC != null)
                            poidsMaximum = (decimal)Pesee.FGVehicule.FGTypeVehicule.PTAC;
                    }

                    // The default is used only when neither the vehicle nor its type gave a
                    // positive limit; with no limit at all the check is skipped and true returned.
                    if (poidsMaximum == 0 && Parametres.PTACParDefaut != null && Parametres.PTACParDefaut > 0)
                        poidsMaximum = (decimal)Parametres.PTACParDefaut;

                    if (poidsMaximum > 0)
                    {
                        // Autonomous weighings are checked as the type stored in
                        // saisieEtControlePourPeseeAutonome.
                        switch (Pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeAutonome ? Pesee.saisieEtControlePourPeseeAutonome : Pesee.TypePesee)
                        {
                            case Historiques.Pesee.ETypePesee.PeseeEntree:
                                // Setting values choose the checked types: entry for 1, 4, 5 and
                                // 7; exit for 2, 4, 6 and 7; tare for 3, 5, 6 and 7. With setting
                                // 5 and PTAC 19000, an entry at 19500 gives false and an exit at
                                // 19500 gives true. A weight equal to the limit passes, since the
                                // test is strict.
                                if ((typeMouvement == 1) || (typeMouvement == 4) || (typeMouvement == 5) || (typeMouvement == 7))
                                    if (poidsBrutPesee > poidsMaximum)
                                        controle = false;
                                break;
                            case Historiques.Pesee.ETypePesee.PeseeSortie:
                                if ((typeMouvement == 2) || (typeMouvement == 4) || (typeMouvement == 6) || (typeMouvement == 7))
                                    if (poidsBrutPesee > poidsMaximum)
                                        controle = false;
                                break;
                            case Historiques.Pesee.ETypePesee.PeseeAvecTare:
                                if ((typeMouvement == 3) || (typeMouvement == 5) || (typeMouvement == 6) || (typeMouvement == 7))
                                    if (poidsBrutPesee > poidsMaximum)
                                        controle = false;
                                break;
                            // Inconnu and any type not listed never fail the check.
                            case Historiques.Pesee.ETypePesee.Inconnu:
                                controle = true;
                                break;
                            default:
                                break;
                        }
                    }
                }

            }
            catch (Exception e) { }

            // An exception anywhere above returns the value reached so far, normally true.
            return controle;
        }

        /// <summary>
        /// Returns false when an applicable active detector finds the latest unassigned measurement
        /// carrying an alarm; the Pesee is then linked to it and saved at once. A null Pesee, no
        /// matching Pont or an exception gives true.
        /// </summary>
        public static bool ControleRadioactivite(Pesee Pesee, bool PeseeOperateur = false)
        {
            bool Controle = true;

            try
            {
                if (Pesee != null)
                {
                    Pont Pont = null;

                    // Exit weighings use the Pont of the second passage point when it is set;
                    // every other case falls back to the first passage point.
                    if (Pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeSortie && Pesee.PMPointPassage2_Id != null)
                    {
                        Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>((int)Pesee.PMPointPassage2_Id) as Pont;
                    }
                    else if (Pesee.PMPointPassage1_Id != null)
                    {
                        Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>((int)Pesee.PMPointPassage1_Id) as Pont;
                    }

                    if (Pont != null)
                    {
                        // Only DetecteurRadioactivite devices of that Pont are examined, one after
                        // another, and inactive ones are skipped.
                        var listeDetecteursRadioactivite = from w in Pont.ListePeripheriques where w is Peripheriques.DetecteurRadioactivite select w;

                        if (listeDetecteursRadioactivite != null)
                        {
                            foreach (Peripheriques.Peripherique Detecteur in listeDetecteursRadioactivite)
                            {
                                if (Detecteur.Actif == true)
                                {
                                    bool Controler = false;
                                    // A detector bound to a Borne applies only when that Borne was
                                    // used for this pass: PMBorne2_Id on exit, PMBorne1_Id
                                    // otherwise. A Borne binding takes priority over
                                    // SensPassagePriseMesure.
                                    if ((Detecteur as Peripheriques.DetecteurRadioactivite).Borne_Id != null)
                                    {
                                        if (Pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeSortie)
                                        {
                                            if ((Detecteur as Peripheriques.DetecteurRadioactivite).Borne_Id == Pesee.PMBorne2_Id)
                                                Controler = true;
                                        }
                                        else if ((Detecteur as Peripheriques.DetecteurRadioactivite).Borne_Id == Pesee.PMBorne1_Id)
                                            Controler = true;
                                    }
                                    else if ((Detecteur as Peripheriques.DetecteurRadioactivite).SensPassagePriseMesure != null)
                                    {

                                        // Autonomous weighings again use their stored effective
                                        // type.
                                        Historiques.Pesee.ETypePesee TypePesee = Pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeAutonome ? Pesee.saisieEtControlePourPeseeAutonome : Pesee.TypePesee;

                                        // Direction codes: 1 entry, 2 exit, 3 tare, 4 entry or
                                        // tare, 5 exit or tare; any other value applies to every
                                        // type. A detector with neither a Borne nor a direction
                                        // never applies and only logs the warning below.
                                        switch ((Detecteur as Peripheriques.DetecteurRadioactivite).SensPassagePriseMesure)
                                        {
                                            case 1:
                                                if (TypePesee == Historiques.Pesee.ETypePesee.PeseeEntree)
                                                    Controler = true;
                                                break;
                                            case 2:
                                                if (TypePesee == Historiques.Pesee.ETypePesee.PeseeSortie)
                                                    Controler = true;
                                                break;
                                            case 3:
                                                if (TypePesee == Historiques.Pesee.ETypePesee.PeseeAvecTare)
                                                    Controler = true;
                                                break;
                                            case 4:
                                                if (TypePesee == Historiques.Pesee.ETypePesee.PeseeEntree || TypePesee == Historiques.Pesee.ETypePesee.PeseeAvecTare)
                                                    Controler = true;
                                                break;
                                            case 5:
                                                if (TypePesee == Historiques.Pesee.ETypePesee.PeseeSortie || TypePesee == Historiques.Pesee.ETypePesee.PeseeAvecTare)
                                                    Controler = true;
                                                break;
                                            default:
                                                Controler = true;
                                                break;
                                        }
                                    }

                                    if (Controler)
                                    {
                                        // A new context is opened and disposed for each applicable
                                        // detector.
                                        using (workEntities PowerWeightDBEntities = new workEntities())
                                        {
                                            // Takes the measurement with the highest Numero in the
                                            // whole FHRadioactivite table, whatever detector
                                            // produced it.
                                            FHRadioactivite DerniereMesure = PowerWeightDBEntities.FHRadioactivite.OrderByDescending(w => w.Numero).FirstOrDefault();

                                            if (DerniereMesure != null)
                                            {
                                                // Controle des mesures non affectées
                                                FHPassage FHPassage = PowerWeightDBEntities.FHPassage.Where(w => w.FHRadioactivite1.Id == DerniereMesure.Id && w.Annule == false).FirstOrDefault();
                                                // A measurement already referenced by a non-annulled
                                                // FHPassage, as first or second measure, is not
                                                // reused; a warning naming the pesée Id is logged
                                                // instead.
                                                if (FHPassage == null)
                                                    FHPassage = PowerWeightDBEntities.FHPassage.Where(w => w.FHRadioactivite2.Id == DerniereMesure.Id && w.Annule == false).FirstOrDefault();

                                                if (FHPassage == null)
                                                {
                                                    // The measurement is linked even without an alarm;
                                                    // any of the three alarm flags makes the result
                                                    // false.
                                                    Pesee.setRadioactivite(DerniereMesure.Id);

                                                    if (DerniereMesure.Alarme == true || DerniereMesure.AlarmeVoie1 == true || DerniereMesure.AlarmeVoie2)
                                                    {
                                                        Controle = false;
                                                        Pesee.EnregistrementEnBaseDeDonnees(true); // On ignore l'enregistrement du badge et on enregistre directement la pesée
                                                    }
                                                }
                                                else
                                                {
                                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Mesure déjà affectée - Pesee Id = " + Pesee.Id.ToString(), MethodBase.GetCurrentMethod().ReflectedType.Name + "." + MethodBase.GetCurrentMethod().Name);
                                                }
                                            }
                                        }
                                    }
                                    else
                                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Pas de prise de mesure - Pesee Id = " + Pesee.Id.ToString(), MethodBase.GetCurrentMethod().ReflectedType.Name + "." + MethodBase.GetCurrentMethod().Name);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) { }

            // With several applicable detectors, each one repeats these steps and queries the
            // latest measurement again.
            return Controle;
        }
    }
}
