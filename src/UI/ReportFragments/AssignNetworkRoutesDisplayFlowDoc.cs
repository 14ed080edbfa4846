/*
 * Registers four WPF dependency properties owned by this flow-document type, holding movement
 * display info, a class number and two display flags.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments
{
    namespace AssignNetworkRoutesReportFragments
    {
        /// <summary>
        /// Interaction logic for AssignNetworkRoutesDisplayFlowDoc.xaml
        /// </summary>
        public partial class AssignNetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
        {       
            #region Constructor only declared to allow dependency properties

            /// <summary>
            /// Runs once before the type is first used, and WPF throws if the same name is
            /// registered twice for one owner type, so these registrations must not be repeated
            /// elsewhere.
            /// </summary>
            static AssignNetworkRoutesDisplayFlowDoc()
            {
                // With null metadata there is no change callback, so each property starts at its
                // type's default: null here, 0 for MCClass, false for both flags.
                MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(AssignNetworkRoutesDisplayFlowDoc), null);
                MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(AssignNetworkRoutesDisplayFlowDoc), null);
                ShowArrivalValuesProperty = DependencyProperty.Register("ShowArrivalValues", typeof(bool), typeof(AssignNetworkRoutesDisplayFlowDoc), null);
                ShowInputValuesProperty = DependencyProperty.Register("ShowInputValues", typeof(bool), typeof(AssignNetworkRoutesDisplayFlowDoc), null);
            }

            #endregion
        }
    }
}
