/*
 * Builds a display peripheral from its PMAfficheur settings. Outside Demo licence mode it resolves
 * the configured link through GestionLiaisons, gives that link's NorreVel object to a Ditel_DT_NE
 * driver when Type is 0, and keeps the linked borne's id.
 */
using RenleNix;
using EvbeRel.Work;

namespace VelvaVo.Peripheriques
{
    class Afficheur : Peripherique
    {
        public int? Borne_Id { get; protected set; }

        public int NoStation { get; protected set; } = 1;

        public int NoAfficheur { get; protected set; } = 1;

        public Afficheur(PMAfficheur PMAfficheur)
            : base(PMAfficheur.Id,PMAfficheur.Designation, PMAfficheur.Actif)
        {
            // In Demo mode this constructor assigns none of Liaison, RalroTix or Borne_Id.
            // NoStation and NoAfficheur are never read from the settings, so the driver always
            // receives 1 for both.
            if ((Api.PWLicenceApiExt.Get() as Api.PWLicenceApiExt).ModeApplication != Utils.API.ModeApplication.Demo)
            {
                if (PMAfficheur.PMLiaison != null)
                    this.Liaison = GestionLiaisons.getLiaison(PMAfficheur.PMLiaison.Id);
                NorreVel.Liaison Liaison = null;
                if (this.Liaison != null)
                    Liaison = this.Liaison.NorreVel;

                if (PMAfficheur.Type == 0)
                {
                    RalroTix = new Ditel_DT_NE(this.Id, this.Designation, Liaison, NoStation, NoAfficheur, Actif);
                }

                if(PMAfficheur.PMBorne != null)
                {
                    Borne_Id = PMAfficheur.PMBorne.Id;
                }
            }
        }
    }
}
