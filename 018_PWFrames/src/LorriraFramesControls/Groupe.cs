using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PW.Frames.LorriraFramesControls
{
  public abstract class Groupe : UserControl
  {
    #region "attributs"

    #endregion

    #region "properties"

    public string SourceName{ get; set; }

    internal Point MousePosition { get; set; }
    #region "CanScroll"
    /// <summary>
    /// Gets or sets a value indicating whether this mouse is in ScrollViewer.
    /// </summary>
    /// <value>
    /// The can scroll.
    /// </value>
    public bool CanScroll { get; set; } = false;
    #endregion




    #endregion

    #region "constructor"
    /// <summary>
    /// Initializes a new instance of the <see cref="Groupe"/> class.
    /// </summary>
    public Groupe()
    {

      this.AllowDrop = true;

      MouseMove += GroupeGenerique_MouseMove;
      MouseLeftButtonDown += GroupeGenerique_MouseLeftButtonDown;
      PreviewMouseLeftButtonDown += Groupe_PreviewMouseLeftButtonDown;
      
    }

    private void Groupe_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
    }

    #endregion

    #region "event handlers"

    /// <summary>
    /// Handles the ScrollChanged event of the Peripherics control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="ScrollChangedEventArgs"/> instance containing the event data.</param>
    protected void Peripherics_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      
    }

    /// <summary>
    /// Handles the MouseEnter event of the Peripherics control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    protected void Peripherics_MouseEnter(object sender, MouseEventArgs e)
    {
    }

    /// <summary>
    /// Handles the MouseLeave event of the Peripherics control
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    protected void Peripherics_MouseLeave(object sender, MouseEventArgs e)
    {
    }
    /// <summary>
    /// groupe generique mouse left button down.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
    internal void GroupeGenerique_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      MousePosition = e.GetPosition(null);
    }
    /// <summary>
    /// Handles the MouseMove event of the GroupeGenerique control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    internal void GroupeGenerique_MouseMove(object sender, MouseEventArgs e)
    {
      // if mouse is over a scroll bar : scroll on group ...
      // else : drag and drop on ...
      try
      {
        var scrollBarV = this.GetTemplateParent<ScrollBar>(e.OriginalSource as FrameworkElement);

        // if over a scroll bar : can scroll = false else true
        if (scrollBarV != null)
          CanScroll = false;
        else
          CanScroll = true;
      }
      catch (Exception)
      {
        CanScroll = true;
      }
      
      var currentPosition = e.GetPosition(null);

      var diff = MousePosition - currentPosition;

      if (e.LeftButton == MouseButtonState.Pressed && (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
         Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance) && CanScroll)
      {

        var scrollBarH = GetFirstVisualChild<ScrollBar>(sender as FrameworkElement);

        DragDropEffects de;

        DataObject obj = new DataObject();

        obj.SetData(SourceName, DataContext);

        try
        {
          // drag and drop execute when mouse button is down
          de = DragDrop.DoDragDrop(this, obj, DragDropEffects.Copy | DragDropEffects.Move);

        }
        catch (Exception ex) { Console.WriteLine(ex.Message); }
      }
    }

    /// <summary>
    /// Gets the template parent.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="origine">The origine.</param>
    /// <returns></returns>
    public T GetTemplateParent<T>(FrameworkElement origine) where T : FrameworkElement
    {
      T result = default(T);
      if (origine != null)
      {
        var current = origine;
        while (current.TemplatedParent != null)
        {
          current = current.TemplatedParent as FrameworkElement;
          if (current != null)
            if (current is T)
            {
              result = current as T;
              break;
            }

        }
      }
      return result;
    }
    /// <summary>
    /// Finds the child.
    /// return first element with childType.
    /// </summary>
    /// <param name="o">The o.</param>
    /// <param name="childType">Type of the child.</param>
    /// <returns></returns>
    public DependencyObject FindChild(DependencyObject o, Type childType)
    {
      DependencyObject foundChild = null;

      if (o != null)
      {
        int childrenCount = VisualTreeHelper.GetChildrenCount(o);

        for (int i = 0; i < childrenCount; i++)
        {
          var child = VisualTreeHelper.GetChild(o, i);

          if (child.GetType() != childType)
          {
            foundChild = FindChild(child, childType);
            if (foundChild != null)
              break;
          }
          else
          {
            foundChild = child;
            break;
          }
        }
      }

      return foundChild;
    }
    /// <summary>
    /// Gets the first visual child.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="depObj">The dep object.</param>
    /// <returns></returns>
    public static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
    {
      if (depObj != null)
      {
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
          var child = VisualTreeHelper.GetChild(depObj, i);
          if (child != null && child is T)
          {
            return (T)child;
          }

          var childOfChild = GetFirstVisualChild<T>(child);
          if (childOfChild != null)
            return childOfChild;
        }
      }

      return null;
    }

    #endregion

  }
}
