/*
 * Builds a camera peripheral from PMCamera. Outside Demo licence mode it resolves the configured
 * link and, for type 0, creates a CameraImageUri driver, passing the designation both as the name
 * and as the last argument. Other types and Demo mode assign no driver.
 */
using EvbeNex;
using EvbeRel.Work;


namespace VelvaVo.Peripheriques
{
    public class Camera : Peripherique
    {
        public Camera(PMCamera PMCamera) : base(PMCamera.Id, PMCamera.Designation,  PMCamera.Actif)
        {
            if ((Api.PWLicenceApiExt.Get() as Api.PWLicenceApiExt).ModeApplication != Utils.API.ModeApplication.Demo)
            {
                if (PMCamera.PMLiaison != null)
                    this.Liaison = GestionLiaisons.getLiaison(PMCamera.PMLiaison.Id);
                NorreVel.Liaison Liaison = null;
                if (this.Liaison != null)
                    Liaison = this.Liaison.NorreVel;

                if (PMCamera.Type == 0)
                {
                    RalroTix = new CameraImageUri(this.Id, this.Designation, this.Actif, this.Designation);
                }
            }
        }
    }
}
