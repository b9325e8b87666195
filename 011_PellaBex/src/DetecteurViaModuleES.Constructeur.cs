using System;

namespace PellaBex
{
    public partial class DetecteurViaModuleES<T> : Detecteur where T : TelneTec.ModuleES
    {
        /// <summary>
        /// Constructeur qui crée le module d'entrées / sorties T sur la liaison du détecteur
        /// </summary>
        public DetecteurViaModuleES(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            moduleES = (T)Activator.CreateInstance(typeof(T), Id, Libelle, Liaison, NoStation, Actif);
            NoRelaisEntreeAlarme = 1;
            NoRelaisSortieAcquittement = 1;
        }
    }
}
