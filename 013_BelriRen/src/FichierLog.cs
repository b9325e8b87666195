/*
 * Writes timestamped, semicolon-separated lines to a per-reader log file beside the assembly, but
 * only while a marker file exists in that folder. Once the file reaches 1 MiB it is renamed aside
 * so that a fresh one starts. ToHexString formats raw frames for those lines.
 */
using System;
using System.IO;
using System.Reflection;

namespace BelriRen
{
	public class FichierLog
	{
		public static string repertoire { get; private set; } = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
		public static string nomFichierLogActif { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "AMK_TagRFID.log.actif");
		public string nomFichier { get; private set; }

		public FichierLog(int idTagRFID)
		{
			// Id 3 gives AMK_TagRFID_3.log in the assembly's folder.
			this.nomFichier = Path.Combine(repertoire, "AMK_TagRFID_" + idTagRFID + @".log");
		}

		public void EcrireMessageFichierLog(string mess1, string mess2 = "")
		{
			if (logActif())
			{
				try
				{
					StreamWriter _monFichierLog = null;

					try
					{
						System.IO.FileInfo fi = new System.IO.FileInfo(this.nomFichier);
						// On the first write the file does not exist yet, so reading Length throws
						// and the empty catch skips rotation. Example: a full AMK_TagRFID_3.log is
						// renamed to AMK_TagRFID_3_<yyyyMMdd>_<HHmmss>.log.
						if (fi.Length >= 1048576)
						{
							String newfilename = this.nomFichier.Replace(".log", "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss")) + ".log";
							System.IO.File.Move(this.nomFichier, newfilename);
						}
					}
					catch (Exception)
					{ }

					try
					{
						_monFichierLog = new StreamWriter(this.nomFichier, true);

						DateTime dt = DateTime.Now;
						string millisecond = "." + dt.Millisecond.ToString("000");
						_monFichierLog.WriteLine("{0};{1};{2}", dt.ToString("dd/MM/yyyy HH:mm:ss") + millisecond, mess1, mess2);

						// Nulling the writer after Close keeps the finally block from closing it
						// twice. If WriteLine throws, finally closes the file and the outer catch
						// drops the message.
						_monFichierLog.Close();
						_monFichierLog = null;
					}
					finally
					{
						if (_monFichierLog != null)
							_monFichierLog.Close();  //On ferme le fichier
					}
				}
				catch (Exception)
				{ }
			}
		}

		public static bool logActif()
		{
			bool boRetour = false;
			try
			{
				// This check runs on every write, so creating or deleting the marker file switches
				// logging on or off at run time.
				boRetour = System.IO.File.Exists(nomFichierLogActif);
			}
			catch (Exception)
			{ }
			return boRetour;
		}

		public static string ToHexString(byte[] array, int len, int start = 0)
		{
			string strRetour = "";
			try
			{
				// Indices outside the array are skipped instead of throwing; bytes {0x52, 0x0D}
				// with len 2 give "<52><0D>".
				for (int i = start; i < len + start; i++)
				{
					if (i >= 0 && i < array.Length)
						strRetour += "<" + array[i].ToString("X2") + ">";
				}
			}
			catch (Exception)
			{ }
			return (strRetour);
		}
	}
}
