/*
 * Holds one process-wide connection mode, created on the first call to New. Max asks
 * Licence.GetMaxUsers for the user limit on every read and keeps no copy.
 */
using AldaBex;

namespace PWLicenceService.Models
{
    public class ModeConnexion
    {
        private static ModeConnexion Instance { get; set; }

        public int Max
        {
            get
            {
                return Licence.GetMaxUsers();
            }
        }
        public MConnexion MConnexion { get; set; }

        private ModeConnexion()
        { }

        public static ModeConnexion New(MConnexion mConnexion)
        {
          
            // Later calls ignore their argument, so the first MConnexion passed in is kept.
            if (Instance == null)
            {
                Instance = new ModeConnexion() { MConnexion = mConnexion };
            }

            return Instance;

        }
    }
}
