/*
 * A UniformGrid whose shape is chosen once, on Loaded, from its child count. Up to four children
 * get two columns by two rows, five or six get three columns by two rows, and more than six get
 * four columns with Rows left at its automatic default.
 */
using System;
using System.Linq;
using System.Windows.Controls.Primitives;

using System.Windows;

namespace EvbeRel.InputControls
{
    public class UniformGridFixedFour : UniformGrid
    {
        public UniformGridFixedFour()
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
            if (Children.Count >= 0 && Children.Count<=4)
            {
                Columns = 2;
                Rows = 2;
            }

            else if (Children.Count >= 5 && Children.Count <=6)
            {
                Columns = 3;
                Rows = 2;
            }

            else if (Children.Count > 6)
                Columns = 4;
            else
                Columns = 4;
        }
        

    }
}
