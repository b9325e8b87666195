/*
 * Checks a badge code through a delegate supplied by the caller. VerificationCodeBadge passes the
 * device group, the device and the code to that delegate, adds the inherited Id, and returns its
 * result unchanged. Retrying on failure is always off for this input.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;

namespace ZennoTor.Saisies
{
    public class LectureBadge : Saisie
    {
        private Func<GroupePeripherique, Peripherique, object, String, Tuple<bool, List<ActionEtape>>> FonctionVerificationCodeBadge;

        public LectureBadge(object Id, bool Active, Func<GroupePeripherique, Peripherique, object, String, Tuple<bool, List<ActionEtape>>> FonctionVerificationCodeBadge)
            : base(Id, Active, false)
        {
            this.FonctionVerificationCodeBadge = FonctionVerificationCodeBadge;
        }

        public Tuple<bool, List<ActionEtape>> VerificationCodeBadge(GroupePeripherique groupePeripherique, Peripherique peripherique, String codeBadge)
        {
            // The Id sits third, between the device and the code, so the shared delegate can tell
            // which input made the call.
            return FonctionVerificationCodeBadge.Invoke(groupePeripherique, peripherique, Id, codeBadge);
        }
    }
}
