/*
 * Hosts a derived view model's form in a modal container window and decides whether its Result
 * survives the close. LaunchWindow builds the window, binds it to this object, wires the Close
 * command and blocks in ShowDialog; the Closed handler then clears Result unless CloseWindow set
 * the validation flag first.
 */
using PWExportModel.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PWExportApp.ViewModels
{
    public abstract class BaseViewViewModel : EvbeRel.MVVM.Notify
    {
        internal Window _Owner;    
        public EvbeRel.ViewModels.PRessourceViewModel BPAdd
        {
            get => _BPAdd; set { _BPAdd = value; Raise("BPAdd"); }
        }
        public EvbeRel.ViewModels.PRessourceViewModel BPRemove
        {
            get => _BPRemove; set { _BPRemove = value; Raise("BPRemove"); }
        }
        public EvbeRel.ViewModels.PRessourceViewModel BPValidate
        {
            get => _BPValidate; set { _BPValidate = value; Raise("BPValidate"); }
        }
        /// <summary>
        /// Button resources are loaded once per type and shared by all instances; each property
        /// setter writes the shared field.
        /// </summary>
        private static EvbeRel.ViewModels.PRessourceViewModel _BPAdd = EvbeRel.API.PRessourceAPI.getRessource("BPAjouter", EvbeRel.ViewModels.TypeRessource.PRessource);
        private static EvbeRel.ViewModels.PRessourceViewModel _BPRemove = EvbeRel.API.PRessourceAPI.getRessource("BPAnnuler", EvbeRel.ViewModels.TypeRessource.PRessource);
        private static EvbeRel.ViewModels.PRessourceViewModel _BPValidate = EvbeRel.API.PRessourceAPI.getRessource("BPValider", EvbeRel.ViewModels.TypeRessource.PRessource);
        public ICommand Validation { get; set; }
        public ICommand Close { get; set; }        
        internal DataContract Result { get; set; }
        protected UserControl _Form { get; set; }
        private bool _Validated { get; set; } = false;
        internal Windows.ContainerWindow Window { get; set; }
        protected Boolean _Initialized = false;
        public BaseViewViewModel()
        {            
        }
        protected virtual void LaunchWindow(Window owner = null)
        {
            Window = new Windows.ContainerWindow
            {
                SizeToContent = SizeToContent.WidthAndHeight,
            };
            // Without an explicit owner the dialog is parented to the application's main window.
            Window.Owner = owner == null ? Application.Current.MainWindow : owner;
            Window.Closed += Window_Closed;
            Window.DataContext = this;
            var alf = _Form;
            Window.Container.Content = alf;
            Close = new EvbeRel.MVVM.BasicCommand((w) => { CloseWindow(); });
            // Blocks until the window closes, so when this returns Result already reflects how it
            // was closed.
            Window.ShowDialog();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // A close that did not pass through CloseWindow, such as the window's own close
            // button, discards Result.
            if (!_Validated)
                Result = null;
        }
        /// <summary>
        /// Close Window
        /// </summary>
        protected void CloseWindow()
        {
            // Set before Close because Close raises Closed, whose handler reads this flag.
            _Validated = true;
            if (Window != null)
                Window.Close();
        }
    }    
}
