using NorreVel;
using RalroTix;
using System.Collections.Generic;
using System.Linq;

namespace RALVALIN_LAPI
{
	/// <summary>
	/// Mode de fonctionnement d'une caméra LAPI (valeur PMCameraLAPI.ModeFonctionnement)
	/// </summary>
	public enum ModeFonctionnement
	{
		Verification,   // la plaque lue est comparée au véhicule identifié
		Entrant,        // la plaque lue identifie le véhicule
		Sortant,        // la plaque lue identifie le véhicule (et la borne passe en cours d'utilisation)
		Enregistrement  // la plaque lue est enregistrée avec le passage
	}

	/// <summary>
	/// Caméra de lecture automatique de plaques: les plaques lues attendent dans une file
	/// </summary>
	public abstract class LAPI : Peripherique
	{
		private const int nbDernieresLecturesMax = 20;

		protected List<Plaque> listePlaques = new List<Plaque>();
		protected List<Plaque> dernieresLectures = new List<Plaque>();

		public ModeFonctionnement ModeFonctionnement { get; protected set; }

		public LAPI(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif, ModeFonctionnement ModeFonctionnement)
			: base(Id, Libelle, Liaison, NoStation, Actif)
		{
			this.TypePeripherique = ETypePeripherique.LAPI;
			this.ModeFonctionnement = ModeFonctionnement;
		}

		/// <summary>
		/// Une plaque vient d'être lue par la caméra: mise en file et dans les dernières lectures
		/// </summary>
		protected void AjoutLecture(Plaque plaque)
		{
			lock (listePlaques)
			{
				listePlaques.Add(plaque);
				dernieresLectures.Insert(0, plaque);
				if (dernieresLectures.Count > nbDernieresLecturesMax)
					dernieresLectures.RemoveAt(dernieresLectures.Count - 1);
			}
		}

		public int Count()
		{
			lock (listePlaques)
				return listePlaques.Count;
		}

		public List<Plaque> ToList()
		{
			lock (listePlaques)
				return listePlaques.ToList();
		}

		public void Clear()
		{
			lock (listePlaques)
				listePlaques.Clear();
		}

		/// <summary>
		/// Retire et renvoie la plus ancienne plaque en file (null si aucune)
		/// </summary>
		public Plaque Dequeue()
		{
			lock (listePlaques)
			{
				Plaque plaque = listePlaques.FirstOrDefault();
				if (plaque != null)
					listePlaques.RemoveAt(0);
				return plaque;
			}
		}

		/// <summary>
		/// Les n dernières plaques lues, la plus récente en premier (qu'elles aient été dépilées ou non)
		/// </summary>
		public List<Plaque> GetDernieresLectures(int n)
		{
			lock (listePlaques)
				return dernieresLectures.Take(n).ToList();
		}
	}
}
