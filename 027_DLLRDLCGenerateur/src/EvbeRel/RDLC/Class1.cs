/*
 * Plain data holder pairing an integer Id with a Libelle string.
 */
using EvbeRel.Work;

namespace EvbeRel.RDLC
{
    public class Class1
    {
        public int Id { get; set; }
        public string Libelle { get; set; }
    }
}
