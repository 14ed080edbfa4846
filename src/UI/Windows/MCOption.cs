/*
 * Pairs an integer MC value with a Generate flag; only the flag is a dependency property, so
 * bindings see its changes but not MC's.
 */
using System.Windows;


namespace AlroVex.SI.UI.Windows
{
    public class MCOption : DependencyObject
    {
        /// <summary>
        /// Null metadata gives no change callback and a default of false.
        /// </summary>
        public static readonly DependencyProperty GenerateProperty = DependencyProperty.Register("Generate", typeof(bool), typeof(MCOption), null);

        public MCOption(int mc, bool gen)
        {
            MC = mc;
            Generate = gen;
        }

        public bool Generate { get => (bool)GetValue(GenerateProperty); set => SetValue(GenerateProperty, value); }


        private int _movementClass;

        public int MC { get => _movementClass; set => _movementClass = value; }
    }
}
