/*
 * Creates a vehicle record from a weighing when the weighing's vehicle Id is filled in and no
 * vehicle with that Id exists yet, leaving an existing vehicle unchanged. The new record is linked
 * to the customer and the carrier only when they are found by Id in the same context. It takes its
 * tare, creating site and creating user from the weighing and the global parameters.
 */
using VelvaVo.Donnees;
using System;
using EvbeRel.Work;

namespace VelvaVo.Gestion
{
    public static class GestionVehicule
    {
        public static void enregistrementNouveauVehicule(Historiques.Pesee pesee)
        {
            // An Id made only of whitespace counts as missing, so nothing is written for it.
            if (pesee.FGVehicule != null && pesee.FGVehicule.Id != null && pesee.FGVehicule.Id.Trim().Length > 0)
            {
                using (var context = new workEntities())
                {
                    var vehicule = Repository<EvbeRel.Work.FGVehicule>.GetFirstOrDefault(context, w => w.Id == pesee.FGVehicule.Id);
                    if (vehicule == null)
                    {
                        vehicule = new EvbeRel.Work.FGVehicule();
                        vehicule.Id = pesee.FGVehicule.Id;
                        vehicule.Actif = true;
                        vehicule.DateCreation = DateTime.Now;

                        if (pesee.FGTiers != null && pesee.FGTiers.Id != null)
                        {
                            var fgTierss = Repository<EvbeRel.Work.FGTiers>.GetFirstOrDefault(context, w => w.Id == pesee.FGTiers.Id);
                            if (fgTierss != null)
                                vehicule.FGTiers = fgTierss;
                        }

                        if (pesee.FGTransporteur != null && pesee.FGTransporteur.Id != null)
                        {
                            var fgTransporteurs = Repository<EvbeRel.Work.FGTransporteur>.GetFirstOrDefault(context, w => w.Id == pesee.FGTransporteur.Id);
                            if (fgTransporteurs != null)
                                vehicule.FGTransporteur = fgTransporteurs;
                        }

                        // The tare is copied only for a weighing with tare. Other weighing types
                        // leave it unset.
                        if (pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeAvecTare)
                            vehicule.Tare = pesee.PoidsTare;

                        vehicule.V_SiteCreation_Id = Parametrage.Parametres.V_SiteId;
                        vehicule.V_SiteCreation_Designation = Parametrage.Parametres.V_SiteDesignation;

                        // An exit weighing credits the creation to the second user, and every
                        // other type credits it to the first.
                        if (pesee.TypePesee == Historiques.Pesee.ETypePesee.PeseeSortie)
                            vehicule.Z_UtilisateurCreation_Id = pesee.Z_Utilisateur2_Id;
                        else
                            vehicule.Z_UtilisateurCreation_Id = pesee.Z_Utilisateur1_Id;

                        Repository<EvbeRel.Work.FGVehicule>.Add(context, vehicule);
                    }
                }
            }
        }

        public static void updateVehicule()
        {
            new NotImplementedException();
        }
    }
}
