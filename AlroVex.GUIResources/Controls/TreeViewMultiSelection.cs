using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// The tree view of the project panes, with a selection of several items: a click selects
    /// the item alone, a click with Ctrl adds it to the selection or takes it out. SelectedItems
    /// holds the data items, SelectedItemEnhanced the one picked last; both are announced through
    /// PropertyChanged.
    /// </summary>
    public class TreeViewMultiSelection : TreeView, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public object SelectedItemEnhanced { get; private set; }

        public void NotifySelectedItemsChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItems)));

        public void NotifySelectedItemEnhancedChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItemEnhanced)));

        /// <summary>
        /// Makes item the only selected item.
        /// </summary>
        public void SetSelectedItem(object item)
        {
            SelectedItems.Clear();
            if (item != null) SelectedItems.Add(item);
            SelectedItemEnhanced = item;
            NotifySelectedItemsChanged();
            NotifySelectedItemEnhancedChanged();
        }

        public void AddToSelection(object item)
        {
            if (item == null || SelectedItems.Contains(item)) return;
            SelectedItems.Add(item);
            SelectedItemEnhanced = item;
            NotifySelectedItemsChanged();
            NotifySelectedItemEnhancedChanged();
        }

        /// <summary>
        /// Takes item out of the selection when it is in it, else adds it.
        /// </summary>
        public void ToggleMultiSelectItem(object item)
        {
            if (item == null) return;
            if (SelectedItems.Remove(item))
            {
                if (SelectedItemEnhanced == item) SelectedItemEnhanced = SelectedItems.LastOrDefault();
                NotifySelectedItemsChanged();
                NotifySelectedItemEnhancedChanged();
            }
            else
            {
                AddToSelection(item);
            }
        }

        public void DeselectAll()
        {
            SelectedItems.Clear();
            SelectedItemEnhanced = null;
            NotifySelectedItemsChanged();
            NotifySelectedItemEnhancedChanged();
        }

        /// <summary>
        /// Selects items again after the tree has been rebuilt.
        /// </summary>
        public void ReapplySelections(List<object> items)
        {
            SelectedItems.Clear();
            foreach (object item in items.Where(i => i != null).Distinct())
                SelectedItems.Add(item);
            SelectedItemEnhanced = SelectedItems.LastOrDefault();
            NotifySelectedItemsChanged();
            NotifySelectedItemEnhancedChanged();
        }

        /// <summary>
        /// Announces the current selection again.
        /// </summary>
        public void ReapplySelections() => ReapplySelections(SelectedItems.ToList());

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            if (e.NewValue == null) return;

            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                ToggleMultiSelectItem(e.NewValue);
            else
                SetSelectedItem(e.NewValue);
        }
    }
}
