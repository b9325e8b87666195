/*
 * Maps one trailer line of a movement to the FHMouvement_Remorque table: a required FGRemorque_Id,
 * its type, a nullable tare and FHPesees_Type, and a reference back to the owning FHMouvement. On
 * SQLite the constructor sets the Guid key. The Computed option keeps CalcReference out of writes,
 * so its value comes from the database.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using WorkEntities.Attributes;

namespace EvbeRel.Work {
	[Table("FHMouvement_Remorque")]
	[CalcRef(typeof(FHMouvement_Remorque), "Id")]
	public class FHMouvement_Remorque
	{
		public FHMouvement_Remorque() {
			if (workEntities.IsSQLiteDataBase)
				Id = Guid.NewGuid();

		}

		public System.Guid Id {
			get;
			set;
		}

		[Required]
		[StringLength(20)]
		public string FGRemorque_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeRemorque_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeRemorque_Designation {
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

		public Nullable<decimal> FGRemorque_Tare {
			get;
			set;
		}

	}
}
