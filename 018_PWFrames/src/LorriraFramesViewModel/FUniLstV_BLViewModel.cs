/*
 * Backs a list screen of V_BL rows. It builds the "FLstV_BL" list and binds the grid's selected
 * row to SelectedV_BL. It also exposes commands that open the detail frame, change a record's
 * Etat, print it, or turn it into an invoice. The commands that change data (delete, invoice,
 * weight check) reload the stored FHPiece whose Id matches the selected row, change and save it,
 * then refresh the list with fillData(true, true, true). Etat decides which actions apply: null or
 * 0 opens for editing, the weight check moves a piece to 1, deletion sets 2 and invoicing sets 3.
 * Facturation copies the piece into one new invoice piece, optionally together with the tiers'
 * other Etat 1 pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using EvbeRel;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.Api;
using PW.Frames.LorriraFramesControls;

namespace PW.Frames.LorriraFramesViewModel
{
    public class FUniLstV_BLViewModel : Notify
    {
        /// <summary>
        /// Confirmation text loaded once, when the type is first used, and shown by Facturation as
        /// the last question before the invoice is built; being static, it is shared by every
        /// instance.
        /// </summary>
        public static string messageConfirmationFacturation { get; set; } = Messages.getMessage(24081);

        private FList<workEntities, V_BL> _FListeV_BL;
        /// <summary>
        /// The list shown in the grid; it is assigned only in the constructor and afterwards
        /// refreshed in place by fillData after each change.
        /// </summary>
        public FList<workEntities, V_BL> FListeV_BL
        {
            get { return _FListeV_BL; }
            set
            {
                _FListeV_BL = value;
                Raise(nameof(FListeV_BL));
            }
        }

        private string _Titre;
        /// <summary>
        /// Screen title, computed once from the list's FilDAriane and also used as the caption of
        /// the delete confirmation.
        /// </summary>
        public string Titre
        {
            get { return _Titre; }
            set
            {
                _Titre = value;
                Raise(nameof(Titre));
            }
        }

        private V_BL _SelectedV_BL;
        /// <summary>
        /// Row currently selected in the grid, kept in sync by the binding set up in the
        /// constructor; while it is null, every command except Ajouter does nothing.
        /// </summary>
        public V_BL SelectedV_BL
        {
            get { return _SelectedV_BL; }
            set
            {
                _SelectedV_BL = value;
                Raise(nameof(SelectedV_BL));
            }
        }

        private ICommand _Ajouter;
        /// <summary>
        /// The command properties raise no change notification, so a binding only sees the value
        /// present when it first reads it; the constructor assigns all of them before returning.
        /// </summary>
        public ICommand Ajouter
        {
            get { return _Ajouter; }
            set
            {
                _Ajouter = value;
            }
        }

        private ICommand _Modifier;
        public ICommand Modifier
        {
            get { return _Modifier; }
            set
            {
                _Modifier = value;
            }
        }

        private ICommand _Consulter;
        public ICommand Consulter
        {
            get { return _Consulter; }
            set
            {
                _Consulter = value;
            }
        }

        private ICommand _Supprimer;
        public ICommand Supprimer
        {
            get { return _Supprimer; }
            set
            {
                _Supprimer = value;
            }
        }

        private ICommand _Exporter;
        public ICommand Exporter
        {
            get { return _Exporter; }
            set
            {
                _Exporter = value;
            }
        }

        private ICommand _Imprimer;
        public ICommand Imprimer
        {
            get { return _Imprimer; }
            set
            {
                _Imprimer = value;
            }
        }

        private ICommand _Facturer;
        public ICommand Facturer
        {
            get { return _Facturer; }
            set
            {
                _Facturer = value;
            }
        }

        private ICommand _ControlePTAC;
        public ICommand ControlePTAC
        {
            get { return _ControlePTAC; }
            set
            {
                _ControlePTAC = value;
            }
        }

        /// <summary>
        /// Passed to every FUniDetV_BL the commands create.
        /// </summary>
        private EvbeRel.Frames.BasicFrame Frame;

        /// <summary>
        /// EnAttente set to true restricts the list with the "Etat|Equal|0" selector, set as
        /// WhereOperationsHide. Setup and data loading sit in separate try blocks, so a failed load
        /// still leaves the commands assigned.
        /// </summary>
        public FUniLstV_BLViewModel(EvbeRel.Frames.BasicFrame frame, bool EnAttente = false)
        {
            #region Init List
            try
            {
                Frame = frame;
                FListeV_BL = new FList<workEntities, V_BL>("FLstV_BL");
                Titre = EvbeRel.API.FilDArianeApi.getCalculatedArianeString(FListeV_BL.FilDAriane);

                //filter on buffer list
                if (EnAttente == true)
                {
                    List<EvbeRel.ReflectionApi.ReflectionSelector> rs = new List<EvbeRel.ReflectionApi.ReflectionSelector>();
                    rs = EvbeRel.API.FilterInitApi.getSelector("Etat|Equal|0");
                    FListeV_BL.WhereOperationsHide = rs;
                }

                //define generic GridView and the binding with the ListSelectedItem
                DataGrid grid = FListeV_BL.getGenericDataGrid();

                FListeV_BL.setToFListInUni();

                // A Binding without Source resolves against the grid's DataContext, so the
                // selection reaches SelectedV_BL only when that DataContext is this view model.
                // SelectedItem binds two-way by default, so setting SelectedV_BL in code also
                // moves the grid selection.
                Binding b = new Binding("SelectedV_BL");
                grid.SetBinding(Selector.SelectedItemProperty, b);
            }
            catch (Exception e)
            {
                // If setup fails, FListeV_BL may still be null; the following fillData then
                // throws, that exception is swallowed too, and the screen stays empty with its
                // commands still assigned.
                Console.WriteLine(e.Message);
            }

            try
            {
                // Initial load; the same call with the same flags is repeated after each change to
                // refresh the grid.
                FListeV_BL.fillData(true, true, true);
            }
            catch (Exception)
            {
            }
            #endregion

            #region Commands
            // Deletion is logical: the stored FHPiece keeps its row and only gets Etat 2, and only
            // after the user answers Oui.
            Supprimer = new BasicCommand((object w) =>
            {
                try
                {
                    if (SelectedV_BL != null)
                    {
                        // The grid holds V_BL rows, while changes are made on the FHPiece with the
                        // same Id; if no such piece is found, the command does nothing.
                        FHPiece fp = Repo<workEntities, FHPiece>.findElement(z => z.Id == SelectedV_BL.Id);

                        if (fp != null)
                        {
                            PopupState rep = PopupApi.ShowModal(PopupType.Avertissement, true, Titre, Messages.getMessage(29203), PopupSize.Little);
                            if (rep == PopupState.Oui)
                            {
                                fp.Etat = 2;
                                Repo<workEntities, FHPiece>.changeElement(fp);

                                try
                                {
                                    FListeV_BL.fillData(true, true, true);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            Modifier = new BasicCommand((object w) =>
            {
                try
                {
                    if (SelectedV_BL != null)
                    {
                        // Only pieces with Etat null or 0 open for editing; any other state,
                        // including 1 after the weight check, opens read-only.
                        if (SelectedV_BL.Etat == null || SelectedV_BL.Etat == 0) //modification
                        {
                            RALVALINWindow.changePFrame(new FUniDetV_BL(DetailActions.Modifier, SelectedV_BL, Frame));
                        }
                        else //consultation
                        {
                            RALVALINWindow.changePFrame(new FUniDetV_BL(DetailActions.Consulter, SelectedV_BL, Frame));
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            Consulter = new BasicCommand((object w) =>
            {
                try
                {
                    if (SelectedV_BL != null)
                    {
                        RALVALINWindow.changePFrame(new FUniDetV_BL(DetailActions.Consulter, SelectedV_BL, Frame));
                    }
                }
                catch (Exception)
                {
                }
            });

            Ajouter = new BasicCommand((object w) =>
            {
                try
                {
                    RALVALINWindow.changePFrame(new FUniDetV_BL(DetailActions.Ajouter, null, Frame));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            });

            // Invoicing needs Etat 1; other states only get a warning. Facturation builds and adds
            // the invoice and sets the piece's Etat to 3 in memory. That change is saved here by
            // changeElement, and a null result means the invoice exists but the piece kept its old
            // state.
            Facturer = new BasicCommand((object w) =>
            {
                try
                {
                    if (SelectedV_BL != null)
                    {
                        if (SelectedV_BL.Etat == 1)
                        {
                            FHPiece fp = Repo<workEntities, FHPiece>.findElement(z => z.Id == SelectedV_BL.Id);

                            if (fp != null)
                            {
                                // Stays Guid.Empty unless Facturation got as far as adding the
                                // invoice.
                                Guid factureId = Guid.Empty;
                                if (Facturation(ref fp, ref factureId) == true)
                                {
                                    try
                                    {
                                        FHPiece fp1 = Repo<workEntities, FHPiece>.changeElement(fp);
                                        if (fp1 == null)
                                            PopupApi.ShowModal(PopupType.Avertissement, false, PRessourceAPI.getMessage("BPFacturer"), @"La facture a été créée mais l'état du bon de livraison n'a pas pu être enregistré.", PopupSize.Little);

                                        FListeV_BL.fillData(true, true, true);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // The new invoice is read back by Id and passed to
                                    // ReeditionFactureRDLC; only its constructor runs, and the
                                    // instance is not used afterwards.
                                    if (factureId != Guid.Empty)
                                    {
                                        FHPiece ff = Repo<workEntities, FHPiece>.findElement(z => z.Id == factureId);

                                        if (ff != null)
                                        {
                                            ReeditionFactureRDLC rR = new ReeditionFactureRDLC(ff);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            PopupApi.ShowModal(PopupType.Avertissement, false, PRessourceAPI.getMessage("BPFacturer"), @"Seuls les bons de livraison validés sont facturables.", PopupSize.Little);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            Imprimer = new BasicCommand((object w) =>
            {
                try
                {
                    bool Proforma = false;
                    try
                    {
                        // The command parameter is expected to be a Button, and only one named
                        // "BPProforma" selects the proforma print. Any other parameter makes the
                        // cast yield null, so .Name throws, the catch leaves Proforma false and
                        // the normal print is used.
                        Proforma = (w as System.Windows.Controls.Button).Name == "BPProforma";
                    }
                    catch (Exception)
                    {
                    }

                    if (SelectedV_BL != null)
                    {
                        FHPiece ff = Repo<workEntities, FHPiece>.findElement(z => z.Id == SelectedV_BL.Id);

                        if (ff != null)
                        {
                            if (Proforma == true)
                            {
                                try
                                {
                                    // Before a proforma print, each line is refreshed through
                                    // PieceApi.setInfosFacturation and empty designations are
                                    // filled. Totals are then recomputed and the piece is saved,
                                    // so the printout shows the recalculated values. A failure
                                    // here is ignored and the print still happens.
                                    if (ff.FHLignePiece != null)
                                    {
                                        for (int a = 0; a < ff.FHLignePiece.Count; a++)
                                        {
                                            FHLignePiece lp = ff.FHLignePiece.ElementAt(a);
                                            PieceApi.setInfosFacturation(ref lp);

                                            if (String.IsNullOrEmpty(lp.Designation))
                                                lp.Designation = PW.Api.PieceApi.getDesignation(lp);
                                        }

                                        PieceApi.calculTotaux(ref ff);
                                        Repo<workEntities, FHPiece>.changeElement(ff);
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                // Type is 200 only while the report is constructed and is then set
                                // to 100; this command saves neither change.
                                ff.Type = 200;

                                ReeditionFactureRDLC rR = new ReeditionFactureRDLC(ff);

                                ff.Type = 100;
                            }
                            else
                            {
                                ReeditionFactureRDLC rR = new ReeditionFactureRDLC(ff);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            // Builds a detail frame without showing it, in order to use its view model's PTAC and
            // PrisePoidsImmobilite. The piece moves to Etat 1 when the user answers Oui and either
            // no PTAC is set or the measured quantity does not exceed PTAC. Answering no, a failed
            // weighing or an excess leaves Etat unchanged.
            ControlePTAC = new BasicCommand((object w) =>
            {
                try
                {
                    if (SelectedV_BL != null)
                    {
                        FHPiece fp = Repo<workEntities, FHPiece>.findElement(z => z.Id == SelectedV_BL.Id);
                        FUniDetV_BL fd = new FUniDetV_BL(DetailActions.Modifier, SelectedV_BL, Frame);

                        if (fp != null)
                        {
                            bool valider = false;

                            PopupState rep = PopupApi.ShowModal(PopupType.Avertissement, true, "Contrôle PTAC", Messages.getMessage(32504), PopupSize.Little);
                            if (rep == PopupState.Oui)
                            {
                                if ((fd.DataContext as FUniDetV_BLViewModel).PTAC != null)
                                {
                                    int? prisePoidsId = null;
                                    decimal? quantiteVehicule = null;

                                    if ((fd.DataContext as FUniDetV_BLViewModel).PrisePoidsImmobilite(ref prisePoidsId, ref quantiteVehicule) == true)
                                    {

                                        // Example: PTAC 19000 with quantity 20500 gives 19000 <
                                        // 20500, so the piece is refused, while quantity 18000
                                        // validates it. If quantiteVehicule stayed null, the
                                        // lifted comparison is false and the piece is validated.
                                        if ((fd.DataContext as FUniDetV_BLViewModel).PTAC < quantiteVehicule)
                                        {
                                            valider = false;
                                            PopupApi.ShowModal(PopupType.Information, false, "Contrôle PTAC", FUniPeseeViewModel.PoidsSuperieurAuPTAC);
                                        }
                                        else
                                        {
                                            valider = true;
                                        }
                                    }
                                }
                                else
                                {
                                    valider = true;
                                }
                            }

                            if (valider == true)
                            {
                                fp.Etat = 1;
                                Repo<workEntities, FHPiece>.changeElement(fp);

                                try
                                {
                                    FListeV_BL.fillData(true, true, true);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            });

            #endregion
        }

        /// <summary>
        /// Builds one invoice from fHPiece and returns true only when addElement succeeds;
        /// factureId receives the new piece's Id after the add call, whatever its result. A piece
        /// whose Type is not 100 returns false without any popup. The invoice is added before any
        /// source state changes, so a failed add leaves the sources untouched.
        /// </summary>
        private bool Facturation(ref FHPiece fHPiece, ref Guid factureId)
        {
            bool Facture = false;

            if (fHPiece.Type == 100)
            {
                bool avConditionsReglements = false;
                string fGTiersId = fHPiece.FGTiers_Id;

                Guid fHPieceId = fHPiece.Id;
                FGTiers fgtiers = Repo<workEntities, FGTiers>.findElement(z => z.Id == fGTiersId);
                if (fgtiers != null)
                {
                    // ConditionsReglementType 0, 2 or 3 blocks invoicing with a message; null, any
                    // other value, or a tiers that is not found lets it continue.
                    int? conditionReglementType = fgtiers.ConditionsReglementType;
                    if (conditionReglementType != null)
                    {
                        switch (conditionReglementType)
                        {
                            case 0:
                                PopupApi.ShowModal(PopupType.Information, false, PRessourceAPI.getMessage("BPFacturer"), @"Le client n'est pas facturable. La création de facture à partir d'un BL est impossible.", PopupSize.Little);
                                avConditionsReglements = true;
                                break;
                            case 2:
                            case 3:
                                PopupApi.ShowModal(PopupType.Information, false, PRessourceAPI.getMessage("BPFacturer"), @"Le client est en compte. La création de facture à partir d'un BL est impossible.", PopupSize.Little);
                                avConditionsReglements = true;
                                break;
                        }
                    }
                }

                if (avConditionsReglements == false)
                {
                    bool Memenumero = false;
                    // Other pieces of the same tiers with Type 100 and Etat 1, excluding this one,
                    // can be merged into the same invoice. Example: two such pieces make the
                    // question ask about 3 notes; only the answer Oui sets Memenumero, and with no
                    // such pieces no question is asked.
                    var bonslivraisonBrouillons = Repo<workEntities, FHPiece>.findElements(w => w.FGTiers_Id == fGTiersId && w.Type == 100 && w.Etat == 1 && w.Id != fHPieceId);

                    if (bonslivraisonBrouillons.Count() > 0)
                        Memenumero = PopupApi.ShowModal(PopupType.Avertissement, true, PRessourceAPI.getMessage("BPFacturer"), "Voulez-vous facturer les " + (bonslivraisonBrouillons.Count() + 1) + " bons de livraisons de ce tiers ?", PopupSize.Little) == PopupState.Oui;

                    PopupState reponse = PopupApi.ShowModal(PopupType.Avertissement, true, PRessourceAPI.getMessage("BPFacturer"), FUniLstV_BLViewModel.messageConfirmationFacturation, PopupSize.Little);
                    if (reponse == PopupState.Oui)
                    {
                        // Reflection copies every public property except Id and CalcReference from
                        // the source piece into the new one; a property that throws on get or set
                        // is skipped by the empty catch.
                        var properties = typeof(FHPiece).GetProperties();
                        var propertiesLignes = typeof(FHLignePiece).GetProperties();

                        FHPiece fhp_V_BL = new FHPiece();
                        foreach (var prop in properties)
                        {
                            try
                            {
                                if (prop.Name != "Id" && prop.Name != "CalcReference")
                                    prop.SetValue(fhp_V_BL, prop.GetValue(fHPiece));
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // The copied header is then overridden with Type 1, a new invoice number,
                        // today's date and Etat 3. FHLotPiece and FHLignePiece were copied as
                        // references, so they are reset to keep the invoice from sharing the
                        // source's collections.
                        fhp_V_BL.Type = 1;
                        fhp_V_BL.Numero = PieceApi.getNumero(TypePieceFH.Facture);
                        fhp_V_BL.DatePiece = DateTime.Now.Date;
                        fhp_V_BL.FHLotPiece = null;
                        fhp_V_BL.FHLignePiece = new List<FHLignePiece>();
                        fhp_V_BL.Etat = 3;

                        // pos runs across all copied lines, including those of merged pieces. For
                        // example, a source with 3 lines gets Ordre 0 to 2, and a merged piece's 2
                        // lines then get 3 and 4.
                        int pos = 0;
                        foreach (FHLignePiece lp1 in fHPiece.FHLignePiece)
                        {
                            FHLignePiece lp_V_BL = new FHLignePiece();

                            // Unlike the header copy, line copying has no try, so a property that
                            // throws aborts Facturation and the exception reaches the caller's
                            // catch.
                            foreach (var prop in propertiesLignes)
                            {
                                if (prop.Name != "Id" && prop.Name != "CalcReference")
                                    prop.SetValue(lp_V_BL, prop.GetValue(lp1));
                            }

                            PieceApi.setInfosFacturation(ref lp_V_BL);
                            if (String.IsNullOrEmpty(lp_V_BL.Designation))
                                lp_V_BL.Designation = PW.Api.PieceApi.getDesignation(lp_V_BL);

                            lp_V_BL.Ordre = pos++;
                            // Each line is attached to the invoice and carries copies of its
                            // number, type and date.
                            lp_V_BL.FHPiece = fhp_V_BL;
                            lp_V_BL.FHPiece_Numero = fhp_V_BL.Numero;
                            lp_V_BL.FHPiece_Type = fhp_V_BL.Type;
                            if (fhp_V_BL.DatePiece != null)
                                lp_V_BL.FHPiece_DatePiece = (DateTime)fhp_V_BL.DatePiece;
                            else
                                lp_V_BL.FHPiece_DatePiece = DateTime.Now.Date;
                            fhp_V_BL.FHLignePiece.Add(lp_V_BL);
                        }

                        if (Memenumero == true)
                        {
                            foreach (FHPiece fp in bonslivraisonBrouillons)
                            {
                                if (fp.FHLignePiece != null)
                                {
                                    foreach (FHLignePiece lp1 in fp.FHLignePiece)
                                    {
                                        FHLignePiece lp_V_BL = new FHLignePiece();

                                        foreach (var prop in propertiesLignes)
                                        {
                                            if (prop.Name != "Id" && prop.Name != "CalcReference")
                                                prop.SetValue(lp_V_BL, prop.GetValue(lp1));
                                        }

                                        PieceApi.setInfosFacturation(ref lp_V_BL);
                                        if (String.IsNullOrEmpty(lp_V_BL.Designation))
                                            lp_V_BL.Designation = PW.Api.PieceApi.getDesignation(lp_V_BL);

                                        lp_V_BL.Ordre = pos++;
                                        lp_V_BL.FHPiece = fhp_V_BL;
                                        lp_V_BL.FHPiece_Numero = fhp_V_BL.Numero;
                                        lp_V_BL.FHPiece_Type = fhp_V_BL.Type;
                                        if (fhp_V_BL.DatePiece != null)
                                            lp_V_BL.FHPiece_DatePiece = (DateTime)fhp_V_BL.DatePiece;
                                        else
                                            lp_V_BL.FHPiece_DatePiece = DateTime.Now.Date;

                                        fhp_V_BL.FHLignePiece.Add(lp_V_BL);
                                    }
                                }
                            }
                        }

                        try
                        {
                            // A failure while computing totals is ignored, and the invoice is
                            // still added.
                            PieceApi.calculTotaux(ref fhp_V_BL);
                        }
                        catch (Exception)
                        {
                        }

                        Facture = Repo<workEntities, FHPiece>.addElement(fhp_V_BL);

                        factureId = fhp_V_BL.Id;
                        if (Facture == true)
                        {
                            try
                            {
                                // The source piece's new state is only set here; the Facturer
                                // command saves it. Merged pieces are marked with markToChange and
                                // committed together by one saveChange. If that save fails, only a
                                // warning is shown, since the invoice already exists.
                                fHPiece.Etat = 3;

                                if (Memenumero == true)
                                {
                                    foreach (FHPiece fp in bonslivraisonBrouillons)
                                    {
                                        try
                                        {
                                            fp.Etat = 3;

                                            Repo<workEntities, FHPiece>.markToChange(fp);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message);
                                        }
                                    }

                                    if (!Repo<workEntities>.saveChange())
                                        PopupApi.ShowModal(PopupType.Avertissement, false, PRessourceAPI.getMessage("BPFacturer"), @"La facture a été créée mais l'état des bons de livraison n'a pas pu être enregistré.", PopupSize.Little);
                                }
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                            }
                        }
                    }
                }
            }

            return Facture;
        }
    }
}
