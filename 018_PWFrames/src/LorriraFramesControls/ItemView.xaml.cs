/*
 * Builds a labelled row control in one of two ways: a text value with a chosen alignment, or a
 * caller-supplied control shown in place of the text. Either constructor fills an
 * ItemViewViewModel and makes it the DataContext. The view model raises a notification named after
 * each property it sets. It also computes read-only visibilities: the icon shows only when one is
 * given, and the text and the embedded control are shown one at a time.
 */
using EvbeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
  public partial class ItemView : UserControl
  {
    public ItemView(
      string libelle,
      string valeur,
      HorizontalAlignment valeurAlignment = HorizontalAlignment.Left,
      PRessourceViewModel icone = null)
    {
      InitializeComponent();
      // ValueControl is set to null so that ValueControlVisibility is Collapsed and
      // ValueTextVisibility is Visible.
      DataContext = new ItemViewViewModel()
      {
        Libelle = libelle,
        BindingValue = valeur,
        Icone = icone,
        ValueAlignment = valeurAlignment,
        ValueControl = null
      };
    }

    public ItemView(
      string libelle,
      UserControl control,
      PRessourceViewModel icone = null)
    {
      InitializeComponent();
      // BindingValue and ValueAlignment keep their defaults, which are null and Left.
      DataContext = new ItemViewViewModel()
      {
        Libelle = libelle,
        ValueControl = control,
        Icone = icone
      };

    }
  }

  public class ItemViewViewModel : EvbeRel.MVVM.Notify
  {
    #region "variables"

    private string _Libelle;

    private string _BindingValue;

    private PRessourceViewModel _Icone;

    private HorizontalAlignment _ValueAlignment;

    private UserControl _ValueControl;

    #endregion

    #region "constructor"

    public ItemViewViewModel() { }

    #endregion

    #region "properties"
    public string Libelle
    {
      get
      {
        return this._Libelle;
      }

      set
      {
        this._Libelle = value;
        Raise("Libelle");
      }
    }

    public string BindingValue
    {
      get
      {
        return this._BindingValue;
      }

      set
      {
        this._BindingValue = value;
        Raise("BindingValue");
      }
    }
    public PRessourceViewModel Icone
    {
      get
      {
        return this._Icone;
      }

      set
      {
        this._Icone = value;
        Raise("Icone");
        // IconeVisibility has no stored value, so its notification is raised here whenever the
        // icon changes.
        Raise("IconeVisibility");
      }
    }

    public Visibility IconeVisibility
    {
      get
      {
        // Hidden rather than Collapsed keeps the icon's layout space even when no icon is given.
        return Icone == null ? Visibility.Hidden : Visibility.Visible;
      }

      // Assigning through this setter does nothing, because the value is always computed from
      // Icone.
      private set
      { }
    }

    public HorizontalAlignment ValueAlignment
    {
      get
      {
        return this._ValueAlignment;
      }

      set
      {
        this._ValueAlignment = value;
        Raise("ValueAlignment");
      }
    }
    public UserControl ValueControl
    {
      get
      {
        return this._ValueControl;
      }

      set
      {
        this._ValueControl = value;
        Raise("ValueControl");
      }
    }
    public Visibility ValueControlVisibility
    {
      get
      {
        // Collapsed when no control is embedded, so the slot takes no layout space.
        return ValueControl == null ? Visibility.Collapsed : Visibility.Visible;
      }

      private set
      { }
    }

    public Visibility ValueTextVisibility
    {
      get
      {
        // For example, when ValueControl is set this returns Hidden, and the text keeps its layout
        // space under the embedded control.
        return ValueControlVisibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
      }

      private set
      { }
    }
    #endregion
  }
}
