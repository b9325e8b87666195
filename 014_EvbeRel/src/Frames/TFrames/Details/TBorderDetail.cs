/*
 * Builds a bordered panel for one section of a detail frame from a PCadre settings object, with an
 * optional title row. The constructor reads the title text and display flag, wraps a new Grid in a
 * rounded Border inside a UserControl, and creates rows and columns from the settings. Callers
 * then place controls with setControl, which moves each row down by one when a title exists, so
 * row 0 is always the first field row.
 */
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvbeRel.Frames.TFrames.Details
{
    /// <summary>
    /// Border Detail.
    /// </summary>
    public class TBorderDetail<TDbContext,T>
        where TDbContext : System.Data.Entity.DbContext, new()
        where T : class, new()
    {
        public System.Windows.Controls.UserControl control { get; private set; }

        public Grid CadreDetailMainGrid { get; private set; }

        public PCadre PCadre { get; private set; }

        private string Titre { get; set; }

        private bool hasTitle { get; set; }

        public string Nom { get; private set; }

        /// <summary>
        /// Constructor of BorderDetail.
        /// </summary>
        /// <param name="pCadre">Border settings</param>
        /// <param name="fenetreDetail">Frame Detail</param>
        public TBorderDetail(PCadre pCadre, TFrameDetail<TDbContext,T> fenetreDetail)
        {
            this.Nom = pCadre.Id;
            this.PCadre = pCadre;
            this.Titre = Messages.getMessage(PCadre.PMessage_Id);
            // A null AfficherTitre counts as false, so no title row or label is created.
            this.hasTitle = PCadre.AfficherTitre.HasValue ? (bool)PCadre.AfficherTitre : false;

            // The grid name is "grid" plus the cadre id, so an id "A" gives "gridA".
            CadreDetailMainGrid = new Grid { Name = "grid" + pCadre.Id };

            // The border brush and title resources are looked up on the application's main window
            // cast to RALVALINWindow.
            Border b = new Border()
            {
                BorderBrush = (Application.Current.MainWindow as RALVALINWindow).FindResource("MediumColorBrush1") as Brush,
                BorderThickness = new Thickness(3),
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(0, 0, 0, 0),
                CornerRadius = new CornerRadius(6),
                Child = CadreDetailMainGrid
            };

            control = new UserControl()
            {
                Content = b
            };

            bool afficherTitre = pCadre.AfficherTitre != null ? pCadre.AfficherTitre.Value : false;
            int nbRow = pCadre.PChamp.Count + (afficherTitre ? 1 : 0);

            GridLength height = new GridLength(1, GridUnitType.Star);

            // Every row is a star row, so all rows share the height equally; with NbLignes 3 and a
            // title the grid has 4 equal rows.
            for (int i = 0; i < pCadre.NbLignes; i++)
            {
                CadreDetailMainGrid.RowDefinitions.Add(new RowDefinition() { Height = height });
            }

            // The title row is appended last, but the row offset in setControl puts the title
            // label in grid row 0.
            if (hasTitle)
                CadreDetailMainGrid.RowDefinitions.Add(new RowDefinition() { Height = height });

            CadreDetailMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            // Any NbColonnes above 1 gives exactly two equal columns.
            if (pCadre.NbColonnes > 1)
                CadreDetailMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            if (hasTitle)
            {
                Label BorderTitle = new Label()
                {
                    Content = Titre,
                    MaxHeight = 35,
                    HorizontalContentAlignment=HorizontalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    FontSize = 14,
                    Style = (Application.Current.MainWindow as RALVALINWindow).FindResource("LabelBascule") as Style,
                    Background = (Application.Current.MainWindow as RALVALINWindow).FindResource("MediumColorBrush1") as Brush

                };

                // Row -1 plus the title offset of 1 places the label in grid row 0, with a column
                // span of 2.
                setControl(BorderTitle, -1, 0, 1, 2);
            }

        }

        /// <summary>
        /// Add generic control to grid in specific position.
        /// </summary>
        /// <param name="baseControl">generic control</param>
        /// <param name="row">row number</param>
        /// <param name="col">column number</param>
        /// <param name="rowSpan">row span</param>
        /// <param name="colSpan">column spawn</param>
        public void setControl(Control baseControl, int row = 0, int col = 0, int? rowSpan = 1, int? colSpan = 1)
        {
            // A null, zero or negative rowSpan falls back to 1, but colSpan only falls back to 1
            // when it is null.
            int rowS = rowSpan != null && rowSpan > 0 ? (int)rowSpan : 1;
            int colS = colSpan != null ? (int)colSpan : 1;

            this.CadreDetailMainGrid.Children.Add(baseControl);

            // With a title, row 2 lands in grid row 3; without one it stays at row 2.
            Grid.SetRow(baseControl, row + (hasTitle ? 1 : 0));
            Grid.SetRowSpan(baseControl, rowS);
            Grid.SetColumn(baseControl, col);
            Grid.SetColumnSpan(baseControl, colS);
        }

    }
}
