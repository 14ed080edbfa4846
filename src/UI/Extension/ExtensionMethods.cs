/*
 * Extension helpers for WPF code: tree walks, enum display text, native window style bits,
 * FlowDocument padding, and lookups of tree view and data grid containers. GetParent supplies the
 * upward step for FindAncestor. FindChild supplies the downward search that GetCell uses to reach
 * a row's cell presenter. The DataGrid helpers depend on item containers being generated. Where a
 * container is missing, they force layout or scroll and then ask again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Extension;

internal static class ExtensionMethods {

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(nint hwnd, int index);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(nint hwnd, int index, int value);

    /// <summary>
    /// Maps numeric value n to (n + 4) mod 8, so 1 gives 5 and 6 gives 2; for values 0 to 7 this is
    /// half of an eight-step cycle.
    /// </summary>
    public static enumSILegOrientations Opposite(this enumSILegOrientations orientation)
        => (enumSILegOrientations)(((int)orientation + 4) % 8);

    /// <summary>
    /// Steps to the parent before testing, so obj itself is never returned even if it is a T; a
    /// null parent makes the next pass return null.
    /// </summary>
    internal static T? FindAncestor<T>(this DependencyObject obj) where T : DependencyObject {
        do {
            if (obj == null) {

                return null;
            }

            obj = obj.GetParent();

        } while (obj is not T);

        return (T)obj;
    }

    /// <summary>
    /// Logical parents are preferred over visual ones, and a ContentElement returns before
    /// VisualTreeHelper, since it is not a Visual.
    /// </summary>
    internal static DependencyObject? GetParent(this DependencyObject obj) {

        if (obj == null) {

            return null;
        }

        if (obj is ContentElement contentElement) {

            var parent = ContentOperations.GetParent(contentElement);

            if (parent != null) {

                return parent;
            }

            // A content element with no content parent falls back to its logical Parent when it is
            // a FrameworkContentElement, otherwise null.
            return obj is FrameworkContentElement frameworkContentElement
                ? frameworkContentElement.Parent
                : null;
        }

        if (obj is FrameworkElement frameworkElement) {

            var parent = frameworkElement.Parent;

            if (parent != null) {

                return parent;
            }
        }

        // Reached by a FrameworkElement with no logical parent, or by any other element such as a
        // plain Visual.
        return VisualTreeHelper.GetParent(obj);
    }

    /// <summary>
    /// Depth-first search that collects every T below depObj; a match is not searched further, so T
    /// elements nested inside another T are not returned.
    /// </summary>
    internal static List<T> FindChildren<T>(this DependencyObject? depObj, int maxDepth = 3, int currentDepth = 0)
        where T : DependencyObject {

        var children = new List<T>();

        if (depObj == null) {

            return children;
        }

        var childrenCount = VisualTreeHelper.GetChildrenCount(depObj);

        for (var i = 0; i < childrenCount; i++) {

            var child = VisualTreeHelper.GetChild(depObj, i);

            if (child == null) {

                continue;
            }

            if (child is T tChild) {

                children.Add(tChild);

                continue;
            }

            // currentDepth 0 scans the direct children, so the default maxDepth 3 reaches four
            // levels of descendants.
            if (currentDepth >= maxDepth) {

                continue;
            }

            children.AddRange(child.FindChildren<T>(maxDepth, currentDepth + 1));
        }

        return children;
    }

    /// <summary>
    /// Same walk as the overload above, but a T that fails the predicate is descended into like any
    /// non-T child.
    /// </summary>
    internal static List<T> FindChildren<T>(this DependencyObject? depObj, Func<T, bool> predicate, int maxDepth = 3,
        int currentDepth = 0)
        where T : DependencyObject {

        var children = new List<T>();

        if (depObj == null) {

            return children;
        }

        var childrenCount = VisualTreeHelper.GetChildrenCount(depObj);

        for (var i = 0; i < childrenCount; i++) {

            var child = VisualTreeHelper.GetChild(depObj, i);

            if (child == null) {

                continue;
            }

            if (child is T tChild && predicate(tChild)) {

                children.Add(tChild);

                continue;
            }

            if (currentDepth >= maxDepth) {

                continue;
            }

            children.AddRange(child.FindChildren(predicate, maxDepth, currentDepth + 1));
        }

        return children;
    }

    /// <summary>
    /// Returns the first T found depth-first whose Name equals childName, or the first T at all
    /// when childName is null or empty.
    /// </summary>
    internal static T? FindChild<T>(this DependencyObject? parent, string childName, int maxDepth = 3,
        int currentDepth = 0)
        where T : DependencyObject {

        if (parent == null) {

            return null;
        }

        T? foundChild = null;

        var childrenCount = VisualTreeHelper.GetChildrenCount(parent);

        for (var i = 0; i < childrenCount; i++) {

            var child = VisualTreeHelper.GetChild(parent, i);

            // Only non-T children are descended into; a T with a different name is skipped without
            // searching below it.
            if (child is not T) {

                // At the depth limit the first non-T child ends the scan of this whole level.
                if (currentDepth >= maxDepth) {

                    break;
                }

                foundChild = child.FindChild<T>(childName, maxDepth, currentDepth + 1);

                if (foundChild != null) {

                    break;
                }

                continue;
            }

            if (string.IsNullOrEmpty(childName)) {

                foundChild = (T)child;

                break;
            }

            if (child is not FrameworkElement childFrameworkElement) {

                continue;
            }

            if (childFrameworkElement.Name != childName) {

                continue;
            }

            foundChild = (T)child;

            break;
        }

        return foundChild;
    }

    /// <summary>
    /// Uses the enum field's DescriptionAttribute text when present; a combined flags value has no
    /// single field, so GetField returns null and ToString is used.
    /// </summary>
    public static string GetFriendlyName(this Enum value) {

        var attributes = value.GetType().GetField(value.ToString())
            ?.GetCustomAttributes(typeof(DescriptionAttribute), false) as IEnumerable<DescriptionAttribute>;

        return attributes != null && attributes.Any()
            ? attributes.First().Description
            : value.ToString();
    }

    /// <summary>
    /// Reads the window long at index -16, clears bits 0x10000 and 0x20000, keeps the rest and
    /// writes it back; the handle is zero until the native window exists.
    /// </summary>
    internal static void HideMinimizeAndMaximizeButtons(this Window window) {

        var handle = new WindowInteropHelper(window).Handle;

        var value = GetWindowLong(handle, -16);

        SetWindowLong(handle, -16, value & ~0x10000 & ~0x20000);
    }

    /// <summary>
    /// Resolves NaN sides of PagePadding to one line of text, using LineHeight or else
    /// FontFamily.LineSpacing times FontSize, e.g. 1.2 × 12 = 14.4.
    /// </summary>
    internal static Thickness GetActualPagePadding(this FlowDocument document) {

        var lineSpacing = !double.IsNaN(document.LineHeight)
            ? document.LineHeight
            : document.FontFamily.LineSpacing * document.FontSize;

        if (!double.IsNaN(document.PagePadding.Left)) {

            var padding = document.PagePadding;

            var top = double.IsNaN(padding.Top)
                ? lineSpacing
                : padding.Top;

            var right = double.IsNaN(padding.Right)
                ? lineSpacing
                : padding.Right;

            var bottom = double.IsNaN(padding.Bottom)
                ? lineSpacing
                : padding.Bottom;

            return new Thickness(padding.Left, top, right, bottom);
        }

        // Left is NaN here, so it is replaced by the line spacing; the other sides follow the same
        // rule as above.
        var actualPadding = document.PagePadding;

        var top2 = double.IsNaN(actualPadding.Top)
            ? lineSpacing
            : actualPadding.Top;

        var right2 = double.IsNaN(actualPadding.Right)
            ? lineSpacing
            : actualPadding.Right;

        var bottom2 = double.IsNaN(actualPadding.Bottom)
            ? lineSpacing
            : actualPadding.Bottom;

        return new Thickness(lineSpacing, top2, right2, bottom2);
    }

    /// <summary>
    /// Applies func to o and returns its answer, letting a predicate be written inline after a
    /// value.
    /// </summary>
    internal static bool Is<T>(this T o, Func<T, bool> func) => func(o);

    /// <summary>
    /// Only generated containers are searched, so items whose containers were never created (for
    /// example, under collapsed nodes) are not found.
    /// </summary>
    public static TreeViewItem? FindTviFromObjectRecursive(this ItemsControl ic, object o) {

        var tvi = ic.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;

        if (tvi != null) {

            return tvi;
        }

        foreach (var i in ic.Items) {

            if (ic.ItemContainerGenerator.ContainerFromItem(i) is not TreeViewItem childTvi) {

                continue;
            }

            var t = childTvi.FindTviFromObjectRecursive(o);

            if (t == null) {

                continue;
            }

            return t;
        }

        return null;
    }

    /// <summary>
    /// Wraps one item in a lazily produced single-element sequence.
    /// </summary>
    public static IEnumerable<T> Yield<T>(this T item) {
        yield return item;
    }

    /// <summary>
    /// When the row container does not exist yet, forces layout and scrolls the item into view so
    /// the generator creates it, then asks again.
    /// </summary>
    public static DataGridRow GetRow(this DataGrid? grid, int index) {

        var row = grid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;

        if (row != null) {

            return row;
        }

        grid.UpdateLayout();

        grid.ScrollIntoView(grid.Items[index]);

        row = grid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;

        return row;
    }

    public static DataGridCell? GetCell(this DataGrid? grid, DataGridRow? row, int column) {

        if (row == null) {

            return null;
        }

        // Searches up to ten levels of the row's visual tree; scrolling to the column gives the
        // row a chance to build its cells before the retry.
        var presenter = row.FindChild<DataGridCellsPresenter>("", 10);

        if (presenter == null) {

            grid.ScrollIntoView(row, grid.Columns[column]);

            presenter = row.FindChild<DataGridCellsPresenter>("", 10);
        }

        return presenter == null ? null : presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
    }

    public static DataGridCell? GetCell(this DataGrid grid, int row, int column) =>
        GetCell(grid, grid.GetRow(row), column);

    /// <summary>
    /// Queues an empty action at Background priority and returns at once without waiting for it to
    /// run.
    /// </summary>
    public static void Refresh(this UIElement uiElement) =>
        uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Background,
            new Action(delegate {
            }));
}
