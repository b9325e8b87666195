/*
 * Backs a WPF screen that lists FHLotPiece lots and offers commands to create, delete, invoice and
 * reprint a lot. The constructor builds the FList grid, binds its selected row to
 * SelectedFHLotPiece and loads the data. The create, delete and invoice commands reload the list
 * after changing data; delete, invoice and print act on that selection. Creating a lot goes
 * through a dialog and then CreationLotPrefacture, which builds one piece per third party from its
 * unlocked FHPesees and FHApport records in a date range, locks those records and numbers each
 * piece from a per-type counter. Deleting unlocks the records again, and invoicing switches the
 * lot and its pieces from type 0 to type 1 with new numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;

using EvbeRel;
using EvbeRel.MVVM;
using EvbeRel.ENUMS;
using EvbeRel.Work;
using EvbeRel.Frames;
using EvbeRel.Extended;

using EvbeRel.Extended.ViewModel;
using EvbeRel.Frames.TFrames.Lists;
using PW.Frames.LorriraFramesWindow;

using EvbeRel.API;
using EvbeRel.Repositories;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// View model holding the lot list, the selected lot and five commands; it derives from Notify
    /// and calls Raise with the property name so bound controls refresh.
    /// </summary>
    public class FUniFHLotPieceViewModel : Notify
    {
        #region Variables

        /// <summary>
        /// Grid-backed list of FHLotPiece rows from the workEntities context; it is created once in
        /// the constructor and reloaded with fillData after each command that changes data.
        /// </summary>
        private FList<workEntities, FHLotPiece> _FListeFHLotPiece;
        public FList<workEntities, FHLotPiece> FListeFHLotPiece
        {
            get { return _FListeFHLotPiece; }
            set { _FListeFHLotPiece = value; Raise("FListeFHLotPiece"); }
        }

        private string _Titre;
        public string Titre
        {
            get { return _Titre; }
            set { _Titre = value; Raise("Titre"); }
        }

        /// <summary>
        /// Current lot, set through the grid's SelectedItem binding made in the constructor; the
        /// delete, invoice and print commands do nothing when it is null.
        /// </summary>
        private FHLotPiece _SelectedFHLotPiece;
        public FHLotPiece SelectedFHLotPiece
        {
            get { return _SelectedFHLotPiece; }
            set { _SelectedFHLotPiece = value; Raise("SelectedFHLotPiece"); }
        }

        /// <summary>
        /// Unlike the data properties above, the command setters raise no change notification; all
        /// five commands are assigned inside the constructor.
        /// </summary>
        private ICommand _Ajouter;
        public ICommand Ajouter
        {
            get { return _Ajouter; }
            set { _Ajouter = value; }
        }

        private ICommand _Supprimer;
        public ICommand Supprimer
        {
            get { return _Supprimer; }
            set { _Supprimer = value; }
        }
        private ICommand _Exporter;
        public ICommand Exporter
        {
            get { return _Exporter; }
            set { _Exporter = value; }
        }
        private ICommand _Imprimer;
        public ICommand Imprimer
        {
            get { return _Imprimer; }
            set { _Imprimer = value; }
        }
        private ICommand _Facturer;
        public ICommand Facturer
        {
            get { return _Facturer; }
            set { _Facturer = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Setup and first load sit in separate try blocks, so a failure while building the grid is
        /// written to the console and the load is still attempted; the commands are created after
        /// both blocks in every case.
        /// </summary>
        public FUniFHLotPieceViewModel()
            : base()
        {
            try
            {
                this.FListeFHLotPiece = new FList<workEntities, FHLotPiece>("FLstFHLotPiece");
                // The title is computed from the list's breadcrumb, so it needs FListeFHLotPiece
                // built on the line before.
                this.Titre = EvbeRel.API.FilDArianeApi.getCalculatedArianeString(this.FListeFHLotPiece.FilDAriane);
                DataGrid mydata = this.FListeFHLotPiece.getGenericDataGrid();
                this.FListeFHLotPiece.setToFListInUni();
                // A binding with only a path takes the grid's DataContext as its source, so
                // selecting a row sets SelectedFHLotPiece on that object.
                Binding myBinding = new Binding("SelectedFHLotPiece");
                mydata.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, myBinding);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            try
            {
                this.FListeFHLotPiece.fillData(true, true, true);
            }
            catch (Exception ex)
            {
            }
            #region Command
            // Deletes the selected lot only while it is still type 0 or holds no pieces; a type 1
            // lot with pieces, as left by Facturer, is skipped without any message.
            Supprimer = new BasicCommand((w) =>
            {
                try
                {
                    if (this.SelectedFHLotPiece != null)
                    {
                        if (SelectedFHLotPiece.Type == 0 || SelectedFHLotPiece.FHPiece == null || SelectedFHLotPiece.FHPiece.Count == 0)
                        {
                            if (SelectedFHLotPiece.FHPiece != null)
                            {
                                foreach (FHPiece piece in SelectedFHLotPiece.FHPiece)
                                {
                                    // Each line of each piece is looked up by piece Id, and its
                                    // source record gets Verrou cleared, because
                                    // CreationLotPrefacture skips records whose Verrou is true.
                                    IQueryable<FHLignePiece> listeLignes = Repo<workEntities, FHLignePiece>.findElements(z => z.FHPiece.Id == piece.Id);
                                    foreach (FHLignePiece ligne in listeLignes)
                                    {
                                        // A failure on one line is swallowed so the remaining
                                        // lines are still unlocked.
                                        try
                                        {
                                            // A line points either to an FHPesees record or to an
                                            // FHApportDetail; for the latter the lock sits on the
                                            // parent FHApport, which is where
                                            // CreationLotPrefacture set it.
                                            if (ligne.FHPesees_Id.HasValue)
                                            {
                                                FHPesees pesee = Repo<workEntities, FHPesees>.findElement(x => x.Id == ligne.FHPesees_Id);
                                                if (pesee != null) pesee.Verrou = false;
                                            }
                                            else if (ligne.FHApportDetail_Id.HasValue)
                                            {
                                                FHApportDetail apport = Repo<workEntities, FHApportDetail>.findElement(x => x.Id == ligne.FHApportDetail_Id);
                                                if (apport != null && apport.FHApport != null) apport.FHApport.Verrou = false;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }
                            // When the repository reports that removal failed, message 30123 is
                            // shown, but the list is still reloaded afterwards.
                            if (!Repo<workEntities, FHLotPiece>.removeElement(SelectedFHLotPiece))
                                PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, Messages.getMessage(30123));
                            try
                            {
                                this.FListeFHLotPiece.fillData(true, true, true);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the steps above, such as a failing query, is shown as an
                    // error popup with its message.
                    PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, ex.Message);
                }
            });

            // Opens the creation dialog owned by the main window, shrunk to the owner's width and
            // height when it is larger, and builds the lot only when the dialog returns true.
            Ajouter = new BasicCommand((w) =>
            {
                try
                {
                    PW.Frames.LorriraFramesWindow.FUniCreationLotPiece win = new PW.Frames.LorriraFramesWindow.FUniCreationLotPiece();
                    Window owner = (Window)MainWindowAPI.getWindow();
                    win.Owner = owner;
                    if (owner.Width < win.Width)
                        win.Width = owner.Width;
                    if (owner.Height < win.Height)
                        win.Height = owner.Height;
                    win.Owner = owner;
                    if (win.ShowDialog() == true)
                    {
                        // The dialog supplies the designation, the chosen third parties and the
                        // piece, start and end dates, in the order CreationLotPrefacture expects.
                        this.CreationLotPrefacture(win.getDesignation(), win.getTiers(), win.getDatePiece(), win.getDateDebut(), win.getDateFin());
                    }

                    try
                    {
                        // The list is reloaded whether the dialog was confirmed or cancelled.
                        this.FListeFHLotPiece.fillData(true, true, true);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                catch (Exception ex)
                {
                }
            });

            // Applies only to a selected lot of type 0, and only after the user answers Oui to the
            // confirmation popup.
            Facturer = new BasicCommand((w) =>
            {
                try
                {
                    if (this.SelectedFHLotPiece != null)
                    {
                        if (this.SelectedFHLotPiece.Type == 0)
                        {
                            PopupState result = PopupApi.ShowModal(PopupType.Avertissement, true, PRessourceAPI.getMessage("BPFacturer"), FUniDetFHPieceViewModel.messageConfirmationFacturation);
                            if (result == PopupState.Oui)
                            {
                                FHLotPiece lot = this.SelectedFHLotPiece;
                                if (lot != null)
                                {
                                    foreach (FHPiece fHPiece in lot.FHPiece)
                                    {
                                        if (fHPiece != null)
                                        {
                                            // Only pieces still of type 0 are switched to type 1;
                                            // they then take a number from the type 1 counter,
                                            // because the counter row is looked up by the new
                                            // Type.
                                            if (fHPiece.Type == 0)
                                            {
                                                fHPiece.Type = 1;

                                                PFNumeroPiece pfnumero = Repo<workEntities, PFNumeroPiece>.findElement(z => z.Id == fHPiece.Type);

                                                // With no counter row yet, the piece takes number 1
                                                // and a row holding Numero 2 is created for the next
                                                // piece.
                                                if (pfnumero == null)
                                                {
                                                    fHPiece.Numero = 1;
                                                    Repo<workEntities, PFNumeroPiece>.addElement(new PFNumeroPiece() { Id = fHPiece.Type, Numero = 2 });
                                                }
                                                else
                                                {
                                                    // Post-increment: the piece gets the current value
                                                    // and the counter moves on, e.g. a counter at 7
                                                    // gives the piece 7 and stores 8.
                                                    fHPiece.Numero = pfnumero.Numero++;

                                                    PFNumeroPiece result2 = Repo<workEntities, PFNumeroPiece>.changeElement(pfnumero);
                                                }
                                            }
                                        }
                                    }
                                    // The lot is marked type 1 after its pieces, and a single
                                    // saveChange call follows all these changes; a false result
                                    // shows message 30123.
                                    lot.Type = 1;
                                    if (!Repo<workEntities>.saveChange())
                                        PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, Messages.getMessage(30123));
                                }

                                try
                                {
                                    this.FListeFHLotPiece.fillData(true, true, true);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, ex.Message);
                }
            });

            // Creates a ReeditionLotPiece for the selected lot; the instance is not kept, so any
            // reprint work rests on its construction, and errors are swallowed.
            Imprimer = new BasicCommand((w) =>
            {
                try
                {
                    if (this.SelectedFHLotPiece != null)
                    {
                        ReeditionLotPiece reedit = new ReeditionLotPiece(this.SelectedFHLotPiece);
                    }
                }
                catch (Exception ex)
                {
                }
               
            });

            Exporter = new BasicCommand((w) =>
            {
                try
                {
                    if (this.SelectedFHLotPiece != null)
                    { 
                    }
                }
                catch (Exception ex)
                {
                }

            });
            #endregion
        }

        /// <summary>
        /// Builds a new FHLotPiece for the date range under a wait form, with one FHPiece per third
        /// party that yields lines. Returns true only when the lot was added. It returns false
        /// without a message when no third party yields a line, and shows an error popup once the
        /// wait form is closed when adding fails or any step throws.
        /// </summary>
        public bool CreationLotPrefacture(string designation, List<FGTiers> lstTiers, DateTime dtPiece, DateTime dtDebut, DateTime dtFin)
        {
            // Fixed quantity given to lines whose product has UniteVente 3.
            int quantite = 1;
            bool result = false;
            string erreur = null;

            try
            {
                PopupApi.ShowWaitForm(Messages.getMessage(29308));
                try
                {
                    #region Creation Lot
                    FHLotPiece lotPiece = new FHLotPiece() { DateHeure = dtPiece, DateDebut = dtDebut, DateFin = dtFin, Designation = designation };
                    List<FHPiece> lstFHPiece = new List<FHPiece>();
                    // max and act drive the progress text, e.g. "2 / 5" while the second of five
                    // third parties is processed.
                    int max = lstTiers.Count;
                    int act = 1;

                    foreach (FGTiers tiers in lstTiers)
                    {
                        int actuel = act++;
                        PopupApi.setWaitMessage(actuel.ToString() + " / " + max.ToString());
                        // Due date derived from the third party and the piece date by
                        // FUniDetFHPieceViewModel.
                        DateTime? dateEcheance = FUniDetFHPieceViewModel.calculDateEcheance(tiers, dtPiece);
                        // The piece copies the third party's address, identity and type fields as
                        // they are now, and it starts as type 0.
                        FHPiece piece = new FHPiece()
                        {
                            DateDebut = dtDebut,
                            DateFin = dtFin,
                            DatePiece = dtPiece,
                            DateEcheance = dateEcheance,
                            FGTiers_Adresse1 = tiers.Adresse1,
                            FGTiers_Adresse2 = tiers.Adresse2,
                            FGTiers_Adresse3 = tiers.Adresse3,
                            FGTiers_CodePostal = tiers.CodePostal,
                            FGTiers_Designation = tiers.Designation,
                            FGTiers_FGPays_Id = tiers.FGPays != null ? tiers.FGPays.Id : null,
                            FGTiers_Id = tiers.Id,
                            FGTiers_Pays = tiers.FGPays != null ? tiers.FGPays.Pays : null,
                            FGTiers_Siret = tiers.Siret,
                            FGTiers_Ville = tiers.Ville,
                            FGTypeTiers_Designation = tiers.FGTypeTiers != null ? tiers.FGTypeTiers.Designation : null,
                            FGTypeTiers_Id = tiers.FGTypeTiers != null ? tiers.FGTypeTiers.Id : null,
                            FHLotPiece = lotPiece,
                            Type = 0,
                            PAActivite = tiers.FGTypeTiers != null ? tiers.FGTypeTiers.PAActivite != null ? tiers.FGTypeTiers.PAActivite : null : null,
                        };
                        // Eligible FHPesees belong to this third party, are not cancelled, have
                        // Verrou not true (so null counts as unlocked), have DateHeure within
                        // dtDebut to dtFin inclusive, and have Type other than 1; FHApport uses
                        // the same rules without the Type test.
                        IQueryable<FHPesees> listeFHPesees = Repo<workEntities, FHPesees>.findElements(w => w.FGTiers_Id == tiers.Id && w.Annule == false && w.Verrou != true && w.DateHeure >= dtDebut && w.DateHeure <= dtFin && w.Type != 1);
                        IQueryable<FHApport> listeFHApport = Repo<workEntities, FHApport>.findElements(w => w.FGTiers_Id == tiers.Id && w.Annule == false && w.Verrou != true && w.DateHeure >= dtDebut && w.DateHeure <= dtFin);
                        List<FHLignePiece> lstFHLignePiece = new List<FHLignePiece>();
                        if (listeFHPesees != null)
                        {
                            List<FHPesees> peseesIgnorees = new List<FHPesees>();
                            foreach (FHPesees pesees in listeFHPesees)
                            {
                                bool error = false;
                                // Each line keeps the source Id, date, number and product
                                // designations.
                                FHLignePiece ligne = new FHLignePiece() { FHPiece = piece, FHPesees_Id = pesees.Id, FHPesees_DateHeure = (DateTime?)pesees.DateHeure, FHPesees_Numero = pesees.Numero, FGProduit_Id = pesees.FGProduit_Id, FGProduit_Designation = pesees.FGProduit_Designation, FGProduit_DesignationComp1 = pesees.FGProduit_DesignationComp1, FGProduit_DesignationComp2 = pesees.FGProduit_DesignationComp2, FGProduit_DesignationComp3 = pesees.FGProduit_DesignationComp3 };
                                FGProduit produit = Repo<workEntities, FGProduit>.findElement(w => w.Id == ligne.FGProduit_Id);
                                // Quantity follows the product's UniteVente: 1 keeps the net
                                // weight, 2 divides it by 1000 (e.g. 2500 gives 2.5), 3 uses the
                                // fixed quantite of 1, and any other value marks the record as
                                // ignored. Math.Abs makes negative weights positive. Without a
                                // product the net weight is used, and with no net weight Quantite
                                // is not set here.
                                if (pesees.PoidsNet != null)
                                {
                                    if (produit != null)
                                    {
                                        switch (produit.UniteVente)
                                        {
                                            case 1:
                                                ligne.Quantite = Math.Abs(pesees.PoidsNet.Value);
                                                break;
                                            case 2:
                                                ligne.Quantite = Math.Abs((pesees.PoidsNet.Value) / 1000.0m);
                                                break;
                                            case 3:
                                                ligne.Quantite = quantite;
                                                break;
                                            default:
                                                error = true;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        ligne.Quantite = Math.Abs(pesees.PoidsNet.Value);
                                    }
                                }
                                // An ignored record adds no line and is not locked below, so it
                                // stays eligible for a later lot.
                                if (error)
                                {
                                    peseesIgnorees.Add(pesees);
                                    continue;
                                }
                                // The line view model updates the line from the product and third
                                // party and computes its totals; Count + 1 numbers lines from 1 in
                                // one sequence across both FHPesees and FHApport sources.
                                LignePieceViewModel lignePiece = new LignePieceViewModel(ligne);
                                lignePiece.majInformationsLigne(produit, tiers);
                                lignePiece.CalculTotaux();
                                lstFHLignePiece.Add(lignePiece.getLignePiece(piece, lstFHLignePiece.Count + 1));
                            }
                            try
                            {
                                // Locks every fetched record except the ignored ones and saves
                                // right away for each third party, before the lot itself is added.
                                listeFHPesees.ToList().Where(z => !peseesIgnorees.Contains(z)).ToList().ForEach(z => z.Verrou = true);
                                Repo<workEntities>.saveChange();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        if (listeFHApport != null)
                        {
                            foreach (FHApport apport in listeFHApport)
                            {
                                // Each detail row of an apport becomes its own line, and its
                                // quantity, when present, is made positive.
                                foreach (FHApportDetail apportDetail in apport.FHApportDetail)
                                {
                                    FHLignePiece ligne = new FHLignePiece()
                                    {
                                        FHPiece = piece,
                                        FHApportDetail_Id = apportDetail.Id,
                                        FHApportDetail_DateHeure = apportDetail.DateHeure,
                                        FHApportDetail_Numero = apportDetail.Numero,
                                        FHApport_DateHeure = apport.DateHeure,
                                        FHApport_Numero = apport.Numero,
                                        FGProduit_Id = apportDetail.FGProduit_Id,
                                        FGProduit_Designation = apportDetail.FGProduit_Designation,
                                        FGProduit_DesignationComp1 = apportDetail.FGProduit_DesignationComp1,
                                        FGProduit_DesignationComp2 = apportDetail.FGProduit_DesignationComp2,
                                        FGProduit_DesignationComp3 = apportDetail.FGProduit_DesignationComp3
                                    };
                                    if (apportDetail.Quantite.HasValue)
                                        ligne.Quantite = Math.Abs(apportDetail.Quantite.Value);
                                    FGProduit produit = Repo<workEntities, FGProduit>.findElement(w => w.Id == ligne.FGProduit_Id);

                                    LignePieceViewModel lignePiece = new LignePieceViewModel(ligne);
                                    lignePiece.majInformationsLigne(produit, tiers);
                                    lignePiece.CalculTotaux();
                                    lstFHLignePiece.Add(lignePiece.getLignePiece(piece, lstFHLignePiece.Count + 1));
                                }
                            }
                            try
                            {
                                // Locking happens at the apport level for all fetched apports,
                                // which matches the unlock in Supprimer.
                                listeFHApport.ToList().ForEach(z => z.Verrou = true);
                                Repo<workEntities>.saveChange();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        // A third party with no lines gets no piece and uses no number; otherwise
                        // the piece's HT, TTC and TGAP totals are sums over its lines.
                        if (lstFHLignePiece.Count > 0)
                        {
                            piece.FHLignePiece = lstFHLignePiece;
                            piece.TotalHT = piece.FHLignePiece.Sum(w => w.TotalHT);
                            piece.TotalTTC = piece.FHLignePiece.Sum(w => w.TotalTTC);
                            piece.TotalTGAP = piece.FHLignePiece.Sum(w => w.TotalTGAP);
                            // Numbering uses the type 0 counter, with the same first-use and
                            // post-increment rules as in Facturer.
                            PFNumeroPiece pfnumero = Repo<workEntities, PFNumeroPiece>.findElement(w => w.Id == piece.Type);
                            if (pfnumero == null)
                            {
                                piece.Numero = 1;
                                Repo<workEntities, PFNumeroPiece>.addElement(new PFNumeroPiece() { Id = piece.Type, Numero = 2 });
                            }
                            else
                            {
                                piece.Numero = pfnumero.Numero++;
                                Repo<workEntities, PFNumeroPiece>.changeElement(pfnumero);
                            }
                            lstFHPiece.Add(piece);

                        }
                    }
                    // The lot Id is set here to the highest existing Id plus one, or 1 for an
                    // empty table, e.g. existing Ids 3 and 8 give 9.
                    int max2 = 1;
                    var ll = Repo<workEntities, FHLotPiece>.findElements();
                    if (ll != null && ll.Count() > 0)
                        max2 = ll.Max(w => w.Id) + 1;
                    lotPiece.Id = max2;
                    // The lot, with its pieces attached, is added only when at least one piece was
                    // built.
                    if (lstFHPiece.Count > 0)
                    {
                        lotPiece.FHPiece = lstFHPiece;
                        result = Repo<workEntities, FHLotPiece>.addElement(lotPiece);
                        if (!result) erreur = Messages.getMessage(30123);
                    }
                    else
                    { 
                    }
                    #endregion
                }
                catch (Exception _e)
                {
                    erreur = _e.Message;
                }
            }
            finally
            {
                // The wait form closes on every path, including exceptions, before any error popup
                // is shown.
                PopupApi.CloseWaitForm();
            }
            if (erreur != null)
                PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, erreur);

            return result;
        }
        #endregion
    }
}
