/*
 * Checks a licence plate read through one of two delegates supplied by the caller, both returning
 * a success flag and a list of ActionEtape. Each constructor stores only its own delegate and sets
 * the other to null. VerificationPlaqueImmatriculation then calls whichever delegate is set,
 * adding the inherited Id. The caller chooses whether a failed read is retried.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;

namespace ZennoTor.Saisies
{
    public class LecturePlaque : Saisie
    {
        private Func<GroupePeripherique, Peripherique, object, String, String, Tuple<bool, List<ActionEtape>>> FonctionVerificationPlaque;
        /// <summary>
        /// This delegate also takes the direction as an int. When it is set, it is used in place of
        /// FonctionVerificationPlaque.
        /// </summary>
        private Func<GroupePeripherique, Peripherique, object, String, String, int, Tuple<bool, List<ActionEtape>>> FonctionVerificationPlaqueV2;

        public LecturePlaque(int Id, bool Active, bool RetenterSiEchec, Func<GroupePeripherique, Peripherique, object, String, String, Tuple<bool, List<ActionEtape>>> FonctionVerificationPlaque) : base(Id, Active, RetenterSiEchec)
        {
            this.FonctionVerificationPlaque = FonctionVerificationPlaque;
            this.FonctionVerificationPlaqueV2 = null;
        }

        public LecturePlaque(int Id, bool Active, bool RetenterSiEchec, Func<GroupePeripherique, Peripherique, object, String, String, int, Tuple<bool, List<ActionEtape>>> FonctionVerificationPlaque) : base(Id, Active, RetenterSiEchec)
        {
            this.FonctionVerificationPlaque = null;
            this.FonctionVerificationPlaqueV2 = FonctionVerificationPlaque;
        }

        public Tuple<bool, List<ActionEtape>> VerificationPlaqueImmatriculation(GroupePeripherique groupePeripherique, Peripherique peripherique, String plaque, String fichierPhoto, int direction)
        {
            // The V2 delegate is tested first. When only the older delegate is set, the direction
            // argument is dropped, so that delegate never sees it.
            if (FonctionVerificationPlaqueV2 != null) return FonctionVerificationPlaqueV2.Invoke(groupePeripherique, peripherique, Id, plaque, fichierPhoto, direction);
            else if (FonctionVerificationPlaque != null) return FonctionVerificationPlaque.Invoke(groupePeripherique, peripherique, Id, plaque, fichierPhoto);
            else return new Tuple<bool, List<ActionEtape>>(false, new List<ActionEtape>());
        }
    }
}
