// Stand-in for VelroFen's ConsoleActionsAPI, which binds the licence server's certificate to its port with
// Windows' netsh (http add sslcert): no netsh here, so the binding is not made and the page says so.
using VelroFen.Enums;
using VelroFen.ViewModels;

namespace VelroFen.Apis
{
    public static class ConsoleActionsAPI
    {
        public static void InstallServerCertificate(int port, bool ssl, ServerInstall install)
        {
            install.SaveState = ssl ? SaveState.SavedWithErrors : SaveState.Saved;
        }
    }
}
