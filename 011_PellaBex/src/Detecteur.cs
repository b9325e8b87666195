/*
 * Abstract base for the detector types. It declares the read, acknowledge and link-test operations
 * and holds per-channel results (alarm, background, threshold and peak) for channels 1, 2 and a
 * summed channel. Subclasses set these results and callers read them, and the constructor marks
 * the peripheral as a radioactivity detector.
 */
namespace PellaBex
{
    public abstract class Detecteur : RalroTix.Peripherique
    {
        public abstract RalroTix.EReponseFonction LectureAlarme();
        public abstract RalroTix.EReponseFonction LectureMesure();
        public abstract RalroTix.EReponseFonction AcquittementAlarme();
        
        /// <summary>
        /// True when any of the three channel flags is set; the setter does nothing.
        /// </summary>
        public bool alarme { get { return (alarmeVoie1 || alarmeVoie2 || alarmeVoieSomme); } private set { } }
        public bool alarmeVoie1 { get; protected set; }
        public bool alarmeVoie2 { get; protected set; }
        public bool alarmeVoieSomme { get; protected set; }

        public decimal bruitFondVoie1 { get; protected set; }
        public decimal bruitFondVoie2 { get; protected set; }
        public decimal bruitFondVoieSomme { get; protected set; }

        public decimal seuilVoie1 { get; protected set; }
        public decimal seuilVoie2 { get; protected set; }
        public decimal seuilVoieSomme { get; protected set; }

        public decimal mesureMaxVoie1 { get; protected set; }
        public decimal mesureMaxVoie2 { get; protected set; }
        public decimal mesureMaxVoieSomme { get; protected set; }

        public abstract RalroTix.EReponseFonction TestLiaison();

        public Detecteur(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif) 
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            TypePeripherique = RalroTix.ETypePeripherique.DetecteurRadioactivite;
        }
    }
}
