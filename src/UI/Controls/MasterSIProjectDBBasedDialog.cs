/*
 * Base class for modal dialogs that edit the shared SIProjectDB held by the main window. On
 * activation it takes the main window's project context and opens an edit with BeginEdit. Accept
 * commits through MainWindow.SubmitDataChanges and then EndEdit, while reject calls CancelEdit.
 * Binding source updates mark the dialog edited and pass changes on data-layer objects to the
 * DataPropertyUpdated hook.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
    public abstract class MasterSIProjectDBBasedDialog : MasterDialog
    {
        #region public static dependency properties

        public static readonly DependencyProperty ProjectContextProperty =
            DependencyProperty.Register("ProjectContext", typeof(SIProjectDB), typeof(MasterSIProjectDBBasedDialog), new UIPropertyMetadata(null, ProjectContextPropertyChanged));
        /// <summary>
        /// Static change callback required by the dependency property system; it forwards to the
        /// virtual instance hook so derived dialogs can react.
        /// </summary>
        private static void ProjectContextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MasterSIProjectDBBasedDialog).ProjectContextPropertyChanged(args);
        }
        #endregion

        private MainWindow _mainWindow;
        public MasterSIProjectDBBasedDialog()
            : base()
        {
            // SourceUpdated is raised only for bindings that set NotifyOnSourceUpdated, so only
            // those bindings mark the dialog edited.
            SourceUpdated += DialogSourceUpdated;
        }
        #region protected virtual methods

        protected virtual void DialogSourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            if (!DialogEdited)
            {
                DialogEdited = true;
            }
            // Resolves the binding behind the changed target property to find the actual source
            // object and property name.
            var bindingExpression = System.Windows.Data.BindingOperations.GetBindingExpression(e.TargetObject, e.Property);
            if (bindingExpression != null)
            {
                var dataSource = bindingExpression.ResolvedSource;
                if (dataSource != null)
                {
                    var sourceType = dataSource.GetType();
                    var sourcePropertyName = bindingExpression.ResolvedSourcePropertyName;
                    // Only sources whose type lives in the AlroVex.SI.Data namespace reach
                    // DataPropertyUpdated; the dialog is still marked edited for any source.
                    if (sourceType.Namespace.StartsWith("AlroVex.SI.Data"))
                    {
                        DataPropertyUpdated(sourceType.Name, dataSource, sourcePropertyName);
                    }
                }
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The owner window is resolved once and cached; the application's main window is the
            // fallback when the owner is not a MainWindow.
            if (_mainWindow == null)
            {
                if (this.Owner is MainWindow)
                    _mainWindow = (MainWindow)this.Owner;
                else
                    _mainWindow = Application.Current.MainWindow as MainWindow;
            }
            if (_mainWindow == null)
            {
                // ----- This should never happen
                throw new InvalidOperationException();
            }
            // Activation can happen many times, so BeginEdit runs only when no context is set yet.
            // A context assigned before the first activation is kept and gets no BeginEdit here.
            if (ProjectContext == null)
            {
                ProjectContext = _mainWindow.ProjectContext;
                ProjectContext.BeginEdit();
            }
        }

        protected override bool OnApplyDialogCommandExecuted(ExecutedRoutedEventArgs args)
        {
            bool submitBySubButton = base.OnApplyDialogCommandExecuted(args);
            // _isSubmitChangeOK holds the outcome of the last DoAcceptChanges submit. After a
            // successful submit, EndEdit has closed the edit, so BeginEdit starts a new one for
            // later changes.
            if (_isSubmitChangeOK && submitBySubButton)
            {
                ProjectContext.BeginEdit();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Recursively walks visible logical children. Validated boxes are checked through
        /// Validation.GetHasError and are not walked into; other visible elements are searched
        /// further. Non-UIElement children, such as text content, are skipped.
        /// </summary>
        protected virtual bool HasInputError(DependencyObject obj)
        {
            foreach (var current in LogicalTreeHelper.GetChildren(obj))
            {
                var cUIElement = current as UIElement;
                if (cUIElement?.Visibility == Visibility.Visible)
                {
                    var validatedNumericBox = current as ValidatedNumericBox;
                    var validatedIDBox = current as ValidatedIDBox;

                    if (validatedNumericBox != null && Validation.GetHasError(validatedNumericBox) ||
                        validatedIDBox != null && Validation.GetHasError(validatedIDBox))
                    {
                        return true;
                    }

                    if (validatedNumericBox == null && validatedIDBox == null && HasInputError(cUIElement))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Properties
        public SIProjectDB ProjectContext
        {
            get { return (SIProjectDB)GetValue(ProjectContextProperty); }
            set { SetValue(ProjectContextProperty, value); }
        }
        #endregion

        protected override void DoAcceptChanges()
        {
            // Does nothing when there is no context or neither edit flag is set.
            if (ProjectContext != null && (DialogEdited || DialogEdited_Minor))
            {
                _isSubmitChangeOK = _mainWindow.SubmitDataChanges(null);
                if (_isSubmitChangeOK)
                {
                    ProjectContext.EndEdit();
                    DialogEdited = false;
                    DialogEdited_Minor = false;
                }
                else
                {
                    // On failure, the edit is rolled back and an exception is thrown; the edit
                    // flags stay set.
                    _isProcessButtonClicked = false;
                    ProjectContext.CancelEdit();
                    throw new Exception("Submit Data Changes Failed.");
                }
            }
        }

        protected override void DoRejectChanges()
        {
            // Only discards pending changes when something was edited.
            if (ProjectContext != null && (DialogEdited || DialogEdited_Minor))
            {
                ProjectContext.CancelEdit();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// Empty hook for derived dialogs, called whenever ProjectContext changes, including the
        /// first assignment in OnActivated.
        /// </summary>
        protected virtual void ProjectContextPropertyChanged(DependencyPropertyChangedEventArgs args)
        {

        }

        /// <summary>
        /// Empty hook that receives the source type's short name, the source object and the bound
        /// property name.
        /// </summary>
        protected virtual void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
        {

        }
    }
}
