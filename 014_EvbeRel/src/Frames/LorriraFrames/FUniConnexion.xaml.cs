/*
 * Handles a login frame whose constructor loads the button, label and title text and icons from
 * resource keys. The OK click passes the typed login and password to UserApi.connection. On
 * success, the current user is stored on this frame and on the main window passed in at
 * construction. On failure, the password is cleared. On load, the process main window is brought
 * to the foreground and the login box gets focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.ComponentModel; // CancelEventArgs 
using System.Windows.Input; // Key
using System.Diagnostics;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using EvbeRel.Repositories;

namespace EvbeRel.Frames.LorriraFrames
{
	public partial class FUniConnexion : LorriraFrame
	{

		private Z_Utilisateur _Utilisateur;
		private RALVALINWindow _Window;
		public Z_Utilisateur Utilisateur
		{
			get { return _Utilisateur; }
			set {
				_Utilisateur = value;
			}
		}

		public RALVALINWindow Window
		{
			get { return _Window; }
			set { _Window = value; }
		}
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);
		/// <summary>
		/// Each resource is applied only when the lookup returns a result, so a missing key leaves
		/// that control as the XAML defined it.
		/// </summary>
		public FUniConnexion(RALVALINWindow mainWindow)
		{
			InitializeComponent();
			Window = mainWindow;
			var pPRessourceView0 = PRessourceAPI.getRessource("BPValider");
			if (pPRessourceView0 != null)
			{
				OkButtonImage.Source = pPRessourceView0.Icone;
				OkButtonLibelle.Text  = pPRessourceView0.Message;
			}
			//Libellé
			var pPRessourceView1 = PRessourceAPI.getRessource("LLogin");
			if (pPRessourceView1 != null)
			{
				LoginLabel.Content = pPRessourceView1.Message;
			}
			//Libellé
			var pPRessourceView2 = PRessourceAPI.getRessource("LMotDePasse");
			if (pPRessourceView2 != null)
			{
				MdpLabel.Content = pPRessourceView2.Message;
			}
			//Libellé
			var pPRessourceView3 = PRessourceAPI.getRessource("LConnexion");
			if (pPRessourceView3 != null)
			{
				IntituleBox.Content = pPRessourceView3.Message;
				IntituleBoxImage.Source = pPRessourceView3.Icone;
			}		
		}
		private void OkButton_Click( object sender, RoutedEventArgs e )
		{
			if (UserApi.connection(Login.Text, Mdp.Password))
			{
				// The same user object is handed to the main window, which is how the rest of the
				// application sees the logged-in user.
				Utilisateur = UserApi.CurrentUser;
				Window.Utilisateur = Utilisateur;
			}
			else
			{
				// Only the password is cleared, so the login text stays for a retry; the error
				// modal appears only when UserApi.PlaceRefusee is set, with the frame title as
				// caption.
				Mdp.Password = "";
				if (UserApi.PlaceRefusee)
					PopupApi.ShowModal(PopupType.Erreur, false, IntituleBox.Content?.ToString(), PRessourceAPI.getMessage("LNbMaxUtilisateur"));
			}
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
			try
			{
				BringToFront(Process.GetCurrentProcess());
				if (Login.Focusable) Login.Focus();
			}
			catch (Exception)
			{

			}
		}
		private void BringToFront(Process pTemp)
		{
			SetForegroundWindow(pTemp.MainWindowHandle);
		}
	}
}
