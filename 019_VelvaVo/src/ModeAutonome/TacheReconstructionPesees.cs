/*
 * Runs a background task that, when the configured automatic mode is on, pairs autonomous
 * weighings of the same vehicle or badge about every minute and replaces each pair with one
 * complete weighing. Each pass loads the open autonomous weighings oldest first, takes the oldest
 * as entry and looks for a later one within the configured number of hours. It then either saves a
 * complete weighing and cancels the pair, or flags the entry or the pair as a reconstruction
 * error, which keeps them out of later passes. Exceptions are logged and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using EvbeRel.Repositories;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Historiques;

namespace VelvaVo.ModeAutonome
{
    /// <summary>
    /// Process principal : reconstruction automatique des pesées autonomes (FUniReconstructionPeseesAutonomes de Power-Weight
    /// sans opérateur) : deux pesées autonomes d'un même véhicule (ou badge) font une pesée complète, sinon l'erreur de reconstruction est marquée
    /// </summary>
    public class TacheReconstructionPesees : IDisposable
    {
        Task Thread;
        bool finTache;

        int intervalleSecondes = 60;

        /// <summary>
        /// Section "reconstructionPeseesAutonomes" du .config (valeurs par défaut sans elle)
        /// </summary>
        CustomSectionReconstruction parametres;

        public TacheReconstructionPesees()
        {
            try
            {
                parametres = ConfigurationManager.GetSection("reconstructionPeseesAutonomes") as CustomSectionReconstruction;
            }
            catch (Exception) { }
            // A missing or unreadable section leaves the default settings, so parametres is never
            // null in Run.
            if (parametres == null)
            {
                parametres = new CustomSectionReconstruction();
            }

            Thread = new Task(() =>
            {
                Run();
            });
            Thread.Start();
        }

        public void Dispose()
        {
            finTache = true;
            Thread.Wait();
        }

        void Run()
        {
            while (!finTache)
            {
                try
                {
                    if (parametres.AutomatiqueActive)
                    {
                        Reconstruction();
                    }
                }
                catch (Exception e)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }

                // 600 steps of 100 ms make the 60-second interval while still noticing finTache
                // within about 100 ms.
                for (int i = 0; i < intervalleSecondes * 10 && !finTache; i++)
                {
                    Thread.Wait(100);
                }
            }
        }

        /// <summary>
        /// Un passage : les pesées autonomes sans erreur, par ordre chronologique, appariées par véhicule (ou badge)
        /// </summary>
        void Reconstruction()
        {
            using (workEntities bdd = new workEntities())
            {
                int typeAutonome = (int)Pesee.ETypePesee.PeseeAutonome;
                // ErreurReconstruction != true keeps rows where it is false or null, so only
                // weighings already flagged are left out.
                List<FHPesees> autonomes = bdd.FHPesees.Where(w => w.Type == typeAutonome && w.Annule == false && w.ErreurReconstruction != true)
                    .OrderBy(w => w.DateHeure1).ToList();
                TimeSpan delaiMaximum = TimeSpan.FromHours(parametres.NbHeuresMaximum);

                while (autonomes.Count > 0 && !finTache)
                {
                    FHPesees entree = autonomes[0];
                    autonomes.RemoveAt(0);
                    // An entry or candidate with a null DateHeure1 never matches, because lifted
                    // comparisons with null are false.
                    FHPesees sortie = autonomes.FirstOrDefault(w => MemeVehicule(entree, w) && w.DateHeure1 >= entree.DateHeure1
                        && w.DateHeure1 - entree.DateHeure1 <= delaiMaximum);

                    if (sortie == null)
                    {
                        // A recent entry without a partner is kept for a later pass; with a
                        // 12-hour maximum, an entry from 08:00 is kept at 15:00 and flagged after
                        // 20:00.
                        if (entree.DateHeure1 == null || DateTime.Now - entree.DateHeure1.Value > delaiMaximum)
                        {
                            Erreur(bdd, entree, "pas de seconde pesée");
                        }
                        continue;
                    }
                    // Removing the matched exit keeps it from being taken as an entry later in
                    // this pass.
                    autonomes.Remove(sortie);

                    // Missing weights count as 0; 15000 and 15020 with a minimum of 100 differ by
                    // 20, so both weighings are flagged.
                    if (Math.Abs((entree.Poids1 ?? 0) - (sortie.Poids1 ?? 0)) < parametres.PoidsNetMinimum)
                    {
                        Erreur(bdd, entree, "poids net inférieur au minimum");
                        Erreur(bdd, sortie, "poids net inférieur au minimum");
                        continue;
                    }

                    FHPesees complete = PeseeComplete(bdd, entree, sortie);
                    complete.AffectationNumero();
                    bdd.FHPesees.Add(complete);
                    // The pair is cancelled and the new weighing added in the same save, so the
                    // pair is not picked up again.
                    entree.Annule = true;
                    entree.ErreurReconstruction = false;
                    sortie.Annule = true;
                    sortie.ErreurReconstruction = false;
                    bdd.SaveChangesExt();
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Reconstruction : pesée " + complete.Numero + " (" + entree.Id + " ; " + sortie.Id + ")", new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
            }
        }

        static bool MemeVehicule(FHPesees p1, FHPesees p2)
        {
            // Vehicles decide only when both weighings carry one, otherwise badges do: vehicle V1
            // and no vehicle with the same badge B still pair, while an empty badge never matches.
            if (!String.IsNullOrEmpty(p1.FGVehicule_Id) && !String.IsNullOrEmpty(p2.FGVehicule_Id))
            {
                return p1.FGVehicule_Id == p2.FGVehicule_Id;
            }
            return !String.IsNullOrEmpty(p1.FGBadge_Id) && p1.FGBadge_Id == p2.FGBadge_Id;
        }

        static void Erreur(workEntities bdd, FHPesees pesee, string cause)
        {
            pesee.ErreurReconstruction = true;
            bdd.SaveChangesExt();
            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Reconstruction impossible : " + cause + " (" + pesee.Id + ")", new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
        }

        /// <summary>
        /// La pesée complète : les données de la première pesée, la seconde en pesée 2 (comme l'écran de reconstruction)
        /// </summary>
        static FHPesees PeseeComplete(workEntities bdd, FHPesees entree, FHPesees sortie)
        {
            FHPesees complete = new FHPesees();
            // Only writable properties of simple types are copied from the entry, so Id, Numero,
            // NumeroIdentity and properties of other types are not copied.
            foreach (PropertyInfo property in typeof(FHPesees).GetProperties())
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (property.CanWrite && property.Name != "Id" && property.Name != "Numero" && property.Name != "NumeroIdentity"
                    && (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid)))
                {
                    property.SetValue(complete, property.GetValue(entree));
                }
            }

            // The exit's first-weighing data become the second weighing of the complete record.
            complete.DSD2 = sortie.DSD1;
            complete.Poids2 = sortie.Poids1;
            complete.DateHeure2 = sortie.DateHeure1;
            complete.PMPointPassage2_Id = sortie.PMPointPassage1_Id;
            complete.PMPointPassage2_Designation = sortie.PMPointPassage1_Designation;
            complete.PMIndicateur2_Id = sortie.PMIndicateur1_Id;
            complete.PMIndicateur2_Designation = sortie.PMIndicateur1_Designation;
            complete.PMBorne2_Id = sortie.PMBorne1_Id;
            complete.PMBorne2_Designation = sortie.PMBorne1_Designation;
            // These links are set explicitly, so they are carried whatever the copy loop did with
            // them.
            complete.FHRadioactivite2 = sortie.FHRadioactivite1;
            complete.FHCameraLAPI2 = sortie.FHCameraLAPI1;
            complete.FHRadioactivite1 = entree.FHRadioactivite1;
            complete.FHCameraLAPI1 = entree.FHCameraLAPI1;
            complete.PAActivite = entree.PAActivite;

            if (complete.Poids2 != null && complete.Poids1 != null)
            {
                // Gross is the heavier weighing and tare the lighter, whichever came first.
                complete.PoidsBrut = Math.Max(complete.Poids1.Value, complete.Poids2.Value);
                complete.PoidsTare = Math.Min(complete.Poids1.Value, complete.Poids2.Value);
            }
            complete.DateHeure = complete.DateHeure2;
            if (complete.DateHeure1 != null && complete.DateHeure2 != null)
            {
                // The duration is stored as a DateTime holding the elapsed ticks, so 08:00 to
                // 08:45 gives 00:45 on the first day of year 1.
                complete.Duree = new DateTime((complete.DateHeure2.Value - complete.DateHeure1.Value).Ticks);
            }

            PGParametre parametre = bdd.PGParametre.FirstOrDefault();
            // Without a parameter row mode 1 is used; with Poids1 32000 and Poids2 12000, modes 1
            // and 2 give 20000 and any other mode gives -20000.
            switch (parametre != null ? parametre.ModeCalculPoidsNet : 1)
            {
                case 2:
                    complete.PoidsNet = complete.Poids1 - complete.Poids2;
                    break;
                case 1:
                    complete.PoidsNet = complete.PoidsBrut - complete.PoidsTare;
                    break;
                default:
                    complete.PoidsNet = complete.Poids2 - complete.Poids1;
                    break;
            }

            // As an exit weighing the result no longer matches the autonomous query of later
            // passes.
            complete.Type = (int)Pesee.ETypePesee.PeseeSortie;
            complete.Annule = false;
            complete.ErreurReconstruction = false;
            return complete;
        }
    }
}
