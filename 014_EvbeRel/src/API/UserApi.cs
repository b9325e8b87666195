using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EvbeRel.Work;

namespace EvbeRel.API
{
    /// <summary>
    /// Utilisateur connecté, ses droits (Z_DroitsUtilisateur) et la trace de ses actions (Z_EvenementUtilisateur)
    /// </summary>
    public static class UserApi
    {
        /// <summary>
        /// Actions tracées (Action_Id de Z_EvenementUtilisateur)
        /// </summary>
        public enum TypeAction
        {
            Ajout = 1,
            Modification = 2,
            Consultation = 3,
            Suppression = 4,
            Export = 5,
        }

        public static Z_Utilisateur CurrentUser { get; private set; }

        /// <summary>
        /// La dernière connexion a été refusée par le service de licences (aucune place libre, ou service injoignable)
        /// </summary>
        public static bool PlaceRefusee { get; private set; }

        /// <summary>
        /// Connexion : l'utilisateur devient l'utilisateur courant si son mot de passe est le bon et, quand l'application a
        /// un client du service de licences (PWLicenceApi), si le service lui donne une place de la licence
        /// </summary>
        public static bool connection(string login, string motDePasse)
        {
            PlaceRefusee = false;
            using (workEntities db = new workEntities())
            {
                Z_Utilisateur utilisateur = db.Z_Utilisateur.Include(w => w.Z_DroitsUtilisateur).FirstOrDefault(w => w.Id == login && w.MotDePasse == motDePasse);
                if (utilisateur == null)
                    return false;
                if (PWLicenceApi.Get() != null && !PWLicenceApi.Connect(login, motDePasse, false))
                {
                    PlaceRefusee = true;
                    return false;
                }
                CurrentUser = utilisateur;
                return true;
            }
        }

        /// <summary>
        /// Déconnexion de l'utilisateur courant : sa place de la licence est rendue au service
        /// </summary>
        public static void deconnection()
        {
            if (CurrentUser != null)
                PWLicenceApi.Get()?.HubConnection?.Stop();
            CurrentUser = null;
        }

        /// <summary>
        /// Droits de l'utilisateur courant
        /// </summary>
        public static IEnumerable<Z_DroitsUtilisateur> takeRules()
        {
            return CurrentUser?.Z_DroitsUtilisateur;
        }

        /// <summary>
        /// Droits de l'utilisateur courant sur une fenêtre
        /// </summary>
        public static IEnumerable<Z_DroitsUtilisateur> takeRules(string fenetreId)
        {
            return (takeRules() ?? Enumerable.Empty<Z_DroitsUtilisateur>()).Where(w => w.PFenetre_Id == fenetreId);
        }

        public static class TraceUtilisateur
        {
            public static bool addTraceUtilisateur(TypeAction action, string enregistrement)
            {
                return addTraceUtilisateur((int)action, enregistrement);
            }

            public static bool addTraceUtilisateur(int action, string enregistrement)
            {
                return addTrace(action, ((TypeAction)action).ToString(), enregistrement);
            }

            public static bool addTraceUtilisateur(string action, string enregistrement)
            {
                return addTrace(null, action, enregistrement);
            }

            private static bool addTrace(int? actionId, string action, string enregistrement)
            {
                try
                {
                    using (workEntities db = new workEntities())
                    {
                        db.Z_EvenementUtilisateur.Add(new Z_EvenementUtilisateur
                        {
                            Utilisateur_Id = CurrentUser?.Id,
                            Action_Id = actionId,
                            Action_Libelle = action,
                            Enregistrement = enregistrement
                        });
                        db.SaveChanges();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
            }
        }
    }
}
