/*
 * Holds the figures shown for one radioactivity channel: a title, three labels, three decimal
 * values and four alarm flags. Every setter stores its value and calls Raise with the property
 * name. The labels come from Messages.getMessage by id; two are static and shared across
 * instances, and one belongs to each instance. The setters only store values: no alarm flag is
 * derived from ValeurSeuil, ValeurMax or ValeurBruitDeFond here, so callers must set each flag
 * themselves.
 */
using EvbeRel.API;

namespace PW.Frames.LorriraFramesModel
{
    public class ValeurVoieRadioactiviteModel : EvbeRel.MVVM.Notify
    {
        private string _TitreVoie;
        /// <summary>
        /// Static, so it is read once for the type. A change made through any instance's
        /// LibelleBruitDeFond or LibelleSeuil setter is seen by all instances.
        /// </summary>
        private static string _LibelleBruitDeFond = EvbeRel.API.Messages.getMessage(30110);
        private static string _LibelleSeuil = EvbeRel.API.Messages.getMessage(30111);
        /// <summary>
        /// Instance field, so getMessage(30112) runs again for each new model.
        /// </summary>
        private string _LibelleMax = EvbeRel.API.Messages.getMessage(30112);
        private decimal _ValeurBruitDeFond;
        private decimal _ValeurSeuil;
        private decimal _ValeurMax;
        private bool _ValeurAlarme;

        private bool _ValeurAlarmeVoie1;

        private bool _ValeurAlarmeVoie2;
        private bool _ValeurAlarmeVoieSomme;

        public string TitreVoie
        {
            get { return this._TitreVoie; }
            set
            {
                this._TitreVoie = value;
                this.Raise("TitreVoie");
            }
        }

        public string LibelleBruitDeFond
        {
            get { return _LibelleBruitDeFond; }
            // The shared field changes for every instance, but Raise fires only on this one, so
            // other instances' bindings keep showing the old text until they refresh.
            set
            {
                _LibelleBruitDeFond = value;
                this.Raise("LibelleBruitDeFond");
            }
        }

        public string LibelleSeuil
        {
            get { return _LibelleSeuil; }
            set
            {
                _LibelleSeuil = value;
                this.Raise("LibelleSeuil");
            }
        }

        public string LibelleMax
        {
            get { return _LibelleMax; }
            set
            {
                _LibelleMax = value;
                this.Raise("LibelleMax");
            }
        }

        /// <summary>
        /// Decimals are stored as given, with no range or sign check.
        /// </summary>
        public decimal ValeurBruitDeFond
        {
            get { return this._ValeurBruitDeFond; }
            set
            {
                this._ValeurBruitDeFond = value;
                this.Raise("ValeurBruitDeFond");
            }
        }

        public decimal ValeurSeuil
        {
            get { return this._ValeurSeuil; }
            set
            {
                this._ValeurSeuil = value;
                this.Raise("ValeurSeuil");
            }

        }

        public decimal ValeurMax
        {
            get { return this._ValeurMax; }
            set
            {
                this._ValeurMax = value;
                this.Raise("ValeurMax");
            }
        }

        public bool ValeurAlarme
        {
            get { return this._ValeurAlarme; }
            set
            {
                this._ValeurAlarme = value;
                this.Raise("ValeurAlarme");
            }
        }

        public bool ValeurAlarmeVoie1
        {
            get { return this._ValeurAlarmeVoie1; }
            set
            {
                this._ValeurAlarmeVoie1 = value;
                this.Raise("ValeurAlarmeVoie1");
            }
        }

        public bool ValeurAlarmeVoie2
        {
            get { return this._ValeurAlarmeVoie2; }
            set
            {
                this._ValeurAlarmeVoie2 = value;
                this.Raise("ValeurAlarmeVoie2");
            }
        }

        public bool ValeurAlarmeVoieSomme
        {
            get { return this._ValeurAlarmeVoieSomme; }
            set
            {
                this._ValeurAlarmeVoieSomme = value;
                this.Raise("ValeurAlarmeVoieSomme");
            }
        }
    }
}
