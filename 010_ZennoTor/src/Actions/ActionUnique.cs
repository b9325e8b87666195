/*
 * Wraps a parameterless bool delegate as a step. Execute ignores the device group and returns
 * whatever the delegate returns as the step result.
 */
using RalroTix.GroupesPeripheriques;
using System;
using System.Runtime.CompilerServices;

namespace ZennoTor.Actions
{
    public class ActionUnique : ActionEtape
    {
        private Func<bool> FonctionActionUnique = null;
        public ActionUnique(bool Avant, bool Apres, bool Echec, Func<bool> FonctionActionUnique)
            : base(Avant, Apres, Echec)
        {
            this.FonctionActionUnique = FonctionActionUnique;
        }

        public override bool Execute(GroupePeripherique groupePeripherique)
        {
            return FonctionActionUnique.Invoke();
        }
    }
}
