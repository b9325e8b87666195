/*
 * Extends FHMouvement with passage data mapped to the FHPassage table. It carries two parallel
 * field sets suffixed 1 and 2; each set has a date and time, PMPointPassage, PMBorne and PMTagRFID
 * ids with designations, a user id, and FHRadioactivite and FHCameraLAPI references. The base()
 * call runs FHMouvement's constructor, so the child sets exist and, on SQLite, Id is filled.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using WorkEntities.Attributes;

namespace EvbeRel.Work {
	[Table("FHPassage")]
	[CalcRef(typeof(FHPassage), "Id")]
	public class FHPassage : FHMouvement
	{
		public FHPassage() :base() {
		}

		/// <summary>
		/// Redeclares Id with its own backing value. The base constructor's assignment dispatches
		/// here through the virtual setter, so reads through either type return the same Guid.
		/// </summary>
		public override System.Guid Id {
			get;
			set;
		}

		public Nullable<System.DateTime> DateHeure1 {
			get;
			set;
		}

		public Nullable<int> PMPointPassage1_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string PMPointPassage1_Designation {
			get;
			set;
		}

		public Nullable<int> PMBorne1_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string PMBorne1_Designation {
			get;
			set;
		}

		public Nullable<int> PMTagRFID1_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string PMTagRFID1_Designation {
			get;
			set;
		}

		public virtual FHRadioactivite FHRadioactivite1 {
			get;
			set;
		}

		public virtual FHCameraLAPI FHCameraLAPI1 {
			get;
			set;
		}

		public Nullable<System.DateTime> DateHeure2 {
			get;
			set;
		}

		public Nullable<int> PMPointPassage2_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string PMPointPassage2_Designation {
			get;
			set;
		}

		public Nullable<int> PMBorne2_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string PMBorne2_Designation {
			get;
			set;
		}

		public Nullable<int> PMTagRFID2_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string PMTagRFID2_Designation {
			get;
			set;
		}

		public virtual FHRadioactivite FHRadioactivite2 {
			get;
			set;
		}

		public virtual FHCameraLAPI FHCameraLAPI2 {
			get;
			set;
		}

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		[StringLength(255)]
		public virtual string CalcReference {
			get;
			set;
		}

		public Nullable<System.DateTime> DateHeure {
			get;
			set;
		}

		[StringLength(20)]
		public string Z_Utilisateur1_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string Z_Utilisateur2_Id {
			get;
			set;
		}

		public Nullable<bool> ErreurReconstruction {
			get;
			set;
		}

		public Nullable<System.DateTime> Duree {
			get;
			set;
		}

		/// <summary>
		/// Names only the value 2; any other int cast to Type_E yields an unnamed value.
		/// </summary>
		public enum Type_E {
			Pesée2 = 2
		}
	}
}
