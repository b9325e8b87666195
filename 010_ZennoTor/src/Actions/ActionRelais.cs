/*
 * Sets a relay or output on matching active devices of one type in a group. Borne and Indicateur
 * devices get EcritureRelaisSortie and ModuleES devices get EcritureSortie, all queued through
 * GestionCommandes. The relay is either a fixed number or looked up per device from an action
 * type. A negative relay number, fixed or looked up, means the opposite state on the positive
 * relay. Device selection follows the Tous, NoPeripherique and EnCoursDUtilisation values set by
 * the constructor.
 */
using ValmeTia;
using ElroVex;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using TelneTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZennoTor.GestionPeripheriques;

namespace ZennoTor.Actions
{
    public class ActionRelais : ActionEtape
    {
        public virtual ETypePeripherique TypePeripherique { get; set; }
        public virtual int NoPeripherique { get; set; }
        public virtual bool Activation { get; set; }
        public virtual int? NoRelais { get; set; }
        public virtual ETypeActionRelais? TypeActionRelais { get; set; }
        public virtual bool Tous { get; set; }
        public virtual bool EnCoursDUtilisation { get; set; }

        /// <summary>
        /// A negative NoRelais is normalised: NoRelais -3 with Activation true stores relay 3 with
        /// Activation false. When both optional arguments are null, all devices of the type are
        /// selected. Otherwise NoPeripherique -1 means no Id filter, and a missing
        /// EnCoursDUtilisation means false.
        /// </summary>
        public ActionRelais(bool Avant, bool Apres, bool Echec, ETypePeripherique TypePeripherique, int NoRelais, bool Activation, bool? EnCoursDUtilisation = null, int? NoPeripherique = null)
            : base(Avant, Apres, Echec)
        {
            this.TypePeripherique = TypePeripherique;
            if (NoRelais < 0)
            {
                this.NoRelais = Math.Abs(NoRelais);
                this.Activation = !Activation;
            }
            else
            {
                this.NoRelais = NoRelais;
                this.Activation = Activation;
            }
            // A null TypeActionRelais marks a fixed relay number; the action-type constructor
            // overwrites it after chaining.
            this.TypeActionRelais = null;

            if (NoPeripherique == null && EnCoursDUtilisation == null)
            {
                this.Tous = true;
                this.NoPeripherique = -1;
                this.EnCoursDUtilisation = false;
            }
            else if (EnCoursDUtilisation == null)
            {
                this.Tous = false;
                this.NoPeripherique = Convert.ToInt32(NoPeripherique);
                this.EnCoursDUtilisation = false;
            }
            else if (NoPeripherique == null)
            {
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
                this.Tous = false;
                this.NoPeripherique = -1;

            }
            else
            {
                this.Tous = false;
                this.NoPeripherique = Convert.ToInt32(NoPeripherique);
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
            }
        }

        /// <summary>
        /// Chains with relay 0 only to reuse the selection setup, then clears NoRelais so that
        /// Execute resolves the relay per device from TypeActionRelais.
        /// </summary>
        public ActionRelais(bool Avant, bool Apres, bool Echec, ETypePeripherique TypePeripherique, ETypeActionRelais TypeActionRelais, bool Activation, bool? EnCoursDUtilisation = null, int? NoPeripherique = null)
            : this(Avant, Apres, Echec, TypePeripherique, 0, Activation, EnCoursDUtilisation, NoPeripherique)
        {
            this.NoRelais = null;
            this.TypeActionRelais = TypeActionRelais;
        }

        public override bool Execute(GroupePeripherique groupePeripherique)
        {
            if (groupePeripherique == null)
                return false;

            IEnumerable<Peripherique> Peripherique = null;

            // A NoPeripherique of zero or below disables the Id filter. With EnCoursDUtilisation
            // false, that leaves only devices not in use.
            if (Tous)
                Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique);
            else if (EnCoursDUtilisation)
            {
                if (NoPeripherique > 0)
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique && w.EnCoursDUtilisation);
                else
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.EnCoursDUtilisation);
            }
            else
            {
                if (NoPeripherique > 0)
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique);
                else
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.EnCoursDUtilisation == false);
            }
            

            if (Peripherique != null)
            {
                foreach (var _Peripherique in Peripherique)
                {
                    int? Sortie = null;
                    // Works on a per-device copy, so an inversion from a negative looked-up relay
                    // does not carry over to the next device.
                    bool Activation = this.Activation;

                    if (!NoRelais.HasValue && TypeActionRelais.HasValue)
                    {
                        // A null result means the device has no relay for this action type, so it
                        // gets no command. Example: a lookup of -2 with Activation true writes
                        // relay 2 with false.
                        Sortie = _Peripherique.LectureNoRelaisPourUnTypeAction(TypeActionRelais.Value);

                        if (Sortie.HasValue && Sortie.Value < 0)
                        {
                            Sortie = Math.Abs(Sortie.Value);
                            Activation = !Activation;
                        }
                    }
                    else if (NoRelais.HasValue)
                        Sortie = NoRelais;
                    
                    
                    // Devices that are not Borne, Indicateur or ModuleES are selected but get no
                    // command. Sortie has a value at this point, so it is boxed as a plain int in
                    // the argument array.
                    if (_Peripherique is Borne)
                    {
                        if (Sortie.HasValue)
                            GestionCommandes.ExecuteAsync(new CommandePeripherique(_Peripherique, _Peripherique.GetType().GetMethod("EcritureRelaisSortie"), new object[] { Sortie, Activation }));
                    }
                    else if (_Peripherique is Indicateur)
                    {
                        if (Sortie.HasValue)
                            GestionCommandes.ExecuteAsync(new CommandePeripherique(_Peripherique, _Peripherique.GetType().GetMethod("EcritureRelaisSortie"), new object[] { Sortie, Activation }));
                    }
                    else if (_Peripherique is ModuleES)
                    {
                        if (Sortie.HasValue)
                            GestionCommandes.ExecuteAsync(new CommandePeripherique(_Peripherique, _Peripherique.GetType().GetMethod("EcritureSortie"), new object[] { Sortie, Activation }));
                    }
                }
            }

            return true;
        }
    }
}
