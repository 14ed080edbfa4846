/*
 * Declares the geometry dialog's routed commands, its layout-editing dependency property and a set
 * of site filter predicates. The seven RoutedCommand fields are static, so every dialog instance
 * shares the same command objects. Each of the thirty-six IsCompatibleSite methods applies the
 * same test. A candidate site passes only when its Units equal Site.Units and its
 * IsInputDataCompatible flag is true. The predicates read Site each time they run, so their answer
 * follows whatever Site holds at that moment.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using Xceed.Wpf.Toolkit;

namespace AlroVex.SI.UI.Windows {
    public partial class GeometryDialog : MasterSiteBasedDialog {

        #region Fields

        /// <summary>
        /// Each command is built from a name string and the owner type GeometryDialog. Bindings and
        /// handlers refer to these static instances, so replacing a field with a new RoutedCommand
        /// would detach anything already bound to the old one.
        /// </summary>
        public static readonly RoutedCommand AddApproachLaneToLeftCommand = new("AddApproachLaneToLeft", typeof(GeometryDialog));
        public static readonly RoutedCommand AddApproachLaneToRightCommand = new("AddApproachLaneToRight", typeof(GeometryDialog));
        public static readonly RoutedCommand AddExitLaneToLeftCommand = new("AddExitLaneToLeft", typeof(GeometryDialog));
        public static readonly RoutedCommand AddExitLaneToRightCommand = new("AddExitLaneToRight", typeof(GeometryDialog));
        public static readonly RoutedCommand AddStripIslandToLeftCommand = new("AddStripIslandToLeft", typeof(GeometryDialog));
        public static readonly RoutedCommand AddStripIslandToRightCommand = new("AddStripIslandToRight", typeof(GeometryDialog));
        /// <summary>
        /// Unlike the six Add commands above, which come in left and right pairs, DeleteLegItem has
        /// no direction variant.
        /// </summary>
        public static readonly RoutedCommand DeleteLegItem = new("DeleteLegItem", typeof(GeometryDialog));
        /// <summary>
        /// This is registered under the name "IsLayoutEditing" with GeometryDialog as owner.
        /// Because the PropertyMetadata default is true, an instance that never sets the property
        /// reads as editing. Any CLR wrapper or XAML binding for it must use that same name string.
        /// </summary>
        public static readonly DependencyProperty IsLayoutEditingProperty = DependencyProperty.Register("IsLayoutEditing", typeof(bool), typeof(GeometryDialog), new PropertyMetadata(true));
        #endregion

        #region Site Filters

        /// <summary>
        /// Units are compared first, and &amp;&amp; short-circuits, so IsInputDataCompatible is
        /// never read for a site whose Units differ. For example, matching Units with
        /// IsInputDataCompatible false returns false, and matching Units with true returns true. A
        /// null s throws when s.Units is read.
        /// </summary>
        private bool IsCompatibleSite1(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        /// <summary>
        /// This has the same body as IsCompatibleSite1. A change to the compatibility rule has to
        /// be made in each of these methods for them to keep giving the same answer.
        /// </summary>
        private bool IsCompatibleSite2(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite3(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite4(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite5(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite6(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite7(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite8(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite9(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite10(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite11(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite12(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite13(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite14(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite15(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite16(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite17(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite18(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite19(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite20(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite21(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite22(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite23(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite24(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite25(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite26(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite27(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite28(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite29(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite30(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite31(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite32(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite33(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite34(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        private bool IsCompatibleSite35(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        /// <summary>
        /// Like the other predicates, this uses no dialog state besides Site. Its result for a
        /// given s changes only when Site or that site's own Units and IsInputDataCompatible values
        /// change.
        /// </summary>
        private bool IsCompatibleSite36(Site s) {
            return s.Units == Site.Units && s.IsInputDataCompatible;
        }

        #endregion

    }
}
