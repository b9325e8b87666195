/*
 * Names the actions a frame can perform or respond to, including row moves and selection events.
 */
namespace EvbeRel.Extended.ENUMS
{
    public enum FrameAction
    {
        /// <summary>
        /// Values count from zero in declaration order, so inserting members renumbers the later
        /// ones.
        /// </summary>
        Ajouter,
        Dupliquer,
        Consulter,
        Modifier,
        Supprimer,
        Imprimer,
        Exporter,
        Up,
        Down,
        DoubleClick,
        SelectionChanged,
        Valider,
        Annuler,
        Specifique,
        Synchro,
    }
}
