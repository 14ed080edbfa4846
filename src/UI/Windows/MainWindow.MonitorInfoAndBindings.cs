/*
 * Declares a sequentially laid-out monitor information structure as a class for native calls, and
 * adds two window helpers. One attaches a filter handler to a CollectionViewSource looked up by
 * resource key. The other builds a CommandBinding, hooks its handlers, registers it on the window
 * and returns it.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Ribbon;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public MONITORINFO()
            {
                // Native code reads cbSize to know which layout it was given, so the constructor
                // stores the marshaled size of this class up front.
                cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            }
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        #region Layout ---------------------------------------------------------

        private void AddFilter(string resourceKey, FilterEventHandler filter)
        {
            // A missing key or a resource of another type is skipped without error.
            if (TryFindResource(resourceKey) is CollectionViewSource source)
                source.Filter += filter;
        }

        private CommandBinding AddCommandBinding(ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute = null)
        {
            var binding = new CommandBinding();
            binding.Executed += executed;
            // The CanExecute handler is optional and is only hooked when one is supplied.
            if (canExecute != null)
                binding.CanExecute += canExecute;
            CommandBindings.Add(binding);
            return binding;
        }

        #endregion Layout ------------------------------------------------------
    }

}
