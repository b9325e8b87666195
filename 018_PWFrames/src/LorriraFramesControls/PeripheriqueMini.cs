using System.Windows;
namespace PW.Frames.LorriraFramesControls
{
    public abstract class PeripheriqueMini:Peripherique
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PeripheriqueMini"/> class.
        /// </summary>
        public PeripheriqueMini()
        {

            MaxHeight = 75.0;
            Padding = new Thickness(4.0);
        }


    }
}
