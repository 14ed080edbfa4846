using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Lógica de interacción para RadialAnglePicker.xaml
    /// </summary>
    public partial class RadialAnglePicker
    {
        /// <summary>
        /// Position of the pointer inside the grabbed marker, relative to its point (10,10), kept
        /// so the marker does not jump on the first move.
        /// </summary>
        private Vector dragOffset;
        /// <summary>
        /// Raised when a left-button drag ends, not on each move, so listeners can rebuild once per
        /// drag.
        /// </summary>
        public event EventHandler? LegAngleChanged;
        public RadialAnglePicker()
        {
            InitializeComponent();
        }

        // Mouse rotation methods
        private void Ellipse_MouseDown(object? sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ((Ellipse)sender).CaptureMouse();
                // Capture keeps move events coming to this marker even when the pointer leaves it
                // during a fast drag.
                dragOffset = e.GetPosition((Ellipse)sender) - new Point(10, 10);
            }
        }

        private void Ellipse_MouseUp(object? sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ((Ellipse)sender).ReleaseMouseCapture();
                OnLegAngleChanged();
            }
        }
        
        private void Ellipse_MouseMove(object? sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && ((Ellipse)sender).IsMouseCaptured)
            {

                // Angle is taken around point (150,150) of this control after removing the grab
                // offset, from the marker towards that point turned half way round (a layout angle
                // points from the centre to the leg), and written straight to the dragged leg on
                // every move (a marker passed over with the button down but not grabbed keeps its
                // leg's angle).
                double angle = (new Point(150, 150) - (e.GetPosition(this) - dragOffset)).ToAngleVector().Angle + 180.0;
                ((Leg)((Ellipse)e.OriginalSource).DataContext).LayoutAngle = angle;

            }
            else if (((Ellipse)sender).IsMouseCaptured)
            {
                ((Ellipse)sender).ReleaseMouseCapture();
                // Button is no longer down while the marker still holds the capture, so the drag
                // ended without a left-button up here; release capture and report the change
                // anyway. A move over a marker not dragged reports nothing.
                OnLegAngleChanged();
            }
        }

        private void OnLegAngleChanged()
        {
            LegAngleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
