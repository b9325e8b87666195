/*
 * Pairs a WPF text column with its header, a type string, a navigation target, its dictionary
 * field and the reflected property; it holds data only.
 */
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using System;
using System.Reflection;
using System.Windows.Controls;

namespace EvbeRel.ViewModels
{
    public class ColumnNavigation
    {
        public DataGridTextColumn Column { get; set; }

        public string Type { get; set; }

        public string Header { get; set; }

        public NavigationObject NavigationObject { get; set; }

        public PDicoChamp PChamp { get; set; }

        public PropertyInfo PropertyInfo { get; set; }
    }
}
