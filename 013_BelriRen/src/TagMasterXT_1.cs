/*
 * Runs a background polling loop against a text-based reader and sends a greeting whenever the
 * link reports no open connection. A line with the expected seven-byte header has its %XX escapes
 * decoded into bytes and is checked against bits of bytes 8 and 9. If it passes, a numeric code is
 * derived from bytes 0 to 4 and appended as a Tag. Long runs of empty polls trigger a command, and
 * QUIT is sent on stop.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NorreVel;
using RalroTix;

namespace BelriRen
{
	public class TagMasterXT_1 : TagRFID, IDisposable
	{
		private Task task = null;
		private bool endTask = false;

		public TagMasterXT_1(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif)
			: base(Id, Libelle, Liaison, NoStation, Actif)
		{
			this.task = new Task(this.runTask);
			this.task.Start();
			this.ecrireLog("Constructeur TagMasterXT_1");
		}

		public void Dispose()
		{
			this.endTask = true;
			if (this.task != null)
			{
				this.task.Wait();
			}
			this.ecrireLog("Dispose TagMasterXT_1");
		}

		private void runTask()
		{
			int compteurTempsSansLiraison = 0;
			while (this.endTask == false)
			{
				try
				{
					if (this.Liaison != null)
					{
						if (!Liaison.connexionOuverte())
						{
							System.Byte[] data = System.Text.Encoding.ASCII.GetBytes("HELOTAGP/2\n");
							if (Liaison.ecrire(data, data.Length))
							{
								compteurTempsSansLiraison = 0;
								// The 500 ms pause and buffer flush discard the reader's reply to
								// the greeting, so that reply is never parsed as a tag.
								System.Threading.Thread.Sleep(500);
								Liaison.videBufferReception();
							}
						}

						this.ErreurCommunication = false;

						byte[] recu = new byte[510];
						int nbRecu = 0;
						bool fini = false;
						// Reads 255-byte chunks into the 510-byte buffer and stops on a failed
						// read, an empty read, or once more than 255 bytes have arrived. A new
						// read starts only while the total is at most 255, so the total never
						// exceeds 510.
						do
						{
							byte[] recuTmp = new byte[255];
							int nbRecuTmp = 0;
							if (Liaison.lire(recuTmp.Length, ref recuTmp, ref nbRecuTmp))
							{
								if (nbRecuTmp > 0)
								{
									System.Array.Copy(recuTmp, 0, recu, nbRecu, nbRecuTmp);
									nbRecu += nbRecuTmp;
									if (nbRecu > recuTmp.Length)
										fini = true;
								}
								else
									fini = true;
							}
							else
								fini = true;
						} while (fini == false);

						if (nbRecu > 0)
						{
							compteurTempsSansLiraison = 0;
							String str1 = "";
							if (nbRecu > 0)
							{
								System.Console.WriteLine(nbRecu);
								string str = FichierLog.ToHexString(recu, nbRecu);
								this.ecrireLog("Lecture : TagMasterXT_1", str);
								str1 = System.Text.Encoding.ASCII.GetString(recu, 0, nbRecu);
							}
							if (nbRecu > 26 && Enumerable.Contains<char>(str1, '\n'))
							{
								if ((int)recu[0] == 69 && (int)recu[1] == 86 && ((int)recu[2] == 78 && (int)recu[3] == 84) && ((int)recu[4] == 84 && (int)recu[5] == 65 && (int)recu[6] == 71))
								{
									System.Collections.Generic.List<byte> codeTmp = new System.Collections.Generic.List<byte>();
									int index = 7;
									// Leaves index on the first '%' at offset 8 or later, or past
									// the end if there is none; everything before it is skipped.
									do
									{
										if (index++ >= nbRecu)
											break;
									} while ((int)recu[index] != 37);
									while (index < nbRecu)
									{
										// Example: "%3F%A1" yields bytes 0x3F and 0xA1. A '%' with
										// fewer than two characters after it makes Substring
										// throw, and the outer catch drops the frame.
										if (str1[index] == '%')
										{
											codeTmp.Add(Convert.ToByte(Convert.ToInt32(str1.Substring(index + 1, 2), 16)));
											index += 3;
										}
										else
										{
											codeTmp.Add(Convert.ToByte(str1[index]));
											index++;
										}
									}
									if (codeTmp.Count > 0)
									{
										System.Byte[] codeFinal = codeTmp.ToArray();
										System.String hexCode = System.Text.Encoding.ASCII.GetString(codeFinal, 0, codeFinal.Length);

										// codeFinal needs at least ten bytes for the indexing
										// below; a shorter array throws and the outer catch drops
										// it.
										bool EPC64bits = ((((int)codeFinal[1] & 0x3F) == 0x3F));
										bool EPC96bits = ((((int)codeFinal[1] & 0x3F) == 0x3E));

										// num1 packs the low six bits of byte 1, bytes 2 and 3,
										// and the top six bits of byte 4 into a 28-bit value.
										// Example: bytes 1 to 4 of 0x00, 0x00, 0x01, 0x04 give
										// 1<<6 | 1 = 65.
										int num1 = ((int)codeFinal[1] & 0x3F) << 22 | (int)codeFinal[2] << 14 | (int)codeFinal[3] << 6 | ((int)codeFinal[4] & 0xFC) >> 2;
										int num2 = ((int)codeFinal[0]) << 24 | (((int)codeFinal[1] & 0xC0) << 16) | (int)codeFinal[2] << 14 | (int)codeFinal[3] << 6 | ((int)codeFinal[4] & 0xFC) >> 2;
										int num3 = ((int)codeFinal[0]) << 24 | (((int)codeFinal[1] & 0xC0) << 16) | (int)codeFinal[2] << 14 | (int)codeFinal[3] << 6 | ((int)codeFinal[4] & 0xFC) >> 2;
										// The result is zero only when the low two bits of byte 8
										// and the top five bits of byte 9 are all clear; any other
										// value is logged as a CRC error and no tag is added.
										int num4 = (codeFinal[8] << 6 | codeFinal[9] >> 2) & 0xFE;
										if (num4 == 0)
										{
											if (EPC64bits)
											{
												listeTags.Add(new Tag { Code = num2.ToString() });
												this.ecrireLog("Add Tags TagMasterXT_1", num2.ToString());
											}
											else if (EPC96bits)
											{
												listeTags.Add(new Tag { Code = num3.ToString() });
												this.ecrireLog("Add Tags TagMasterXT_1", num3.ToString());
											}
											else
											{
												listeTags.Add(new Tag { Code = num1.ToString() });
												this.ecrireLog("Add Tags TagMasterXT_1", num1.ToString());
											}
										}
										else
											this.ecrireLog("CRC Erreur TagMasterXT_1");
									}
								}
							}
						}
						else
						{
							// The post-increment fires on the 122nd consecutive empty poll, which
							// is about half a minute at the 250 ms pause plus read time.
							if (compteurTempsSansLiraison++ > 120)
							{
								compteurTempsSansLiraison = 0;
								System.Byte[] data = System.Text.Encoding.ASCII.GetBytes("GET FOO\n");
								if (Liaison.ecrire(data, data.Length))
								{
									System.Threading.Thread.Sleep(500);
									Liaison.videBufferReception();
								}
							}
						}
					}
					else
						this.ErreurCommunication = true;

					this.task.Wait(250);
				}
				catch (System.Exception)
				{
				}
			}// while

			if (this.Liaison != null)
			{
				if (!Liaison.connexionOuverte())
				{
					System.Byte[] data = System.Text.Encoding.ASCII.GetBytes("QUIT\n");
					if (Liaison.ecrire(data, data.Length))
					{
						System.Threading.Thread.Sleep(500);
						Liaison.videBufferReception();
					}
				}
			}
		}
	}
}
