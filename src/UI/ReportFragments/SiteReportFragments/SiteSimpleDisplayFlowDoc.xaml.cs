/*
 * Builds a site report fragment as a flow document that holds one SiteSimpleDisplay and rebuilds
 * its content when the fragment template or the standard fragment settings change. Each rebuild
 * creates or refreshes the display first and then runs the base content step. Template changes
 * trigger a rebuild only once a Site is set. Disposal runs the base cleanup and then disposes and
 * clears the held display.
 */
using System;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteSimpleDisplayFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteSimpleDisplayFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Owned by this document; DisposeSiteSimpleDisplay disposes it and resets it to null.
        /// </summary>
        private SiteSimpleDisplay display;
        /// <summary>
        /// These properties are registered without metadata, so their defaults are 0, null, false
        /// and false.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register(nameof(MCClass), typeof(int), typeof(SiteSimpleDisplayFlowDoc));
        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register(nameof(MovementDisplayInfo), typeof(Res_movementdisplay), typeof(SiteSimpleDisplayFlowDoc));
        public static DependencyProperty ShowArrivalValuesProperty = DependencyProperty.Register(nameof(ShowArrivalValues), typeof(bool), typeof(SiteSimpleDisplayFlowDoc));
        public static DependencyProperty ShowInputValuesProperty = DependencyProperty.Register(nameof(ShowInputValues), typeof(bool), typeof(SiteSimpleDisplayFlowDoc));
        private bool isMovementDisplay;

        protected override void CreateDocumentContent()
        {
            // The display is brought up to date before the base content step runs.
            CreateOrRefreshDisplay();

            base.CreateDocumentContent();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldvalue = args.OldValue as Site;
            base.SitePropertyChanged(args);
            var newvalue = Site;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a Site there is nothing to build, so template changes are ignored until one
            // is set.
            if (Site is null)
            {
                return;
            }

            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Unlike template changes, this rebuild does not check for a Site first.
            CreateDocumentContent();
        }

        private void DisposeSiteSimpleDisplay()
        {
            try
            {
                // The type pattern matches only a non-null display, so a null field skips Dispose.
                switch (display)
                {
                    case SiteSimpleDisplay d:
                        d.Dispose();
                        break;
                    default:
                        break;
                }
            }
            catch { }
            finally
            {
                // Runs even if Dispose throws, so a repeated call finds null and does nothing.
                display = null;
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeSiteSimpleDisplay();
        }
    }
}
