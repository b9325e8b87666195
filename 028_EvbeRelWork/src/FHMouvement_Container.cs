/*
 * Maps one container line of a movement to the FHMouvement_Container table: a required container
 * id, its type, a nullable tare and FHPesees_Type, and a reference back to the owning FHMouvement.
 * On SQLite the constructor sets the Guid key. The Computed option keeps CalcReference out of
 * writes, so its value comes from the database.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using WorkEntities.Attributes;

namespace EvbeRel.Work {
	[Table("FHMouvement_Container")]
	[CalcRef(typeof(FHMouvement_Container), "Id")]
	public class FHMouvement_Container
	{
		public FHMouvement_Container() {
			if (workEntities.IsSQLiteDataBase)
				Id = Guid.NewGuid();

		}

		public System.Guid Id {
			get;
			set;
		}

		[Required]
		[StringLength(20)]
		public string FGContainer_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeContainer_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeContainer_Designation {
			get;
			set;
		}

		public virtual FHMouvement FHMouvement {
			get;
			set;
		}

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		public string CalcReference {
			get;
			set;
		}

		public Nullable<int> FHPesees_Type {
			get;
			set;
		}

		public Nullable<decimal> FGContainer_Tare {
			get;
			set;
		}

	}
}
