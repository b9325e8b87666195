using System.Diagnostics;
using System.Reflection;

namespace NorreVel
{
    public static class Version
    {
        /// <summary>
        /// Retourne la version du programme au format Maj.Min.Correctif
        /// </summary>
        /// <returns></returns>
        public static string getVersion()
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assem.Location);
            return fileVersionInfo.ProductVersion;
        }
    }
}
