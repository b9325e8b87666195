/*
 * Returns the product version recorded in the file version information of the executing assembly's
 * file.
 */
using System.Diagnostics;
using System.Reflection;

namespace RenleNix
{
	public static class Version
	{
		public static string getVersion()
		{
			Assembly app = Assembly.GetExecutingAssembly();
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(app.Location);
			return fileVersionInfo.ProductVersion;
		}
	}
}
