/*
 * Reports the product version recorded in the running assembly's file.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace ZennoTor
{
    public static class Version
    {
        /// <summary>
        /// Obtenir la version de l'application.
        /// </summary>
        /// <returns>La version.</returns>
        public static string getVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // This reads the version resource of the assembly file on disk, so ProductVersion can
            // differ from the assembly's own version number.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);

            return info.ProductVersion;
        }
    }
}
