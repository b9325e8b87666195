/*
 * Builds a labelled combo box whose items are the Description of each Z_Liste row that matches the
 * field's RefChamp and the window's Reftable. When no rows are found, or the lookup throws, it
 * falls back to the upper-cased names returned by PrinterApi.Printers(). Layout comes from the
 * constructor arguments and the BaseControl members FontSize, MarginCust and MAXWIDTH. From then
 * on, each selection is copied into the inherited Value as a string.
 */
using EvbeRel.API;
using EvbeRel.Extended;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour ComboBoxListeSystemRsImpControl.xaml
    /// </summary>
    public partial class ComboBoxListeSystemRsImpControl : BaseControl
    {
        public ComboBoxListeSystemRsImpControl(PropertyInfo propertyInfo, String message, PDicoChamp pDicoChamp, PChamp pChamp, string value = null, int widthValue = 0, int tabPosition = 0)
        {
            InitialValue = value;
            InitializeComponent();
            if (IsFirstControl) BindingValue.Focus();

            autoGridCol.Width = new GridLength(widthValue);
            PChamp = pChamp;
            PDicoChamp = pDicoChamp;

            PropertyInfo = propertyInfo;
            // The label text comes from the field dictionary's message, not from the message
            // parameter.
            BindingLabel.Content = Messages.getMessage(PDicoChamp.PMessage_Id, false) + " :";
            BindingName = propertyInfo.Name;
            try
            {
                string champ = PDicoChamp.RefChamp;
                string fenetre = PChamp.Reftable;
                // champ and fenetre are copied into locals so the query lambda captures plain
                // strings rather than the control's properties.
                List<Z_Liste> lstDBImprimantes = Repo<workEntities, Z_Liste>.findElementsEnd(w => w.RefChamp == champ && w.RefTable == fenetre);
                List<string> lstImprimantes = new List<string>();
                // A null result and an empty result both lead to the printer-name fallback.
                if (lstDBImprimantes != null && lstDBImprimantes.Count > 0)
                {
                    foreach (var imprimants in lstDBImprimantes)
                    {
                        lstImprimantes.Add(imprimants.Description);
                    }
                    BindingValue.ItemsSource = lstImprimantes;
                }
                else
                    BindingValue.ItemsSource = PrinterApi.Printers().Select(w=>w.ToUpper());
            }
            catch (Exception)
            {
                // An exception from the lookup gives the same fallback as an empty result, so the
                // control is still built with items.
                BindingValue.ItemsSource = PrinterApi.Printers().Select(w => w.ToUpper());
            }
            BindingValue.TabIndex = tabPosition;

            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingValue.Margin = new Thickness(MarginCust);
            // The handler is attached before the initial selection is set, so a value that matches
            // an item raises SelectionChanged and is copied into Value.
            BindingValue.SelectionChanged += BindingValueZ_SelectionChanged;
            // Matching is exact, so in the fallback list, whose names are upper-cased, a value of
            // "hp" will not select "HP".
            BindingValue.SelectedItem = value as string;
            if (PDicoChamp.Taille.HasValue)
            {
                // The width is capped at MAXWIDTH. For example, if MAXWIDTH were 300, a Taille of
                // 500 would give 300 and a Taille of 200 would stay 200.
                BindingValue.Width = PDicoChamp.Taille.Value >= MAXWIDTH ? MAXWIDTH : PDicoChamp.Taille.Value;
            }
        }

        private void BindingValueZ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null when nothing is selected, which clears Value.
            Value = BindingValue.SelectedItem as string;
        }
    }
}
