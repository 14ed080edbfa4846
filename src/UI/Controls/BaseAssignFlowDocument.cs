/*
 * An abstract WPF FlowDocument base for reports built from an AssignScheme dependency property.
 * Setting the property moves the layout-changed subscription from the old scheme to the new one.
 * When that event fires, content is rebuilt through the abstract CreateDocumentContent. Subclasses
 * can also show or hide a row at the top of a row group, depending on the license manager's trial
 * flag.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI;
using System;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Base class for Assign Result Reports as FlowDocument.
    /// </summary>
    public abstract class BaseAssignFlowDocument : BaseFlowDocument, IDisposable
    {
        /// <summary>
        /// Whether the page shows balloon tips on its display, as the page's XAML sets it.
        /// </summary>
        public bool ShowBalloon { get; set; } = true;

        #region Constructor

        static BaseAssignFlowDocument()
        {
            // The change callback forwards to a virtual instance method, so subclasses can extend
            // how a scheme swap is handled.
            AssignSchemeProperty = DependencyProperty.Register("AssignScheme",
                typeof(AssignScheme), typeof(BaseAssignFlowDocument),
                new PropertyMetadata(new PropertyChangedCallback((s, e) =>
                {
                    ((BaseAssignFlowDocument)s).AssignSchemePropertyChanged(e);
                })));
        }

        public BaseAssignFlowDocument()
        {
            // An infinite column width makes the document lay its content out as a single column.
            ColumnWidth = Double.PositiveInfinity;
        }
        #endregion


        #region Properties

        public static DependencyProperty AssignSchemeProperty;
        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        protected virtual void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            AssignScheme oldScheme = e.OldValue as AssignScheme;
            if (oldScheme != null)
            {
                // Detaching from the previous scheme stops it from triggering rebuilds of this
                // document after being replaced.
                oldScheme.AssignSchemeLayoutChanged -= Network_NetworkLayoutChanged;
            }

            if (AssignScheme != null)
            {
                AssignScheme.AssignSchemeLayoutChanged += Network_NetworkLayoutChanged;
            }
        }
        #endregion


        #region Settings and overridables

        protected override bool IsEnabledCore => true;

        protected abstract void CreateDocumentContent();
        #endregion


        #region IDisposable implementation

        public virtual void Dispose() { }
        #endregion


        #region Events

        protected virtual void Network_NetworkLayoutChanged(object sender, EventArgs e)
        {
            // Only classes that derive directly from this one rebuild here; deeper subclasses must
            // override this handler to rebuild.
            if (GetType().BaseType == typeof(BaseAssignFlowDocument))
            {
                CreateDocumentContent();
            }
        }
        #endregion


        protected virtual void CheckUnlicensedTextVisibility(TableRow row,
                          TableRowGroup rowgroup)
        {
            if (row != null)
            {
                // A null row or row group leaves the rows untouched.
                if (rowgroup == null) return;

                if ((bool)LicenseManagerSingleton.Instance.GetValue(
                            LicenseManagerSingleton.IsTrialProperty))
                {
                    // In trial mode the Contains check keeps the row from being inserted twice.
                    if (rowgroup.Rows.Contains(row)) return;
                }
                else
                {
                    // When not in trial mode, the row is removed rather than shown.
                    rowgroup.Rows.Remove(row);
                    return;
                }
            }
            else
            {
                return;
            }

            // This is reached only in trial mode when the row is absent, and it puts the row
            // first.
            rowgroup.Rows.Insert(0, row);
        }


        protected void CreateDocumentContent_Thread() { }
    }
}
