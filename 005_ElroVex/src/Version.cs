/*
 * Returns the product version stored in the file resources of the assembly that holds this code.
 */
using System.Diagnostics;
using System.Reflection;

namespace ElroVex
{
    public static class Version
    {   
        public static string getVersion()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            FileVersionInfo ver = FileVersionInfo.GetVersionInfo(a.Location);
            return ver.ProductVersion;
        }
    }
}
