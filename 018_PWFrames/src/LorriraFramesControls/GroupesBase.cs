using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;




namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// class of generic group.
    /// </summary>
    public class GroupesBase : UserControl
    {

        #region Constructeur

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupesBase"/> class.
        /// </summary>

        public GroupesBase() 
        {
        }

        #endregion











    }
}
