/*
 * Runs a background loop that sends weighings (FHPesees) to the RNDTS service in batches and
 * records each result in the weighing's ExportRNDTS and InfosRNDTS fields. The constructor reads
 * the batch size and the delays from ParametrageRNDTS and starts the loop at once. Dispose raises
 * a flag and then blocks until the loop ends. On each pass the loop selects weighing ids, and
 * EcriturePesee chooses between an add call and an update call, maps the HTTP status to a new
 * ExportRNDTS value and saves it. A fatal status ends the batch early, and the loop then waits the
 * longer server-fault delay instead of the normal delay between batches.
 */
using GartaVia.RNDTS;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Properties;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace VelvaVo.RegistresDechets
{
    /// <summary>
    /// Gestion de la tache de transmission des données aux RNDTS
    /// </summary>
    public class TacheRNDTS : IDisposable
    {
        /// <summary>
        /// Background task that runs Run. Its name hides System.Threading.Thread, so every
        /// Thread.Wait call in this class waits on this task.
        /// </summary>
        Task Thread;
        /// <summary>
        /// Stop flag set by Dispose. Run checks it at the top of each pass and once per second
        /// while waiting.
        /// </summary>
        bool finTache;

        /// <summary>
        /// Maximum number of weighings sent in one pass, shared between new weighings and retries.
        /// </summary>
        int nbPeseesPaquet = 20;
        /// <summary>
        /// Pause in seconds between two passes when no fatal status was returned.
        /// </summary>
        int intervalleSecondesEntrePaquet = 20;
        /// <summary>
        /// Pause in minutes after a fatal status; Run multiplies it by 60, so 3 gives 180
        /// one-second waits.
        /// </summary>
        int intervalleMinutesDefautServeur = 3;

        /// <summary>
        /// Constructeur de la tache transmettant les données aux RNDTS
        /// </summary>
        public TacheRNDTS()
        {
            // A negative configured value falls back to a default (20, 20 and 5). Zero is kept, so
            // a batch size of 0 makes every pass send nothing.
            nbPeseesPaquet = (ParametrageRNDTS.GetInstance().getNbPeseesPaquet() < 0) ? 20 : ParametrageRNDTS.GetInstance().getNbPeseesPaquet();
            intervalleSecondesEntrePaquet = (ParametrageRNDTS.GetInstance().getIntervalleSecondesPaquet() < 0) ? 20 : ParametrageRNDTS.GetInstance().getIntervalleSecondesPaquet();
            intervalleMinutesDefautServeur = (ParametrageRNDTS.GetInstance().getIntervalleMinutesDefautServeur() < 0) ? 5 : ParametrageRNDTS.GetInstance().getIntervalleMinutesDefautServeur();

            // The task is created and started here, so sending begins as soon as the object
            // exists.
            Thread = new Task(() =>
            {
                Run();
            });
            Thread.Start();
        }

        public void Dispose()
        {
            // Run sees the flag only between passes or between one-second waits, so the Wait below
            // can block until the current batch finishes.
            finTache = true;
            Thread.Wait();
        }

        /// <summary>
        /// Methode appelée avec la tache lorsque la tache est démarrée
        /// </summary>
        void Run()
        {
            while(!finTache)
            {
                bool ok = true;
                try
                {
                    // This context is only used to select ids. EcriturePesee(Guid) reloads and
                    // saves each weighing in its own context.
                    using (workEntities bdd = new workEntities())
                    {
                        //Les pesées en mode data
                        int nbEnvoyees = 0;
                        // First, up to nbPeseesPaquet weighings that are not cancelled and have
                        // ExportRNDTS 1, oldest DateHeure first. ToList materializes the ids
                        // before any sending starts.
                        foreach (Guid id in bdd.FHPesees.OrderBy(w => w.DateHeure).Where(w => w.Annule == false && w.ExportRNDTS == 1).Take(nbPeseesPaquet).Select(w => w.Id).ToList())
                        {
                            // A false return means a fatal status: the batch stops here and the
                            // long wait follows.
                            if(!EcriturePesee(id))
                            {
                                ok = false;
                                break;
                            }
                            nbEnvoyees++;
                            // Waits up to 100 ms on this same unfinished task, which gives a short
                            // pause between requests.
                            Thread.Wait(100);
                        }
                        //Des fois qu'il aurait pas 20 pesées en mode saisie localement
                        if (ok && (nbEnvoyees < nbPeseesPaquet))
                        {
                            //Les pesées pas exportées ou exportées en erreur de protocole
                            int paquetRestant = nbPeseesPaquet - nbEnvoyees;
                            // The remaining slots go to weighings whose add (2) or update (4)
                            // failed, except those whose stored error text contains BAD_REQUEST.
                            // For example, a batch of 20 with 12 sent above leaves 8 retries.
                            foreach (Guid id in bdd.FHPesees.OrderBy(w => w.DateHeure).Where(w => w.Annule == false && (w.ExportRNDTS == 2 || w.ExportRNDTS == 4) && 
                                !w.InfosRNDTS.Contains("BAD_REQUEST")).Take(paquetRestant).Select(w => w.Id).ToList())
                            {
                                if (!EcriturePesee(id))
                                {
                                    ok = false;
                                    break;
                                }
                                Thread.Wait(100);
                            }
                        }
                    }
                }
                catch(Exception exc)
                {
                    // An exception leaves ok true, so the next pass starts after the normal delay,
                    // not the server-fault delay.
                    Console.WriteLine(exc.Message);
                }

                int attenteS = intervalleSecondesEntrePaquet;
                if(!ok)
                {
                    attenteS = intervalleMinutesDefautServeur * 60; //On attend plus longtemps en cas d'erreur (accès server web / base de données)
                }
                // Waits one second at a time so that Dispose is noticed within about a second. For
                // example, 5 minutes gives 300 steps.
                for (int i= 0; i < attenteS; i++)
                {
                    if(finTache)
                    {
                        break;
                    }
                    Thread.Wait(1000);
                }//On attend ici period secondes
            }
        }

        /// <summary>
        /// Ecriture d'une pesée à partir de l'ID
        /// </summary>
        /// <param name="guid">Identifiant de la pesée</param>
        /// <returns>Faux en cas d'erreur fatale (serveur injoignable)</returns>
        public static bool EcriturePesee(Guid guid)
        {
            bool ret = false;
            // Opens a context for this single weighing and disposes it after the save.
            using (workEntities entities = new workEntities())
            {
                ret = EcriturePesee(entities, guid);
            }
            return ret;
        }

        /// <summary>
        /// Ecriture d'une pesée à partir de l'ID et d'un context
        /// </summary>
        /// <param name="workEntities">Contexte de base de données</param>
        /// <param name="guid">Identifiant de la pesée</param>
        /// <returns>Faux en cas d'erreur fatale (serveur injoignable)</returns>
        static bool EcriturePesee(workEntities workEntities, Guid guid)
        {
            // Only the default branch of either switch sets this. Every other outcome, including a
            // missing weighing or a null response, returns true.
            bool fatalError = false;

            FHPesees p = Repository<FHPesees>.GetFirstOrDefault(workEntities, w => w.Id == guid);
            if (p == null)
            {
                //Impossible de trouver l'enregistrement, rien à transmettre
            }
            else
            {
                // Update when the weighing already has a record: status 3 or 4, or status 1 with a
                // known IdRNDTS. Otherwise, including status 2, it is sent as a new record.
                bool ajoutEnregistrement = true;
                //Si exporté la première fois, il faut mettre à jour, sinon c'est un ajout
                if (p.ExportRNDTS == 3 || p.ExportRNDTS == 4)
                {
                    ajoutEnregistrement = false;
                }
                else if (p.ExportRNDTS == 1 && !string.IsNullOrEmpty(p.IdRNDTS))
                {
                    ajoutEnregistrement = false;
                }

                if (ajoutEnregistrement)
                {
                    //Ecriture
                    var nouvReponse = GartaVia.RNDTS.Interface.AjoutDechet(p);
                    // A null response leaves the weighing unchanged and unsaved.
                    if (nouvReponse != null)
                    {
                        // Item1 is the HTTP response. Item2 is the record type, stored in
                        // TypeRNDTS and later used to choose the update call.
                        switch (nouvReponse.Item1.statusCode)
                        {
                            //Cas où PEC s'est passé à peu près normalement
                            case HttpStatusCode.Created:
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Accepted:
                                // Status 3 marks the record as sent. The returned id and creation
                                // year are kept because the update calls need them.
                                p.ExportRNDTS = 3;
                                p.InfosRNDTS = "";

                                var id = GartaVia.RNDTS.Interface.getValueResponse(nouvReponse.Item1, "id");
                                if (id != null)
                                {
                                    p.IdRNDTS = id.ToString();
                                }
                                var annee = GartaVia.RNDTS.Interface.getValueResponse(nouvReponse.Item1, "createdYearUtc");
                                // The current year is used when the response carries no
                                // createdYearUtc.
                                int anneeResult = DateTime.Now.Year;
                                if (annee != null)
                                {
                                    int.TryParse(annee.ToString(), out anneeResult);
                                }
                                p.AnneeCreationRNDTS = anneeResult;
                                p.TypeRNDTS = nouvReponse.Item2;
                                break;
                            //Erreur de protocole
                            case HttpStatusCode.BadRequest:
                                // Status 2 with the error text. Run retries it unless that text
                                // contains BAD_REQUEST.
                                p.ExportRNDTS = 2;
                                p.InfosRNDTS = nouvReponse.Item1.erreur;
                                break;
                            //Erreur d'authentification
                            case HttpStatusCode.Unauthorized:
                                p.ExportRNDTS = 2;
                                p.InfosRNDTS = nouvReponse.Item1.erreur;
                                break;
                            //Il faut des droits, pas normal ça
                            case HttpStatusCode.Forbidden:
                                p.ExportRNDTS = 2;
                                p.InfosRNDTS = nouvReponse.Item1.erreur;
                                break;
                            //Non transmis, remis à l'état initial
                            case HttpStatusCode.NotImplemented:
                                // Run never selects status 0, so the weighing is no longer sent
                                // automatically.
                                p.InfosRNDTS = "";
                                p.ExportRNDTS = 0;
                                break;
                            //Serveur injoignable
                            default:
                                // Any other status, such as an unreachable server, stops the
                                // current batch in Run.
                                fatalError = true;
                                p.ExportRNDTS = 2;
                                p.InfosRNDTS = nouvReponse.Item1.erreur;
                                break;
                        }

                        // Saves the new status through the same context the weighing was loaded
                        // from.
                        Repository<FHPesees>.Update(workEntities, p);
                    }
                }
                else
                {
                    //update
                    RNDTSResponse nouvReponse = null;
                    // TypeRNDTS picks the incoming or the outgoing update call; any other value
                    // sends nothing and leaves the weighing as it is. The year is the stored
                    // creation year, or the weighing's own year if none was stored.
                    if (p.TypeRNDTS == 1)
                    {
                        nouvReponse = GartaVia.RNDTS.Interface.ModificationDechetEntrant(p.AnneeCreationRNDTS ?? p.DateHeure.Value.Year, p.IdRNDTS, p);
                    }
                    else if (p.TypeRNDTS == 2)
                    {
                        nouvReponse = GartaVia.RNDTS.Interface.ModificationDechetSortant(p.AnneeCreationRNDTS ?? p.DateHeure.Value.Year, p.IdRNDTS, p);
                    }

                    if (nouvReponse != null)
                    {
                        switch (nouvReponse.statusCode)
                        {
                            //Cas où PEC s'est passé à peu près normalement
                            case HttpStatusCode.Created:
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Accepted:
                                p.ExportRNDTS = 3;
                                p.InfosRNDTS = "";

                                var id = GartaVia.RNDTS.Interface.getValueResponse(nouvReponse, "id");
                                if (id != null)
                                {
                                    p.IdRNDTS = id.ToString();
                                }
                                break;
                            //Erreur de protocole
                            case HttpStatusCode.BadRequest:
                                // Status 4 keeps the weighing on the update path for the next
                                // retry.
                                p.ExportRNDTS = 4;
                                p.InfosRNDTS = nouvReponse.erreur;
                                break;
                            //Erreur d'authentification
                            case HttpStatusCode.Unauthorized:
                                p.ExportRNDTS = 4;
                                p.InfosRNDTS = nouvReponse.erreur;
                                break;
                            //Il faut des droits, pas normal ça
                            case HttpStatusCode.Forbidden:
                                p.ExportRNDTS = 4;
                                p.InfosRNDTS = nouvReponse.erreur;
                                break;
                            //Pas trouvé en update, il faut renvoyer
                            case HttpStatusCode.NotFound:
                                // Status 2 sends it back to the add path on the next pass, because
                                // 2 is never treated as an update, even when IdRNDTS is set.
                                p.ExportRNDTS = 2;
                                p.InfosRNDTS = nouvReponse.erreur;
                                break;
                            //Serveur injoignable
                            default:
                                fatalError = true;
                                p.ExportRNDTS = 4;
                                p.InfosRNDTS = nouvReponse.erreur;
                                break;
                        }

                        Repository<FHPesees>.Update(workEntities, p);
                    }
                }
            }
            return !fatalError;
        }
    }
}
