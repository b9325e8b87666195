using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace PW.Frames.LorriraFramesControls
{
  /// <summary>
  /// la classe point d'accés contenant un nom et une liste de périphériques sour forme
  /// d'un plan pliable
  /// c'est les périphériques qui implementent les point de tabulation
  /// </summary>
  public partial class PointAcces : Groupe
  {

    #region "constructor"
    /// <summary>
    /// Initializes a new instance of the <see cref="PointAcces"/> class.
    /// </summary>
    public PointAcces()
    {
      InitializeComponent();

      SourceName = "Left";
    }

    
    #endregion
  }
}
