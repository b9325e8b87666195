/*
 * Builds the application's tab menu from the parameter table of menu buttons when a user is logged
 * in. The constructor loads every button row and narrows it by demo-mode limitations, by the
 * current user's rights and by inactive personalization rows. It then groups what is left by
 * first-level position and turns each row into a TabButton with a label, icon, style and, for
 * window rows, a frame built through reflection. getLabelAndLibelle supplies labels and icons for
 * window rows, and getLorriraElementOfDetail is called by reflection to fetch a starting record
 * for detail frames.
 */
using EvbeRel.ViewModels;
using DocumentFormat.OpenXml.Vml.Office;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvbeRel.Repositories;
using EvbeRel.API;
using EvbeRel.ReflectionApi;
using EvbeRel.Param;
using EvbeRel.Frames.TFrames.Details;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.Frames;
using EvbeRel.Work;
using System.Data.Entity;
using EvbeRel.ENUMS;
using System.Linq.Expressions;
using Utils.API;

namespace EvbeRel
{
    public class MenuBuilder
    {
        /// <summary>
        /// Filled only by the constructor, group by group and within a group by second-level
        /// position; the setter replaces the whole list.
        /// </summary>
        private List<TabButton> _TabButtons = new List<TabButton>();

        public virtual List<TabButton> TabButtons
        {
            get { return _TabButtons; }
            set { _TabButtons = value; }
        }

