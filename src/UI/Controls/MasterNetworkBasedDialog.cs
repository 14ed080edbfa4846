/*
 * Base dialog for editing one Network. It keeps the network, tracks which control last took
 * quick-input focus, and adds the network's ID and name to the window title once content is
 * rendered. On accept it marks the network modified, removes stale outputs, then either starts
 * processing through the owning MainWindow or raises an output-changed notice. Subclasses react to
 * property changes through the virtual callbacks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using Ribbon = System.Windows.Controls.Ribbon.Ribbon;

namespace AlroVex.SI.UI.Controls;

public class MasterNetworkBasedDialog : MasterSIProjectDBBasedDialog
{

    #region Static fields

    /// <summary>
    /// Static, so one set of these lookups is shared by every instance of every dialog derived from
    /// this class.
    /// </summary>
    public static Dictionary<string, object> list_AllNetworks = new Dictionary<string, object>();
    public static Dictionary<string, object> list_AllNetworkSites = new Dictionary<string, object>();
    public static Dictionary<string, object> list_AllRoutes = new Dictionary<string, object>();
    public static Dictionary<string, object> list_AllNetworksAllRoutes = new Dictionary<string, object>();

    #endregion

    #region Dependency Properties

    public static readonly DependencyProperty NetworkProperty = DependencyProperty.Register(
        nameof(Network), typeof(Network), typeof(MasterNetworkBasedDialog),
        new UIPropertyMetadata(null, NetworkPropertyChanged));

    public static readonly DependencyProperty PreviousFocusedControlProperty =
        DependencyProperty.Register(
            nameof(PreviousFocusedControl), typeof(Control), typeof(MasterNetworkBasedDialog),
            new UIPropertyMetadata(null, PreviousFocusedControlPropertyChanged));

    public static readonly DependencyProperty IsQuickInputEnabledProperty = DependencyProperty.Register(
        nameof(IsQuickInputEnabled), typeof(bool), typeof(MasterNetworkBasedDialog),
        new UIPropertyMetadata(null));

    #endregion

    #region Dependency Property Static Callbacks

    /// <summary>
    /// The static callbacks forward each change to the instance's virtual method, so subclasses
    /// override an instance member instead of registering metadata again.
    /// </summary>
    private static void NetworkPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        (obj as MasterNetworkBasedDialog)?.NetworkPropertyChanged(args);
    }

    private static void PreviousFocusedControlPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        (obj as MasterNetworkBasedDialog)?.PreviousFocusedControlPropertyChanged(args);
    }

    #endregion

    #region Properties

    public Network Network
    {
        get => (Network)GetValue(NetworkProperty);
        set => SetValue(NetworkProperty, value);
    }

    public Control PreviousFocusedControl
    {
        get => (Control)GetValue(PreviousFocusedControlProperty);
        set => SetValue(PreviousFocusedControlProperty, value);
    }

    public bool IsQuickInputEnabled
    {
        get => (bool)GetValue(IsQuickInputEnabledProperty);
        set => SetValue(IsQuickInputEnabledProperty, value);
    }

    #endregion

    #region Dependency Property Callbacks

    protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    protected virtual void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// A quick-input target that gains focus becomes PreviousFocusedControl, and quick input is
    /// turned on. Losing focus turns quick input off but keeps the remembered control.
    /// </summary>
    protected virtual void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
    {
        PreviousFocusedControl = sender as Control;
        IsQuickInputEnabled = true;
    }

    protected virtual void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
    {
        IsQuickInputEnabled = false;
    }

    #endregion

    #region Protected methods

    protected override void OnContentRendered(EventArgs e)
    {
        if (Network != null)
        {
            // Names longer than 50 characters are cut to their first 50. For NetworkID 7 and name
            // "North", the title gets " - [7] North" appended.
            Title += " - [" + Network.NetworkID + "] " +
                     (Network.Name.Length > 50 ? Network.Name.Remove(50) : Network.Name);
        }

        base.OnContentRendered(e);
    }

    #endregion

    #region Internal methods

    internal virtual bool OverrideProcessCheck()
    {
        return false;
    }

    #endregion

    #region Private methods

    protected override bool DoValidateChanges()
    {
        return true;
    }

    protected override void DoAcceptChanges()
    {
        // DialogEdited is read once here and the same value drives all three later checks.
        bool dialogEdited = DialogEdited;
        bool isRouteOutputOptionsDialog = this is NetworkRouteOutputOptionsDialog;

        if (dialogEdited)
        {
            Network.IsModified = true;

            // Outputs are removed here only when the process button was not clicked, or when this
            // is a NetworkDataWindow. The route output options dialog never removes them.
            if ((!_isProcessButtonClicked || this is NetworkDataWindow) && !isRouteOutputOptionsDialog)
            {
                Network.RemoveOutput(false, true);
            }
        }

        // This runs whether or not this dialog was edited, and before the base accept.
        Network.Project.RemoveOutputsOfEditedObjects();
        base.DoAcceptChanges();

        if (_isProcessButtonClicked)
        {
            if (Owner is MainWindow mw)
            {
                // The route output options dialog still sets the processing status but skips
                // ProcessNetwork.
                mw.ApplicationStatus = 1;    // Processing

                if (!isRouteOutputOptionsDialog)
                {
                    mw.ProcessingEngine.ProcessNetwork(mw, Network);
                }
            }
        }
        else if (dialogEdited && !isRouteOutputOptionsDialog)
        {
            Network.NotifyNetworkOutputChanged();
        }

        if (dialogEdited)
        {
            Network.NotifyChangesSubmitted(false);
        }
    }

    protected override void DoRejectChanges()
    {
        // The base rejection runs first, and the network is told about rejected changes only if
        // the dialog was edited.
        base.DoRejectChanges();

        if (DialogEdited)
        {
            Network.NotifyChangesRejected();
        }
    }

    protected override void ProjectContextPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.ProjectContextPropertyChanged(args);
    }

    #endregion
}
