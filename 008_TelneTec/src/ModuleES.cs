/*
 * Declares the abstract contract for peripherals that read numbered inputs and read or write
 * numbered outputs, one at a time or in lists, with every call returning an EReponseFonction
 * status. Subclasses such as ioLogik do the link traffic. This base only tags the device type and
 * sets default relay numbers on inherited fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NorreVel;
using RalroTix;

namespace TelneTec
{
    public abstract class ModuleES : Peripherique
    {
        public abstract EReponseFonction LectureEntree(int numero, ref bool valeur);
        public abstract EReponseFonction LectureEntreeCyclique(int numero, ref bool valeur, bool initialisation, int dureeMaxMs);
        public abstract EReponseFonction LectureSortie(int numero, ref bool valeur);
        public abstract EReponseFonction EcritureSortie(int numero, Boolean active);
        public abstract EReponseFonction ActiveSortie(int numero);
        public abstract EReponseFonction DesactiveSortie(int numero);
        public abstract EReponseFonction EcritureSorties(List<Tuple<int, Boolean>> sorties);
        public abstract EReponseFonction LectureEntrees(List<int> entrees, ref List<bool> valeurs);
        public abstract EReponseFonction LectureSorties(List<int> sorties, ref List<bool> valeurs);

        /// <summary>
        /// Relay defaults: 1 is shared by noRelaisSeuilBas and noRelaisAccesAutorise, and 2 by
        /// noRelaisFinPesee and noRelaisAccesRefuse. 3 and 4 go to the two forcing relays, and the
        /// remaining noRelais fields are null.
        /// </summary>
        public ModuleES(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            TypePeripherique = ETypePeripherique.ModuleEntreesSorties;
            noRelaisSeuilBas = 1;
            noRelaisFinPeseeEntree = null;
            noRelaisFinPeseeSortie = null;
            noRelaisFinPeseeAvecTare = null;
            noRelaisFinPesee = 2;
            noRelaisPeseeEnCours = null;
            noRelaisAccesAutorise = 1;
            noRelaisAccesRefuse = 2;
            noRelaisForcerFerme = 3;
            noRelaisForcerOuvert = 4;
            noRelaisEnService = null;
        }
    }
}
