/*
 * Returns the product version recorded in the file version resource of the assembly that contains
 * this code.
 */
using System.Diagnostics;
using System.Reflection;

namespace PellaBex
{
    public static class Version
    {
        public static string getVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);
            return info.ProductVersion;
        }
    }
}
