/*
 * Loads every Z_PersoTable row, sorted by Table, into three bindable lists (FG tables, FH or V_
 * tables, and all others), each row carrying a translated table label and a decoded icon. The
 * constructor wires the two commands and then calls load, so the lists exist before the view binds
 * to them. Validate runs save, which looks up each edited row by Id and writes back what the user
 * changed, then reports success or failure in a modal popup. Cancel calls load again, which
 * replaces all three lists and so discards unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.InputControls;
using EvbeRel.MVVM;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.Work;
using EvbeRel.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesViewModel
{
    public class FUniDetZ_PersoTableViewModel:Notify
    {
		#region PROPRIETES
        /// <summary>
        /// Raw rows read by load; the setter raises no change notification, because only the three
        /// view model lists are meant for binding.
        /// </summary>
        private List<EvbeRel.Work.Z_PersoTable> _PersoTables;
        public List<EvbeRel.Work.Z_PersoTable> PersoTables
        {
            get { return _PersoTables; }
            set { _PersoTables = value;}
        }
		#endregion

        #region Commandes
        public FUniDetZ_PersoTableViewModel()
        {
            // The result of save picks between message 20014 (success) and 29301 (failure); the
            // popup is owned by the main window, and ShowDialog blocks until the user closes it.
            cmdValider = new EvbeRel.MVVM.BasicCommand(w =>
            {
                string Message = "";
                if (save())
                    Message = Messages.getMessage(20014);
                else
                    Message = Messages.getMessage(29301);

                GenericPopup popup = new GenericPopup(PopupType.Information, false, PRessourceAPI.getMessage("BPValider", TypeRessource.PRessource), Message, PopupSize.Middle, false, null, false, false, "");
                popup.Owner = (Window)MainWindowAPI.getWindow();
                popup.ShowDialog();
            });
            // Reloading builds new collection instances rather than reverting rows in place, so
            // every pending edit in all three tabs is dropped.
            cmdAnnuler = new EvbeRel.MVVM.BasicCommand(w => load());

            load();
            
        }
		
        private ICommand _cmdValider;
        public ICommand cmdValider
        {
            get { return _cmdValider; }
            set
            {
                _cmdValider = value;
                Raise("cmdValider");
            }
        }

        private ICommand _cmdAnnuler;
        public ICommand cmdAnnuler
        {
            get { return _cmdAnnuler; }
            set
            {
                _cmdAnnuler = value;
                Raise("cmdAnnuler");
            }
        }
        #endregion

        #region VueModele
        /// <summary>
        /// The setter raises a notification so the view rebinds when load swaps in a new collection
        /// instance.
        /// </summary>
        private ObservableCollection<PersoTableViewModel> _PersoTablesFHViewModel;
        public ObservableCollection<PersoTableViewModel> PersoTablesFHViewModel
        {
            get
            {
                return _PersoTablesFHViewModel;
            }
            set
            {
                _PersoTablesFHViewModel = value;
                Raise("PersoTablesFHViewModel");
            }
        }

        private ObservableCollection<PersoTableViewModel> _PersoTablesFGViewModel;
        public ObservableCollection<PersoTableViewModel> PersoTablesFGViewModel
        {
            get
            {
                return _PersoTablesFGViewModel;
            }
            set
            {
                _PersoTablesFGViewModel = value;
                Raise("PersoTablesFGViewModel");
            }
        }

        private ObservableCollection<PersoTableViewModel> _PersoTablesParamViewModel;
        public ObservableCollection<PersoTableViewModel> PersoTablesParamViewModel
        {
            get
            {
                return _PersoTablesParamViewModel;
            }
            set
            {
                _PersoTablesParamViewModel = value;
                Raise("PersoTablesParamViewModel");
            }
        }
        #endregion

        /// <summary>
        /// All three lists are saved in order FG, FH, then Param; the first exception stops the
        /// loop and returns false, so rows written before it stay written and the rows after it are
        /// not saved.
        /// </summary>
        private bool save()
        {
            bool flagSave = true;
            
            try
            {
                if (PersoTablesFGViewModel != null)
                {
                    foreach (PersoTableViewModel persoTableViewModel in PersoTablesFGViewModel)
                        save_ZPersoTable(persoTableViewModel);
                }
                if (PersoTablesFHViewModel != null)
                {
                    foreach (PersoTableViewModel persoTableViewModel in PersoTablesFHViewModel)
                        save_ZPersoTable(persoTableViewModel);
                }
                if (PersoTablesParamViewModel != null)
                {
                    foreach (PersoTableViewModel persoTableViewModel in PersoTablesParamViewModel)
                        save_ZPersoTable(persoTableViewModel);
                }
            }
            catch (Exception)
            {
                flagSave = false;
            }
            
            return flagSave;
        }
        private void save_ZPersoTable(PersoTableViewModel persoTableViewModel)
        {
            // A row whose Id no longer exists in the repository is skipped without error.
            Z_PersoTable ZPersoTable = Repo<workEntities, Z_PersoTable>.findElement(w => w.Id == persoTableViewModel.Id);
            if (ZPersoTable != null)
            {
               // A row is written when Actif or Libelle differ, or when either side has an icon;
               // so any row holding an icon is rewritten even if nothing changed, and only
               // icon-less rows with equal values are skipped.
               if ((ZPersoTable.Actif != persoTableViewModel.Actif) || (ZPersoTable.Libelle != persoTableViewModel.Libelle) || (ZPersoTable.Icone != null || persoTableViewModel.Icone != null))
               {
                   // A blank or whitespace label keeps the stored Libelle, while Actif is still
                   // copied.
                   if (!string.IsNullOrWhiteSpace(persoTableViewModel.Libelle))
                            ZPersoTable.Libelle = persoTableViewModel.Libelle;
                   ZPersoTable.Actif = persoTableViewModel.Actif;
                   // Sauvegarde de l'icone
                   if (persoTableViewModel.Icone != null)
                   {
                       try
                       {
                           // IconePng returns null for anything that is not a BitmapSource, so
                           // such an icon also clears the stored one.
                           ZPersoTable.Icone = IconePng(persoTableViewModel.Icone);
                       }
                           // Image impossible à mettre en base de données on efface celle existante
                       catch (Exception)
                       {
                           ZPersoTable.Icone = null;
                       }
                   }
                   else
                   {
                       ZPersoTable.Icone = null;
                   }

                   // The modified entity is persisted through the repository; an exception here
                   // propagates to save and marks the whole save as failed.
                   Z_PersoTable ZPRes = Repo<workEntities, Z_PersoTable>.changeElement(ZPersoTable);

               }
                  
            }

        }


        /// <summary>
        /// Encodes the image as a single-frame PNG in memory; a null or non-bitmap argument yields
        /// null.
        /// </summary>
        private static byte[] IconePng(object icone)
        {
            byte[] bitmap = null;
            if (icone is BitmapSource)
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create((BitmapSource)icone));
                using (var stream = new System.IO.MemoryStream())
                {
                    encoder.Save(stream);
                    bitmap = stream.ToArray();
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Turns stored bytes into a displayable image object, mapping null bytes to no icon.
        /// </summary>
        private static object Icone(byte[] icone)
        {
            return icone == null ? null : Image(icone);
        }

        private static object Image(byte[] icone)
        {
            return PRessourceAPI.getImage(icone);
        }

        /// <summary>
        /// Read failures are only written to the console, and PersoTables then keeps its previous
        /// value (null on the first call); the three lists are still rebuilt from whatever it
        /// holds.
        /// </summary>
        private void load()
        {
            try
            {
                // Chargement de la liste des tables paramétrables
                PersoTables = Repo<workEntities, Z_PersoTable>.findElements().OrderBy(w => w.Table).ToList();

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // Création de la vue qui sera affiché à l'utilisateur

            PersoTablesFGViewModel = new ObservableCollection<PersoTableViewModel>();
            PersoTablesFHViewModel = new ObservableCollection<PersoTableViewModel>();
            PersoTablesParamViewModel = new ObservableCollection<PersoTableViewModel>();
            if (PersoTables != null)
            {
                // Each row goes to a tab by the first two characters of its Table, upper-cased, so
                // every Table name must have at least two characters: "fgX" goes to FG, "v_Y" or
                // "FHZ" goes to FH, and "PA" goes to Param.
                foreach (Z_PersoTable item in PersoTables)
                {
                    // The label starts as the raw table name and is overridden twice when a
                    // dictionary entry exists, first by the message text and then by the PMessage
                    // in the current language.
                    string LibelleFrame = item.Table;
                    // Récupération de LA traduction de la table
                    PDicoTable dicotable = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == item.Table);

                    if (dicotable != null)
                    {
                        LibelleFrame = Messages.getMessage(dicotable.PMessage_Id);
                        // "FR" is used when no current language is set.
                        string Langue = "FR";
                        if (Messages.Langue != null)
                            Langue = Messages.Langue.Id;

                        // If no message exists in that language, the label keeps the value from
                        // getMessage.
                        PMessage LibelleFr = Repo<paramsEntities, PMessage>.findElement(w => w.Id == dicotable.PMessage_Id && w.PLangue_Id == Langue);
                        if (LibelleFr != null)
                            LibelleFrame = LibelleFr.Message;
                    }

                    // On ajoutela tâble à l'onglet qui lui correspond en focntion de son nom table
                    if (item.Table.Substring(0, 2).ToUpper() == "FG")
                        PersoTablesFGViewModel.Add(new PersoTableViewModel { Id = item.Id, MessageTable = LibelleFrame, Libelle = item.Libelle, Actif = item.Actif, Icone = Icone(item.Icone) });
                    else if (item.Table.Substring(0, 2).ToUpper() == "FH" || item.Table.Substring(0,2).ToUpper()=="V_")
                        PersoTablesFHViewModel.Add(new PersoTableViewModel { Id = item.Id, MessageTable = LibelleFrame, Libelle = item.Libelle, Actif = item.Actif, Icone = Icone(item.Icone) });
                    else
                        PersoTablesParamViewModel.Add(new PersoTableViewModel { Id = item.Id, MessageTable = LibelleFrame, Libelle = item.Libelle, Actif = item.Actif, Icone = Icone(item.Icone) });
                }
            }
        }
    }
}
