/*
 * Identifies which parameter table a cached resource was loaded from.
 */
namespace EvbeRel.ViewModels
{
	public enum TypeRessource
	{
		PRessource,
		PDicoTable,
		PFenetre_PFenetre_Liste,
		POnglet_POnglet_Liste,
		PFenetre_PFenetre_Unique,
		PMenuTabBouton,
		NULL
	}
}
