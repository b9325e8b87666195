/*
 * Polls the link on a background task started by the constructor and accepts only 18-byte frames
 * with the expected first byte and a CR LF ending. Each accepted frame becomes a code string that
 * is appended as a Tag to the inherited list. Dispose sets the stop flag and blocks until the loop
 * exits.
 */
using NorreVel;
using RalroTix;
using System;
using System.Threading.Tasks;

namespace BelriRen
{
	public class CardinRCQ449W00 : TagRFID, IDisposable
	{
		private Task task = null;
		private bool endTask = false;

		public CardinRCQ449W00(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif)
			: base(Id, Libelle, Liaison, NoStation, Actif)
		{
			this.task = new Task(this.runTask);
			this.task.Start();
			this.ecrireLog("Constructeur CardinRCQ449W00");
		}

		public void Dispose()
		{
			this.endTask = true;
			if (this.task != null)
			{
				this.task.Wait();
			}
			this.ecrireLog("Dispose CardinRCQ449W00");
		}

		private void runTask()
		{
			while (this.endTask == false)
			{
				try
				{
					if (this.Liaison != null)
					{
						this.ErreurCommunication = false;
						{
							byte[] recu = new byte[18];
							int nbRecu = 0;
							if (Liaison.lire(recu.Length, ref recu, ref nbRecu))
							{
								if (nbRecu > 0)
								{
									string str = FichierLog.ToHexString(recu, nbRecu);
									this.ecrireLog("Lecture : CardinRCQ449W00", str);
								}
								if (nbRecu == 18)
								{
									// read message:
									if ((recu[0] == 0x52) && (recu[16] == 0x0d) && (recu[17] == 0x0a))
									{
										// Example: if bytes 4 to 12 read "000123456", the zero
										// count stops at 7 and the code is byte 2's character
										// followed by "123456". If all nine bytes are '0', the
										// code is byte 2's character alone.
										String code = Convert.ToChar(recu[2]).ToString();
										int nbZero = 4;
										for (int i = 4; i <= 12; i++)
										{
											if (recu[i] == 0x30)
												nbZero++;
											else
												break;
										}
										for (int i = nbZero; i <= 12; i++)
											code += Convert.ToChar(recu[i]).ToString();

										listeTags.Add(new Tag { Code = code });
										this.ecrireLog("Add Tags CardinRCQ449W00", code);
									}
								}
							}
						}
					}
					else
						this.ErreurCommunication = true;

					// Waiting on the running task from inside itself cannot complete, so this call
					// times out and acts as a 150 ms pause between reads.
					this.task.Wait(150);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
