/*
 * Validates the weighing being edited, copies the entered values onto the FHPesees entity, and
 * saves it. ValidationPesee first builds two lists, missing entries (manquant) and format errors
 * (error), from the mandatory and optional activity files, the activity id and, for a manual
 * weight entry, the edit fields. If both lists are empty, the values in DonneesModifiables and in
 * the activity-file search bars are written onto FHPesees. The entity is then updated if it
 * already exists in the repository, or added otherwise. After a successful save it attempts the
 * export through the WCF service client, then refreshes the parent list and reloads the entity; if
 * either list is not empty, it only shows popups and returns false.
 */
using EvbeRel;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Frames;
using EvbeRel.Frames.TFrames.Details;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.MultiSite;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.Api;
using PW.Frames.LorriraFramesControls;
using PW.ENUMS;
using PW.Frames.LorriraFramesWindow;
using PW.ServiceProcess;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Vue des détails d'une pesée
    /// </summary>
    public partial class FUniDetFHPeseesViewModel : FUniPeseeViewModel
    {


        #region ValidationPesee

        /// <summary>
        /// Vérification des données saisies pour la pesée
        /// Des fichiers complémentaires sont obligatoire 
        /// </summary>
        /// <returns>Indique si les données saisies sont valides</returns>
        protected bool ValidationPesee()
        {
            // Stays false on every path that ends without a save, including the popup-only path at
            // the end.
            bool result = false;

            // recherche s'il y a des fichiers non renseignés mais obligatoires
            List<string> manquant = new List<string>();
            // Missing entries and format errors are collected separately because each list gets
            // its own popup title (FichierManquant and Erreurs) when validation fails.
            List<string> error = new List<string>();


            // recherche de la saisie non renseignée
            foreach (ISearchBarViewModel val in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires)
            {
                // A JustObject entry counts as filled only when an object is selected. Any other
                // entry also accepts free text, so ItemT == null with BindingValue "  " is
                // missing, while ItemT == null with BindingValue "AB12" passes.
                if (val.JustObject)
                {
                    if (val.ItemT == null)
                    {
                        manquant.Add(string.Format("{0}", val.Libelle));
                        continue;
                    }
                }
                else
                {
                    if (val.ItemT == null && string.IsNullOrWhiteSpace(val.BindingValue))
                    {
                        manquant.Add(string.Format("{0}", val.Libelle));
                        continue;
                    }
                }
            }

            #region Contrôle longueur saisies

            // Any exception in the two length loops is caught and ignored. Once one is thrown, the
            // remaining entries are not checked, and no error is added for them.
            try
            {
                foreach (ISearchBarViewModel val in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires)
                {
                    // Only free-text entries are length-checked: a selected object (ItemT set) or
                    // a JustObject entry is skipped.
                    if (!val.JustObject && val.ItemT == null)
                    {
                        // The table map is found from the name of the search bar view model's
                        // generic type argument. Its free-text column (IsValeurEnSaisieLibre)
                        // names the FHPesees property the text will be written to.
                        TableMap tm = TableMap.GetTable(val.GetType().GenericTypeArguments[0].Name);
                        ColumnMap propertyMap = tm.ColumnMaps.FirstOrDefault(w => w.IsValeurEnSaisieLibre);

                        // When the table has no free-text column, or the entry edits a full
                        // object, the reference column (IsReference) is used instead to find the
                        // target property.
                        if (propertyMap == null || val.FullObject)
                            propertyMap = tm.ColumnMaps.FirstOrDefault(w => w.IsReference);

                        // The target property is looked up by name among FHPesees properties, so
                        // the column name must match an FHPesees property name exactly.
                        PropertyInfo propertyInfo = FHPeseesProperties.FirstOrDefault(w => w.Name == propertyMap.ColumnName);

                        // Only string binding values are measured; any other type passes this
                        // check unchanged.
                        if (val.BindingValue is string)
                        {
                            // The maximum comes from the StringLength attribute on the FHPesees
                            // property itself, not on the table column; a property without that
                            // attribute is not limited here.
                            StringLengthAttribute slInfo = propertyInfo.GetCustomAttributes(typeof(StringLengthAttribute), false).Cast<StringLengthAttribute>().SingleOrDefault();
                            if (slInfo != null)
                            {
                                int longueurMaxi = slInfo.MaximumLength;

                                // A maximum of 0 or less is treated as no limit.
                                if (longueurMaxi > 0)
                                {
                                    if ((val.BindingValue as string).Length > longueurMaxi)
                                    {
                                        // For a maximum of 20 and a 25-character entry, the error
                                        // reads "Libelle : <LongueurMaximaleDepassee> (20)".
                                        error.Add(string.Format("{0} : {1}", val.Libelle, FUniPeseeViewModel.LongueurMaximaleDepassee + " (" + longueurMaxi.ToString() + ")"));
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }

                // Optional files get the same length rule as the mandatory ones, but an empty
                // optional entry is never reported as missing.
                foreach (ISearchBarViewModel val in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersFacultatifs)
                {
                    if (!val.JustObject && val.ItemT == null)
                    {
                        TableMap tm = TableMap.GetTable(val.GetType().GenericTypeArguments[0].Name);
                        ColumnMap propertyMap = tm.ColumnMaps.FirstOrDefault(w => w.IsValeurEnSaisieLibre);

                        if (propertyMap == null || val.FullObject)
                            propertyMap = tm.ColumnMaps.FirstOrDefault(w => w.IsReference);

                        PropertyInfo propertyInfo = FHPeseesProperties.FirstOrDefault(w => w.Name == propertyMap.ColumnName);

                        if (val.BindingValue is string)
                        {
                            StringLengthAttribute slInfo = propertyInfo.GetCustomAttributes(typeof(StringLengthAttribute), false).Cast<StringLengthAttribute>().SingleOrDefault();
                            if (slInfo != null)
                            {
                                int longueurMaxi = slInfo.MaximumLength;

                                if (longueurMaxi > 0)
                                {
                                    if ((val.BindingValue as string).Length > longueurMaxi)
                                    {
                                        error.Add(string.Format("{0} : {1}", val.Libelle, FUniPeseeViewModel.LongueurMaximaleDepassee + " (" + longueurMaxi.ToString() + ")"));
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) 
            {
            }

            #endregion
            /* fin Contrôle longueur saisies */


            string activiteId = GetActivityId();
            // A missing activity blocks the save as an error rather than as a missing file. This
            // also guarantees that the repository lookup of PAActivite further down always
            // receives a non-null id.
            if (activiteId == null)
            {
                error.Add(string.Format("{0}", FUniPeseeViewModel.PasDActivite));

            }

            // vérification de la saisie de la date et poids de la pesée manuelle
            if (PeseeSaisiePoidsManuelle)
            {
                // Manual-entry fields are fetched by name from the editable data. When a field is
                // absent or is not an EditItemT<FHPesees>, its check is skipped rather than
                // reported.
                EditItemT<FHPesees> item1 = getDonneeModifiable("Type") as EditItemT<FHPesees>;
                if (item1 != null)
                {

                    // A null edited value marks the weighing type as missing; the check reads the
                    // edit field, not FHPesees, whose values are only assigned after validation.
                    if (item1.getValue() == null)
                    {
                        manquant.Add(string.Format("{0}", TypePeseeLib));
                    }
                }


                // The first weight is required for every manual weighing, whatever its type.
                EditItemT<FHPesees> item2 = getDonneeModifiable("Poids1") as EditItemT<FHPesees>;
                if (item2 != null)
                {      
                    if (item2.getValue() == null)
                    {
                        manquant.Add(string.Format("{0}", PoidsLib + " " + Pesee1Lib));
                    }      
                }


                // The second weight is required only when Type is 2 or 3. This reads
                // FHPesees.Type, which is still the entity's current value because the edited
                // values have not been copied yet.
                if (FHPesees.Type == 2 || FHPesees.Type == 3)
                {
                    EditItemT<FHPesees> item3 = getDonneeModifiable("Poids2") as EditItemT<FHPesees>;
                    if (item3 != null)
                    {
                        if (item3.getValue() == null)
                        {
                            manquant.Add(string.Format("{0}", PoidsLib + " " + Pesee2Lib));
                        }
                    }
                }

                // The first date and time is required for every manual weighing.
                EditItemT<FHPesees> item4 = getDonneeModifiable("DateHeure1") as EditItemT<FHPesees>;
                if (item4 != null)
                {
                    if (item4.getValue() == null)
                    {
                        manquant.Add(string.Format("{0}", DateHeureLib + " " + Pesee1Lib));
                    }
                }



                // Same condition as for the second weight, applied to the second date and time.
                if (FHPesees.Type == 2 || FHPesees.Type == 3)
                {
                    EditItemT<FHPesees> item5 = getDonneeModifiable("DateHeure2") as EditItemT<FHPesees>;
                    if (item5 != null)
                    {
                        if (item5.getValue() == null)
                        {
                            manquant.Add(string.Format("{0}", DateHeureLib + " " + Pesee2Lib));
                        }
                    }
                }

                // 13582: Ajout du site comme obligatoire
                LorriraFramesControls.SearchBar sbC = getDonneeModifiable("V_Site") as LorriraFramesControls.SearchBar;
                // The site is a SearchBar control rather than an EditItemT, so it is filled when
                // its DataContext has a selected item.
                if (sbC != null)
                {
                    // An empty site selection is reported under SiteLib in the missing list.
                    if (sbC.DataContext.ItemT == null)
                        manquant.Add(string.Format("{0}", SiteLib));
                }
            }


            // Saving happens only when both lists are empty. Otherwise the else branch shows the
            // collected messages and nothing is written to the entity or the repository.
            if (error.Count == 0 && manquant.Count == 0)
            {
                // Affectation des donnees modifiables sur objet pesee
                foreach (object val in this.DonneesModifiables)
                {
                    // Each editable item has its own try block. A failing assignment is written to
                    // the console, and the loop moves on to the next item, so the other values are
                    // still copied.
                    try
                    {

                        // Edit fields write their current value straight onto the FHPesees
                        // property they describe, through reflection.
                        if (val is EditItemT<FHPesees>)
                            (val as EditItemT<FHPesees>).propertyInfo.SetValue(FHPesees, (val as EditItemT<FHPesees>).getValue());
                        else if (val is LorriraFramesControls.SearchBar)
                        {
                            // Search bars are matched by control Name. Each known name fills an
                            // Id/Designation pair on FHPesees when its selection has the expected
                            // type, and sets both to null otherwise, so clearing a search bar also
                            // clears the stored pair.
                            if (((val as LorriraFramesControls.SearchBar).Name == "PMPont_1"))
                            {
                                if (((val as LorriraFramesControls.SearchBar).DataContext.ItemT != null) && ((val as LorriraFramesControls.SearchBar).DataContext.ItemT is PMPont))
                                {
                                    // The bridge branches cast to PMPont before reading Id and
                                    // Designation, while the other branches read them directly
                                    // from ItemT after the type test.
                                    FHPesees.PMPointPassage1_Id = ((val as LorriraFramesControls.SearchBar).DataContext.ItemT as PMPont).Id;
                                    FHPesees.PMPointPassage1_Designation = ((val as LorriraFramesControls.SearchBar).DataContext.ItemT as PMPont).Designation;
                                }
                                else
                                {
                                    FHPesees.PMPointPassage1_Id = null;
                                    FHPesees.PMPointPassage1_Designation = null;
                                }
                            }
                            else if (((val as LorriraFramesControls.SearchBar).Name == "PMPont_2"))
                            {
                                if (((val as LorriraFramesControls.SearchBar).DataContext.ItemT != null) && ((val as LorriraFramesControls.SearchBar).DataContext.ItemT is PMPont))
                                {
                                    FHPesees.PMPointPassage2_Id = ((val as LorriraFramesControls.SearchBar).DataContext.ItemT as PMPont).Id;
                                    FHPesees.PMPointPassage2_Designation = ((val as LorriraFramesControls.SearchBar).DataContext.ItemT as PMPont).Designation;
                                }
                                else
                                {
                                    FHPesees.PMPointPassage2_Id = null;
                                    FHPesees.PMPointPassage2_Designation = null;
                                }
                            }
                            else if (((val as LorriraFramesControls.SearchBar).Name == "PMIndicateur_1"))
                            {
                                // The type test is the only guard: a selected item of another type
                                // is handled like an empty selection.
                                if (((val as LorriraFramesControls.SearchBar).DataContext.ItemT != null) && ((val as LorriraFramesControls.SearchBar).DataContext.ItemT is PMIndicateur))
                                {
                                    FHPesees.PMIndicateur1_Id = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Id;
                                    FHPesees.PMIndicateur1_Designation = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Designation;
                                }
                                else
                                {
                                    FHPesees.PMIndicateur1_Id = null;
                                    FHPesees.PMIndicateur1_Designation = null;
                                }
                            }
                            else if (((val as LorriraFramesControls.SearchBar).Name == "PMIndicateur_2"))
                            {
                                if (((val as LorriraFramesControls.SearchBar).DataContext.ItemT != null) && ((val as LorriraFramesControls.SearchBar).DataContext.ItemT is PMIndicateur))
                                {
                                    FHPesees.PMIndicateur2_Id = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Id;
                                    FHPesees.PMIndicateur2_Designation = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Designation;
                                }
                                else
                                {
                                    FHPesees.PMIndicateur2_Id = null;
                                    FHPesees.PMIndicateur2_Designation = null;
                                }

                            }
                            else if (((val as LorriraFramesControls.SearchBar).Name == "PMBorne_1"))
                            {
                                if (((val as LorriraFramesControls.SearchBar).DataContext.ItemT != null) && ((val as LorriraFramesControls.SearchBar).DataContext.ItemT is PMBorne))
                                {
                                    FHPesees.PMBorne1_Id = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Id;
                                    FHPesees.PMBorne1_Designation = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Designation;
                                }
                                else
                                {
                                    FHPesees.PMBorne1_Id = null;
                                    FHPesees.PMBorne1_Designation = null;
                                }
                            }
                            else if (((val as LorriraFramesControls.SearchBar).Name == "PMBorne_2"))
                            {
                                // The second bollard follows the same rule, filling or clearing
                                // the PMBorne2 pair.
                                if (((val as LorriraFramesControls.SearchBar).DataContext.ItemT != null) && ((val as LorriraFramesControls.SearchBar).DataContext.ItemT is PMBorne))
                                {
                                    FHPesees.PMBorne2_Id = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Id;
                                    FHPesees.PMBorne2_Designation = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Designation;
                                }
                                else
                                {
                                    FHPesees.PMBorne2_Id = null;
                                    FHPesees.PMBorne2_Designation = null;
                                }

                            }
                            else if (((val as LorriraFramesControls.SearchBar).Name == "V_Site"))
                            {
                                // The site selected on the form is stored as the creation site.
                                // The modification site is stamped separately from SiteApi on
                                // update.
                                if (((val as LorriraFramesControls.SearchBar).DataContext.ItemT != null) && ((val as LorriraFramesControls.SearchBar).DataContext.ItemT is V_Site))
                                {
                                    FHPesees.V_SiteCreation_Id = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Id;
                                    FHPesees.V_SiteCreation_Designation = (val as LorriraFramesControls.SearchBar).DataContext.ItemT.Designation;
                                }
                                else
                                {
                                    FHPesees.V_SiteCreation_Id = null;
                                    FHPesees.V_SiteCreation_Designation = null;
                                }

                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The message goes to the console only; the user is not told that this
                        // value was not copied.
                        Console.WriteLine(e.Message);
                    }
                }


                // Ajout des élements spécifiques aux activités fichiers
                foreach (ISearchBarViewModel val in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires)
                {
                    // Both values are dynamic, so the SetObjectOnPesee overload is chosen at run
                    // time from the actual type of the selected object or value.
                    dynamic avObject = val.ItemT;
                    dynamic avValue = val.BindingValue;

                    // For entries that edit a full object, each sub-field value is copied into the
                    // selected object before that object is applied to the weighing. Nothing is
                    // copied when no object is selected, and an exception stops the copy for the
                    // rest of that entry.
                    if (val.FullObject)
                    {

                        #region Obtention Objet saisie

                        try
                        {
                            foreach (ItemEditViewModel v in val.ItemsEditViewModel)
                            {

                                if (avObject == null)
                                {
                                    continue;
                                }
                                v.PropertyTInfo.SetValue(avObject, v.Valeur);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        #endregion

                    }

                    // JustObject entries pass the selection as it is. Other entries branch on
                    // whether an object is selected or only text was typed.
                    if (val.JustObject)
                        SetObjectOnPesee(avObject, FHPesees); //Ok type databaseheritage
                    else
                    {
                        if (avObject == null)
                        {
                            // When there is no selection and no text, a new instance of TypeOfT is
                            // passed instead of null. When text is present, the three-argument
                            // overload receives the generic type and the raw text.
                            if (avValue == null || avValue.ToString().Length == 0)
                                SetObjectOnPesee(Activator.CreateInstance(val.TypeOfT), FHPesees); //Ok crée object du type passé en tant que type générique
                            else
                                SetObjectOnPesee(val.GetType().GenericTypeArguments[0], FHPesees, avValue);
                        }
                        else
                        {
                            // A selected object takes priority over any text typed in the same
                            // entry.
                            SetObjectOnPesee(avObject, FHPesees); //Ok valeur on type databaseheritage
                        }
                    }
                }


                // Optional files go through the same selection/text/empty cases as mandatory ones,
                // without the JustObject and FullObject handling.
                foreach (ISearchBarViewModel val in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersFacultatifs)
                {
                    dynamic avObject = val.ItemT;
                    dynamic avValue = val.BindingValue;

                    if (avObject == null)
                    {
                        if (avValue == null || avValue.ToString().Length == 0)
                            SetObjectOnPesee(Activator.CreateInstance(val.TypeOfT), FHPesees);
                        else
                            SetObjectOnPesee(val.GetType().GenericTypeArguments[0], FHPesees, avValue);
                    }
                    else
                    {
                        SetObjectOnPesee(avObject, FHPesees);
                    }
                }



                //Gestion spécifique dans le cas d'une pesée produit ou tiers
                if ((this.FUniPeseeActiviteFichierViewModel is FUniPeseeActiviteFichierProduitViewModel) || (this.FUniPeseeActiviteFichierViewModel is FUniPeseeActiviteFichierTiersViewModel))
                {
                    // For product and third-party weighings, the main search bar's selection is
                    // applied after all the activity files, so it is written last.
                    dynamic item = this.FUniPeseeActiviteFichierViewModel.SearchBar.ItemT;
                    SetObjectOnPesee(item, FHPesees);
                }

                // The activity entity is loaded from the repository by the id checked earlier,
                // replacing whatever PAActivite the entity held.
                FHPesees.PAActivite = Repo<workEntities, PAActivite>.findElement(w => w.Id == activiteId);



                //13585
                //Type est forcément renseigné si PeseeSaisiePoidsManuelle
                //Le numero est affecté après la mise AJOUR
                if (this.PeseeSaisiePoidsManuelle || this.PeseeSaisiePoidsManuelleP2)
                {
                    // The weighing's reference date is the second date when Type is 2, and the
                    // first date for every other type.
                    if (FHPesees.Type == 2)
                        FHPesees.DateHeure = FHPesees.DateHeure2;
                    else
                        FHPesees.DateHeure = FHPesees.DateHeure1;

                    // The duration is the absolute gap between the two dates stored as ticks in a
                    // DateTime. For a first date at 10:00 and a second at 10:25, it is a DateTime
                    // 25 minutes after DateTime.MinValue, in either order.
                    if (FHPesees.DateHeure2 != null && FHPesees.DateHeure1 != null) FHPesees.Duree = new DateTime((FHPesees.DateHeure2.Value - FHPesees.DateHeure1.Value).Duration().Ticks);
                }

                // Recopie des données de pesée dans les infos gestion
                AffectationDonneesGestionLiees();


                // Détermine s'il sagit ou non d'un enregistrement
                bool enregistrement = Repo<workEntities, FHPesees>.findElement(w => w.Id == FHPesees.Id) != null;

                // An entity already found by Id means a modification; otherwise the weighing is
                // added through AjoutPesee.
                if (enregistrement)
                {
                    // On est en modification
                    try
                    {
                        // The modification stamp (date, user, site) is filled inside a try, and
                        // any exception is ignored, so the update still proceeds.
                        FHPesees.DateModification = DateTime.Now;
                        FHPesees.Z_UtilisateurModification_Id = UserApi.CurrentUser.Id;
                        FHPesees.V_SiteModification_Id = SiteApi.CurrentSiteId;
                        FHPesees.V_SiteModification_Designation = SiteApi.CurrentSiteDesignation;

                    }
                    catch (Exception) { }

                    //Modification les remorques et les containers associés
                    if (FUniPeseeActiviteFichierViewModel != null)
                    {
                        // On supprime toutes les remorques de la pesée, seules celles du moment nous intéresse
                        FHPesees.FHMouvement_Remorque.Clear();
                        // After the clear, the trailer list holds only the trailers selected now,
                        // each recorded as an entry with its current tare and trailer type, or
                        // null type fields when it has no type.
                        if ((FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque != null) && (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque.ItemsT.Count > 0))
                        {
                            foreach (var item in FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque.ItemsT)
                            {
                                FHPesees.FHMouvement_Remorque.Add(new FHMouvement_Remorque()
                                {
                                    FGRemorque_Id = item.Id,
                                    FHPesees_Type = (int)FHPeseesType.Entree,
                                    FGRemorque_Tare = item.Tare,
                                    FGTypeRemorque_Id = item.FGTypeRemorque == null ? null : item.FGTypeRemorque.Id,
                                    FGTypeRemorque_Designation = item.FGTypeRemorque == null ? null : item.FGTypeRemorque.Designation
                                });
                            }
                        }
                        // The containers are rebuilt the same way, again starting from an empty
                        // list.
                        FHPesees.FHMouvement_Container.Clear();
                        if ((FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer != null) && (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer.ItemsT.Count > 0))
                        {
                            foreach (var item in FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer.ItemsT)
                            {
                                FHPesees.FHMouvement_Container.Add(new FHMouvement_Container()
                                {
                                    FGContainer_Id = item.Id,
                                    FHPesees_Type = (int)FHPeseesType.Entree,
                                    FGContainer_Tare = item.Tare,
                                    FGTypeContainer_Id = item.FGTypeContainer == null ? null : item.FGTypeContainer.Id,
                                    FGTypeContainer_Designation = item.FGTypeContainer == null ? null : item.FGTypeContainer.Designation
                                });
                            }
                        }

                        //"Une de sortie pourrait etre dans une de retour"
                        if ((FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer != null) && (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer.ItemsT.Count > 0))
                        {
                            // Exit containers are merged into the list just built. A container
                            // selected as both entry and exit keeps one record, switched to
                            // Sortie. A container selected only as exit is added as Retour. For
                            // entries {A} and exits {A, B}, the result is A as Sortie and B as
                            // Retour.
                            foreach (var item in FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer.ItemsT)
                            {
                                FHMouvement_Container c = FHPesees.FHMouvement_Container.FirstOrDefault(w => w.FGContainer_Id == item.Id);

                                // Matching is by FGContainer_Id only, so a container appears at
                                // most once after the merge.
                                if (c != null)
                                    c.FHPesees_Type = (int)FHPeseesType.Sortie;
                                else
                                    FHPesees.FHMouvement_Container.Add(new FHMouvement_Container()
                                    {
                                        FGContainer_Id = item.Id,
                                        FGContainer_Tare = item.Tare,
                                        FHPesees_Type = (int)FHPeseesType.Retour,
                                        FGTypeContainer_Id = item.FGTypeContainer == null ? null : item.FGTypeContainer.Id,
                                        FGTypeContainer_Designation = item.FGTypeContainer == null ? null : item.FGTypeContainer.Designation

                                    });
                            }
                        }


                        // Trailers follow the same merge: present in both lists becomes Sortie,
                        // exit only becomes Retour.
                        if ((FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque != null) && (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque.ItemsT.Count > 0))
                        {
                            foreach (var item in FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque.ItemsT)
                            {
                                FHMouvement_Remorque r = FHPesees.FHMouvement_Remorque.FirstOrDefault(w => w.FGRemorque_Id == item.Id);
                                if (r != null)
                                    r.FHPesees_Type = (int)FHPeseesType.Sortie;
                                else
                                    FHPesees.FHMouvement_Remorque.Add(new FHMouvement_Remorque()
                                    {
                                        FGRemorque_Id = item.Id,
                                        FGRemorque_Tare = item.Tare,
                                        FHPesees_Type = (int)FHPeseesType.Retour,
                                        FGTypeRemorque_Id = item.FGTypeRemorque == null ? null : item.FGTypeRemorque.Id,
                                        FGTypeRemorque_Designation = item.FGTypeRemorque == null ? null : item.FGTypeRemorque.Designation
                                    });
                            }
                        }
                    }


                    // Ajout Commentaire sauf dans le cas du VBL
                    if (!(this is FUniDetV_BLViewModel))
                    {
                        // Every view model except the FUniDetV_BLViewModel subclass prompts for a
                        // modification comment, prefilled with the current one. A null result
                        // leaves the existing comment unchanged.
                        Tuple<PopupState, String> Valeur = PopupApi.ShowModalInput(PopupType.Avertissement, false, Messages.getMessage(20003), Messages.getMessage(11951), FHPesees.CommentaireModification, PopupSize.Little, false);
                        if (Valeur != null)
                            FHPesees.CommentaireModification = Valeur.Item2;
                    }

                    // A modified weighing loses its exported flag.
                    if (FHPesees.Exporte)
                    {
                        // Update hors EJP
                        FHPesees.Exporte = false;
                    }

                    // The state is set to "M" and GestionChariots runs before changeElement, so
                    // the persisted entity includes both.
                    FHPesees.Etat = "M";
                    GestionChariots();
                    FHPesees temp = Repo<workEntities, FHPesees>.changeElement(FHPesees);
                    // The update counts as a success once changeElement has been called; its
                    // returned entity is not read.
                    result = true;
                }
                else
                {
                    // On est en ajout : une saisie, ou la reconstruction de deux pesées autonomes (FUniPeseeViewModel.AjoutPesee)
                    {
                        // For an addition, GestionChariots also runs before saving. Success then
                        // depends only on what AjoutPesee(Action, FHPesees) returns.
                        GestionChariots();

                        if (AjoutPesee(Action, FHPesees))
                        {
                            result = true;

                            //Gestion de la création des bordereaux sur pesée pleine & vide
                            if ((FHPesees.PAActivite != null) && (FHPesees.Type == (int)FHPeseesType.Brute || FHPesees.Type == (int)FHPeseesType.Tare)
                                    && (FHPesees.PAActivite.GestionBordereau == true))
                            {
                                // The slip prompt appears only for a new weighing of type Brute or
                                // Tare whose activity has GestionBordereau set to true.
                                var createBordereau = PopupApi.ShowModal(PopupType.Avertissement, true, "Bordereau", "Voulez-vous créer un bordereau à partir de cette pesée ?", PopupSize.Middle, false);

                                if (createBordereau == PopupState.Oui)
                                {
                                    try
                                    {
                                        // A slip that is not created, or not added to the
                                        // repository, opens no window. Any exception in this block
                                        // is ignored, and the weighing itself stays saved.
                                        var newBordereau = BordereauApi.CreationBordereau(FHPesees);
                                        if (newBordereau != null)
                                            if (Repo<workEntities, FHBordereau>.addElement(newBordereau))
                                            {
                                                // The slip detail opens in modification mode, in a
                                                // modal window owned by the main window and given
                                                // its width and height.
                                                var ucBordereau = new FUniDetFHBordereau(DetailActions.Modifier, newBordereau, Parent) as FUniDetFHBordereau;
                                                var wBordereau = new FUniGenericWindow("Bordereau", ucBordereau.DataContext, ucBordereau);
                                                Window w = (MainWindowAPI.getWindow() as Window);
                                                wBordereau.Width = w.Width;
                                                wBordereau.Height = w.Height;
                                                wBordereau.Owner = w;
                                                wBordereau.ShowDialog();
                                            }
                                    }
                                    catch (Exception) 
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                // The export runs only after a successful update or addition.
                if (result)
                {
                    bool resultExportRNDTS = false;

                    try
                    {
                        // The client is built from the TypeConnexionService setting and
                        // authenticated with the fixed "adm" user before EcriturePeseeRNDTS is
                        // called with the weighing's Id.
                        String TypeConnexionService = PW.Properties.Settings.Default.TypeConnexionService;
                        VelvaVoServiceCommunicationClient wcfServiceClient = new VelvaVoServiceCommunicationClient(TypeConnexionService);

                        // user locale "adm"
                        wcfServiceClient.AuthentificationClientWCF("adm");

                        // Export des pesées sur le service RNDTS
                        resultExportRNDTS = wcfServiceClient.EcriturePeseeRNDTS(FHPesees.Id);
                    }
                    catch (Exception) { }

                    // Any exception while creating, authenticating or calling the client leaves
                    // resultExportRNDTS false, which leads to the pending state below.
                    try
                    {
                        // Suivant le resultat de l'export on passe en etat si besoin
                        if (!resultExportRNDTS)
                        {
                            // When the export did not succeed, the weighing is marked
                            // EnAttenteEcriture and saved again. An exception in that second save
                            // is ignored.
                            FHPesees.ExportRNDTS = (int)FHPeseesExportRNDTSEtatType.EnAttenteEcriture;
                            var temp = Repo<workEntities, FHPesees>.changeElement(FHPesees);
                        }
                    }
                    catch (Exception) { }

                }

                // The parent list is refreshed only when it is an FList of FHPesees; other parents
                // are left as they are.
                if (Parent is FList<workEntities, FHPesees>)
                    (Parent as FList<workEntities, FHPesees>).fillData(true, true, true);

                // The entity is reloaded from the repository after the save, whether or not the
                // save and the export succeeded.
                Repo<workEntities>.ReloadEntity<FHPesees>(FHPesees);
            }
            else
            {
                // Missing fields and errors produce two separate popups that can both appear in
                // turn. Each popup joins its entries with ", ", so two missing fields "Site" and
                // "Weight Weighing 1" give "<FichierManquant> : Site, Weight Weighing 1".
                if (manquant.Count > 0)
                    PopupApi.ShowModal(PopupType.Information, false, Erreur, string.Format("{0} : {1}", FichierManquant, string.Join(", ", manquant)));

                if (error.Count > 0)
                    PopupApi.ShowModal(PopupType.Information, false, Erreur, string.Format("{0} : {1}", Erreurs, string.Join(", ", error)));

                // On this path nothing has been copied onto FHPesees or saved.
                result = false;
            }

            // True only after a successful update or addition; the export result does not change
            // it.
            return result;
        }

        #endregion


    }
}
