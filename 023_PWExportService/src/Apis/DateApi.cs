using PWExportModel.Models;
using System;

namespace PWExportService.Apis
{
    public static class DateApi
    {
        /// <summary>
        /// Retourne le lundi et le dimanche derniers
        /// </summary>
        /// <param name="lundi"></param>
        /// <param name="dimanche"></param>
        public static void getSemaineDerniere(ref DateTime lundi, ref DateTime dimanche)
        {

            DateTime today = DateTime.Now.Date; //jour selection
            
            switch (today.DayOfWeek)
            {
                    
                case DayOfWeek.Sunday: //cas jour pour le quel le début de semaine est lundi prochain
                    lundi = today.AddDays(-13);
                    dimanche = today.AddDays(-7);
                    break;
                case DayOfWeek.Monday:
                    lundi = today.AddDays(-7);
                    dimanche = today.AddDays(-1);
                    break;
                case DayOfWeek.Tuesday:
                    lundi = today.AddDays(-8);
                    dimanche = today.AddDays(-2);
                    break;
                case DayOfWeek.Wednesday:
                    lundi = today.AddDays(-9);
                    dimanche = today.AddDays(-3);
                    break;
                case DayOfWeek.Thursday:
                    lundi = today.AddDays(-10);
                    dimanche = today.AddDays(-4);
                    break;
                case DayOfWeek.Friday:
                    lundi = today.AddDays(-11);
                    dimanche = today.AddDays(-5);
                    break;
                case DayOfWeek.Saturday:
                    lundi = today.AddDays(-12);
                    dimanche = today.AddDays(-6);
                    break;

            }
            
        }

        /// <summary>
        /// retourne le mois précedent (premier jour et dernier jour)
        /// </summary>
        /// <param name="premierJour"></param>
        /// <param name="dernierJour"></param>
        public static void getMoisDernier(ref DateTime premierJour, ref DateTime dernierJour) {
            DateTime today = DateTime.Now.Date; //jour selection
            // calcule du premier jour du mois précedent
            if (today.Month == 1)
            {
                premierJour = new DateTime(today.Year - 1, 12, 1);
            }
            else
            {
                premierJour = new DateTime(today.Year, today.Month-1, 1);
            }
            //calcule du dernier jour du mois précedent
            dernierJour = premierJour.AddMonths(1).AddDays(-1);
        }




    }
}
