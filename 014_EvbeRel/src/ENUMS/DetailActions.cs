/*
 * Gives each action an explicit code running consecutively from 20001 to 20009, so stored integers
 * map back by value.
 */
namespace EvbeRel.ENUMS
{
    public enum DetailActions
    {
        Ajouter = 20001,
        Consulter = 20002,
        Modifier = 20003,
        Supprimer = 20004,
        Imprimer = 20005,
        Exporter = 20006,
        Rien = 20007,
        LORRIRA_RECONSTRUCTION_PESEES = 20008,
        MODIFIER_EN_ATTENTE = 20009,
    }
}
