/*
 * Shows a text label for one movement, rotated by a 45-degree orientation step and adjusted by the
 * movement's origin. Setting either movement property runs Refresh, which reads the pedestrian
 * movement first and the vehicle movement second. Refresh computes TextRotation and the border
 * margin, which the markup can use along with Text and TextFootnote.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for MovementVehicleODText.xaml
    /// </summary>
    public partial class MovementVehicleODText : UserControl
    {
        public MovementVehicleODText()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the vehicle movement calls Refresh, but Refresh uses it only when Movement_Ped
        /// is null, because the pedestrian movement takes precedence.
        /// </summary>
        public static DependencyProperty Movement_Vehicle_ODProperty = DependencyProperty.Register("Movement_Vehicle_OD", typeof(Movement_vehicle_od), typeof(MovementVehicleODText), new PropertyMetadata((s, e) => ((MovementVehicleODText)s).OnMovement_Vehicle_ODChanged(e)));
        public Movement_vehicle_od Movement_Vehicle_OD
        {
            get { return (Movement_vehicle_od)GetValue(Movement_Vehicle_ODProperty); }
            set { SetValue(Movement_Vehicle_ODProperty, value); }
        }
        private void OnMovement_Vehicle_ODChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        public static DependencyProperty Movement_PedProperty = DependencyProperty.Register("Movement_Ped", typeof(Movement_ped), typeof(MovementVehicleODText), new PropertyMetadata((s, e) => ((MovementVehicleODText)s).OnMovement_PedChanged(e)));
        public Movement_ped Movement_Ped
        {
            get { return (Movement_ped)GetValue(Movement_PedProperty); }
            set { SetValue(Movement_PedProperty, value); }
        }
        private void OnMovement_PedChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The change handler for Orientation is empty, so a new value reaches TextRotation only on
        /// the next movement change; set Orientation before the movement for it to apply on first
        /// display.
        /// </summary>
        public static DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(int), typeof(MovementVehicleODText), new PropertyMetadata((s, e) => ((MovementVehicleODText)s).OnOrientationChanged(e)));
        public int Orientation
        {
            get { return (int)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        private void OnOrientationChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private void Refresh()
        {
            // Origin stays 0 when neither movement is set; 0 is even, so the border margin is left
            // as it was.
            int origin = 0;
            if (Movement_Ped != null)
                origin = (int)Movement_Ped.Origin;
            else if (Movement_Vehicle_OD != null)
                origin = (int)Movement_Vehicle_OD.Origin;

            // Each step is 45 degrees, so Orientation 3 gives TextRotation 135; Orientation 0
            // leaves the previous rotation rather than resetting it.
            if (Orientation != 0)
                TextRotation = Orientation * 45;

            // Measures the element named control against a fixed 100 by 100 size; afterwards an
            // odd origin such as 3 sets the border margin to zero.
            control.Measure(new Size(100, 100));

            // Set margins
            if (origin % 2 == 1)
                border.Margin = new Thickness(0);
        }

        /// <summary>
        /// Text and TextFootnote are registered without metadata, so they default to null and have
        /// no change callbacks.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MovementVehicleODText), null);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static DependencyProperty TextFootnoteProperty = DependencyProperty.Register("TextFootnote", typeof(string), typeof(MovementVehicleODText), null);
        public string TextFootnote
        {
            get { return (string)GetValue(TextFootnoteProperty); }
            set { SetValue(TextFootnoteProperty, value); }
        }

        /// <summary>
        /// Defaults to 0.0 and is written only by Refresh.
        /// </summary>
        public static DependencyProperty TextRotationProperty = DependencyProperty.Register("TextRotation", typeof(double), typeof(MovementVehicleODText), null);
        public double TextRotation
        {
            get { return (double)GetValue(TextRotationProperty); }
            set { SetValue(TextRotationProperty, value); }
        }
    }
}
