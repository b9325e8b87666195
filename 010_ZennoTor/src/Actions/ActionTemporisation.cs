/*
 * Blocks the calling thread for Temporisation milliseconds as a step, ignoring the device group
 * and returning true.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;

namespace ZennoTor.Actions
{
    public class ActionTemporisation : ActionEtape
    {
        public virtual int Temporisation { get; protected set; }

        public ActionTemporisation(bool Avant, bool Apres, bool Echec, int Temporisation)
            : base(Avant, Apres, Echec)
        {
            this.Temporisation = Temporisation;

        }

        public override bool Execute(GroupePeripherique groupePeripherique)
        {
            // Above 100 ms the wait is split into ten integer-divided slices, so 1005 sleeps ten
            // times for 100 ms and drops the remainder of 5.
            if (Temporisation > 100)
            {
                for (int i = 0; i < 10; i++)
                {
                    System.Threading.Thread.Sleep(Temporisation / 10);
                }
            }
            else
                System.Threading.Thread.Sleep(Temporisation);
            return true;
        }
    }
}
