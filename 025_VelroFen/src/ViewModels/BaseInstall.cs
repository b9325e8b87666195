/*
 * Wizard page that adds an SSL flag, a Cancel flag and a replaceable cancel command to
 * FrameInstall, each raising its change notification when set.
 */
using System.Windows.Input;

namespace VelroFen.ViewModels
{
    public class BaseInstall : FrameInstall
    {
        #region properties
        private bool _SSL;
        public bool SSL
        {
            get { return _SSL; }
            set { _SSL = value; Raise("SSL"); }
        }

        private bool _Cancel;
        public bool Cancel
        {
            get { return _Cancel; }
            set { _Cancel = value; Raise("Cancel"); }
        }

        private ICommand _CancelCMD;
        public ICommand CancelCMD
        {
            get { return _CancelCMD; }
            set { _CancelCMD = value; Raise("CancelCMD"); }
        }
        #endregion
    }
}
