using System;

namespace RALVALIN_LAPI
{
	/// <summary>
	/// Plaque d'immatriculation lue par une caméra LAPI
	/// </summary>
	public class Plaque
	{
		public string Immatriculation { get; set; } = "";
		/// <summary>
		/// Nom du fichier de la photo prise à la lecture (dans le dossier image de la caméra)
		/// </summary>
		public string FichierPhoto { get; set; } = "";
		/// <summary>
		/// Sens de passage du véhicule donné par la caméra
		/// </summary>
		public int Direction { get; set; } = 0;
		public DateTime dateHeureServeur { get; set; } = DateTime.Now;
	}
}
