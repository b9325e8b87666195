/*
 * Handles a detector wired to an I/O module: the alarm is read from one input relay and
 * acknowledged by pulsing an output relay. Each module call is tried up to three times. A
 * background task ends the acknowledge pulse after TemporisationRelaisAcquittement milliseconds,
 * so AcquittementAlarme returns before the relay is released. There is no measurement:
 * LectureMesure is the alarm read, and all three channel flags carry the same input state.
 */
using System.Threading.Tasks;
using System.Threading;

namespace PellaBex
{
    public partial class DetecteurViaModuleES<T> : Detecteur where T : TelneTec.ModuleES
    {
        /// <summary>
        /// Module used for every relay operation; when it is null, acknowledge and alarm reads
        /// return ErreurInconnue.
        /// </summary>
        private T moduleES;

        public int NoRelaisEntreeAlarme { get; set; }

        public int NoRelaisSortieAcquittement { get; set; }

        /// <summary>
        /// Milliseconds the acknowledge output stays active, passed to Thread.Sleep.
        /// </summary>
        public int TemporisationRelaisAcquittement { get; set; }

        public override RalroTix.EReponseFonction AcquittementAlarme()
        {
            RalroTix.EReponseFonction resultat = RalroTix.EReponseFonction.ErreurInconnue;
            if (moduleES != null)
            {
                for (int n = 0; n < 3; n++)
                {
                    // The result returned is that of the last attempt, so three failures report
                    // the third failure.
                    resultat = moduleES.ActiveSortie(NoRelaisSortieAcquittement);
                    if (resultat == RalroTix.EReponseFonction.FonctionReussie)
                    {
                        // Starts only after a successful activation. It sleeps, then tries up to
                        // three times to switch the output off, and its outcome never reaches the
                        // caller.
                        Task tacheDesactiveRelais = new Task(() =>
                        {
                            Thread.Sleep(TemporisationRelaisAcquittement);
                            for (int i = 0; i < 3; i++)
                            {
                                if (moduleES.DesactiveSortie(NoRelaisSortieAcquittement) == RalroTix.EReponseFonction.FonctionReussie)
                                    return;
                            }
                        }
                            );
                        tacheDesactiveRelais.Start();
                        break;
                    }
                }
            }
            return resultat;
        }

        public override RalroTix.EReponseFonction LectureAlarme()
        {
            RalroTix.EReponseFonction resultat = RalroTix.EReponseFonction.ErreurInconnue;

            if (moduleES != null)
            {
                bool relaisActif = false;
                for (int n = 0; n < 3; n++)
                {
                    resultat = moduleES.LectureEntree(NoRelaisEntreeAlarme, ref relaisActif);
                    if (resultat == RalroTix.EReponseFonction.FonctionReussie)
                    {
                        break;
                    }
                }
                
                // When all three reads fail, the flags keep their previous values.
                if (resultat == RalroTix.EReponseFonction.FonctionReussie)
                { 
                    alarmeVoie1 = relaisActif;
                    alarmeVoie2 = relaisActif;
                    alarmeVoieSomme = relaisActif;
                }
            }
            return resultat;
        }

        public override RalroTix.EReponseFonction LectureMesure()
        {
            return LectureAlarme();
        }

        public override RalroTix.EReponseFonction TestLiaison()
        {
            // Uses the module's own link rather than the Liaison given to the base.
            if (moduleES.Liaison.connexionOuverte())
                return RalroTix.EReponseFonction.FonctionReussie;
            else
                return RalroTix.EReponseFonction.ErreurCommunication;
        }
    }
}
