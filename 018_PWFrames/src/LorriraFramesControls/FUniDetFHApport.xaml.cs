using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.Frames.LorriraFrames;
using EvbeRel.Frames.TFrames;
using EvbeRel.Work;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Détail d'un apport (ouvert par la liste des apports : action, apport, liste)
    /// </summary>
    public partial class FUniDetFHApport : LorriraFrame
    {
        public FUniDetFHApport(DetailActions action, FHApport fHApport, BasicFrame parent)
        {
            if (parent is TFrame) ParentControl = parent as TFrame;
            InitializeComponent();
            DataContext = new FUniDetFHApportViewModel(action, fHApport, parent);
        }
    }
}
