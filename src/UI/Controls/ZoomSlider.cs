/*
 * A Slider that binds a routed command to open a modal dialog showing the current value as a whole
 * percentage. When the dialog is confirmed, the entered percentage is written back as a fraction.
 */
using AlroVex.SI.UI.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Controls
{
    public class ZoomSlider: Slider
    {
        public static readonly RoutedUICommand SetZoomValueCommand = new RoutedUICommand("Set Zoom Value", "SetZoomValue", typeof(ZoomSlider));
        
        public ZoomSlider()
        {
            CommandBindings.Add(new CommandBinding(SetZoomValueCommand, SetZoomValueCommand_Executed, SetZoomValueCommand_CanExecute));
        }


        private void SetZoomValueCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetZoomValueDialog setZoomValueDialog = new SetZoomValueDialog();
            // The dialog works in percent, so a Value of 1.234 is shown as 123.
            setZoomValueDialog.ZoomValue = Math.Round(Value * 100, 0);
            setZoomValueDialog.Owner = Window.GetWindow(this);
            setZoomValueDialog.ShowDialog();
            // A null DialogResult counts as cancel. On confirm, an entry of 150 becomes 1.5,
            // rounded to two decimals.
            if (setZoomValueDialog.DialogResult ?? false)
                Value = Math.Round(setZoomValueDialog.ZoomValue / 100, 2);
        }
        private void SetZoomValueCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always available.
            e.CanExecute = true;
        }

    }
}
