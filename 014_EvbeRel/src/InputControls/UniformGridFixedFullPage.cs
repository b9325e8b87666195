/*
 * A UniformGrid that defaults to three by three and recomputes its shape whenever its size or
 * DataContext changes. It always keeps three columns and adds rows when there are more than nine
 * children.
 */
using System;
using System.Linq;
using System.Windows.Controls.Primitives;

using System.Windows;

namespace EvbeRel.InputControls
{
    public class UniformGridFixedFullPage : UniformGrid
    {
        public UniformGridFixedFullPage()
        {
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // wise to set the defaults first
            Rows = 3;
            Columns = 3;
            Loaded += UniformGridFixed_Loaded;
            DataContextChanged += UniformGridFixedFullPage_DataContextChanged;
            SizeChanged += UniformGridFixedFullPage_SizeChanged;
        }

        private void UniformGridFixedFullPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Up to nine children fit the fixed three by three grid, and any unused cells stay
            // empty.
            if (Children.Count >= 0 && Children.Count <= 9)
            {
                Columns = 3;
                Rows = 3;
            }
            else
            {
                Columns = 3;
                // Rows is the ceiling of Count divided by 3: 10 children give 3 + 1 = 4 rows, and
                // 12 give exactly 4.
                Rows = (Children.Count/3) + ((Children.Count % 3) > 0 ? 1 : 0);


            }
        }

        /// <summary>
        /// Applies the same rule as the size handler, so the shape is also refreshed when the
        /// DataContext changes without a resize.
        /// </summary>
        private void UniformGridFixedFullPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Children.Count >= 0 && Children.Count <= 9)
            {
                Columns = 3;
                Rows = 3;
            }
            else
            {
                Columns = 3;
                Rows = (Children.Count / 3) + ((Children.Count % 3) > 0 ? 1 : 0);
                
                
            }
        }

        private void UniformGridFixed_Loaded(object sender, RoutedEventArgs e)
        {
        }
        

    }
}
