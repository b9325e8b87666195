using System.Windows.Controls;


namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// abstract class Peripherique
    /// </summary>
    public  abstract class Peripherique : UserControl
    {

      #region "constructor"
      /// <summary>
      /// Initializes a new instance of the <see cref="Peripherique" /> class.
      /// </summary>
      protected Peripherique()
      {
      }
        #endregion

    }
}
