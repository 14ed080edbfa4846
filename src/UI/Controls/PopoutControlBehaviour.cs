using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Attached behaviour that moves a control out of its parent panel into its own window and puts
    /// it back when that window closes. State is tracked per control, so a control already popped
    /// out is not popped out twice.
    /// </summary>
    public static class PopoutControlBehaviour
    {
        /// <summary>
        /// Keyed by control and never pruned; an entry stays after restore with the value false.
        /// </summary>
        private static Dictionary<Control, bool> isPoppedOut = new Dictionary<Control, bool>();

        // IsPopoutEnabled property
        public static readonly DependencyProperty IsPopoutEnabledProperty =
            DependencyProperty.RegisterAttached("IsPopoutEnabled", typeof(bool), typeof(PopoutControlBehaviour),
                new FrameworkPropertyMetadata(false, OnIsPopoutEnabledChanged));

        public static bool GetIsPopoutEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPopoutEnabledProperty);
        }

        public static void SetIsPopoutEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPopoutEnabledProperty, value);
        }

        // ControlPoppedOut event property
        public static readonly DependencyProperty ControlPoppedOutEventProperty =
            DependencyProperty.RegisterAttached("ControlPoppedOut", typeof(RoutedEventHandler), typeof(PopoutControlBehaviour));

        public static RoutedEventHandler GetControlPoppedOutEvent(DependencyObject obj)
        {
            return (RoutedEventHandler)obj.GetValue(ControlPoppedOutEventProperty);
        }

        public static void SetControlPoppedOutEvent(DependencyObject obj, RoutedEventHandler value)
        {
            obj.SetValue(ControlPoppedOutEventProperty, value);
        }

        // ControlRestored event property
        public static readonly DependencyProperty ControlRestoredEventProperty =
            DependencyProperty.RegisterAttached("ControlRestored", typeof(RoutedEventHandler), typeof(PopoutControlBehaviour));

        public static RoutedEventHandler GetControlRestoredEvent(DependencyObject obj)
        {
            return (RoutedEventHandler)obj.GetValue(ControlRestoredEventProperty);
        }

        public static void SetControlRestoredEvent(DependencyObject obj, RoutedEventHandler value)
        {
            obj.SetValue(ControlRestoredEventProperty, value);
        }

        // Property changed callback for IsPopoutEnabled
        private static void OnIsPopoutEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing for null or for a control whose tracked state is popped out; otherwise
        /// opens a new window for it.
        /// </summary>
        public static void PopoutControl(Control control)
        {
            if (control == null) return;
            if (isPoppedOut.ContainsKey(control))
                if (isPoppedOut[control]) return;

            Popout(control);
        }

        /// <summary>
        /// Adds the control on first use, so a later lookup never throws for a control that has
        /// been popped out once.
        /// </summary>
        private static void SetIsPoppedOutState(Control control, bool state)
        {
            if (isPoppedOut.ContainsKey(control))
                isPoppedOut[control] = state;
            else
                isPoppedOut.Add(control, state);
        }

        private static void Popout(Control control)
        {
            // Store the control's original parent and index in that parent


            Panel originalParent = FindParentPanel(control);
            // -1 when there is no parent panel; the close handler uses this to skip insertion at
            // the old position.
            int originalIndex = originalParent?.Children.IndexOf(control) ?? -1;

            // Create a new window and set its content to the control
            Window window = new Window
            {
                Title = "MIMEVIA MAPS - Frankston.osm",
                Width = control.Width,
                Height = control.Height,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            // When the window loads, move the control into the window
            window.Loaded += (s, args) =>
            {
                // The control leaves its parent only once the window has loaded, so until then it
                // still sits in its original panel.
                control.Visibility = Visibility.Visible;
                if (originalParent != null) originalParent.Children.Remove(control);
                // Move the control to the new window
                window.Content = control;

                // The event is raised only after the move, so handlers see the control already
                // inside the window.
                SetIsPoppedOutState(control, true);
                RaiseControlPoppedOutEvent(control);
            };

            // When the window is closed, move the control back into its original position
            window.Closed += (s, args) =>
            {
                control.Visibility = Visibility.Visible;

                // Restore the control to its original location
                var controlContent = window.Content as Control;
                // If the window content is no longer a Control there is nothing to restore, and
                // the tracked state stays true.
                if (controlContent == null) return;

                // Content is cleared first because a WPF element can have only one logical parent.
                window.Content = null;
                // Insert needs an index no greater than the current child count; if the panel shrank
                // meanwhile, the later branches run instead.
                if (originalParent != null && originalIndex >= 0 && originalIndex <= originalParent.Children.Count)
                {
                    // This path clears the state and raises the ControlRestored event.
                    originalParent.Children.Insert(originalIndex, controlContent);
                    SetIsPoppedOutState(control, false);
                    RaiseControlRestoredEvent(control);
                    return;
                }

                // With no original panel the control goes into a fresh window, and its tracked
                // state stays true, so PopoutControl ignores it afterwards.
                if (originalParent == null)
                {
                    Window newWindow = new Window
                    {
                        Content = controlContent,
                        Title = "MIMEVIA MAPS",
                        Width = control.Width,
                        Height = control.Height
                    };

                    newWindow.Show();

                    return;
                }

                // Searches upward from the old panel, which is no longer the control's parent at
                // this point.
                Expander expander = FindParentExpander(originalParent);
                if (expander != null)
                {
                    // The control is wrapped in a new Grid that replaces the expander's whole
                    // content.
                    Grid grid = new Grid();
                    grid.Children.Add(control);
                    expander.Content = grid;
                    SetIsPoppedOutState(control, false);
                    RaiseControlRestoredEvent(control);
                    return;
                }

                // Fallback appends at the end of the panel, so the original order among siblings
                // is lost.
                originalParent.Children.Add(controlContent);

                // Raise the ControlRestored event
                SetIsPoppedOutState(control, false);
                RaiseControlRestoredEvent(control);
            };

            SetIsPoppedOutState(control, true);
            window.Show();
        }

        private static void Control_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Control control = (Control)sender;
            if (isPoppedOut.ContainsKey(control))
                if (isPoppedOut[control])
                {
                    return;
                }

            Popout(control);
        }

        private static Expander FindParentExpander(DependencyObject control)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(control);

            while (parent != null)
            {
                if (parent is Expander expander)
                {
                    return expander;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            // If no parent Expander is found, return null
            return null;
        }

        /// <summary>
        /// The first step uses the visual tree and later steps use GetVisualParent, so content
        /// elements along the way are also walked.
        /// </summary>
        private static Panel FindParentPanel(Control control)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(control);

            while (parent != null)
            {
                if (parent is Panel panel) return panel;

                parent = GetVisualParent(parent);
            }

            return null; // No parent Panel found
        }

        /// <summary>
        /// For content elements the logical or content parent is tried first, because they have no
        /// visual parent of their own.
        /// </summary>
        private static DependencyObject GetVisualParent(DependencyObject child)
        {
            if (child == null) return null;

            // Check if the child is a ContentElement
            ContentElement contentElement = child as ContentElement;

            if (contentElement == null)
            {
                // Not a ContentElement, use the visual tree
                return VisualTreeHelper.GetParent(child);
            }

            // Try the content parent first
            DependencyObject parent = ContentOperations.GetParent(contentElement);
            if (parent != null)
            {
                return parent;
            }

            // Check if the contentElement is a FrameworkContentElement.
            if (contentElement is FrameworkContentElement frameworkContentElement)
            {
                // Use FrameworkContentElement.Parent property to get its parent
                return frameworkContentElement.Parent;
            }

            // Fallback to the visual tree
            return VisualTreeHelper.GetParent(child);
        }

        // Method to raise ControlPoppedOut event
        private static void RaiseControlPoppedOutEvent(DependencyObject control)
        {
            var handler = GetControlPoppedOutEvent(control);
            handler?.Invoke(control, new RoutedEventArgs());
        }

        // Method to raise ControlRestored event
        private static void RaiseControlRestoredEvent(DependencyObject control)
        {
            var handler = GetControlRestoredEvent(control);
            handler?.Invoke(control, new RoutedEventArgs());
        }
    }
}
