/*
 * Checks an RFID code through a delegate supplied by the caller. VerificationCode passes the
 * device group, the device, the inherited Id and the code to that delegate. Retrying on failure is
 * always off for this input.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;


namespace ZennoTor.Saisies
{
    public class LectureRFID : Saisie
    {
        private Func<GroupePeripherique, Peripherique, object, String, Tuple<bool, List<ActionEtape>>> FonctionVerificationCode;

        public LectureRFID(int Id, bool Active, Func<GroupePeripherique, Peripherique, object, String, Tuple<bool, List<ActionEtape>>> FonctionVerificationCode)
            : base(Id, Active, false)
        {
            this.FonctionVerificationCode = FonctionVerificationCode;
        }

        public Tuple<bool, List<ActionEtape>> VerificationCode(GroupePeripherique groupePeripherique, Peripherique peripherique, String code)
        {
            // The result flag and the step list come straight from the delegate, with nothing
            // added or changed.
            return FonctionVerificationCode.Invoke(groupePeripherique, peripherique, Id, code);
        }
    }
}