        /// <summary>
        /// All the work happens on construction, and with no current user the menu stays empty.
        /// Both repositories are read once up front, so the filters below run in memory on these
        /// lists.
        /// </summary>
        public MenuBuilder():base()
        {
            if (UserApi.CurrentUser != null)
            {               
                var modeApplication = RALVALINWindow.GetModeApplication();
                List<IGrouping<int, PMenuTabBouton>> initFenetres = null;
                var z_PersoTables = Repo<workEntities, Z_PersoTable>.findElementsEnd();
                var droitFenetres = Repo<paramsEntities, PMenuTabBouton>.findElementsEnd();
              
                // Filtre des droits fenêtres selon le mode
                if (modeApplication != null && modeApplication.ModeApplication == Utils.API.ModeApplication.DemoRestreinte)
                {
                    Console.WriteLine($"{modeApplication.ModeApplication} : {$"[ {String.Join(", ", modeApplication.Limitations)} ]"}");
                    // In restricted demo mode only windows listed in Limitations survive, plus
                    // rows without a window, which become simple header buttons below.
                    droitFenetres = droitFenetres
                    .Where(w => modeApplication.Limitations.Contains(w.PFenetre_Id) || w.PFenetre_Id == null)
                    .ToList();
                }

                // Filtre des fenêtres Paramètres entre admin/admin_fonctionnel et l'utilisateur
                if (Repo<workEntities, Z_Utilisateur>.CountElements() == 0)
                {
                    // No user records at all means no rights, so the menu ends up empty; with
                    // exactly one user nothing is filtered.
                    droitFenetres = new List<PMenuTabBouton>();
                }
                else if (Repo<workEntities, Z_Utilisateur>.CountElements() == 1)
                {
                }
                else if (Repo<workEntities, Z_Utilisateur>.CountElements() > 1)
                {
                    // With several users, only windows the current user holds an active right on
                    // are kept; the Distinct id list is checked with Contains for every row.
                    var fenetresDroitsUtilisateurs = Repo<workEntities, Z_DroitsUtilisateur>.findElements(w => w.Actif == true && w.Z_Utilisateur_Id == UserApi.CurrentUser.Id).Select(w => w.PFenetre_Id).Distinct().ToList();
                    droitFenetres = droitFenetres
                    .Where(w => fenetresDroitsUtilisateurs.Contains(w.PFenetre_Id) || w.PFenetre_Id == null)
                    .ToList();
                }

                // Each group gathers the rows sharing one PositionNiveau1, i.e. one top-level
                // menu. The regrouping below drops rows whose window has a personalization row
                // marked inactive; rows with no matching personalization row are kept.
                initFenetres = droitFenetres
                .GroupBy(w => w.PositionNiveau1)
                .ToList();
                // Filtre des fenêtres désactivées
                initFenetres = initFenetres.SelectMany(w => w)
                    .ToList()
                    .Where(w => z_PersoTables.FirstOrDefault(z => z.Id == w.PFenetre_Id) != null && z_PersoTables.FirstOrDefault(z => z.Id == w.PFenetre_Id).Actif == true || z_PersoTables.FirstOrDefault(z => z.Id == w.PFenetre_Id) == null)
                    .GroupBy(w => w.PositionNiveau1)
                    .ToList();

                // A group of several rows is kept only if at least one row has no window, to act
                // as its header, and a single-row group only if that row has a window. Example: a
                // header plus two windows stays; a lone header, or two windows with no header, is
                // dropped.
                initFenetres = initFenetres.Where(w => (w.Count() > 1 && !w.All(z => z.PFenetre_Id != null)) ? true : (w.Count() == 1) ? w.Select(z => z.PFenetre_Id).All(z => z != null) : false).ToList();
                
                // Init ici les tabbuttons selon les droits
                foreach (var datas in initFenetres)
                {
                    // OrderBy sorts a null PositionNiveau2 first, so the level-1 header is added
                    // before its level-2 entries.
                    foreach (var data in datas.OrderBy(w => w.PositionNiveau2))
                    {
                        TabButton button;

                        // Window rows take label and icon from the window and its personalization;
                        // other rows read them from resources keyed by the row Id.
                        if (data.PFenetre_Id != null)
                        {
                            IconLibelle iconLibelle = getLabelAndLibelle(data.PFenetre);
                            button = new TabButtonFenetre()
                            {
                                Image = iconLibelle.Image,
                                Libelle = iconLibelle.Libelle
                            };
                        }
                        else
                        {
                            button = new TabButtonSimple()
                            {
                                Image = PRessourceAPI.getImage(data.Id.ToString(), TypeRessource.PMenuTabBouton),
                                Libelle = PRessourceAPI.getMessage(data.Id.ToString(), TypeRessource.PMenuTabBouton)
                            };
                        }

                        button.TrueLibelle = data.PFenetre_Id;
                        button.PositionNiveau1 = data.PositionNiveau1;
                        button.PositionNiveau2 = data.PositionNiveau2;
                        // A row with no second-level position is a level-1 header: simple-button
                        // style, upper-cased label (or message 0 when none is found), visible.
                        // Level-2 entries get the window style and start hidden.
                        button.Niveau = (data.PositionNiveau2 != null) ? 2 : 1;
                        if (data.PositionNiveau2 == null)
                        {

                            button.TypeOfButton = (System.Windows.Style)System.Windows.Application.Current.Resources["TabButtonSimple"];               
                            if (button.Libelle != null)
                                button.Libelle = button.Libelle.ToUpper();
                            else
                                button.Libelle = Messages.getMessage(0);
                        }
                        else
                        {
                            button.TypeOfButton = (System.Windows.Style)System.Windows.Application.Current.Resources["TabButtonFenetre"];
                        }
                        button.IsVisible = (data.PositionNiveau2 == null) ? true : false;
                        // Only list, unique and detail windows get a frame here; other rows get
                        // none.
                        if (data.PFenetre is PFenetre_Liste)
                        {
                            PDicoTable dico = (data.PFenetre as PFenetre_Liste).PDicoTable;
                            Z_PersoTable fentableRefTablePerso = Repo<workEntities, Z_PersoTable>.findElement(w => w.Id == dico.RefTable);
                            Type refTable = ReflectionAPI.getTypeFromAssembly(dico.RefTable, true);
                            // DonneeLourde names the context type for the frame, and workEntities
                            // is used when it resolves to no type. The pair becomes the type
                            // arguments of FList, constructed with the window Id.
                            Type nTable = (ReflectionAPI.getTypeFromAssembly(dico.DonneeLourde, true) != null) ? ReflectionAPI.getTypeFromAssembly(dico.DonneeLourde, true) : typeof(workEntities);

                            button.UserControlDyn = null;
                            // A list whose reference table is personalized as inactive keeps a
                            // null frame, but the button itself is still added.
                            if (fentableRefTablePerso != null && fentableRefTablePerso.Actif == false)
                                button.UserControlDyn = null;
                            else
                                button.UserControlDyn = ReflectionAPI.invokeGenericInstance(typeof(FList<,>), new Type[] { nTable, refTable }, new object[] { data.PFenetre_Id }) as FrameList;
                        }
                        else if (data.PFenetre is PFenetre_Unique)
                        {
                            PFenetre_Unique unique = (PFenetre_Unique)(data.PFenetre as PFenetre_Unique);

                            if (data.PFenetre != null)
                            {
                                // The lookup by window Id is tried with the extra flag first and
                                // then without it; if both fail the button gets no frame,
                                // otherwise a parameterless instance cast to BasicFrame.
                                Type uniqueTable = ReflectionAPI.getTypeFromAssembly(unique.Id, true);
                                if (uniqueTable == null)
                                {
                                    uniqueTable = ReflectionAPI.getTypeFromAssembly(unique.Id);
                                }

                                button.UserControlDyn = (uniqueTable != null) ? Activator.CreateInstance(uniqueTable) as BasicFrame : null;
                            }
                        }
                        else if (data.PFenetre is PFenetre_Detail)
                        {
                            PFenetre_Detail fenetre = (data.PFenetre as PFenetre_Detail);
                            Z_PersoTable fenrefTablePerso = Repo<workEntities, Z_PersoTable>.findElement(w => w.Id == fenetre.RefTable);

                            if (fenetre != null)
                            {
                                Type refTable = ReflectionAPI.getTypeFromAssembly(fenetre.RefTable, true);
                                // Calls getLorriraElementOfDetail with workEntities and the
                                // reference table as type arguments to fetch an existing record.
                                // When it returns null a fresh instance of the reference type is
                                // passed instead, so the detail frame always opens on some object
                                // in add mode.
                                object lorrira = ReflectionAPI.invokeMethod(this, "getLorriraElementOfDetail", BindingFlags.Instance | BindingFlags.Public, new object[] { typeof(workEntities), refTable }, new object[] { });
                                Type newTable = (ReflectionAPI.getTypeFromAssembly(fenetre.PDicoTable.DonneeLourde, true) != null) ? ReflectionAPI.getTypeFromAssembly(fenetre.PDicoTable.DonneeLourde, true) : typeof(workEntities);

                                button.UserControlDyn = null;
                                // As for lists, an inactive personalization of the reference table
                                // leaves the detail button without a frame.
                                if (fenrefTablePerso != null && fenrefTablePerso.Actif == false)
                                    button.UserControlDyn = null;
                                else
                                    button.UserControlDyn = ReflectionAPI.invokeGenericInstance(typeof(FDetailMenu<,>), new Type[] { newTable, refTable }, new object[] { DetailActions.Ajouter, null, (lorrira != null) ? lorrira : Activator.CreateInstance(refTable), fenetre }) as FrameDetail;

                            }
                        }
                        // Every row reaching this point is added, even when no frame could be
                        // built.
                        TabButtons.Add(button);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the expression w =&gt; w != null by hand so it works as the repository predicate
        /// for any entity type; it matches every non-null row, so the result is whichever single
        /// row findElement yields for it.
        /// </summary>
        public T getLorriraElementOfDetail<TDbContext, T>()
            where TDbContext : DbContext, new()
            where T : class
        {
            T element;

            ParameterExpression param = Expression.Parameter(typeof(T), "w");
            element = Repo<TDbContext, T>.findElement(Expression.Lambda<Func<T, bool>>(Expression.NotEqual(param, Expression.Constant(null, typeof(object))), param));
            
            return element;
        }

        /// <summary>
        /// Starts from resource lookups that depend on the window kind: detail windows use their
        /// table's label unless a message Id is set, while list and unique windows use their own
        /// Id. An active personalization row with the same Id then overrides the label when it is
        /// not blank and the icon when one is set; an inactive row changes nothing.
        /// </summary>
        private IconLibelle getLabelAndLibelle(PFenetre fenetre)
        {
            IconLibelle iconLibelle = new IconLibelle();
            Z_PersoTable dico = new Z_PersoTable();
            using (workEntities ctx = new workEntities())
                dico = ctx.Z_PersoTable.FirstOrDefault(w => w.Id == fenetre.Id);

            if (fenetre is PFenetre_Detail)
            {
                if ((fenetre as PFenetre_Detail).PMessage_Id == null)
                    iconLibelle.Libelle = PRessourceAPI.getMessage((fenetre as PFenetre_Detail).PDicoTable.RefTable, TypeRessource.PDicoTable);
                else
                    iconLibelle.Libelle = Messages.getMessage((fenetre as PFenetre_Detail).PMessage_Id);

                iconLibelle.Image = PRessourceAPI.getImage((fenetre as PFenetre_Detail).PDicoTable.RefTable, TypeRessource.PDicoTable);
            }
            else if (fenetre is PFenetre_Liste)
            {
                iconLibelle.Libelle = PRessourceAPI.getMessage((fenetre as PFenetre_Liste).Id, TypeRessource.PFenetre_PFenetre_Liste);
                iconLibelle.Image = PRessourceAPI.getImage((fenetre as PFenetre_Liste).Id, TypeRessource.PFenetre_PFenetre_Liste);
            }
            else if (fenetre is PFenetre_Unique)
            {
                iconLibelle.Libelle = PRessourceAPI.getMessage((fenetre as PFenetre_Unique).Id, TypeRessource.PFenetre_PFenetre_Unique);
                iconLibelle.Image = PRessourceAPI.getImage((fenetre as PFenetre_Unique).Id, TypeRessource.PFenetre_PFenetre_Unique);
            }
            if (dico != null && dico.Actif)
            {
                if (!string.IsNullOrWhiteSpace(dico.Libelle))
                    iconLibelle.Libelle = dico.Libelle;

                if (dico.Icone != null)
                    iconLibelle.Image = PRessourceAPI.getImage(dico.Icone);
            }
            return iconLibelle;
        }
    }
}
