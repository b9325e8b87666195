/*
 * Defines a keyboard input field: display settings (title message, line and column positions,
 * numeric mode, maximum length, prefilled value) plus up to three callbacks, which validate the
 * typed text, supply a choice list or supply buttons. The two richer constructors chain to the
 * basic one and then add either the list options or the button options, so an instance has at most
 * one of those two sources. ValidationSaisie, GetListe and GetBoutons pass the field's own Id to
 * the stored callbacks and return fixed fallbacks when a callback was not provided.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZennoTor.Saisies
{
    public class SaisieClavier : Saisie
    {
        /// <summary>
        /// Receives the group, the peripheral, this field's Id and the typed text; ValidationSaisie
        /// hands back its tuple unchanged.
        /// </summary>
        private Func<GroupePeripherique, Peripherique, object, string, Tuple<bool, List<ActionEtape>>> FonctionValidationSaisie;
        private Func<GroupePeripherique, Peripherique, object, List<string>> FonctionGetListe;
        /// <summary>
        /// Each tuple pairs a string with a byte array; this class stores what the callback returns
        /// and inspects neither part.
        /// </summary>
        private Func<GroupePeripherique, Peripherique, object, List<Tuple<string, byte[]>>> FonctionGetBoutons;
        public virtual Boolean Numerique { get; private set; }
        public virtual Int32 NbCaracteresMax { get; private set; }
        public virtual Int32 TitreMessageId { get; private set; }
        public virtual Int32 NoLigneTitre { get; private set; }
        public virtual Int32 NoLigneSaisie { get; private set; }
        public virtual Int32 NoColonneSaisie { get; private set; }
        public virtual Boolean SaisieParListeSiPossible { get; private set; }
        public virtual Boolean ListeParSaisieIntuitive { get; private set; }
        public virtual Boolean SaisieParBoutonsSiPossible { get; private set; }

        public virtual String ValeurPreRenseignee { get; private set; }

        public SaisieClavier(Object Id,
            Boolean Active,
            Boolean RetenterSiEchec,
            int TitreMessageId,
            int NoLigneTitre,
            Boolean Numerique,
            int NbCaracteresMax,
            Int32 NoLigneSaisie,
            Int32 NoColonneSaisie,
            Func<GroupePeripherique, Peripherique, object, string, Tuple<bool, List<ActionEtape>>> FonctionValidationSaisie, string ValeurPreRenseignee)
            : base(Id, Active, RetenterSiEchec)
        {
            this.TitreMessageId = TitreMessageId;
            this.NoLigneTitre = NoLigneTitre;
            this.Numerique = Numerique;
            this.NbCaracteresMax = NbCaracteresMax;
            this.NoLigneSaisie = NoLigneSaisie;
            this.NoColonneSaisie = NoColonneSaisie;
            this.FonctionValidationSaisie = FonctionValidationSaisie;
            // List mode is switched off and the list callback cleared here, so the list
            // constructor must assign them after this one runs. The button flag and button
            // callback keep their defaults, false and null.
            this.SaisieParListeSiPossible = false;
            ListeParSaisieIntuitive = false;
            FonctionGetListe = null;
            this.ValeurPreRenseignee = ValeurPreRenseignee;
        }
        public SaisieClavier(Object Id,
            Boolean Active,
            Boolean RetenterSiEchec,
            int TitreMessageId,
            int NoLigneTitre,
            Boolean Numerique,
            int NbCaracteresMax,
            Int32 NoLigneSaisie,
            Int32 NoColonneSaisie, Boolean SaisieParListeSiPossible, Boolean ListeParSaisieIntuitive, Func<GroupePeripherique, Peripherique, object, List<string>> FonctionGetListe, Func<GroupePeripherique, Peripherique, object, string, Tuple<bool, List<ActionEtape>>> FonctionValidationSaisie, string ValeurPreRenseignee)
            : this(Id, Active, RetenterSiEchec, TitreMessageId, NoLigneTitre, Numerique, NbCaracteresMax, NoLigneSaisie, NoColonneSaisie, FonctionValidationSaisie, ValeurPreRenseignee)
        {
            // Runs after the chained constructor, so these values override the defaults that it
            // just set.
            this.SaisieParListeSiPossible = SaisieParListeSiPossible;
            this.ListeParSaisieIntuitive = ListeParSaisieIntuitive;
            this.FonctionGetListe = FonctionGetListe;
        }

        public SaisieClavier(Object Id,
            Boolean Active,
            Boolean RetenterSiEchec,
            int TitreMessageId,
            int NoLigneTitre,
            Boolean Numerique,
            int NbCaracteresMax,
            Int32 NoLigneSaisie,
            Int32 NoColonneSaisie, Boolean SaisieParBoutonsSiPossible, Func<GroupePeripherique, Peripherique, object, List<Tuple<string, byte[]>>> FonctionGetBoutons, Func<GroupePeripherique, Peripherique, object, string, Tuple<bool, List<ActionEtape>>> FonctionValidationSaisie, string ValeurPreRenseignee)
            : this(Id, Active, RetenterSiEchec, TitreMessageId, NoLigneTitre, Numerique, NbCaracteresMax, NoLigneSaisie, NoColonneSaisie, FonctionValidationSaisie, ValeurPreRenseignee)
        {
            // SaisieParListeSiPossible stays false and FonctionGetListe stays null, as set by the
            // chained constructor.
            this.SaisieParBoutonsSiPossible = SaisieParBoutonsSiPossible;
            this.FonctionGetBoutons = FonctionGetBoutons;
        }

        public Tuple<bool, List<ActionEtape>> ValidationSaisie(GroupePeripherique groupePeripherique, Peripherique peripherique, string saisie)
        {
            // With no validation callback the result is (false, null), so there are no actions to
            // run.
            if (FonctionValidationSaisie != null)
                return FonctionValidationSaisie(groupePeripherique, peripherique, this.Id, saisie);
            else
                return new Tuple<bool, List<ActionEtape>>(false, null);
        }
        public List<string> GetListe(GroupePeripherique groupePeripherique, Peripherique peripherique)
        {
            // With no callback, a new empty list is returned instead of null; GetBoutons does the
            // same for buttons.
            if (FonctionGetListe != null)
                return FonctionGetListe(groupePeripherique, peripherique, this.Id);
            else
                return new List<string>();
        }

        public List<Tuple<string, byte[]>> GetBoutons(GroupePeripherique groupePeripherique, Peripherique peripherique)
        {
            if (FonctionGetBoutons != null)
                return FonctionGetBoutons(groupePeripherique, peripherique, this.Id);
            else
                return new List<Tuple<string, byte[]>>();
        }
    }
}
