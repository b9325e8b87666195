/*
 * Code-behind that gives each control a new FUniInformationViewModel at construction and makes it
 * the DataContext, so the XAML bindings read from that instance.
 */
using PW.Frames.LorriraFramesViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
  /// <summary>
  /// Logique d'interaction pour FUniInformation.xaml
  /// </summary>
  public partial class FUniInformation : UserControl
  {
    #region "variables"
    private FUniInformationViewModel FUniInformationViewModel;
    #endregion

    #region "constructor"
    public FUniInformation()
    {
      InitializeComponent();
      // Each control instance gets its own view model; none is shared between instances.
      FUniInformationViewModel = new FUniInformationViewModel();
      DataContext = FUniInformationViewModel;

    }
    #endregion

    #region "methods"

    #endregion

    #region "event handler"
    #endregion
  }
}
