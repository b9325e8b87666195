/*
 * Checks a password against the ADMIN user row through a fresh workEntities context; a null
 * password yields false before any query runs.
 */
using System.Linq;
using EvbeRel.Work;

namespace EvbeRel.API
{
    /// <summary>
    /// Mot de passe de l'administrateur (utilisateur ADMIN)
    /// </summary>
    public static class AdminApi
    {
        public const string Administrateur = "ADMIN";

        public static bool Compare(string motDePasse)
        {
            using (workEntities db = new workEntities())
                return motDePasse != null && db.Z_Utilisateur.Any(w => w.Id == Administrateur && w.MotDePasse == motDePasse);
        }
    }
}
