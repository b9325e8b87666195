/*
 * Base of every peripheral: holds its id, name and active flag, while subclasses fill Liaison and
 * the RalroTix driver during construction, leaving both null when they create none.
 */
using System.ServiceModel;
using System.Timers;
using System.Xml.Serialization;

namespace VelvaVo.Peripheriques
{
    public class Peripherique
    {
        public int Id { get; protected set; }

        public string Designation { get; protected set; }

        public bool Actif { get; protected set; }

        public Liaison Liaison { get; protected set; }

        public RalroTix.Peripherique RalroTix { get; protected set; }

        public Peripherique(int Id, string Designation, bool Actif)
        {
            this.Id            = Id;
            this.Designation   = Designation;
            this.Actif         = Actif;
        }
    }
}
