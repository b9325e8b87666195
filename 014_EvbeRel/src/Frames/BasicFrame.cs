/*
 * A UserControl base that carries per-frame state for frames built on it: an identifier string, a
 * saved flag, an ArianeElement and a reference to a parent TFrame. It adds no behaviour of its
 * own. Each property is a plain get/set over its own backing field, with no validation and no
 * change notification.
 */
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.Frames
{
    public class BasicFrame : UserControl
    {


        string _FenetreId;
        bool _SavedFrame=false;
        /// <summary>
        /// Every frame starts with its own new ArianeElement, so FilDAriane is non-null unless a
        /// caller assigns null.
        /// </summary>
        ArianeElement _FilDAriane = new ArianeElement();
        TFrames.TFrame _ParentControl;


        public string FenetreId
        {
            get
            {
                return _FenetreId;
            }

            set
            {
                _FenetreId = value;
            }
        }

        public bool SavedFrame
        {
            get
            {
                return _SavedFrame;
            }

            set
            {
                _SavedFrame = value;
            }
        }

        public ArianeElement FilDAriane
        {
            get
            {
                return _FilDAriane;
            }

            set
            {
                _FilDAriane = value;
            }
        }

        public TFrames.TFrame ParentControl
        {
            get
            {
                return _ParentControl;
            }

            set
            {
                _ParentControl = value;
            }
        }
    }
}
