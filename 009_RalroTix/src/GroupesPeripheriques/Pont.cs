/*
 * Pont is a device group that adds SeuilBas, a settable Decimal low threshold first given to its
 * constructor, to the shared group data.
 */
using System;
using System.Collections.Generic;
using RalroTix;

namespace RalroTix.GroupesPeripheriques
{
    public class Pont : GroupePeripherique
    {
        public virtual Decimal SeuilBas { get; set; }
        
        public Pont(Int32 Id, String Libelle, List<Peripherique> Peripherique, Boolean Actif, Decimal SeuilBas)
            : base(Id, Libelle, Peripherique, Actif)
        {
            this.SeuilBas = SeuilBas;
        }
    }
}
