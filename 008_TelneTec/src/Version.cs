/*
 * Returns the ProductVersion string from the file version resource of the assembly file that
 * contains this code.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace TelneTec
{
    public static class Version
    {
        public static String getVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            return versionInfo.ProductVersion;
        }
    }
}
