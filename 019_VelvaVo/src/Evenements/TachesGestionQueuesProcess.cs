/*
 * Drains two in-memory queues on a background task. Events from GestionEvenements are written to
 * the event store through GestionEvenement.AjoutEvenement, and alarms from GestionAlarmes are
 * raised or acknowledged through GestionAlarme. For each item, the stored group and device ids are
 * turned back into objects by matching their recorded types against known classes, so designations
 * and ids can be attached. Each pass empties the event queue first, then the alarm queue, then
 * pauses one second, and this repeats until Dispose sets the stop flag and waits.
 */
using ZennoTor;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Messages;
using VelvaVo.Peripheriques;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace VelvaVo.Evenements
{
    public class TachesGestionQueuesProcess : IDisposable
    {
        private Task Thread;
        private bool finTache;

        public TachesGestionQueuesProcess()
        {
            // The task is created and started in the constructor, so draining begins as soon as an
            // instance exists and continues until Dispose.
            Thread = new Task(Run);
            Thread.Start();
        }

        /// <summary>
        /// This blocks until the running pass has finished, which may include draining both queues
        /// and the final one-second pause.
        /// </summary>
        public void Dispose()
        {
            finTache = true;
            Thread.Wait();
        }

        private void Run()
        {
            while (!finTache)
            {
                // One try block covers both drains. An exception on an item ends the whole pass,
                // the already dequeued item is not recorded, and whatever remains in the queues is
                // handled after the pause.
                try
                {
                    while (GestionEvenements.listeEvenements.Count > 0)
                    {
                        // A null returned by Defile is skipped.
                        Evenement evenement = GestionEvenements.Defile();

                        if (evenement != null)
                        {
                            // The unqualified ETypeEvenement in the case labels is the queued
                            // event's own enum, not GestionEvenement.ETypeEvenement, which has no
                            // Commande. Commande maps to Action, and every kind other than the
                            // three listed is stored as Exception.
                            GestionEvenement.ETypeEvenement typeEvenement = GestionEvenement.ETypeEvenement.Exception;

                            switch (evenement.type)
                            {
                                case ETypeEvenement.Avertissement:
                                    typeEvenement = GestionEvenement.ETypeEvenement.Avertissement;
                                    break;

                                case ETypeEvenement.Commande:
                                    typeEvenement = GestionEvenement.ETypeEvenement.Action;
                                    break;

                                case ETypeEvenement.Information:
                                    typeEvenement = GestionEvenement.ETypeEvenement.Information;
                                    break;

                                default:
                                    typeEvenement = GestionEvenement.ETypeEvenement.Exception;
                                    break;
                            }

                            GroupePeripherique GroupePeripherique = null;
                            Peripherique Peripherique = null;

                            // Groups are matched on their exact recorded type, and only the two
                            // known classes are resolved. Any other type leaves the group null,
                            // and the event is stored without it.
                            if (evenement.idGroupePeripherique != null)
                            {
                                if (evenement.typeGroupePeripherique == typeof(RalroTix.GroupesPeripheriques.Pont))
                                {
                                    GroupePeripherique = GestionGroupesPeripheriques.getGroupePeripherique<GroupesPeripheriques.Pont>(evenement.idGroupePeripherique.Value);
                                }
                                else if (evenement.typeGroupePeripherique == typeof(RalroTix.GroupesPeripheriques.PointAcces))
                                {
                                    GroupePeripherique = GestionGroupesPeripheriques.getGroupePeripherique<GroupesPeripheriques.PointAcces>(evenement.idGroupePeripherique.Value);
                                }
                            }

                            if (evenement.idPeripherique != null)
                            {
                                // Devices are matched on the direct base class of the recorded
                                // type. A type two levels below one of these classes, or not
                                // derived from them, leaves the device null. The recorded type
                                // must be set whenever the id is, since its BaseType is read here.
                                if (evenement.typePeripherique.BaseType == typeof(ValmeTia.Borne))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(evenement.idPeripherique.Value);
                                }
                                else if (evenement.typePeripherique.BaseType == typeof(ElroVex.Indicateur))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(evenement.idPeripherique.Value);
                                }
                                else if (evenement.typePeripherique.BaseType == typeof(EvbeNex.Camera))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Camera>(evenement.idPeripherique.Value);
                                }
                                else if (evenement.typePeripherique.BaseType == typeof(RALVALIN_LAPI.LAPI))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.CameraLAPI>(evenement.idPeripherique.Value);
                                }
                                else if (evenement.typePeripherique.BaseType == typeof(TelneTec.ModuleES))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(evenement.idPeripherique.Value);
                                }
                                else if (evenement.typePeripherique.BaseType == typeof(PellaBex.Detecteur))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.DetecteurRadioactivite>(evenement.idPeripherique.Value);
                                }
                                else if (evenement.typePeripherique.BaseType == typeof(LanbeNo.Barriere))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(evenement.idPeripherique.Value);
                                }
                            }
                            // The function name comes from a stack frame of this method, so every
                            // event drained here is recorded as TachesGestionQueuesProcess.Run
                            // rather than under its origin. etapeProcess must not be null, because
                            // AjoutEvenement reads its length and would drop the event.
                            GestionEvenement.AjoutEvenement(typeEvenement, evenement.designation, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, evenement.etapeProcess, GroupePeripherique, Peripherique);
                        }
                    }

                    while (GestionAlarmes.listeAlarmes.Count > 0)
                    {
                        Alarme alarme = GestionAlarmes.Defile();

                        if (alarme != null)
                        {
                            bool acquittement = false;
                            GestionAlarme.ENiveauAlarme niveauAlarme = GestionAlarme.ENiveauAlarme.Information;
                            string designationGroupePeripherique = "";
                            string information = "";
                            string designationProcess = "";

                            GroupePeripherique GroupePeripherique = null;
                            Peripherique Peripherique = null;

                            // These are two independent tests rather than else-if. Since a type
                            // equals at most one of the two classes, at most one lookup runs.
                            if (alarme.idGroupePeripherique != null)
                            {
                                if (alarme.typeGroupePeripherique == typeof(RalroTix.GroupesPeripheriques.Pont))
                                {
                                    GroupePeripherique = GestionGroupesPeripheriques.getGroupePeripherique<GroupesPeripheriques.Pont>(alarme.idGroupePeripherique.Value);
                                }

                                if (alarme.typeGroupePeripherique == typeof(RalroTix.GroupesPeripheriques.PointAcces))
                                {
                                    GroupePeripherique = GestionGroupesPeripheriques.getGroupePeripherique<GroupesPeripheriques.PointAcces>(alarme.idGroupePeripherique.Value);
                                }
                            }

                            // This list differs from the event one: it also resolves Afficheur and
                            // TagRFID devices, which the event drain leaves null.
                            if (alarme.idPeripherique != null)
                            {
                                if (alarme.typePeripherique.BaseType == typeof(ValmeTia.Borne))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(ElroVex.Indicateur))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(RenleNix.Afficheur))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Afficheur>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(LanbeNo.Barriere))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(EvbeNex.Camera))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Camera>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(RALVALIN_LAPI.LAPI))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.CameraLAPI>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(TelneTec.ModuleES))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(PellaBex.Detecteur))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.DetecteurRadioactivite>(alarme.idPeripherique.Value);
                                }
                                else if (alarme.typePeripherique.BaseType == typeof(BelriRen.TagRFID))
                                {
                                    Peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.TagRFID>(alarme.idPeripherique.Value);
                                }
                            }

                            // A group gives its designation with a trailing space as the first
                            // text, and its designation alone as the process text. A device then
                            // replaces the first text. Example: group "Pont 1" with device "Borne
                            // A" gives "Borne A" and "Pont 1"; the group alone gives "Pont 1 " and
                            // "Pont 1"; neither gives two empty strings.
                            if (GroupePeripherique != null)
                            {
                                designationGroupePeripherique = GroupePeripherique.Designation + " ";
                                designationProcess = GroupePeripherique.Designation;
                            }

                            if (Peripherique != null)
                            {
                                designationGroupePeripherique = Peripherique.Designation;
                            }

                            // Loss and recovery of communication share the hardware-fault level
                            // and message 91044. For the same group and device, the recovery
                            // therefore reaches AcquittementAlarme with the same level,
                            // designations and base text that the loss passed to AjoutAlarme. Any
                            // alarm kind not listed keeps the Information level and an empty base
                            // text.
                            switch (alarme.alarme)
                            {
                                case EAlarme.PerteCommunication:
                                case EAlarme.RepriseCommunication:
                                    niveauAlarme = GestionAlarme.ENiveauAlarme.DefautMateriel;
                                    information = GestionMessages.getMessage(91044, true, "FR");
                                    acquittement = alarme.alarme == EAlarme.RepriseCommunication;
                                    break;

                                case EAlarme.PassagePontSansPesee:
                                    niveauAlarme = GestionAlarme.ENiveauAlarme.Information;
                                    information = GestionMessages.getMessage(91046, true, "FR");
                                    break;
                            }
                            // The alarm's own text is appended after a space. With an empty base
                            // text, the result starts with that space, and a null text throws and
                            // ends the pass.
                            if (alarme.information.Length > 0)
                            {
                                information = information + " " + alarme.information;
                            }
                            // Only a communication recovery sets acquittement, so it is the one
                            // case routed to AcquittementAlarme.
                            if (acquittement)
                            {
                                GestionAlarme.AcquittementAlarme(niveauAlarme, designationGroupePeripherique, designationProcess, information);
                            }
                            else
                            {
                                GestionAlarme.AjoutAlarme(niveauAlarme, designationGroupePeripherique, designationProcess, information);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Il ne se passe rien on attend juste que ça passe, considérer comme une tache de backgroung.
                }

                // The task cannot finish while it is running this line, so the wait times out
                // after 1000 ms and serves as the pause between passes.
                Thread.Wait(1000);
            }
        }
    }
}
