/*
 * PointAcces is a device group that adds a Depotage flag to the shared group data; the flag is set
 * once, in the constructor.
 */
using System;
using System.Collections.Generic;
using RalroTix;

namespace RalroTix.GroupesPeripheriques
{
    public class PointAcces: GroupePeripherique
    {
        // Permet de définir les actions de dépotage.
        public virtual Boolean Depotage { get; private set; }
        public PointAcces(Int32 Id, String Libelle, List<Peripherique> Peripherique, Boolean Actif, Boolean Depotage)
            : base(Id, Libelle, Peripherique, Actif)
        {
            this.Depotage = Depotage;
        }
    }
}
