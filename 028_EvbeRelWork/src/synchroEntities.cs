/*
 * A context with no members, inheriting all of workEntities.
 */
using System.Data.Entity;

namespace EvbeRel.Work {
   public class synchroEntities : workEntities {

      public synchroEntities() {
      }
   }
}
