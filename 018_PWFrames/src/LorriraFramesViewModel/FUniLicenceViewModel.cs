/*
 * Shows the licence service's serial number and lets the operator submit a new key. Valider closes
 * the window with OK only when the service accepts the key, and otherwise shows an error popup.
 * Annuler closes the window with Cancel.
 */
using System;
using System.Windows;
using System.Windows.Input;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.MVVM;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Clé de licence : le numéro de série du service de licence, et la saisie d'une nouvelle clé
    /// </summary>
    public class FUniLicenceViewModel : ShowViewModel
    {
        private string _Cle;

        public string TitreFenetre { get; } = PRessourceAPI.getMessage("LLicence");
        public string NumeroSerie { get; private set; }
        public string Cle { get => _Cle; set { _Cle = value; Raise(nameof(Cle)); } }
        public ICommand Valider { get; private set; }
        public ICommand Annuler { get; private set; }

        public FUniLicenceViewModel()
        {
            // If reading the serial number throws, NumeroSerie stays null and the window still
            // opens.
            try
            {
                NumeroSerie = PWLicenceApi.serialNumber();
            }
            catch (Exception)
            {
            }
            // The command parameter is expected to be the window: any other parameter sets Result,
            // but nothing is closed.
            Valider = new BasicCommand(w =>
            {
                if (EnregistrerCle())
                {
                    Result = MessageBoxResult.OK;
                    (w as Window)?.Close();
                }
                else
                    PopupApi.ShowModal(PopupType.Erreur, false, TitreFenetre, "Clé refusée par le service de licences", PopupSize.Little);
            });
            Annuler = new BasicCommand(w =>
            {
                Result = MessageBoxResult.Cancel;
                (w as Window)?.Close();
            });
        }

        /// <summary>
        /// Envoie la clé saisie au service de licence : vrai s'il l'accepte
        /// </summary>
        public bool EnregistrerCle()
        {
            // A blank or whitespace-only key returns false without calling the service, so Valider
            // shows the refusal popup.
            if (string.IsNullOrWhiteSpace(Cle))
                return false;
            try
            {
                // The key is sent trimmed, and any exception from the licence service counts as a
                // refusal.
                return PWLicenceApi.setKey(Cle.Trim());
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
