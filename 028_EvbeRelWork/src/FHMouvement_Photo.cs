/*
 * Stores one photo for a FHMouvement together with the camera's id and designation. It is keyed by
 * a Guid that the constructor generates only for SQLite databases.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FHMouvement_Photo), "Id")]
    [Table("FHMouvement_Photo")]
    public class FHMouvement_Photo
    {
        public FHMouvement_Photo()
        {
			if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
    
        public Guid Id { get; set; }
        public Nullable<int> PMCamera_Id { get; set; }
        [StringLength(50)]
        public string PMCamera_Designation { get; set; }
        /// <summary>
        /// The photo is a byte[] with no StringLength, so no annotation here limits the image size.
        /// </summary>
        public byte[] Photo { get; set; }
    
        public virtual FHMouvement FHMouvement { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
    }
}
