/*
 * Runs a background loop that answers HTTP requests with two commands: opening a barrier and
 * printing the ticket of an apport found by its number. The path segments of each request pick the
 * command. For a barrier, the code reserves the device group that owns it, opens it, then ends the
 * reservation with a release step that shows a pedestrian message. A request that reaches the end
 * of the loop body gets a JSON reply whose result is "true" or "false". The loop uses the listener
 * and the stopTask flag from the base class.
 */
using RalroTix;
using ZennoTor.Actions;
using EvbeRel.Work;
using VelvaVo.Evenements;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.HTTP;
using VelvaVo.Historiques;
using VelvaVo.Impression;
using VelvaVo.Peripheriques;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Peripherique = VelvaVo.Peripheriques.Peripherique;

namespace VelvaVo.Gestion
{
	/// <summary>
	/// Ecouteur HTTP pour les apports
	/// </summary>
	public class ListenerHTTPApport : ListenerHTTP
	{
		/// <summary>
		/// Constructeur
		/// </summary>
		/// <param name="prefixes"></param>
		public ListenerHTTPApport(string[] prefixes) : base(prefixes)
		{
			// The task is built and started in the constructor, so requests are served as soon as
			// the object exists.
			taskListener = new Task(() =>
			{
				while (!stopTask)
				{
					try
					{
						// GetContext blocks until a request arrives, so stopTask is only checked
						// between requests.
						HttpListenerContext context = listener.GetContext();
						// Récupérer les données du POST
						HttpListenerRequest request = context.Request;
						// The request body is read to the end, but its content is not used by any
						// command.
						using (var body = request.InputStream)
						{
							using (var reader = new System.IO.StreamReader(body, Encoding.UTF8
							))
							{
								reader.ReadToEnd();
							}
						}
						HttpListenerResponse response = context.Response;
						response.ContentType = "application/json";

						// The result stays "false" unless a command fully succeeds, and swallowed
						// exceptions also leave it "false".
						string retour = "false";
						StringBuilder retourData = new StringBuilder();
						retourData.Append("{ \"result\": \"");

						// Segments always starts with "/". For example, "/ouvrirbarriere/7" gives
						// ["/", "ouvrirbarriere/", "7"], which is 3 segments, and
						// "/ouvrirbarriere" gives 2. Paths with 4 or more segments fall through
						// with "false".
						if (request.Url.Segments.Count() > 1 && request.Url.Segments.Count() < 4)
						{
							string url = request.Url.Segments[1];
							switch (url)
							{
								// Ouverture d'une barrière
								case "ouvrirbarriere":
								// With no trailing id, the segment has no slash. With an id, it is
								// "ouvrirbarriere/".
								case "ouvrirbarriere/":
									// Three segments mean a barrier id was given. Otherwise the
									// barrier can only be found if it is the only one.
									if (request.Url.Segments.Count() == 3)
									{
										string value = request.Url.Segments[2];
										int idBarriere = -1;
										if (int.TryParse(value, out idBarriere))
										{
											Peripherique barriere = GestionGroupesPeripheriques.getPeripherique<Barriere>(idBarriere);
											if (barriere != null)
											{
												try
												{
													GroupePeripherique groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Barriere>(idBarriere);
													if (groupe != null)
													{
														// Définition de l'étape de libération du groupe
														ZennoTor.Etape etapeLiberationGroupe = new ZennoTor.EtapeAttenteEvacuation();
														try
														{
															// Affichage du message hors ligne sur afficheur piéton
															List<ActionEtape> listeActionsAffichagePietonLibre = new List<ActionEtape>();
															listeActionsAffichagePietonLibre.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60021, false));
															listeActionsAffichagePietonLibre.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60021));

															// Avant de libérer le groupe, affichage du message
															etapeLiberationGroupe = new ZennoTor.EtapeAttenteEvacuation(false, listeActionsAffichagePietonLibre, null, 5);
														}
														catch (Exception)
														{ }

														// Demande de réservation du groupe
														int idOperation = -1;
														// The group is reserved for up to 10 seconds, and
														// idOperation receives the id of the reservation.
														// Without this reservation the barrier is not
														// opened.
														if (groupe.demandeReservation(new TimeSpan(0, 0, 10), ref idOperation))
														{
															// Ouverture de la barrière
															if(((LanbeNo.Barriere)((Barriere)barriere).RalroTix).Ouvrir() == EReponseFonction.FonctionReussie)
															{
																// Only a FonctionReussie reply from the device makes
																// the result "true". The reservation is ended either
																// way.
																retour = "true";
															}

															// Libère le groupe d'équipement
															groupe.finReservation(idOperation, etapeLiberationGroupe);
														}
													}
												}
												catch (Exception)
												{ }
											}
										}
									}
									else
									{
										// Ouverture de la seule barrière présente
										List<Peripherique> barrieres = GestionGroupesPeripheriques.getPeripheriques<Barriere>();
										// Zero or several barriers leave the result "false",
										// because the target would be ambiguous.
										if (barrieres != null && barrieres.Count == 1)
										{
											try
											{
												// The single barrier is looked up again by its Id,
												// along the same path as the case with an explicit
												// id.
												Peripherique barriere = GestionGroupesPeripheriques.getPeripherique<Barriere>(barrieres.FirstOrDefault().Id);
												if (barriere != null)
												{
													try
													{
														GroupePeripherique groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Barriere>(barrieres.FirstOrDefault().Id);
														if (groupe != null)
														{
															// Définition de l'étape de libération du groupe
															ZennoTor.Etape etapeLiberationGroupe = new ZennoTor.EtapeAttenteEvacuation();
															try
															{
																// Affichage du message hors ligne sur afficheur piéton
																List<ActionEtape> listeActionsAffichagePietonLibre = new List<ActionEtape>();
																listeActionsAffichagePietonLibre.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60021, false));
																listeActionsAffichagePietonLibre.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60021));

																// Avant de libérer le groupe, affichage du message
																etapeLiberationGroupe = new ZennoTor.EtapeAttenteEvacuation(false, listeActionsAffichagePietonLibre, null, 5);
															}
															catch (Exception)
															{ }

															// Demande de réservation du groupe
															int idOperation = -1;
															// The same reservation, opening and release steps
															// are used as in the case with an explicit id.
															if (groupe.demandeReservation(new TimeSpan(0, 0, 10), ref idOperation))
															{
																// Ouverture de la barrière
																if (((LanbeNo.Barriere)((Barriere)barriere).RalroTix).Ouvrir() == EReponseFonction.FonctionReussie)
																{
																	retour = "true";
																}

																// Libère le groupe d'équipement
																groupe.finReservation(idOperation, etapeLiberationGroupe);
															}
														}
													}
													catch (Exception)
													{ }
												}
											}
											catch (Exception)
											{ }
										}
									}
									break;
								// Only the form with a trailing slash matches, which is the form a
								// number after it produces, as in "/editerticketapport/12".
								case "editerticketapport/":
									// The full URI is logged before any check, so even invalid
									// requests leave a trace.
									GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Action, request.Url.AbsoluteUri, "editerticketapport");
									if (request.Url.Segments.Count() == 3)
									{
										string value = request.Url.Segments[2];
										int numero = -1;
										if (int.TryParse(value, out numero))
										{
											// Récupération de l'apport
											FHApport apport = Donnees.Repository<FHApport>.GetFirstOrDefault(w => w.Numero == numero);
											if (apport != null)
											{
												// Gestion de l'impression
												Impressions impression = new Impressions(new Apport(apport));
												// The result is "true" only if the automatic
												// printing reports success. Null is passed as its
												// argument.
												if (impression.LanceImpressionsAutomatiques(null))
												{
													retour = "true";
												}
											}
											else
											{
												GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Erreur, "Apport inconnu", "editerticketapport");
											}
										}
										else
										{
											GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Erreur, "Erreur numéro", "editerticketapport");
										}
									}
									break;
							}
						}
						else if (request.Url.Segments.Count() == 1 && request.Url.Segments[0] == "/")
						{
							// REQUETE TEST D"ECOUTE
							retour = "true";
						}

						// The result is written as a JSON string inside quotes, giving for example
						// { "result": "true" }, not as a JSON boolean.
						retourData.Append(retour);
						retourData.Append("\" }");

						// Construit la réponse du serveur
						byte[] buffer = Encoding.UTF8.GetBytes(retourData.ToString());
						// The length is set before writing, so that it matches the UTF-8 bytes
						// sent.
						response.ContentLength64 = buffer.Length;
						System.IO.Stream output = response.OutputStream;
						output.Write(buffer, 0, buffer.Length);
						// Closing the output stream completes the response for this request.
						output.Close();
					}
					catch (Exception exception)
					{
						// Exceptions are logged, and the loop goes on to the next request.
						GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, exception.Message, "HttpListenerRequest");
					}
				}
			});
			taskListener.Start();
		}
	}
}
