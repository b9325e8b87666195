/*
 * Holds static hook methods that each receive a dynamic frame, meaning a generic list or detail
 * screen, and act on the row selected in the grid returned by frame.getGenericDataGrid(). The
 * longer handlers share one pattern. They find PopupApi.ShowModal and the popup enums by
 * reflection in the frame's assembly and ask for confirmation. They then change the record in a
 * new workEntities context and save it, through DbContextExtension.SaveChangesExt where they call
 * it. Most of them write a user trace and call frame.fillData to refresh the screen. The static
 * FHPeseeIdModifier links two handlers: FLstFHPeseesModifier records the Id of the weighing chosen
 * for editing, and FDetFHPeseesValider later compares the saved record against it. Most failures
 * are caught and written to the console rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Windows;
using EvbeRel.ENUMS;
using Utils.API;
using System.Windows.Controls;
using EvbeRel.Repositories;
using EvbeRel.Enum;
using EvbeRel.Work;
using EvbeRel.Params;
using EvbeRel.API;
using System.Windows.Media.Imaging;
using Utils;
using System.Data.Entity.Infrastructure;
using EvbeRel.Extended.ViewModel;
using System.Threading.Tasks;
using EvbeRel.Extended.Views;
using System.Diagnostics;
using System.IO;
using System.Data.Entity;
using RDLCGenerateur;

using EvbeRel.MultiSite;
using System.Collections.ObjectModel;

namespace EvbeRel.Extended.Generics
{
    public static class StacksMethods
    {
        /// <summary>
        /// Id of the FHPesees row last chosen for editing, set by FLstFHPeseesModifier and read by
        /// FDetFHPeseesValider. The field is static, so one value is shared by every frame, and
        /// only a later selection replaces it.
        /// </summary>
        public static Guid? FHPeseeIdModifier;
        /// <summary>
        /// Returns false without reading the frame, as do the other fixed-answer badge hooks below.
        /// </summary>
        public static bool FListeFBBadgeAjouter(dynamic frame)
        {
            return false;
        }

        /// <summary>
        /// Returns true without reading the frame.
        /// </summary>
        public static bool FListeFBBadgeModifier(dynamic frame)
        {
            return true;
        }

        /// <summary>
        /// Returns false without reading the frame.
        /// </summary>
        public static bool FOngletFBBadgeAjouter(dynamic frame)
        {
            return false;
        }

        /// <summary>
        /// Returns false without reading the frame.
        /// </summary>
        public static bool FListeFBBadgeImprimer(dynamic frame)
        {
            return false;
        }

        /// <summary>
        /// Returns true without reading the frame.
        /// </summary>
        public static bool FListeFBBadgeExporter(dynamic frame)
        {
            return true;
        }

        /// <summary>
        /// Shows a QR code for the selected FGBadge. The current process object comes from
        /// ProcessInstance.Process, and its public SendQRCode method is called by reflection with
        /// the badge Id. A non-null result becomes a bitmap in an information popup. A null result
        /// gives an error popup with message 20023, and an exception from the call gives an error
        /// popup with the exception text. Every path, including an empty selection, returns false.
        /// </summary>
        public static bool FLstFGBadgeSpecifique(dynamic frame)
        {
            // Read before the try block. A null process skips the whole popup branch further down,
            // but the reflection lookups still run.
            object process = ProcessInstance.Process;
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                Console.WriteLine(dataGrid.Name);
                // The `as` cast yields null when nothing is selected or the row is not an FGBadge,
                // and a null value skips the QR code branch.
                FGBadge selectedItem = dataGrid.SelectedItem as FGBadge;

                // Popup types are found in the assembly of the frame's runtime type, by full name.
                // If PopupApi is missing there, classtype is null, the next line throws, and the
                // outer catch only logs the error.
                var assemblyMain = Assembly.GetAssembly(frame.GetType());
                var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                var miShowModal = classtype.GetMethod("ShowModal");
                // GetEnumValues returns the values sorted by their numeric value. Indexing this
                // array with (int)PopupType.X below picks the intended member only while that
                // enum's values run 0, 1, 2 and so on in the same order as the locally referenced
                // enum.
                var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();

                if (process != null && selectedItem != null)
                {
                    var processType = process.GetType();
                    // GetMethod returns null when the process type has no public method of that
                    // name. In that case no popup appears at all.
                    var miSendQRCode = processType.GetMethod("SendQRCode");
                    if (miSendQRCode != null)
                    {
                        try
                        {
                            // An exception thrown inside SendQRCode reaches the catch below
                            // wrapped in a TargetInvocationException, and that wrapper's message
                            // is what the error popup shows.
                            var result = miSendQRCode.Invoke(process, new object[] { selectedItem.Id });
                            if (result != null)
                            {
                                // The result is cast with `as string`, so a result of any other
                                // type reaches QRCodeApi as null.
                                BitmapImage bitmap = QRCodeApi.GetQRCodeToBitmapImage(result as string);
                                // ShowModal takes eight positional arguments: type, a flag, title,
                                // message, size, a flag paired with the image, the image, and a
                                // final flag. Here the badge Id fills the message slot, and true
                                // plus the bitmap fill slots six and seven. The two error popups
                                // below pass false and null in those slots.
                                var returnPopupShowWaiting = miShowModal.Invoke(null,
                                new object[] { valuesPopupType.GetValue((int)PopupType.Information),
                                false,
                                Messages.getMessage(20022),
                                selectedItem.Id,
                                valuesPopupSize.GetValue((int)PopupSize.ExtraBig),
                                true,
                                bitmap ,
                                false});
                            }
                            else
                            {
                                var returnPopupShowWaiting = miShowModal.Invoke(null,
                                new object[] {  valuesPopupType.GetValue((int)PopupType.Erreur),
                                false,
                                Messages.getMessage(20022),
                                Messages.getMessage(20023),
                                valuesPopupSize.GetValue((int)PopupSize.ExtraBig),
                                false,
                                null,
                                false});
                            }
                        }
                        catch (Exception ex)
                        {
                            var returnPopupShowWaiting = miShowModal.Invoke(null,
                                new object[] {  valuesPopupType.GetValue((int)PopupType.Erreur),
                                false,
                                Messages.getMessage(20022),
                                ex.Message,
                                valuesPopupSize.GetValue((int)PopupSize.ExtraBig),
                                false,
                                null,
                                false});

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the SendQRCode call, such as a failed grid read or
                // missing reflected types, and only logs them.
                Console.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Joins the non-empty strings with the separator, skipping null and empty items, and
        /// returns null when none remain. For example, concatString(", ", "A", null, "", "B") gives
        /// "A, B", and concatString("-") gives null. A null separator adds nothing, because string
        /// concatenation treats null as empty, so the same inputs would give "AB".
        /// </summary>
        public static string concatString(string separateur, params string[] s)
        {
            string result = null;
            foreach (var item in s)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    // The first kept item starts the result with no leading separator. Each later
                    // item is appended after one separator.
                    if (string.IsNullOrEmpty(result))
                        result = item;
                    else
                        result = result + separateur + item;
                }
            }
            return result;
        }

        /// <summary>
        /// Offers to create a bordereau from the selected FHPesees. After a Yes, the method loads
        /// an executable from this assembly's folder and finds PW.Api.BordereauApi there. It calls
        /// ExisteBordereau and, if a bordereau already exists, asks again showing its number. It
        /// then calls CreationBordereau and saves the returned FHBordereau in a new context. The
        /// method returns true once the grid has been read, even with no selection or after an
        /// inner failure, and false only when the outer block throws.
        /// </summary>
        public static bool FLstFHPeseesSpecifique(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHPesees selectedItem = dataGrid.SelectedItem as FHPesees;
                if (selectedItem != null)
                {
                    try
                    {
                        var assemblyMain = Assembly.GetAssembly(frame.GetType());
                        var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                        var miShowModal = classtype.GetMethod("ShowModal");
                        var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                        var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                        var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();
                        // The title and the question, asking whether to create a bordereau from
                        // this record, are fixed French text, unlike the numbered Messages used by
                        // the other handlers.
                        string title = "Bordereau";
                        string message = "Voulez-vous créer un bordereau à partir de cet enregistrement ?";
                        // The confirmation popups pass true as the second argument, and their
                        // return value is compared with PopupState.Oui. The closing notice further
                        // down passes false, and its return value is not examined.
                        var returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), true, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                        // Both sides are compared by enum name. The expected name comes from the
                        // PopupState value at index Oui, and the actual name from the boxed value
                        // ShowModal returned. Comparing names works even when the returned value's
                        // type is not the locally referenced PopupState.
                        var stateYes = valuesPopupState.GetEnumName(valuesPopupState.GetEnumValues().GetValue((int)PopupState.Oui));
                        var retournedState = valuesPopupState.GetEnumName(returnPopupShowModal);

                        if (stateYes == retournedState)
                        {
                            // The context is opened before the executable is loaded, but it is
                            // used only to add and save the new bordereau.
                            using (var db = new workEntities())
                            {
                                // CodeBase is a file URI for this assembly, and LocalPath turns it
                                // into a file system path. The executable is therefore expected in
                                // the same folder as this assembly.
                                var directory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                                var pathPWEXE = Path.Combine(directory, "Power-Weight.exe");
                                // LoadFile throws when the file is missing or cannot be loaded.
                                // That exception lands in the inner catch, which only logs it, so
                                // the user sees nothing after saying Yes.
                                var assemblyPW = Assembly.LoadFile(pathPWEXE);
                                if (assemblyPW != null)
                                {
                                    var classTypePW = assemblyPW.GetType("PW.Api.BordereauApi");
                                    if (classTypePW != null)
                                    {
                                        // Both methods are required. If either is missing, the
                                        // flow ends silently.
                                        var methodExisteBordereau = classTypePW.GetMethod("ExisteBordereau");
                                        var methodCreationBordereau = classTypePW.GetMethod("CreationBordereau");
                                        if (methodExisteBordereau != null && methodCreationBordereau != null)
                                        {
                                            bool creationBordereau = true;
                                            // The result is expected as Tuple<bool, string>, where
                                            // Item1 says a bordereau exists and Item2 is its
                                            // number. A null or differently typed result is
                                            // treated as no existing bordereau.
                                            Tuple<bool, string> resultExisteBordereau = methodExisteBordereau.Invoke(null, new object[] { selectedItem }) as Tuple<bool, string>;
                                            if (resultExisteBordereau != null && resultExisteBordereau.Item1)
                                            {
                                                // For example, Item2 = "B12" gives "Le bordereau n°
                                                // B12 existe déjà pour cette pesée. Voulez-vous
                                                // continuer ?"
                                                message = "Le bordereau n° " + resultExisteBordereau.Item2 + " existe déjà pour cette pesée. Voulez-vous continuer ?";
                                                returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), true, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                                                stateYes = valuesPopupState.GetEnumName(valuesPopupState.GetEnumValues().GetValue((int)PopupState.Oui));
                                                retournedState = valuesPopupState.GetEnumName(returnPopupShowModal);

                                                // Any answer other than Oui, including closing the
                                                // popup, cancels the creation.
                                                if (stateYes != retournedState)
                                                {
                                                    creationBordereau = false;
                                                }
                                            }
                                            if (creationBordereau)
                                            {
                                                // The returned entity is added to this context and
                                                // saved here. A null result ends the flow with no
                                                // message.
                                                FHBordereau fHBordereau = methodCreationBordereau.Invoke(null, new object[] { selectedItem }) as FHBordereau;
                                                if (fHBordereau != null)
                                                {
                                                    // Add followed by SaveChanges inserts the bordereau.
                                                    // If the save fails, the exception reaches the inner
                                                    // catch and the confirmation popup is skipped.
                                                    db.FHBordereau.Add(fHBordereau);
                                                    db.SaveChanges();
                                                    message = "Le bordereau n°" + fHBordereau.Numero + " a été créé.";
                                                    returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), false, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                // Reached both with and without a selection, so only a failure to read the grid
                // leads to false.
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Reprints or previews the ticket of the selected FHPesees. If the window has an open
        /// FUniSupervision tab and some PMPont has a PMBorne with a printer, a ReeditionTicketView
        /// dialog lets the user choose. Valider calls the supervision's ReeditionTicket on a
        /// background task, and Apercu builds RDLC reports from the print settings. Otherwise the
        /// method falls back to building one report per matching print setting. It returns false
        /// only when nothing is selected.
        /// </summary>
        public static bool FLstFHPeseesImprimer(dynamic frame)
        {
            bool resultat = true;
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHPesees fHPeseeTmp = dataGrid.SelectedItem as FHPesees;
                FHPesees fHPesee = null;
                if (fHPeseeTmp != null)
                {
                    // Stays true unless printer-equipped PMPont rows are found. When they are, the
                    // dialog path replaces the fallback. If the dialog is then closed with neither
                    // Valider nor Apercu, nothing is printed.
                    bool isErrorFhPeseeSelect = true;

                    // This context is not wrapped in a using block. It stays alive for the rest of
                    // the method, because both the dialog branch and the fallback branch query it.
                    var db = new workEntities();
                    try
                    {
                        // The weighing is read again through this context, and the grid object is
                        // used when no row is found. If the lookup itself throws, the empty catch
                        // leaves fHPesee null.
                        fHPesee = db.FHPesees.FirstOrDefault(w => w.Id == fHPeseeTmp.Id);
                        if (fHPesee == null)
                            fHPesee = fHPeseeTmp;
                    }
                    catch (Exception ex)
                    {
                    }

                    Window parentWindow = Window.GetWindow(dataGrid);
                    // The parent window is treated as dynamic so that GetTabMenu is resolved at
                    // run time. A null tab sends the code straight to the fallback printing below.
                    var UniSupervision = ((dynamic)parentWindow).GetTabMenu("FUniSupervision");

                    if (UniSupervision != null)
                    {
                        // Keeps only PMPont rows that have at least one PMBorne with Imprimante ==
                        // true. ToList never returns null, so the Count check is the test that
                        // decides.
                        var listPont = new ObservableCollection<PMPont>(db.PMPont.Where(w => w.PMBorne.Where(z => z.Imprimante == true).Count() > 0).ToList());
                        if (listPont != null && listPont.Count > 0)
                        {
                            isErrorFhPeseeSelect = false;

                            // The owner is set so the dialog stays tied to the parent window.
                            // ShowDialog blocks until the user closes it, and the view model's
                            // Result then says which button was used.
                            ReeditionTicketView reeditionFactureView = new ReeditionTicketView();
                            reeditionFactureView.Owner = parentWindow;
                            reeditionFactureView.ShowDialog();
                            if (reeditionFactureView.ReeditionTicketViewModel.Result == ReeditionTicketViewModel.EResult.Valider)
                            {
                                dynamic dataContext = UniSupervision.UserControlDyn.DataContext;
                                bool result = false;
                                // ReeditionTicket is looked up on the runtime type of the
                                // supervision tab's DataContext and invoked with a null target, so
                                // it has to be static there. It receives the PontId and BorneId
                                // chosen in the dialog plus the weighing. The task is started and
                                // not awaited, so this method returns before the reprint finishes,
                                // and the captured result is never read here.
                                Task task = new Task(() =>
                                {
                                    result = (bool)dataContext.GetType().GetMethod("ReeditionTicket").Invoke(null, new object[] { reeditionFactureView.ReeditionTicketViewModel.PontId, reeditionFactureView.ReeditionTicketViewModel.BorneId, fHPesee });
                                });
                                task.Start();
                            }
                            else if (reeditionFactureView.ReeditionTicketViewModel.Result == ReeditionTicketViewModel.EResult.Apercu)
                            {
                                try
                                {
                                    // Selects the print settings for the weighing's activity with
                                    // TypeImprimante 0, the same TypePesee, and Type DEFAUT. The
                                    // query stays an IQueryable, so Count() and the foreach each
                                    // run it against the database.
                                    var listActiviteImp = db.PAActivite_Impression.Where(y => y.PAActivite.Id == fHPesee.PAActivite.Id && y.TypeImprimante == 0 && 
                                    y.TypePesee == fHPesee.Type
                                    && y.Type == (int)E_TYPE_IMP_ACT.DEFAUT);
                                    if (listActiviteImp != null && listActiviteImp.Count() > 0)
                                    {
                                        // Each TKTicket_Id is loaded at most once. A repeated or
                                        // null id leaves tKTicket null, and the flag allows only
                                        // one report without a ticket. For example, settings with
                                        // ticket ids A, A and null give a report with ticket A,
                                        // then one report without a ticket, and the third setting
                                        // is skipped.
                                        var ticketFactureHasNotBeenFoundAtLeastOnce = false;
                                        var listIdAlreadyUsed = new List<string>();
                                        foreach (var activiteImp in listActiviteImp)
                                        {
                                            TKTicket tKTicket = null;
                                            if (activiteImp != null)
                                            {
                                                if (activiteImp.TKTicket_Id != null)
                                                {
                                                    if (!listIdAlreadyUsed.Contains(activiteImp.TKTicket_Id))
                                                    {
                                                        tKTicket = db.TKTicket.FirstOrDefault(x => x.Id == activiteImp.TKTicket_Id);
                                                        listIdAlreadyUsed.Add(activiteImp.TKTicket_Id);
                                                    }
                                                }
                                            }
                                            if (tKTicket != null)
                                            {
                                                // The report object is not stored. Only its
                                                // construction matters here.
                                                var reeditionFactureRDLC = new ReeditionTicketRDLC(fHPesee, tKTicket, activiteImp);
                                            }
                                            else
                                            {
                                                if (!ticketFactureHasNotBeenFoundAtLeastOnce)
                                                {
                                                    ticketFactureHasNotBeenFoundAtLeastOnce = true;
                                                    var reeditionFactureRDLC = new ReeditionTicketRDLC(fHPesee, activiteImp);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no matching setting, a single report is built with
                                        // null as its second argument.
                                        var reeditionFactureRDLC = new ReeditionTicketRDLC(fHPesee, null);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                            }
                        }
                    }

                    // This is the fallback when there is no supervision tab or no printer-equipped
                    // PMPont.
                    if (isErrorFhPeseeSelect)
                    {
                        try
                        {
                            // Unlike the preview query, this one does not filter on Type ==
                            // DEFAUT, and no ticket id is deduplicated. Every matching setting
                            // produces one report, with its ticket when TKTicket_Id resolves to a
                            // row.
                            var listActiviteImp = db.PAActivite_Impression.Where(y => y.PAActivite.Id == fHPesee.PAActivite.Id && y.TypeImprimante == 0 && y.TypePesee == fHPesee.Type);
                            if (listActiviteImp != null && listActiviteImp.Count() > 0)
                            {
                                foreach (var activiteImp in listActiviteImp)
                                {
                                    TKTicket tKTicket = null;
                                    if (activiteImp != null)
                                    {
                                        if (activiteImp.TKTicket_Id != null)
                                        {
                                            tKTicket = db.TKTicket.FirstOrDefault(x=>x.Id== activiteImp.TKTicket_Id);
                                        }
                                    }
                                    if (tKTicket!=null)
                                    {
                                        var reeditionFactureRDLC = new ReeditionTicketRDLC(fHPesee, tKTicket, activiteImp);
                                    }
                                    else
                                    {
                                        var reeditionFactureRDLC = new ReeditionTicketRDLC(fHPesee, activiteImp);
                                    }
                                }
                            }
                            else
                            {
                                // With no setting at all, one report is still built, with null as
                                // its second argument.
                                var reeditionFactureRDLC = new ReeditionTicketRDLC(fHPesee, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// On validation of a weighing detail form, checks whether the edited record is the one
        /// recorded by FLstFHPeseesModifier. If it is, the method clears Exporte and sets Etat to
        /// "M" on the object the frame returns. It always returns false, and errors, such as an
        /// object that is not an FHPesees, are only logged.
        /// </summary>
        public static bool FDetFHPeseesValider(dynamic frame)
        {
            try
            {
                Guid fHPeseeId = (frame.ReflectedObject.getObject() as FHPesees).Id;
                // This is a lifted Guid? comparison. When FHPeseeIdModifier is null it never
                // matches, so nothing is changed.
                if (FHPeseeIdModifier == fHPeseeId)
                {
                    (frame.ReflectedObject.getObject() as FHPesees).Exporte = false;
                    (frame.ReflectedObject.getObject() as FHPesees).Etat = "M";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Edit hook for the weighing list. A locked row shows the lock message and returns true.
        /// Otherwise the row's Id is stored in FHPeseeIdModifier for FDetFHPeseesValider to check,
        /// and the method returns false. An empty selection also returns false.
        /// </summary>
        public static bool FLstFHPeseesModifier(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHPesees selectedItem = dataGrid.SelectedItem as FHPesees;
                if (selectedItem != null)
                {
                    // The row is cast to FHMouvement to read Verrou, and only an exact true value
                    // blocks the edit.
                    if (((FHMouvement)selectedItem).Verrou == true)
                    {
                        AfficheMessageVerrou(frame);
                        return true;
                    }
                    try
                    {
                        FHPeseeIdModifier = selectedItem.Id;
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Cancels the selected weighing after checking its lock. After the user confirms, the
        /// method asks for a comment and marks the stored row Annule, sets Exporte to false and
        /// Etat to "S". It saves through SaveChangesExt, passing the creation site when that
        /// differs from the current site, and writes a user trace. The frame is refreshed whether
        /// or not the user confirmed. The method returns false only when nothing is selected.
        /// </summary>
        public static bool FLstFHPeseesSupprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHPesees selectedItem = dataGrid.SelectedItem as FHPesees;
                if (selectedItem != null)
                {
                    if (((FHMouvement)selectedItem).Verrou == true)
                    {
                        AfficheMessageVerrou(frame);
                        return true;
                    }
                    try
                    {
                        var assemblyMain = Assembly.GetAssembly(frame.GetType());
                        var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                        var miShowModal = classtype.GetMethod("ShowModal");
                        var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                        var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                        var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();
                        string title = Messages.getMessage(20004);
                        string message = Messages.getMessage(29203);
                        var returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), true, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                        var stateYes = valuesPopupState.GetEnumName(valuesPopupState.GetEnumValues().GetValue((int)PopupState.Oui));
                        var retournedState = valuesPopupState.GetEnumName(returnPopupShowModal);

                        if (stateYes == retournedState)
                        {
                            var miShowModalInput = classtype.GetMethod("ShowModalInput");
                            // ShowModalInput shows a text prompt built from message 11952 plus ":
                            // ", starting with an empty value. The dynamic result's Item2 becomes
                            // the cancellation comment, and a null result leaves the comment
                            // unchanged.
                            dynamic textBoxType = miShowModalInput.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Information), false, title, Messages.getMessage(11952) + ": ", "", valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });

                            using (var db = new workEntities())
                            {
                                // The flags are set on the row tracked by this fresh context, not
                                // on the grid's object, which the later fillData call replaces.
                                var PesageSelect = db.FHPesees.FirstOrDefault(w => w.Id == selectedItem.Id);
                                if (PesageSelect != null)
                                {
                                    PesageSelect.Annule = true;
                                    PesageSelect.Exporte = false;
                                    PesageSelect.Etat = "S";
                                    if (textBoxType != null)
                                        PesageSelect.CommentaireAnnulation = textBoxType.Item2;
                                }
                                // The site logic below is repeated in the other cancel handlers.
                                // When EvbeRel.MultiSite.SiteApi exists and its public static
                                // CurrentSiteId is not null, the record's V_SiteCreation_Id is
                                // compared with CurrentSiteId.ToString(). For example, creation
                                // site "S2" against current site "S1" gives the list ["S2"] and
                                // the two-parameter overload. A matching site, or no SiteApi,
                                // gives the one-parameter overload.
                                var classDBContextExtensionType = assemblyMain.GetType("EvbeRel.Repositories.DbContextExtension");
                                List<string> listGuidsMultiSite = null;
                                var classSiteApiType = assemblyMain.GetType("EvbeRel.MultiSite.SiteApi");
                                if (classSiteApiType != null)
                                {
                                    PropertyInfo piCurrentSiteId = classSiteApiType.GetProperty("CurrentSiteId", BindingFlags.Static | System.Reflection.BindingFlags.Public);
                                    if (piCurrentSiteId != null)
                                    {
                                        if (piCurrentSiteId.GetValue(null) != null)
                                        {
                                            // If no row was found, PesageSelect is null here. When
                                            // SiteApi exists this throws, the catch below logs it,
                                            // and nothing is saved.
                                            if (PesageSelect.V_SiteCreation_Id != piCurrentSiteId.GetValue(null).ToString())
                                            {
                                                listGuidsMultiSite = new List<string>();
                                                listGuidsMultiSite.Add(PesageSelect.V_SiteCreation_Id);
                                            }
                                        }
                                    }
                                }

                                if (listGuidsMultiSite == null)
                                {
                                    // Passing the exact parameter types picks the one-parameter
                                    // SaveChangesExt overload, and the context is given as its
                                    // argument.
                                    var miSaveChangesExt = classDBContextExtensionType.GetMethod("SaveChangesExt", new Type[] { typeof(System.Data.Entity.DbContext) });
                                    var resultSaveChangesExt = miSaveChangesExt.Invoke(db, new object[] { db });
                                }
                                else
                                {
                                    var miSaveChangesExt = classDBContextExtensionType.GetMethod("SaveChangesExt", new Type[] { typeof(System.Data.Entity.DbContext), typeof(List<string>) });
                                    var resultSaveChangesExt = miSaveChangesExt.Invoke(db, new object[] { db, listGuidsMultiSite });
                                }
                            }

                            try
                            {
                                // The '+' in the name is reflection syntax for the nested type
                                // TraceUtilisateur inside UserApi.
                                var classUtilisateurTraceType = assemblyMain.GetType("EvbeRel.API.UserApi+TraceUtilisateur");
                                var miaddTraceUtilisateur = classUtilisateurTraceType.GetMethod("addTraceUtilisateur", new Type[] { typeof(int), typeof(string) });
                                string stringTrace = string.Format("FHPesees : {0}", ((FHMouvement)selectedItem).Id.ToString());
                                // The trace records a Suppression action with text like "FHPesees
                                // : <Id>". It runs after the save, and its errors are swallowed,
                                // so a trace failure leaves the cancellation in place.
                                miaddTraceUtilisateur.Invoke(null, new object[] { (int)UserApi.TypeAction.Suppression, stringTrace });
                            }
                            catch (Exception ex)
                            {
                                string messageErreur = ex.Message;
                            }
                        }
                        // Runs after either answer, so the list is reloaded even when the user
                        // declined.
                        frame.fillData(true, true);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Lock check only for the access list edit. A locked row shows the message and returns
        /// true. Every other case returns false, including an empty selection.
        /// </summary>
        public static bool FLstFHAccesModifier(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHAcces selectedItem = dataGrid.SelectedItem as FHAcces;
                if (selectedItem != null)
                {
                    if (((FHMouvement)selectedItem).Verrou == true)
                    {
                        AfficheMessageVerrou(frame);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Lock check only for the access list delete, with the same returns as the edit hook
        /// above.
        /// </summary>
        public static bool FLstFHAccesSupprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHAcces selectedItem = dataGrid.SelectedItem as FHAcces;
                if (selectedItem != null)
                {
                    if (((FHMouvement)selectedItem).Verrou == true)
                    {
                        AfficheMessageVerrou(frame);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Lock check only for the apport list edit. It returns true after the lock message and
        /// false otherwise.
        /// </summary>
        public static bool FLstFHApportModifier(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHApport selectedItem = dataGrid.SelectedItem as FHApport;
                if (selectedItem != null)
                {
                    if (((FHMouvement)selectedItem).Verrou == true)
                    {
                        AfficheMessageVerrou(frame);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Cancels the selected FHApport the same way as FLstFHPeseesSupprimer, except that it asks
        /// for no comment. The method checks the lock, asks for confirmation, then sets Annule,
        /// clears Exporte and sets Etat to "S". It saves with the site-aware SaveChangesExt, writes
        /// an "FHApport : &lt;Id&gt;" trace and refreshes the frame. The method returns false only
        /// for an empty selection.
        /// </summary>
        public static bool FLstFHApportSupprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHApport selectedItem = dataGrid.SelectedItem as FHApport;
                if (selectedItem != null)
                {
                    if (((FHMouvement)selectedItem).Verrou == true)
                    {
                        AfficheMessageVerrou(frame);
                        return true;
                    }
                    try
                    {
                        var assemblyMain = Assembly.GetAssembly(frame.GetType());
                        var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                        var miShowModal = classtype.GetMethod("ShowModal");
                        var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                        var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                        var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();
                        string title = Messages.getMessage(20004);
                        string message = Messages.getMessage(29203);
                        var returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), true, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                        var stateYes = valuesPopupState.GetEnumName(valuesPopupState.GetEnumValues().GetValue((int)PopupState.Oui));
                        var retournedState = valuesPopupState.GetEnumName(returnPopupShowModal);

                        if (stateYes == retournedState)
                        {
                            using (var db = new workEntities())
                            {
                                var PesageSelect = db.FHApport.FirstOrDefault(w => w.Id == selectedItem.Id);
                                if (PesageSelect != null)
                                {
                                    PesageSelect.Annule = true;
                                    PesageSelect.Exporte = false;
                                    PesageSelect.Etat = "S";
                                }
                                var classDBContextExtensionType = assemblyMain.GetType("EvbeRel.Repositories.DbContextExtension");
                                List<string> listGuidsMultiSite = null;
                                var classSiteApiType = assemblyMain.GetType("EvbeRel.MultiSite.SiteApi");
                                if (classSiteApiType != null)
                                {
                                    PropertyInfo piCurrentSiteId = classSiteApiType.GetProperty("CurrentSiteId", BindingFlags.Static | System.Reflection.BindingFlags.Public);
                                    if (piCurrentSiteId != null)
                                    {
                                        if (piCurrentSiteId.GetValue(null) != null)
                                        {
                                            // A null PesageSelect throws here when SiteApi is
                                            // present. The inner catch logs it, and the change is
                                            // not saved.
                                            if (PesageSelect.V_SiteCreation_Id != piCurrentSiteId.GetValue(null).ToString())
                                            {
                                                listGuidsMultiSite = new List<string>();
                                                listGuidsMultiSite.Add(PesageSelect.V_SiteCreation_Id);
                                            }
                                        }
                                    }
                                }

                                if (listGuidsMultiSite == null)
                                {
                                    var miSaveChangesExt = classDBContextExtensionType.GetMethod("SaveChangesExt", new Type[] { typeof(System.Data.Entity.DbContext) });
                                    var resultSaveChangesExt = miSaveChangesExt.Invoke(db, new object[] { db });
                                }
                                else
                                {
                                    var miSaveChangesExt = classDBContextExtensionType.GetMethod("SaveChangesExt", new Type[] { typeof(System.Data.Entity.DbContext), typeof(List<string>) });
                                    var resultSaveChangesExt = miSaveChangesExt.Invoke(db, new object[] { db, listGuidsMultiSite });
                                }
                            }

                            try
                            {
                                var classUtilisateurTraceType = assemblyMain.GetType("EvbeRel.API.UserApi+TraceUtilisateur");
                                var miaddTraceUtilisateur = classUtilisateurTraceType.GetMethod("addTraceUtilisateur", new Type[] { typeof(int), typeof(string) });
                                string stringTrace = string.Format("FHApport : {0}", ((FHMouvement)selectedItem).Id.ToString());
                                miaddTraceUtilisateur.Invoke(null, new object[] { (int)UserApi.TypeAction.Suppression, stringTrace });
                            }
                            catch (Exception ex)
                            {
                                string messageErreur = ex.Message;
                            }
                        }
                        // The refresh runs whether the user answered Yes or not.
                        frame.fillData(true, true);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Reprints the tickets of the selected FHApport. It finds print settings for the apport's
        /// activity with TypeImprimante 0 and Type APPORT, with no TypePesee filter. Each setting
        /// builds one ReeditionTicketApportRDLC, using its TKTicket when that row exists. With no
        /// settings, one report is built with null. Ticket ids are not deduplicated here. The
        /// method returns false only for an empty selection.
        /// </summary>
        public static bool FLstFHApportImprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHApport selectedItem = dataGrid.SelectedItem as FHApport;
                if (selectedItem != null)
                {
                    var db = new workEntities();
                    try
                    {
                        // This is an IQueryable, so Count() and the foreach each query the
                        // database.
                        var listActiviteImp = db.PAActivite_Impression.Where(y => y.PAActivite.Id == selectedItem.PAActivite.Id && y.TypeImprimante == 0 && y.Type == (int)E_TYPE_IMP_ACT.APPORT);
                        if (listActiviteImp != null && listActiviteImp.Count() > 0)
                        {
                            foreach (var activiteImp in listActiviteImp)
                            {
                                TKTicket tKTicket = null;
                                if (activiteImp != null)
                                {
                                    if (activiteImp.TKTicket_Id != null)
                                    {
                                        tKTicket = db.TKTicket.FirstOrDefault(x => x.Id == activiteImp.TKTicket_Id);
                                    }
                                }
                                if (tKTicket != null)
                                {
                                    var reeditionFactureRDLC = new ReeditionTicketApportRDLC(selectedItem, tKTicket, activiteImp);
                                }
                                else
                                {
                                    var reeditionFactureRDLC = new ReeditionTicketApportRDLC(selectedItem, activiteImp);
                                }
                            }
                        }
                        else
                        {
                            var reeditionFactureRDLC = new ReeditionTicketApportRDLC(selectedItem, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Builds an invoice report, ReeditionFactureRDLC, for the selected FHPiece. Report errors
        /// are logged, and the method returns false only when nothing is selected.
        /// </summary>
        public static bool FLstFHPieceImprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHPiece selectedItem = dataGrid.SelectedItem as FHPiece;
                if (selectedItem != null)
                {
                    var db = new workEntities();
                    var window = System.Windows.Window.GetWindow(dataGrid);
                    try
                    {
                        var reeditionFactureRDLC = new ReeditionFactureRDLC(selectedItem);
                    }
                    catch (Exception ex1)
                    {
                        Console.WriteLine(ex1.Message);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Handles deletion of an FHPiece, but only when its Type is Facture. Other types fall
        /// through to return true. After the user confirms, every weighing or apport linked through
        /// the piece's FHLignePiece rows gets Verrou set to false. The change is saved with a plain
        /// SaveChanges, the row is removed from the frame's list, and a trace is written. The code
        /// changes only the linked records' Verrou. Every path returns true.
        /// </summary>
        public static bool FLstFHPieceSupprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHPiece selectedItem = dataGrid.SelectedItem as FHPiece;
                if (selectedItem != null)
                {
                    if (selectedItem.Type == (int)TypePieceFH.Facture)
                    {
                        var window = System.Windows.Window.GetWindow(dataGrid);
                        try
                        {
                            var assemblyMain = Assembly.GetAssembly(frame.GetType());
                            var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                            var miShowModal = classtype.GetMethod("ShowModal");
                            var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                            var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                            var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();
                            string title = Messages.getMessage(20004);
                            string message = Messages.getMessage(29203);
                            var returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), true, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                            var stateYes = valuesPopupState.GetEnumName(valuesPopupState.GetEnumValues().GetValue((int)PopupState.Oui));
                            var retournedState = valuesPopupState.GetEnumName(returnPopupShowModal);
                            if (stateYes == retournedState)
                            {
                                using (var db = new workEntities())
                                {
                                    var piecedb = db.FHPiece.FirstOrDefault(w => w.Id == selectedItem.Id);
                                    if (piecedb != null)
                                    {
                                        // Walks the lines of the piece as loaded in this context.
                                        foreach (var lignePiece in piecedb.FHLignePiece)
                                        {
                                            try
                                            {
                                                // A line with a weighing id releases that weighing.
                                                // The apport detail id is consulted only when there
                                                // is no weighing id. Errors on one line are
                                                // swallowed so the remaining lines are still
                                                // processed.
                                                if (lignePiece.FHPesees_Id.HasValue)
                                                {
                                                    var fhPesees = db.FHPesees.FirstOrDefault(w => w.Id == lignePiece.FHPesees_Id);
                                                    if (fhPesees != null)
                                                        fhPesees.Verrou = false;
                                                }
                                                else if (lignePiece.FHApportDetail_Id.HasValue)
                                                {
                                                    var fHApportDetail = db.FHApportDetail.FirstOrDefault(w => w.Id == lignePiece.FHApportDetail_Id);
                                                    // The lock lives on the parent FHApport of the
                                                    // detail, so the detail must have one loaded.
                                                    if (fHApportDetail != null && fHApportDetail.FHApport != null)
                                                        fHApportDetail.FHApport.Verrou = false;
                                                }
                                            }
                                            catch (Exception ex2)
                                            {

                                            }
                                        }
                                        db.SaveChanges();
                                        // Runs only after SaveChanges succeeds. A failed save
                                        // leaves the row in the list, and the outer catch logs the
                                        // error.
                                        frame.RemoveElement(selectedItem);
                                    }
                                }
                                try
                                {
                                    var classUtilisateurTraceType = assemblyMain.GetType("EvbeRel.API.UserApi+TraceUtilisateur");
                                    var miaddTraceUtilisateur = classUtilisateurTraceType.GetMethod("addTraceUtilisateur", new Type[] { typeof(int), typeof(string) });
                                    string stringTrace = string.Format("FHPiece : {0}", selectedItem.Id.ToString());
                                    miaddTraceUtilisateur.Invoke(null, new object[] { (int)UserApi.TypeAction.Suppression, stringTrace });
                                }
                                catch (Exception ex)
                                {
                                    string messageErreur = ex.Message;
                                }
                            }
                            // Reloads the list after either answer.
                            frame.fillData(true, true);
                        }
                        catch (Exception ex1)
                        {
                            Console.WriteLine(ex1.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Cancels the selected FHLotPeseesBenne after confirmation. The method sets Annule only,
        /// leaving Exporte and Etat unchanged. It saves with the site-aware SaveChangesExt, writes
        /// an "FHLotPeseesBenne : &lt;Id&gt;" trace and refreshes the frame. The method returns
        /// false only for an empty selection.
        /// </summary>
        public static bool FLstFHLotPeseesBenneSupprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHLotPeseesBenne selectedItem = dataGrid.SelectedItem as FHLotPeseesBenne;
                if (selectedItem != null)
                {
                    try
                    {
                        var assemblyMain = Assembly.GetAssembly(frame.GetType());
                        var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                        var miShowModal = classtype.GetMethod("ShowModal");
                        var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                        var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                        var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();
                        string title = Messages.getMessage(20004);
                        string message = Messages.getMessage(29203);
                        var returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), true, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                        var stateYes = valuesPopupState.GetEnumName(valuesPopupState.GetEnumValues().GetValue((int)PopupState.Oui));
                        var retournedState = valuesPopupState.GetEnumName(returnPopupShowModal);

                        if (stateYes == retournedState)
                        {
                            using (var db = new workEntities())
                            {
                                var lotpeseebenne = db.FHLotPeseesBennes.FirstOrDefault(w => w.Id == selectedItem.Id);
                                if (lotpeseebenne != null)
                                {
                                    // If no row matches, nothing is flagged. The site check below
                                    // then throws on the null value when SiteApi exists, and the
                                    // catch at the end of the block logs it.
                                    lotpeseebenne.Annule = true;
                                }

                                var classDBContextExtensionType = assemblyMain.GetType("EvbeRel.Repositories.DbContextExtension");
                                List<string> listGuidsMultiSite = null;
                                var classSiteApiType = assemblyMain.GetType("EvbeRel.MultiSite.SiteApi");
                                if (classSiteApiType != null)
                                {
                                    PropertyInfo piCurrentSiteId = classSiteApiType.GetProperty("CurrentSiteId", BindingFlags.Static | System.Reflection.BindingFlags.Public);
                                    if (piCurrentSiteId != null)
                                    {
                                        if (piCurrentSiteId.GetValue(null) != null)
                                        {
                                            if (lotpeseebenne.V_SiteCreation_Id != piCurrentSiteId.GetValue(null).ToString())
                                            {
                                                listGuidsMultiSite = new List<string>();
                                                listGuidsMultiSite.Add(lotpeseebenne.V_SiteCreation_Id);
                                            }
                                        }
                                    }
                                }

                                if (listGuidsMultiSite == null)
                                {
                                    var miSaveChangesExt = classDBContextExtensionType.GetMethod("SaveChangesExt", new Type[] { typeof(System.Data.Entity.DbContext) });
                                    var resultSaveChangesExt = miSaveChangesExt.Invoke(db, new object[] { db });
                                }
                                else
                                {
                                    var miSaveChangesExt = classDBContextExtensionType.GetMethod("SaveChangesExt", new Type[] { typeof(System.Data.Entity.DbContext), typeof(List<string>) });
                                    var resultSaveChangesExt = miSaveChangesExt.Invoke(db, new object[] { db, listGuidsMultiSite });
                                }
                            }

                            try
                            {
                                var classUtilisateurTraceType = assemblyMain.GetType("EvbeRel.API.UserApi+TraceUtilisateur");
                                var miaddTraceUtilisateur = classUtilisateurTraceType.GetMethod("addTraceUtilisateur", new Type[] { typeof(int), typeof(string) });
                                string stringTrace = string.Format("FHLotPeseesBenne : {0}", selectedItem.Id.ToString());
                                miaddTraceUtilisateur.Invoke(null, new object[] { (int)UserApi.TypeAction.Suppression, stringTrace });
                            }
                            catch (Exception ex)
                            {
                                string messageErreur = ex.Message;
                            }
                        }
                        frame.fillData(true, true);
                    }
                    catch (Exception ex1)
                    {
                        Console.WriteLine(ex1.Message);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Builds a ReeditionBordereauRDLC for the selected bordereau, with null as its second
        /// argument. Report errors are logged, and the method returns false only when nothing is
        /// selected.
        /// </summary>
        public static bool FLstFHBordereauImprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                FHBordereau selectedItem = dataGrid.SelectedItem as FHBordereau;
                if (selectedItem != null)
                {
                    try
                    {
                        var reeditionBordereauRDLC = new ReeditionBordereauRDLC(selectedItem, null);
                    }
                    catch (Exception ex1)
                    {
                        Console.WriteLine(ex1.Message);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Prints the FHPiece whose Id equals the selected V_BL row's Id, through
        /// ReeditionFactureRDLC. When no piece matches, nothing is printed and true is still
        /// returned. The method returns false only for an empty selection.
        /// </summary>
        public static bool FLstV_BLImprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                V_BL selectedItem = dataGrid.SelectedItem as V_BL;
                if (selectedItem != null)
                {
                    using (var db = new workEntities())
                    {
                        FHPiece selectedPiece = null;
                        FHPesees selectedPesees = null;
                        FHApport selectedApport = null;

                        // The V_BL row and the FHPiece row are matched on the same Id value.
                        selectedPiece = db.FHPiece.FirstOrDefault(w => w.Id == selectedItem.Id);

                        try
                        {
                            if (selectedPiece != null)
                            {
                                var reeditionFactureRDLC = new ReeditionFactureRDLC(selectedPiece);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Cancels the FHPiece behind the selected V_BL row by setting Etat to E_ETAT_PIECE.ANNULEE
        /// after confirmation. The piece is looked up before the popup, so a row with no matching
        /// piece shows no popup and no refresh. Unlike the other cancel handlers, this one always
        /// uses the one-parameter SaveChangesExt with no site check, and it does not touch any
        /// Verrou flag. The method returns false only for an empty selection.
        /// </summary>
        public static bool FLstV_BLSupprimer(dynamic frame)
        {
            try
            {
                DataGrid dataGrid = frame.getGenericDataGrid();
                V_BL selectedItem = dataGrid.SelectedItem as V_BL;
                if (selectedItem != null)
                {
                    using (var db = new workEntities())
                    {
                        var selectedPiece = db.FHPiece.FirstOrDefault(w => w.Id == selectedItem.Id);
                        if (selectedPiece != null)
                        {

                            try
                            {
                                var assemblyMain = Assembly.GetAssembly(frame.GetType());
                                var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                                var miShowModal = classtype.GetMethod("ShowModal");
                                var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                                var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                                var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();
                                string title = Messages.getMessage(20004);
                                string message = Messages.getMessage(29203);
                                var returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), true, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
                                var stateYes = valuesPopupState.GetEnumName(valuesPopupState.GetEnumValues().GetValue((int)PopupState.Oui));
                                var retournedState = valuesPopupState.GetEnumName(returnPopupShowModal);

                                if (stateYes == retournedState)
                                {
                                    // The change is made on the piece tracked by this context, so
                                    // the save just below writes it.
                                    selectedPiece.Etat = (int)E_ETAT_PIECE.ANNULEE;
                                    var classDBContextExtensionType = assemblyMain.GetType("EvbeRel.Repositories.DbContextExtension");
                                    var miSaveChangesExt = classDBContextExtensionType.GetMethod("SaveChangesExt", new Type[] { typeof(System.Data.Entity.DbContext) });
                                    var resultSaveChangesExt = miSaveChangesExt.Invoke(db, new object[] { db });

                                    try
                                    {
                                        var classUtilisateurTraceType = assemblyMain.GetType("EvbeRel.API.UserApi+TraceUtilisateur");
                                        var miaddTraceUtilisateur = classUtilisateurTraceType.GetMethod("addTraceUtilisateur", new Type[] { typeof(int), typeof(string) });
                                        string stringTrace = string.Format("FHPiece : {0}", selectedPiece.Id.ToString());
                                        miaddTraceUtilisateur.Invoke(null, new object[] { (int)UserApi.TypeAction.Suppression, stringTrace });
                                    }
                                    catch (Exception ex)
                                    {
                                        string messageErreur = ex.Message;
                                    }
                                }
                                // Inside the branch where a piece was found, so the refresh
                                // happens after either answer but only when a piece exists.
                                frame.fillData(true, true);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Shows the warning used when a movement row is locked, with title message 30148 and body
        /// message 29309. The method ignores what the popup returns, so callers continue without
        /// knowing the user's response. Reflection failures are logged and not rethrown.
        /// </summary>
        private static void AfficheMessageVerrou(dynamic frame)
        {
            try
            {
                var assemblyMain = Assembly.GetAssembly(frame.GetType());
                var classtype = assemblyMain.GetType("EvbeRel.API.PopupApi");
                var miShowModal = classtype.GetMethod("ShowModal");
                var valuesPopupType = assemblyMain.GetType("EvbeRel.ENUMS.PopupType").GetEnumValues();
                var valuesPopupState = assemblyMain.GetType("EvbeRel.ENUMS.PopupState");
                var valuesPopupSize = assemblyMain.GetType("EvbeRel.ENUMS.PopupSize").GetEnumValues();
                string title = Messages.getMessage(30148);
                string message = Messages.getMessage(29309);
                // The second argument is false here, as in the other non-question notices, and the
                // return value is not read.
                var returnPopupShowModal = miShowModal.Invoke(null, new object[] { valuesPopupType.GetValue((int)PopupType.Avertissement), false, title, message, valuesPopupSize.GetValue((int)PopupSize.Little), false, null, false });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
