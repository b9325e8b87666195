/*
 * Returns the product version stored in the file-version resource of the assembly that contains
 * this code.
 */
using System.Reflection;

namespace PWExportSpe
{
    public static class Version
    {
        public static string getVersion()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
            return fileVersionInfo.ProductVersion;
        }
    }
}
