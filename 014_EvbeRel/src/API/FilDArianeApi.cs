/*
 * Builds the breadcrumb shown in the main window from an ArianeElement, either as a horizontal
 * StackPanel of TextBlocks divided by small arrow shapes or as a plain string with a text
 * separator. Each present field becomes text through Messages.getMessage, except that
 * TableNamePerso and TableName2Perso, when set, replace the looked-up table names. setAriane hands
 * the built panel to MainWindowAPI, which places it in the window.
 */
using EvbeRel.ViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
namespace EvbeRel.API
{
    public static class FilDArianeApi
    {
        public static StackPanel getCalculatedAriane(ArianeElement arianeElement)
        {
            StackPanel SP_arianeStack = new StackPanel() { Orientation = Orientation.Horizontal };
            // A null element is replaced by an empty one, so the result is an empty panel rather
            // than an exception.
            if (arianeElement == null) arianeElement = new ArianeElement();

            if (SP_arianeStack.Children.Count > 0)
            {
                SP_arianeStack.Children.Add(separateur());
            }
            // Fields are appended in the fixed order MenuUp, TableName, ActionName, TableName2,
            // ActionName2, and only this first one is upper-cased.
            if (arianeElement.MenuUp != null) SP_arianeStack.Children.Add(new TextBlock() { Text = Messages.getMessage(arianeElement.MenuUp).ToUpper() });
            if (arianeElement.TableName != null)
            {
                // A separator is added only when the field just before in that order is set, so
                // with MenuUp, TableName and ActionName set the panel reads menu, arrow, table,
                // arrow, action.
                if (arianeElement.MenuUp != null) SP_arianeStack.Children.Add(separateur());
                SP_arianeStack.Children.Add(new TextBlock() { Text = arianeElement.TableNamePerso ?? Messages.getMessage(arianeElement.TableName) });
            }
            if (arianeElement.ActionName != null)
            {
                if (arianeElement.TableName != null) SP_arianeStack.Children.Add(separateur());
                SP_arianeStack.Children.Add(new TextBlock() { Text = Messages.getMessage(arianeElement.ActionName) });
            }
            if (arianeElement.TableName2 != null)
            {
                if (arianeElement.ActionName != null) SP_arianeStack.Children.Add(separateur());
                SP_arianeStack.Children.Add(new TextBlock() { Text = arianeElement.TableName2Perso ?? Messages.getMessage(arianeElement.TableName2) });
            }
            if (arianeElement.ActionName2 != null)
            {
                if (arianeElement.TableName2 != null) SP_arianeStack.Children.Add(separateur());
                SP_arianeStack.Children.Add(new TextBlock() { Text = Messages.getMessage(arianeElement.ActionName2) });
            }
            return SP_arianeStack;
        }
        public static string getCalculatedArianeString(ArianeElement arianeElement)
        {
            int number = 8594;
            // The separator is the character with code 8594, padded by one space on each side.
            string separator = string.Format(" {0} ", (char)number);
            string currentString = "";
            if (arianeElement == null) arianeElement = new ArianeElement();

           
            // Unlike the panel version, MenuUp is left out, so the string starts at the table
            // name.
            if (arianeElement.TableName != null)
            {
                currentString += arianeElement.TableNamePerso ?? Messages.getMessage(arianeElement.TableName) ;
            }
            if (arianeElement.ActionName != null)
            {
                if (arianeElement.TableName != null) currentString += separator; 
                currentString +=Messages.getMessage(arianeElement.ActionName);
            }
            if (arianeElement.TableName2 != null)
            {
                if (arianeElement.ActionName != null) currentString += separator;
                currentString += arianeElement.TableName2Perso ?? Messages.getMessage(arianeElement.TableName2);
            }
            if (arianeElement.ActionName2 != null)
            {
                if (arianeElement.TableName2 != null) currentString += separator;
                currentString +=Messages.getMessage(arianeElement.ActionName2);
            }
            return currentString;
        }
        public static void setAriane(ArianeElement arianeElement)
        {            
            MainWindowAPI.setAriane(getCalculatedAriane(arianeElement));
        }
        /// <summary>
        /// A new shape is built on each call because one WPF element can have only one parent
        /// panel.
        /// </summary>
        private static Path separateur()
        {
            Path arrow = new Path();
            arrow.Height = 16;
            arrow.Width = 16;
            arrow.Fill = Brushes.White;
            arrow.Stroke = Brushes.Transparent;
            arrow.Stretch = System.Windows.Media.Stretch.None;
            arrow.Margin = new Thickness(8, 0, 0, 0);
            // Path markup for a closed triangle with corners (4,6), (4,14) and (10,10), drawn
            // filled white in a 16 by 16 box with an 8-unit left margin.
            string s = "M 4,6 L 4,14  L 10,10 Z";
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(Geometry));
            arrow.Data = (Geometry)converter.ConvertFrom(s);
            return arrow;
        }
    }

}
