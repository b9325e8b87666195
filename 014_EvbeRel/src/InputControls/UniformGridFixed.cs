/*
 * A UniformGrid that starts with one column and, once loaded, switches to two columns when it
 * holds more than one child. With zero or one child it stays at a single column.
 */
using System;
using System.Windows.Controls.Primitives;

using System.Windows;

namespace EvbeRel.InputControls
{
    public class UniformGridFixed : UniformGrid
    {
        public UniformGridFixed()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // wise to set the defaults first
            Columns = 1;
            Loaded += UniformGridFixed_Loaded;
        }

        private void UniformGridFixed_Loaded(object sender, RoutedEventArgs e)
        {

            if (Children.Count > 1)
                Columns = 2;
            else
                Columns = 1;
        }

    }
}
