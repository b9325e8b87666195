/*
 * Entity pairing a plate character with a recognised character, each at most one character long.
 * On SQLite the constructor generates the Guid Id.
 */
namespace EvbeRel.Work {
using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_CaractereCameraLAPI")]
public class Z_CaractereCameraLAPI {
    public Z_CaractereCameraLAPI() {
        if (workEntities.IsSQLiteDataBase)
            Id = Guid.NewGuid();
    }

    public Guid Id { get; set; }
    [StringLength(1)]
    public string CaracterePlaque { get; set; }
    [StringLength(1)]
    public string CaractereReconnu { get; set; }
}

}
