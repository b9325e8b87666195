/*
 * Holds a single database version string of up to 20 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeRel.Work {
   public class Z_VersionBase {
      [StringLength(20)]
      public string Id { get; set; }
   }
}
