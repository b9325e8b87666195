/*
 * Holds the licence server page: an SSL flag, a port, and a command handing both to
 * ConsoleActionsAPI.InstallServerCertificate.
 */
using VelroFen.Apis;
using EvbeRel.MVVM;
using System.Windows.Input;

namespace VelroFen.ViewModels
{
    public class ServerInstall : BaseInstall
    {
        #region properties
        private int _Port;
        public int Port
        {
            get { return _Port; }
            set { _Port = value; Raise("Port"); }
        }

        private ICommand _SetCertCMD;
        public ICommand SetCertCMD
        {
            get { return _SetCertCMD; }
            set { _SetCertCMD = value; Raise("SetCertCMD"); }
        }

        #endregion

        public ServerInstall(bool ssl)
        {
            SSL = ssl;
            // Port defaults to 443 with SSL and 8888 without, and callers may overwrite it after
            // construction.
            TitleWindow = ssl ? "Serveur licence (sécurisé)" : "Serveur licence"; Port = ssl ? 443 : 8888;
            // The lambda reads Port and SSL when executed, so a port changed after construction is
            // the one used.
            SetCertCMD = new BasicCommand((object w) => { ConsoleActionsAPI.InstallServerCertificate(Port, SSL, this); });            
            CancelCMD = new BasicCommand((object w) => { Cancel = true; });
        }
    }
}
