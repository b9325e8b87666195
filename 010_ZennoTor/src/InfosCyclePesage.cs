/*
 * State of one weighing cycle: the highest gross weight with its display text, plus the times when
 * the bridge became free, when identification began and when the bridge went out of service.
 * DateTime.MinValue marks a phase not yet reached. PassagePontLibre starts a new cycle by clearing
 * everything and stamping the free time.
 */
using RalroTix;
using ZennoTor.Actions;
using System;

namespace ZennoTor
{
    public class InfosCyclePesage
    {
        public InfosCyclePesage()
        {
            poidsBrutMax = 0;
            messagePoidsBrutMax = "";
            debutPontLibre = DateTime.MinValue;
            debutIdentification = DateTime.MinValue;
            debutHorsService = DateTime.MinValue;
        }
        public decimal poidsBrutMax { get; private set; }
        public string messagePoidsBrutMax { get; private set; }
        public DateTime debutPontLibre { get; private set; }
        public DateTime debutIdentification { get; private set; }
        public DateTime debutHorsService { get; private set; }
        public void PassagePontLibre()
        {
            this.poidsBrutMax = 0;
            this.messagePoidsBrutMax = "";
            this.debutPontLibre = DateTime.Now;
            this.debutIdentification = DateTime.MinValue;
            this.debutHorsService = DateTime.MinValue;
        }
        /// <summary>
        /// Stores the given values as they are, without comparing them with the current maximum.
        /// </summary>
        public void setPoidsBrutMax(decimal brut, string sBrut)
        {
            this.poidsBrutMax = brut;
            this.messagePoidsBrutMax = sBrut;
        }
        public void PassageEtapeIdentification()
        {
            this.debutIdentification = DateTime.Now;
        }
        public void PassageHorsService()
        {
            this.debutHorsService = DateTime.Now;
        }
    }
}
