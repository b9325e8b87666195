/*
 * Returns the product version from the version resource of the assembly file that contains this
 * code.
 */
namespace VelvaVo
{
    public static class Version
    {
        public static string getVersion()
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
            return fileInfo.ProductVersion;
        }
    }
}
