/*
 * Provides a button that opens its ActionMenu context menu and applies the value selected in its
 * Target combo box to a wider scope. Menu items execute ApplyToCommand with an enumSIApplyToModes
 * parameter, and a class-wide handler on ContextMenu receives them. The handler finds the button
 * through the menu's PlacementTarget and takes the property name from the combo box's
 * SelectedValue binding path. It resolves the bound item from the combo box's DataContext.
 * Depending on the mode it then calls one of the item's apply methods, records the item in one of
 * three static dictionaries keyed by property name, or does both, sometimes only after a
 * confirmation dialog whose "do not show again" choice is saved into user options.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    public class ApplyToComboBox : Button
    {
        /// <summary>
        /// Shared by every instance: maps a property name to the latest item applied in
        /// AllSitesAllLegs mode, so a second apply for the same property replaces the entry. This
        /// class only writes these dictionaries and never reads or clears them.
        /// </summary>
        public static Dictionary<string, object> list_AllSitesAllLegs;
        /// <summary>
        /// Property name to the latest item applied in AllSitesAllLanes mode, written only after
        /// the apply has gone ahead.
        /// </summary>
        public static Dictionary<string, object> list_AllSitesAllLanes;
        /// <summary>
        /// Property name to the latest item recorded in SitesOnly mode, including capacity-model
        /// changes that the user did not cancel.
        /// </summary>
        public static Dictionary<string, object> list_AllSites;

        /// <summary>
        /// Menu opened by OnClick; its items must execute ApplyToCommand, because the handler finds
        /// this button through the menu's PlacementTarget.
        /// </summary>
        public static readonly DependencyProperty ActionMenuProperty;
        /// <summary>
        /// Combo box whose SelectedValue must have a Binding: the handler reads its Path as the
        /// property name without checking for null.
        /// </summary>
        public static readonly DependencyProperty TargetProperty;

        private static RoutedCommand _applyToCommand;
        /// <summary>
        /// Registered as a bubbling routed event, but nothing in this class raises it.
        /// </summary>
        public static readonly RoutedEvent ApplyToEvent;

        public static RoutedCommand ApplyToCommand
        {
            get
            {
                return _applyToCommand;
            }
        }

        static ApplyToComboBox()
        {
            list_AllSitesAllLegs = new Dictionary<string, object>();
            list_AllSitesAllLanes = new Dictionary<string, object>();
            list_AllSites = new Dictionary<string, object>();

            ActionMenuProperty = DependencyProperty.Register("ActionMenu", typeof(ContextMenu), typeof(ApplyToComboBox), new UIPropertyMetadata(null));
            TargetProperty = DependencyProperty.Register("Target", typeof(ComboBox), typeof(ApplyToComboBox), new UIPropertyMetadata(null));
            ApplyToEvent = EventManager.RegisterRoutedEvent("ApplyTo", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ApplyToComboBox));

            // Makes WPF look up the default style for ApplyToComboBox instead of Button, so the
            // control uses its own template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ApplyToComboBox), new FrameworkPropertyMetadata(typeof(ApplyToComboBox)));

            InitializeCommands();
        }

        private static void InitializeCommands()
        {
            _applyToCommand = new RoutedCommand("ApplyToCommand", typeof(ApplyToComboBox));
            // The binding is on the ContextMenu type, so any context menu can route this command
            // here; the PlacementTarget cast in the handler returns early for menus not opened by
            // this button.
            CommandManager.RegisterClassCommandBinding(typeof(ContextMenu), new CommandBinding(_applyToCommand, OnApplyToCommand));
        }

        /// <summary>
        /// Walks up the visual tree until it finds a MasterSiteBasedDialog; if there is none, the
        /// loop ends with visual null and the method returns null.
        /// </summary>
        private static MasterSiteBasedDialog GetParentDialog(DependencyObject visual)
        {
            while (visual != null)
            {
                if (visual is MasterSiteBasedDialog) return visual as MasterSiteBasedDialog;
                visual = VisualTreeHelper.GetParent(visual);
            }

            return visual as MasterSiteBasedDialog;
        }

        /// <summary>
        /// Shows a modal DoNotShowAgainMsgDialog whose text is the string resource named by msg. It
        /// returns true only when the user clicks YES and false for NO or any other result. showMsg
        /// receives the dialog's ShowConfirmationMsg so that callers can store whether to prompt
        /// again.
        /// </summary>
        private static bool showConfirmMessage(string msg, object control, out bool showMsg)
        {
            DoNotShowAgainMsgDialog dlg = new(Application.Current.TryFindResource(msg) as string);

            // Owning the dialog by the enclosing MasterSiteBasedDialog keeps the prompt modal over
            // that window.
            dlg.Owner = GetParentDialog(control as DependencyObject);
            dlg.ShowDialog();
            showMsg = dlg.ShowConfirmationMsg;

            GeneralPurposeModelDialog.DlgResults result = dlg.ButtonClicked;

            switch (result)
            {
                // Confirming marks the owning dialog as edited before reporting success.
                case GeneralPurposeModelDialog.DlgResults.YES:
                    (dlg.Owner as MasterSiteBasedDialog).DialogEdited = true;
                    return true;

                case GeneralPurposeModelDialog.DlgResults.NO:
                    return false;
            }

            return false;
        }

        private static void OnApplyToCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // sender is the context menu, because the command binding is registered on the
            // ContextMenu class.
            ApplyToComboBox thisApplyButton = (sender as ContextMenu).PlacementTarget as ApplyToComboBox;

            if (thisApplyButton == null)
                return;

            if (thisApplyButton.Target == null)
                return;

            // The binding path becomes the property name. For example, a SelectedValue bound to
            // "Arrival_type" yields "Arrival_type", which the branches below compare against.
            string propertyName = BindingOperations.GetBinding(thisApplyButton.Target, System.Windows.Controls.Primitives.Selector.SelectedValueProperty).Path.Path;
            object collectionViewCurrentItem;

            // With a collection as DataContext, the default view's CurrentItem is used, so the
            // apply acts on the row that is current in that view; otherwise the DataContext object
            // itself is the item.
            if (thisApplyButton.Target.DataContext is IEnumerable)
                collectionViewCurrentItem = CollectionViewSource.GetDefaultView(thisApplyButton.Target.DataContext).CurrentItem;
            else
                collectionViewCurrentItem = thisApplyButton.Target.DataContext;

            // Reached when the collection view has no current item or the DataContext is null.
            if (collectionViewCurrentItem == null)
                throw new Exception("No binding target to Apply To");

            // e.Parameter must be a boxed enumSIApplyToModes; any other type fails the unboxing
            // cast.
            enumSIApplyToModes mode = (enumSIApplyToModes)e.Parameter;
            bool showMsg;

            switch (mode)
            {
                // Three property names are gated by their own user option. When the option is set,
                // the user is prompted and the item is applied only on YES, then the option takes
                // the dialog's showMsg. When the option is off, the item is applied directly.
                // Every other property is applied without a prompt.
                case enumSIApplyToModes.Intersection:
                    if (!(collectionViewCurrentItem is IApplyToIntersection))
                        return;

                    // Matching depends on the string resource value being exactly the binding path
                    // text, because Equals is case-sensitive and ordinal.
                    if (propertyName.Equals(SIResourceManager.GetStringResource("numericdataitem_shortlanetype")))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_short_lanes_to_full_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextShortLaneTypeIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                                (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                            // Runs whatever the answer was, so ticking "do not show again" also
                            // takes effect after a NO.
                            UserSettingsManager.UserOptions.Show_all_short_lanes_to_full_confirmation = showMsg;
                        }
                        else
                            (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                    }
                    else if (propertyName.Equals(SIResourceManager.GetStringResource("numericdataitem_lanemovtype")))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_lane_types_normal_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextLaneTypeIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                                (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                            UserSettingsManager.UserOptions.Show_all_lane_types_normal_confirmation = showMsg;
                        }
                        else
                            (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                    }
                    else if (propertyName.Equals("Arrival_type"))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_arrival_types_three_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextArrivalIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                                (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                            UserSettingsManager.UserOptions.Show_all_arrival_types_three_confirmation = showMsg;
                        }
                        else
                            (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                    }
                    else
                        (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                    return;

                // Mirrors the Intersection branch, with the same options and prompts, but requires
                // IApplyToLeg and calls ApplyToLeg.
                case enumSIApplyToModes.Leg:
                    if (!(collectionViewCurrentItem is IApplyToLeg))
                        return;

                    if (propertyName.Equals(SIResourceManager.GetStringResource("numericdataitem_shortlanetype")))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_short_lanes_to_full_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextShortLaneTypeIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                                (collectionViewCurrentItem as IApplyToLeg).ApplyToLeg(propertyName);
                            UserSettingsManager.UserOptions.Show_all_short_lanes_to_full_confirmation = showMsg;
                        }
                        else
                            (collectionViewCurrentItem as IApplyToLeg).ApplyToLeg(propertyName);
                    }
                    else if (propertyName.Equals(SIResourceManager.GetStringResource("numericdataitem_lanemovtype")))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_lane_types_normal_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextLaneTypeIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                                (collectionViewCurrentItem as IApplyToLeg).ApplyToLeg(propertyName);
                            UserSettingsManager.UserOptions.Show_all_lane_types_normal_confirmation = showMsg;
                        }
                        else
                            (collectionViewCurrentItem as IApplyToLeg).ApplyToLeg(propertyName);
                    }
                    else if (propertyName.Equals("Arrival_type"))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_arrival_types_three_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextArrivalIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                                (collectionViewCurrentItem as IApplyToLeg).ApplyToLeg(propertyName);
                            UserSettingsManager.UserOptions.Show_all_arrival_types_three_confirmation = showMsg;
                        }
                        else
                            (collectionViewCurrentItem as IApplyToLeg).ApplyToLeg(propertyName);
                    }
                    else
                        (collectionViewCurrentItem as IApplyToLeg).ApplyToLeg(propertyName);
                    return;

                // No confirmation here: items that are not IApplyToIntersection are ignored, and
                // applied items are recorded as the latest for their property.
                case enumSIApplyToModes.AllSitesAllLegs:
                    if (collectionViewCurrentItem is IApplyToIntersection)
                    {
                        (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                        list_AllSitesAllLegs[propertyName] = collectionViewCurrentItem;
                    }
                    return;

                // Accepts only IApplyToLeg items but applies through ApplyToIntersection, then
                // records the item in list_AllSitesAllLanes. The three gated properties return
                // inside their prompt blocks. When their option is off they fall through to the
                // unconditional apply at the end of the case.
                case enumSIApplyToModes.AllSitesAllLanes:
                    if (!(collectionViewCurrentItem is IApplyToLeg))
                        return;

                    if (propertyName.Equals(SIResourceManager.GetStringResource("numericdataitem_shortlanetype")))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_short_lanes_to_full_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextShortLaneTypeIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                            {
                                (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                                list_AllSitesAllLanes[propertyName] = collectionViewCurrentItem;
                            }
                            UserSettingsManager.UserOptions.Show_all_short_lanes_to_full_confirmation = showMsg;
                            // This early return prevents falling through to the unconditional
                            // apply below, which would otherwise apply the value even after the
                            // user answered NO.
                            return;
                        }
                    }
                    else if (propertyName.Equals(SIResourceManager.GetStringResource("numericdataitem_lanemovtype")))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_lane_types_normal_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextLaneTypeIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                            {
                                (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                                list_AllSitesAllLanes[propertyName] = collectionViewCurrentItem;
                            }
                            UserSettingsManager.UserOptions.Show_all_lane_types_normal_confirmation = showMsg;
                            return;
                        }
                    }
                    else if (propertyName.Equals("Arrival_type"))
                    {
                        if (UserSettingsManager.UserOptions.Show_all_arrival_types_three_confirmation)
                        {
                            if (showConfirmMessage("msgboxtextArrivalIntAndAllSitesConfirmation", thisApplyButton, out showMsg))
                            {
                                (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                                list_AllSitesAllLanes[propertyName] = collectionViewCurrentItem;
                            }
                            UserSettingsManager.UserOptions.Show_all_arrival_types_three_confirmation = showMsg;
                            return;
                        }
                    }

                    (collectionViewCurrentItem as IApplyToIntersection).ApplyToIntersection(propertyName);
                    // Reached by ungated properties and by gated ones whose confirmation option is
                    // off.
                    list_AllSitesAllLanes[propertyName] = collectionViewCurrentItem;
                    return;

                // An item may implement both interfaces, in which case both blocks run for the
                // same property name.
                case enumSIApplyToModes.SitesOnly:
                    if (collectionViewCurrentItem is IAllSites)
                    {
                        // Controltype is only recorded for later use; other properties of an
                        // IAllSites item are applied to all sites straight away.
                        if (propertyName.Equals("Controltype"))
                            list_AllSites[propertyName] = collectionViewCurrentItem;
                        else
                            (collectionViewCurrentItem as IAllSites).ApplyToAllSites(propertyName);
                    }

                    if (collectionViewCurrentItem is IAllSitesModelParameter)
                    {
                        if (propertyName.Equals("Rou_capacity_model"))
                        {
                            if (UserSettingsManager.UserOptions.Show_capacity_model_confirmation)
                            {
                                // The dialog is built from the item's current Rou_capacity_model,
                                // so the item must also be a Site_modelsetting for this cast to
                                // succeed.
                                AlroVex.SI.UI.Windows.ConfirmCapacityModelDialog dlg =
                                new((collectionViewCurrentItem as Site_modelsetting).Rou_capacity_model)
                                { Owner = GetParentDialog(thisApplyButton) };

                                dlg.ShowDialog();
                                GeneralPurposeModelDialog.DlgResults result = dlg.ButtonClicked;
                                // Any result other than CANCEL records the item. Unlike
                                // showConfirmMessage, this dialog writes nothing back to
                                // Show_capacity_model_confirmation.
                                if (result != GeneralPurposeModelDialog.DlgResults.CANCEL)
                                    list_AllSites[propertyName] = collectionViewCurrentItem;
                            }
                            else
                                list_AllSites[propertyName] = collectionViewCurrentItem;
                        }
                        else
                            list_AllSites[propertyName] = collectionViewCurrentItem;
                    }
                    return;

                default:
                    // Modes without a case fail loudly instead of being ignored.
                    throw new Exception();
            }
        }

        public ContextMenu ActionMenu
        {
            get { return (ContextMenu)this.GetValue(ActionMenuProperty); }
            set { this.SetValue(ActionMenuProperty, value); }
        }

        public ComboBox Target
        {
            get { return (ComboBox)this.GetValue(TargetProperty); }
            set { this.SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Runs base.OnClick first, so Click handlers and any bound Command fire before the menu
        /// opens.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();

            if (ActionMenu != null)
            {
                // PlacementTarget is set before IsOpen so the menu is positioned at this button
                // and the command handler can find the button from the menu.
                ActionMenu.PlacementTarget = this;
                ActionMenu.IsOpen = true;
            }
        }
    }
}
