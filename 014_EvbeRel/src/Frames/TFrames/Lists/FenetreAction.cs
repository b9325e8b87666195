/*
 * Action codes that user rights are checked against. Ordinary window actions use 1 to 6, and
 * maintenance actions start at 100.
 */
namespace EvbeRel.RuleHelpers
{
    /// <summary>
    /// Actions d'une fenêtre soumises aux droits de l'utilisateur (Z_DroitsUtilisateur.Z_Action_Id)
    /// </summary>
    public static class FenetreAction
    {
        public enum ActionEnum
        {
            Consulter = 1,
            Ajouter = 2,
            Modifier = 3,
            Supprimer = 4,
            Imprimer = 5,
            Exporter = 6,
            Maintenance = 100,
            MaintenanceBDD = 101,
            MaintenanceService = 104,
            MaintenanceAffectationPoste = 105,
            Genérer_Bordereaux = 108,
        }
    }
}
