/*
 * Models an input tied to one relay on a peripheral, identified by device type, device number,
 * relay number and a direction value, all fixed by the constructor. The input does not work out
 * its own active state. The constructor stores a caller-supplied delegate, and RelaisEntreeActive
 * calls it with the input's Id and Sens to get an active flag plus a list of action steps.
 */
using System;
using System.Collections.Generic;
using RalroTix;
using ZennoTor.Actions;

namespace ZennoTor.Saisies
{
    public class ActivationRelaisEntree : Saisie
    {
        public virtual ETypePeripherique TypePeripherique { get; private set; }
        public virtual int NoPeripherique { get; private set; }
        public virtual int Sens { get; private set; }
        public virtual int NoRelais { get; private set; }

        public ActivationRelaisEntree(object Id, int Sens, Boolean Active, ETypePeripherique TypePeripherique, int NoPeripherique, int NoRelais,
            Func<object, int, System.Tuple<Boolean, List<ActionEtape>>> FonctionRelaisEntreeActive) : base(Id, Active, false)
        {
            this.TypePeripherique = TypePeripherique;
            this.NoPeripherique = NoPeripherique;
            this.NoRelais = NoRelais;
            this.Sens = Sens;
            this.FonctionRelaisEntreeActive = FonctionRelaisEntreeActive;
        }
        private Func<object, int, System.Tuple<Boolean, List<ActionEtape>>> FonctionRelaisEntreeActive = null;
        public Tuple<Boolean, List<ActionEtape>> RelaisEntreeActive()
        {
            // Nothing is cached, so each call asks the delegate again and returns exactly what it
            // gives back.
            return FonctionRelaisEntreeActive(this.Id, Sens);
        }
    }
}
