/*
 * Wizard dialog base that keeps its BaseWizardViewModel in a dependency property, so templates and
 * bindings can reach it. The constructor sets that property, and the static constructor makes the
 * dialog look up its default style by its own type rather than its base dialog's.
 */
using System.Windows;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    public class MasterSIProjectDBBasedWizardDialog : MasterSIProjectDBBasedDialog
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(BaseWizardViewModel), typeof(MasterSIProjectDBBasedWizardDialog),
                new PropertyMetadata());

        static MasterSIProjectDBBasedWizardDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterSIProjectDBBasedWizardDialog),
                new FrameworkPropertyMetadata(typeof(MasterSIProjectDBBasedWizardDialog)));
        }

        public MasterSIProjectDBBasedWizardDialog(BaseWizardViewModel vm)
        {
            ViewModel = vm;
        }

        #region Push button commands

        protected override bool DoValidateChanges()
        {
            // Validation of changes always passes at this level; a derived dialog can override it
            // to add its own checks.
            return true;
        }

        public BaseWizardViewModel ViewModel
        {
            get => (BaseWizardViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        #endregion
    }
}
