/*
 * Keeps a tree item's visibility tied to its AssignScheme dependency property and passes that
 * scheme down the tree. Setting AssignScheme runs the change callback, which copies the value to
 * each child that is also a TreeItemAssignBase. That child's own callback does the same, so one
 * assignment reaches the whole subtree of such items. An item with a null scheme is collapsed.
 */
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TreeItems.AssignItems
{
  public class TreeItemAssignBase : TreeItemBase
  {
    public static readonly DependencyProperty AssignSchemeProperty =
      DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(TreeItemAssignBase),
        new UIPropertyMetadata(null, AssignSchemePropertyChanged));

    /// <summary>
    /// The property has a registered default of null, so the item is collapsed from construction
    /// until a scheme is assigned.
    /// </summary>
    public TreeItemAssignBase()
      : base()
    {
      Visibility = AssignScheme != null ? Visibility.Visible : Visibility.Collapsed;
    }

    public AssignScheme AssignScheme
    {
      get { return (AssignScheme)GetValue(AssignSchemeProperty); }
      set { SetValue(AssignSchemeProperty, value); }
    }

    /// <summary>
    /// The registered callback is static, so it forwards to the instance method, where subclasses
    /// can override the handling.
    /// </summary>
    static void AssignSchemePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      (obj as TreeItemAssignBase).AssignSchemePropertyChanged(args);
    }

    protected virtual void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // A bound ItemsSource is used when present; otherwise the directly added Items are used.
      var items = ItemsSource ?? Items;

      if (items != null)
        foreach (var item in items.OfType<TreeItemAssignBase>())
          item.AssignScheme = AssignScheme;

      Visibility = AssignScheme != null ? Visibility.Visible : Visibility.Collapsed;
    }
  }
}
