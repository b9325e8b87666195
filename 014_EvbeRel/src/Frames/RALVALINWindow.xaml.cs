using EvbeRel.API;
using EvbeRel.Frames;
using EvbeRel.Frames.LorriraFrames;
using EvbeRel.Frames.TFrames.Details;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel
{
    public delegate void UtilisateurChangedEventHandler(Z_Utilisateur utilisateur);

    public delegate void UtilisateurThemeChangedEventHandler(int theme);

    /// <summary>
    /// Fenêtre principale d'une application EvbeRel : la connexion (FUniConnexion), puis le menu que MenuBuilder
    /// construit des tables de paramètres, le fil d'Ariane, la fenêtre courante et les fenêtres gardées
    /// </summary>
    public partial class RALVALINWindow : Window
    {
        #region membres
        private Z_Utilisateur _Utilisateur;

        public event UtilisateurChangedEventHandler UtilisateurChanged;

        public event UtilisateurThemeChangedEventHandler UtilisateurThemeChanged;

        /// <summary>
        /// Utilisateur connecté : la connexion montre le menu de ses droits, null revient à la connexion
        /// </summary>
        public Z_Utilisateur Utilisateur
        {
            get { return _Utilisateur; }
            set
            {
                _Utilisateur = value;
                afficherUtilisateur();
                UtilisateurChanged?.Invoke(value);
            }
        }
        #endregion

        #region constructeur
        public RALVALINWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region lancement
        /// <summary>
        /// Textes et ressources dans la langue du site (Z_Parametre), puis la connexion
        /// </summary>
        public void launch()
        {
            try
            {
                Z_Parametre parametre = Repo<workEntities, Z_Parametre>.findElement(null);
                Messages.initMessages(parametre != null && !string.IsNullOrEmpty(parametre.Langue_Id) ? parametre.Langue_Id : "FR");
                PRessourceAPI.InitPRessources();
                PRessourceViewModel deconnexion = PRessourceAPI.getRessource("BPDeconnexion", TypeRessource.PRessource);
                if (deconnexion != null)
                {
                    LibelleBPDeconnexion.Text = deconnexion.Message;
                    ImageBPDeconnexion.Source = deconnexion.Icone;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            afficherUtilisateur();
        }

        public void SetVersionLogiciel(string version)
        {
            Title = version;
            VersionLogiciel.Text = version;
        }

        /// <summary>
        /// Mode de la licence (client PWLicenceApi de l'application : ModeApplication, Limitations)
        /// </summary>
        public static dynamic GetModeApplication()
        {
            return PWLicenceApi.Get();
        }

        /// <summary>
        /// Bandeau d'informations de la fenêtre principale (null : aucun)
        /// </summary>
        public static void SetFUniInformation(UserControl information)
        {
            RALVALINWindow window = MainWindowAPI.getWindow() as RALVALINWindow;
            if (window != null)
                window.InformationControl.Content = information;
        }
        #endregion

        #region fenêtres
        /// <summary>
        /// Montre une fenêtre ; sans sansSauvegarde, la fenêtre quittée dont la saisie est en cours est gardée
        /// </summary>
        public static void changePFrame(BasicFrame frame, bool sansSauvegarde = false)
        {
            (MainWindowAPI.getWindow() as RALVALINWindow)?.afficherFrame(frame, sansSauvegarde);
        }

        private void afficherFrame(BasicFrame frame, bool sansSauvegarde)
        {
            BasicFrame courante = CustomControl.Content as BasicFrame;
            if (!sansSauvegarde && courante != null && courante != frame && !courante.SavedFrame && saisieEnCours(courante))
            {
                courante.SavedFrame = true;
                savedPframeItemsControl.Items.Add(new SavedPFrame(courante, FilDArianeApi.getCalculatedArianeString(courante.FilDAriane)));
            }
            CustomControl.Content = frame;
            LibelleFilDAriane.Content = FilDArianeApi.getCalculatedAriane(frame?.FilDAriane);
        }

        /// <summary>
        /// Retire une fenêtre gardée (validée ou annulée)
        /// </summary>
        public static void removeSavedWindow(BasicFrame frame)
        {
            frame.SavedFrame = false;
            RALVALINWindow window = MainWindowAPI.getWindow() as RALVALINWindow;
            if (window == null)
                return;

            foreach (SavedPFrame saved in window.savedPframeItemsControl.Items.OfType<SavedPFrame>().Where(w => w.Fenetre == frame).ToList())
                window.savedPframeItemsControl.Items.Remove(saved);
        }

        private static bool saisieEnCours(BasicFrame frame)
        {
            return (frame as FrameDetail)?.FormulaireChanged == true || (frame as LorriraFrame)?.FormulaireChanged == true;
        }
        #endregion

        #region menu
        private void afficherUtilisateur()
        {
            savedPframeItemsControl.Items.Clear();
            if (Utilisateur == null)
            {
                UtilisateurPanel.Visibility = Visibility.Collapsed;
                MenuScrollViewer.Visibility = Visibility.Collapsed;
                MenuItemsControl.ItemsSource = null;
                afficherFrame(new FUniConnexion(this), true);
            }
            else
            {
                NomUtilisateur.Text = Utilisateur.Id;
                UtilisateurPanel.Visibility = Visibility.Visible;
                List<TabButton> tabButtons = new MenuBuilder().TabButtons;
                MenuItemsControl.ItemsSource = tabButtons;
                MenuScrollViewer.Visibility = Visibility.Visible;
                afficherFrame(null, true);
            }
        }

        /// <summary>
        /// Un bloc montre ses fenêtres (et cache celles des autres blocs), une fenêtre s'ouvre
        /// </summary>
        private void TabButton_Click(object sender, RoutedEventArgs e)
        {
            TabButton button = (sender as FrameworkElement).DataContext as TabButton;
            if (button is TabButtonSimple)
            {
                foreach (TabButton tabButton in (MenuItemsControl.ItemsSource as List<TabButton>).Where(w => w.Niveau == 2))
                    tabButton.IsVisible = tabButton.PositionNiveau1 == button.PositionNiveau1 && !tabButton.IsVisible;
            }
            else if (button != null)
            {
                afficherFrame(button.UserControlDyn, false);
                // une liste ouverte du menu montre ses lignes (FList ne se remplit pas seule)
                if (button.UserControlDyn is FrameList)
                    ((dynamic)button.UserControlDyn).fillData(true, true, true);
            }
        }

        /// <summary>
        /// Bouton du menu qui ouvre la fenêtre fenetreId (null : pas dans le menu de l'utilisateur)
        /// </summary>
        public TabButton GetTabMenu(string fenetreId)
        {
            return (MenuItemsControl.ItemsSource as List<TabButton>)?.FirstOrDefault(w => w.TrueLibelle == fenetreId);
        }

        /// <summary>
        /// Déconnexion : retour à la connexion, thème du site
        /// </summary>
        private void BPDeconnexion_Click(object sender, RoutedEventArgs e)
        {
            UserApi.deconnection();
            Utilisateur = null;
            PGParametre pgParametre = Repo<workEntities, PGParametre>.findElement(null);
            if (pgParametre?.Theme > 0)
                UtilisateurThemeChanged?.Invoke(pgParametre.Theme.Value);
        }
        #endregion
    }
}
