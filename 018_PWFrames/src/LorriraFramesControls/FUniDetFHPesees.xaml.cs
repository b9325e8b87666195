/*
 * Hosts the detail frame for an FHPesees record: the constructor links a TFrame parent, builds the
 * XAML, empties the CustomControl slot and binds a new FUniDetFHPeseesViewModel made from the
 * action, record and parent; setCustomControl later puts a user control into that slot.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Work;
using PW.Frames.LorriraFramesViewModel;
using System.Windows;
using System.Windows.Controls;
using EvbeRel.Frames;
using EvbeRel.Frames.LorriraFrames;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniDetFHPesees.xaml
    /// </summary>
    public partial class FUniDetFHPesees : LorriraFrame
    {
        public FUniDetFHPesees(DetailActions action, FHPesees fHPesees, BasicFrame Parent)
        {
            // A parent that is not a TFrame still reaches the view model, but ParentControl is
            // then left unset.
            if (Parent is EvbeRel.Frames.TFrames.TFrame)
                this.ParentControl = Parent as EvbeRel.Frames.TFrames.TFrame;
            this.InitializeComponent();
            CustomControl.Content = null;


            this.DataContext = new FUniDetFHPeseesViewModel(action, fHPesees, Parent);
        }

        private FUniDetFHPesees()
        {

        }

        public void setCustomControl(UserControl customUC)
        {
            CustomControl.Content = customUC;
        }
    }
}
