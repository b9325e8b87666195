using System;
using RalroTix;
using VelvaVo.GroupesPeripheriques;
using ZennoTor.GestionPeripheriques;

namespace VelvaVo.WCF
{
    public partial class EtatRelais
    {
        /// <summary>
        /// Lecture de l'état du relais de sortie par la file de commandes du périphérique (module E/S : LectureSortie,
        /// borne et indicateur : LectureRelaisSortie) ; sans lecture réussie depuis IntervalleDefautRelaisSeconde, la lecture est en défaut
        /// </summary>
        private void LectureRelais<T>(GroupePeripherique groupePeripherique, RalroTix.Peripherique peripherique) where T : RalroTix.Peripherique
        {
            try
            {
                string methode = typeof(TelneTec.ModuleES).IsAssignableFrom(typeof(T)) ? "LectureSortie" : "LectureRelaisSortie";
                CommandePeripherique commande = new CommandePeripherique(peripherique, typeof(T).GetMethod(methode), new object[] { noRelais, false }, false);
                if (groupePeripherique.AMKProcessGeneral.ExecuteCommandePeripherique(commande, 1000)
                    && commande.Retour is EReponseFonction reponse && reponse == EReponseFonction.FonctionReussie)
                {
                    actif = Convert.ToBoolean(commande.Parametres[1]);
                    dateHeureLectureReussie = DateTime.Now;
                }
            }
            catch (Exception)
            {
            }
            defautLecture = (DateTime.Now - dateHeureLectureReussie).TotalSeconds > IntervalleDefautRelaisSeconde;
        }
    }
}
