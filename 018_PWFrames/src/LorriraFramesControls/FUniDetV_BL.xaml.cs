/*
 * Builds a delivery-note detail frame by collecting the records its view model needs. The main
 * constructor first loads the FHPiece whose Id matches the given V_BL. From that piece's lines it
 * takes the first weighing (FHPesees) and the first FHApport reached through an apport detail. It
 * then passes the action, these three possibly-null records and the parent to FUniDetV_BLViewModel
 * as the DataContext. The parameterless constructor only loads the XAML and sets no DataContext.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.Frames.TFrames;
using EvbeRel.Frames.LorriraFrames;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using PW.Frames.LorriraFramesViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniDetV_BL.xaml
    /// </summary>
    public partial class FUniDetV_BL : LorriraFrame
    {


        #region Constructors
        public FUniDetV_BL(DetailActions action, V_BL v_BL, BasicFrame Parent)
        {
            // ParentControl is set only when the parent is a TFrame, but the raw Parent is still
            // handed to the view model below.
            if (Parent is TFrame)
                base.ParentControl = Parent as TFrame;
            InitializeComponent();
            FHPiece pieceItem = null;
            FHPesees fHPesees=null;
            FHApport fHApport=null;
            if (v_BL!=null)
            {
                // The V_BL row and the FHPiece share the same Id, so that Id is the link between
                // the list view and the stored piece.
                pieceItem = Repo<workEntities, FHPiece>.findElement(w => w.Id == v_BL.Id);
                if (pieceItem!=null && pieceItem.FHLignePiece!=null)
                {
                    // Only the first line carrying a weighing Id is used, so if several lines
                    // point at weighings, the rest are ignored.
                    FHLignePiece fHLignePesee = pieceItem.FHLignePiece.FirstOrDefault(w=> w.FHPesees_Id.HasValue);
                    if (fHLignePesee != null)
                        fHPesees= Repo<workEntities, FHPesees>.findElement(w => w.Id == fHLignePesee.FHPesees_Id);

                    FHLignePiece fHLigneApport = pieceItem.FHLignePiece.FirstOrDefault(w => w.FHApportDetail_Id.HasValue);
                    if (fHLigneApport!=null)
                    {
                        // The apport is reached in two hops: the line gives the detail, and the
                        // detail's FHApport gives the Id to reload.
                        FHApportDetail fHApportDetail = Repo<workEntities, FHApportDetail>.findElement(w => w.Id == fHLigneApport.FHApportDetail_Id);
                        if (fHApportDetail != null)
                            fHApport = Repo<workEntities, FHApport>.findElement(w => w.Id == fHApportDetail.FHApport.Id);
                    }

                }
            }
            // Any record not found stays null. For example, a null v_BL gives a view model with no
            // piece, weighing or apport.
            DataContext = new FUniDetV_BLViewModel(action, pieceItem, fHPesees,fHApport,Parent);
        }
        public FUniDetV_BL()
        {
            InitializeComponent();
        }
        #endregion


    }
}
