namespace PW.Frames.LorriraFramesControls
{
   public abstract class PeripheriqueMedium: Peripherique
    {
        #region "constructor"
        /// <summary>
        /// Initializes a new instance of the <see cref="PeripheriqueMedium"/> class.
        /// </summary>
        protected PeripheriqueMedium()
        {
        }
        #endregion
    }
}
