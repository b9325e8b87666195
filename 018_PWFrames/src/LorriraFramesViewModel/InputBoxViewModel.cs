/*
 * Backs a prompt that asks for a password. The OK command checks the entered password with
 * AdminApi.Compare and sets Result to OK on a match; otherwise it sets Cancel and shows an
 * information popup. The cancel command sets Cancel without checking anything. Both commands then
 * close the window that hosts the PasswordBox passed as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.MVVM;
using EvbeRel.ViewModels;

namespace PW.Frames.LorriraFramesViewModel
{
    public class InputBoxViewModel : ShowViewModel
    {
        private string _Titre;
        /// <summary>
        /// Button images are fetched from resources when each instance is created.
        /// </summary>
        private BitmapImage _BPOuiImage = PRessourceAPI.getImage("BPOui", TypeRessource.PRessource);
        private BitmapImage _BPNonImage = PRessourceAPI.getImage("BPNon", TypeRessource.PRessource);
      

        private ICommand _BPAnnulerClick;
        private ICommand _BPOkClick;

        public InputBoxViewModel(string titre)
        {
            Titre = titre;

            // The command parameter must be the PasswordBox itself: its Password is read here, and
            // Window.GetWindow uses it to find the window to close.
            BPOkClick = new BasicCommand(w => 
            {
                PasswordBox UserPassword = w as PasswordBox;
                Window wnd = Window.GetWindow(UserPassword);
                if(AdminApi.Compare(UserPassword.Password))
                {
                    Result = MessageBoxResult.OK;
                }
                else
                {
                    Result = MessageBoxResult.Cancel;
                    // The popup is modal, so the prompt window stays open until it is dismissed
                    // and then closes with Result already set to Cancel.
                    PopupApi.ShowModal(PopupType.Information, false, PRessourceAPI.getMessage("BPInformation", TypeRessource.PRessource), PRessourceAPI.getMessage("LMotDePasseIncorrect", TypeRessource.PRessource),
                        size: PopupSize.Little);
                }
                wnd.Close();
            });

            // Reads no password; the parameter only locates the window to close.
            BPAnnulerClick = new BasicCommand(w =>
            {
                PasswordBox UserPassword = w as PasswordBox;
                Window wnd = Window.GetWindow(UserPassword);
                Result = MessageBoxResult.Cancel;
                wnd.Close();
        });
        }

        public string Titre
        {
            get => _Titre;
            set => _Titre = value;
        }

        public BitmapImage BPOuiImage
        {
            get => _BPOuiImage;
            set => _BPOuiImage = value;
        }

        public BitmapImage BPNonImage
        {
            get => _BPNonImage;
            set => _BPNonImage = value;
        }
        public ICommand BPAnnulerClick
        {
            get => _BPAnnulerClick;
            set => _BPAnnulerClick = value;
        }

        public ICommand BPOkClick
        {
            get => _BPOkClick;
            set => _BPOkClick = value;
        }
    }
}
