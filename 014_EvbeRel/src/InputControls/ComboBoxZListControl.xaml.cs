using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour ComboBoxZListControl.xaml
    /// </summary>
    public partial class ComboBoxZListControl : BaseControl
    {
        /// <summary>
        /// Controls Combobox List Personnalisé
        /// </summary>
        /// <param name="propertyInfo">Propety Info pour connaitre les items</param>
        /// <param name="message">Le libele, si null charger le message du dic champ </param>
        /// <param name="pDicoChamp">Le dictionnaire des champs Requis</param>
        /// <param name="pChamp">La fenetre requise</param>
        /// <param name="value">ListBox 0 interdit</param>
        /// <param name="widthValue">Largeur de l'Enrobage pour cadré les éléments</param>
        /// <param name="tabPosition">Position huniversel du tab pour le keydown</param>
        public ComboBoxZListControl(PropertyInfo propertyInfo, string message, PDicoChamp pDicoChamp, PChamp pChamp,
            int? value = null, int widthValue = 0,int tabPosition = 0)
        {
            

            InitialValue = value;
            PDicoChamp = pDicoChamp;
            PChamp = pChamp;
            PropertyInfo = propertyInfo;
            InitializeComponent();
            if (IsFirstControl) BindingValue.Focus();
            autoGridCol.Width = new GridLength(widthValue);
            string champ = PDicoChamp.RefChamp;
            string fenetre = PChamp.Reftable;
            var listDB = Repo<workEntities, Z_Liste>.findElementsEnd(w => w.RefChamp == champ && w.RefTable == fenetre);
            var list = listDB.Select(w => new Z_ListViewModel()
            {
                Id = w.NoParam,
                Message = Messages.getMessage(w.PMessage_Id,false)
            }).ToList();
            BindingLabel.Content = Messages.getMessage(PDicoChamp.PMessage_Id, false) + " :";
            BindingName = propertyInfo.Name;
            BindingValue.ItemsSource = list;
            BindingValue.DisplayMemberPath = "Message";
            BindingValue.TabIndex = tabPosition;

            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);
            BindingValue.Width = PDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : PDicoChamp.Taille.Value;
            if (BindingValue.Width<BindingValue.MinWidth)
            {
                if (BindingValue.Width < 60)
                    BindingValue.Width = 60;
                BindingValue.MinWidth = BindingValue.Width;
            }
            BindingValue.SelectionChanged += BindingValueZ_SelectionChanged;
            BindingValue.SelectedItem = list.FirstOrDefault(w => w.Id == value);
        }

        private void BindingValueZ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Z_ListViewModel select = ((ComboBox)sender).SelectedValue as Z_ListViewModel;
            if (select != null)
                Value = string.Format("{0}", select.Id);
        }
    }
}
