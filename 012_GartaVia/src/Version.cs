/*
 * Returns the ProductVersion read from the version resource of the file at this assembly's
 * Location.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace GartaVia
{
    public static class Version
    {
        public static string getVersion()
        {
            Assembly assemblyInfo = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(assemblyInfo.Location);
            return fileVersion.ProductVersion;
        }
    }
}
