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
  public partial class PointAccesMini : Groupe
  {

    #region "constructor"
    /// <summary>
    /// Initializes a new instance of the <see cref="PointAccesMini"/> class.
    /// </summary>
    public PointAccesMini()
    {
      InitializeComponent();
      SourceName = "Right";
    }



    #endregion

    #region "Event Handler"


    #endregion


  }
}
