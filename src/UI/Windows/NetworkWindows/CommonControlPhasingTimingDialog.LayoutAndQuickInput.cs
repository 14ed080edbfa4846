/*
 * Builds two matching grids of phase editors, one compact and one advanced, for the sites of the
 * selected control group, and copies the setting behind the last focused input to a wider scope on
 * request. Layout puts one editor of each kind per site into the same cell of both grids. It binds
 * them to the dialog's MCClass, which the list box selection sets, and it defers margin setup
 * until the editors have loaded. The quick input button works from PreviousFocusedControl. Gaining
 * focus enables the button only for a control on the same tab, and a click reads that control's
 * binding to find the record and property, asks the quick input dialog for a scope and writes the
 * value there. Losing focus clears the remembered control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq;
using System.Collections.Generic;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels.CCG;


namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// Rebuilds both grids: each group from ClusterSitesHorizontally becomes one row, its sites
        /// fill columns left to right, and the widest group sets the column count. As each group
        /// holds one site, three sites with LayoutX 50, 10 and 30 land in rows 0, 1 and 2 of column
        /// 0, giving 3 rows and 1 column of 300 units.
        /// </summary>
        private void Layout()
        {
            RemovePhaseEditors();

            if( Network == null )
                return;

            int lix = 0;
            int liy = 0;
            int li  = 0;

            // A site matches only when its control group is the selected one and not null, so with
            // no selected group no editors are created and both grids stay empty.
            IEnumerable<NetworkSite>[] lAllClusters = ClusterSitesHorizontally( Network.NetworkSites.Where( ns => ns.NetworkCCG == SelectedControlGroup && ns.NetworkCCG != null ) , 3 ).ToArray();

            for( int l = 0; l < lAllClusters.Length; l++ )
            {
                foreach( NetworkSite lNS in lAllClusters[ l ].OrderBy( static c => c.LayoutX ) )
                {
                    // The compact editor and the advanced editor below share a site, a phase and a
                    // grid cell, so the two grids line up cell for cell.
                    PhaseEditor loPE = new PhaseEditor( this )
                    {
                        Site                = lNS.Site ,
                        CurrentPhase        = SelectedPhase.SitePhases[ lNS.Site ] ,
                        RenderTransform     = new ScaleTransform( 0.3 , 0.3 )
                    };

                    // Each Loaded event checks whether the whole grid has loaded before margins
                    // are set.
                    loPE.Loaded += phaseEditor_Loaded;
                    // MCClass is bound to the dialog rather than assigned, so a later change, such
                    // as one from listboxMC, reaches every editor.
                    loPE.SetBinding( PhaseEditor.MCClassProperty , new Binding( "MCClass" ) { Source = this } );

                    Grid.SetColumn( loPE , lix );
                    Grid.SetRow( loPE , liy );

                    _ = siteGrid.Children.Add( loPE );

                    
                    PhaseAdvancedEditor loPAE = new PhaseAdvancedEditor( this )
                    {
                        Site             = lNS.Site ,
                        CurrentPhase     = SelectedPhase.SitePhases[ lNS.Site ] ,
                        RenderTransform  = new ScaleTransform( 0.28 , 0.28 )
                    };

                    loPAE.Loaded += phaseAdvanced_Loaded;
                    loPAE.SetBinding( PhaseAdvancedEditor.MCClassProperty , new Binding( "MCClass" ) { Source = this } );
                    loPAE.SetBinding( PhaseAdvancedEditor.SelectionProperty , new Binding( "AdvancedSelection" ) { Source = this } );

                    Grid.SetColumn( loPAE , lix );
                    Grid.SetRow( loPAE , liy );

                    _ = siteAdvancedGrid.Children.Add( loPAE );

                    lix++;
                }

                // li keeps the largest column count of any row; lix then restarts at column 0 for
                // the next row.
                if( li < lix )
                    li = lix;

                lix = 0; liy++;
            }

            // Rows and columns are added after all children, with fixed 300-unit cells; the row
            // and column values set on the children take effect once these definitions exist.
            for( int r = 0; r < liy; r++ )
            {
                siteGrid.RowDefinitions.Add( new RowDefinition { Height = new GridLength( 300 ) } );
                siteAdvancedGrid.RowDefinitions.Add( new RowDefinition { Height = new GridLength( 300 ) } );
            }

            for( int c = 0; c < li; c++ )
            {
                siteGrid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 300 ) } );
                siteAdvancedGrid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 300 ) } );
            }

            // Cast requires every child of siteGrid to be a PhaseEditor; margins are reset to zero
            // here and set for real once the editors have loaded.
            siteGrid.Children.Cast<PhaseEditor>().ToList().ForEach( static pe =>
            {
                pe.Margin = new Thickness( 0 );
            } );

            siteAdvancedGrid.Children.Cast<PhaseAdvancedEditor>().ToList().ForEach( static pae =>
            {
                pae.Margin = new Thickness( 0 );
            } );

            // Queued at Loaded priority, so margins are still set after layout when the Loaded
            // handlers never run, as with no editors; SetEditorMargins may therefore run more than
            // once.
            Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Loaded , new Action( () => { SetEditorMargins(); } ) );
            Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Loaded , new Action( () => { SetAdvancedEditorMargins(); } ) );

            ccgphaseSequenceSlidePanel.Refresh();
        }

        /// <summary>
        /// Margins are set only once every editor in siteGrid reports IsLoaded, so the last editor
        /// to load triggers the call; any exception, such as one from a child that is not a
        /// PhaseEditor, is swallowed and leaves margins to the call queued by Layout.
        /// </summary>
        private void phaseEditor_Loaded( object sender , RoutedEventArgs e )
        {
            try
            {
                if( siteGrid.Children.Cast<PhaseEditor>().All( static pe => pe.IsLoaded ) )
                    SetEditorMargins();
            }
            catch
            { }
        }

        /// <summary>
        /// Same check as phaseEditor_Loaded, for the advanced grid.
        /// </summary>
        private void phaseAdvanced_Loaded( object sender , RoutedEventArgs e )
        {
            try
            {
                if( siteAdvancedGrid.Children.Cast<PhaseAdvancedEditor>().All( static pae => pae.IsLoaded ) )
                    SetAdvancedEditorMargins();
            }
            catch
            { }
        }

        /// <summary>
        /// Yields each site as a group of its own, in ascending LayoutX order, so Layout puts one
        /// site on each row.
        /// </summary>
        private IEnumerable<IEnumerable<NetworkSite>> ClusterSitesHorizontally( IEnumerable<NetworkSite> networkSites , int maxClusters )
        {
            var orderedSites = networkSites.OrderBy( site => site.LayoutX );

            foreach( var site in orderedSites )
            {
                yield return [ site ];
            }
        }

        /// <summary>
        /// A null selection keeps the current MCClass; any other selected value must be a boxed int
        /// for the cast to work.
        /// </summary>
        private void listboxMC_SelectionChanged( object sender , SelectionChangedEventArgs e )
        {
            if( listboxMC.SelectedValue == null )
                return;

            MCClass = ( int ) listboxMC.SelectedValue;
        }

        protected override void QuickInputTarget_GotFocus( object sender , RoutedEventArgs e )
        {
            base.QuickInputTarget_GotFocus( sender , e );
        }

        protected override void QuickInputTarget_LostFocus( object sender , RoutedEventArgs e )
        {
            base.QuickInputTarget_LostFocus( sender , e );
        }

        /// <summary>
        /// Quick input is enabled only when the control focused before the button sits in the same
        /// TabItem as the button, so a setting from another tab is not offered.
        /// </summary>
        private void QuickInputButton_GotFocus( object sender , RoutedEventArgs e )
        {
            if( PreviousFocusedControl == null )
            {
                IsQuickInputEnabled = false;
                return;
            }

            if( PreviousFocusedControl.FindAncestor<TabItem>() == ( sender as Button ).FindAncestor<TabItem>() )
                IsQuickInputEnabled = true;
            else
                IsQuickInputEnabled = false;
        }

        /// <summary>
        /// Leaving the button forgets the remembered control, so a later click needs a fresh focus
        /// on an input first.
        /// </summary>
        private void QuickInputButton_LostFocus( object sender , RoutedEventArgs e )
        {
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        /// <summary>
        /// Applies the setting of the last focused control to the scope chosen in the quick input
        /// dialog: a sequence setting to the sequences, a phase setting to the phases and a
        /// control group setting to the control groups of the current group, of the network, of
        /// the networks in its folder or of all networks.
        /// </summary>
        private void QuickInputButton_Click( object sender , RoutedEventArgs e )
        {
            // Nothing is done without a remembered control and a selected group, since the quick
            // input dialog is set up with that group.
            if( PreviousFocusedControl == null || SelectedControlGroup == null )
                return;

            // The object behind the focused control; inside a list this is the current item
            object current_item = PreviousFocusedControl.DataContext is System.Collections.IEnumerable
                ? CollectionViewSource.GetDefaultView( PreviousFocusedControl.DataContext ).CurrentItem
                : PreviousFocusedControl.DataContext;

            // Determine which property the last focused control is bound to

            Binding binding = null;

            // ToggleButton covers check boxes and radio buttons; any other control type leaves
            // binding null and ends the handler below.
            if( PreviousFocusedControl is System.Windows.Controls.Primitives.ToggleButton )
                binding = BindingOperations.GetBinding( PreviousFocusedControl , System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty );
            else if( PreviousFocusedControl is ComboBox )
                binding = BindingOperations.GetBinding( PreviousFocusedControl , System.Windows.Controls.Primitives.Selector.SelectedValueProperty );
            else if( PreviousFocusedControl is TextBox )
                binding = BindingOperations.GetBinding( PreviousFocusedControl , TextBox.TextProperty );

            if( binding == null || current_item == null )
                return;

            // A path through the dialog (e.g. SelectedSequence.Cycle_time_option) names the
            // property of the record it ends on.
            string[] steps = binding.Path.Path.Split( '.' );

            // All steps but the last are walked by reflection on the runtime type: for
            // SelectedSequence.Cycle_time_option, current_item becomes the value of
            // SelectedSequence and property_path is Cycle_time_option. A missing step gives null;
            // the dialog still opens, but no branch below matches.
            for( int i = 0; i < steps.Length - 1 && current_item != null; i++ )
                current_item = current_item.GetType().GetProperty( steps[ i ] )?.GetValue( current_item );

            string property_path = steps[ steps.Length - 1 ];

            QuickInputDialog qConf = new QuickInputDialog
            {
                NetworkCCG = SelectedControlGroup,
                TargetSetting = 14,
                ParaName_ForDisplay = property_path,
                Message = TryFindResource( "dialogtextQuickInput_ApplyCurrentSettingTo" ) as string,
                Owner = this
            };

            // Everything taken from the focused control is read before this modal call; the code
            // after it uses only current_item, property_path and the scope chosen in qConf.
            qConf.ShowDialog();

            // The networks whose control groups a wider scope reaches; the networks other than
            // this one are marked as edited, as the network timing quick input does.
            IEnumerable<Network> TargetNetworks( bool currentFolderOnly )
            {
                IEnumerable<Network> networks = currentFolderOnly ? Network.NetworkFolder.SortedNetworks : Network.Project.AllNetworks;

                // The current network is kept even when it is not input-compatible, and other
                // networks only when they are. The list is built at once because it is walked
                // twice, once to copy and once to mark.
                return networks.Where( n => n == Network || n.IsInputDataCompatible ).ToList();
            }

            void MarkAsEdited( IEnumerable<Network> networks )
            {
                // Only the other networks are marked through their project; for the current one,
                // DialogEdited is set instead.
                foreach( Network n in networks.Where( n => n != Network ) )
                    n.Project.MarkObjectAsEdited( n );

                DialogEdited = true;
            }

            if( current_item is SingleControllerSequence sequence )
            {
                // The site sequences of the current sequence all hold the same value, so the
                // first one gives it.
                System.Reflection.PropertyInfo pi = typeof( Sequence ).GetProperty( property_path );
                // The property is looked up on Sequence, the type of the site sequences, so a
                // property found only on SingleControllerSequence ends the handler here.
                if( pi == null || !pi.CanWrite || !sequence.SiteSequences.Any() )
                    return;

                object value = pi.GetValue( sequence.SiteSequences.Values.First() );

                void CopyToSequences( IEnumerable<NetworkCCG> ccgs )
                {
                    foreach( Sequence s in ccgs.SelectMany( c => c.Sequences ).ToList() )
                        pi.SetValue( s , value );
                }

                // An option value without a case copies nothing, but the view refresh below still
                // runs.
                switch( qConf.TargetSequenceOption )
                {
                    case enumSIQuickInputTargetSequenceOptions.AllSequencesCurrentCCG:
                        // The sequence itself applies this scope, by property name.
                        sequence.ApplyToAllCCGSequencesCurrentCCG( property_path );
                        DialogEdited = true;
                        break;

                    case enumSIQuickInputTargetSequenceOptions.AllSequencesAllCCGs:
                        // Every sequence of every control group in this network gets the value,
                        // the source site sequences included.
                        CopyToSequences( Network.SortedNetworkCCGs );
                        DialogEdited = true;
                        break;

                    case enumSIQuickInputTargetSequenceOptions.AllSequencesAllCCGSAllNetworksCurrentFolder:
                    case enumSIQuickInputTargetSequenceOptions.AllSequencesAllCCGSAllNetworks:
                        IEnumerable<Network> networks = TargetNetworks( qConf.TargetSequenceOption == enumSIQuickInputTargetSequenceOptions.AllSequencesAllCCGSAllNetworksCurrentFolder );
                        CopyToSequences( networks.SelectMany( n => n.SortedNetworkCCGs ) );
                        MarkAsEdited( networks );
                        break;
                }

                // The sequences shown here take the value they now hold again, so their views show
                // it.
                System.Reflection.PropertyInfo shown = typeof( SingleControllerSequence ).GetProperty( property_path );
                // The refresh needs a writable property of the same name on
                // SingleControllerSequence; without one the views are left as they are.
                if( shown != null && shown.CanWrite )
                    foreach( SingleControllerSequence s in Sequences )
                        shown.SetValue( s , shown.GetValue( s ) );
            }
            else if( current_item is SingleControllerPhase phase )
            {
                // As for sequences, the property must exist and be writable on Phase, and the
                // value comes from the first site phase.
                System.Reflection.PropertyInfo pi = typeof( Phase ).GetProperty( property_path );
                if( pi == null || !pi.CanWrite || !phase.SitePhases.Any() )
                    return;

                object value = pi.GetValue( phase.SitePhases.Values.First() );

                void CopyToPhases( IEnumerable<Sequence> sequences )
                {
                    foreach( Phase p in sequences.SelectMany( s => s.Phases ).ToList() )
                        pi.SetValue( p , value );
                }

                switch( qConf.TargetPhaseOption )
                {
                    case enumSIQuickInputTargetPhaseOptions.AllPhasesCurrentCCGSequence:
                        // This is the narrowest scope, the phases of the selected sequence at each
                        // site; the next options widen to the selected group's sequences, then to
                        // every group of this network.
                        CopyToPhases( SelectedSequence.SiteSequences.Values );
                        DialogEdited = true;
                        break;

                    case enumSIQuickInputTargetPhaseOptions.AllPhasesAllCCGSequences:
                        CopyToPhases( SelectedControlGroup.Sequences );
                        DialogEdited = true;
                        break;

                    case enumSIQuickInputTargetPhaseOptions.AllCCGsAllPhasesAllSequences:
                        CopyToPhases( Network.SortedNetworkCCGs.SelectMany( c => c.Sequences ) );
                        DialogEdited = true;
                        break;

                    case enumSIQuickInputTargetPhaseOptions.AllCCGsAllNetworksAllPhasesAllSequencesCurrentFolder:
                    case enumSIQuickInputTargetPhaseOptions.AllCCGsAllNetworksAllPhasesAllSequences:
                        IEnumerable<Network> networks = TargetNetworks( qConf.TargetPhaseOption == enumSIQuickInputTargetPhaseOptions.AllCCGsAllNetworksAllPhasesAllSequencesCurrentFolder );
                        CopyToPhases( networks.SelectMany( n => n.SortedNetworkCCGs ).SelectMany( c => c.Sequences ) );
                        MarkAsEdited( networks );
                        break;
                }

                System.Reflection.PropertyInfo shown = typeof( SingleControllerPhase ).GetProperty( property_path );
                if( shown != null && shown.CanWrite )
                    foreach( SingleControllerPhase p in Phases )
                        shown.SetValue( p , shown.GetValue( p ) );
            }
            else if( current_item is NetworkCCG ccg )
            {
                System.Reflection.PropertyInfo pi = typeof( NetworkCCG ).GetProperty( property_path );
                if( pi == null || !pi.CanWrite )
                    return;

                // Unlike sequences and phases, the value is read from the control group itself,
                // and the loops below skip that group, so it is not written back.
                object value = pi.GetValue( ccg );

                // An option value without a case leaves all groups unchanged, and no view refresh
                // follows for control groups.
                switch( qConf.TargetOption )
                {
                    case enumSIQuickInputTargetOptions.AllCCGs:
                        // This scope stays within the current network.
                        foreach( NetworkCCG c in Network.SortedNetworkCCGs.Where( c => c != ccg ) )
                            pi.SetValue( c , value );
                        DialogEdited = true;
                        break;

                    case enumSIQuickInputTargetOptions.AllCCGsAllNetworksCurrentFolder:
                    case enumSIQuickInputTargetOptions.AllCCGsAllNetworks:
                        IEnumerable<Network> networks = TargetNetworks( qConf.TargetOption == enumSIQuickInputTargetOptions.AllCCGsAllNetworksCurrentFolder );
                        foreach( NetworkCCG c in networks.SelectMany( n => n.SortedNetworkCCGs ).Where( c => c != ccg ).ToList() )
                            pi.SetValue( c , value );
                        MarkAsEdited( networks );
                        break;
                }
            }
        }

        protected override void PreviousFocusedControlPropertyChanged( DependencyPropertyChangedEventArgs args )
        {
            base.PreviousFocusedControlPropertyChanged( args );

            // Every change of the remembered control reruns refreshQuickInputButton.
            refreshQuickInputButton();    
        }

        /// <summary>
        /// Reads the binding path of the remembered control by its type; cases are tried in order,
        /// so ValidatedNumericBox is matched before the general TextBox case.
        /// </summary>
        private void refreshQuickInputButton()
        {
            switch( PreviousFocusedControl )
            {
                case ValidatedNumericBox:
                    string loU1 = BindingOperations.GetBinding( PreviousFocusedControl , TextBox.TextProperty ).Path.Path;
                    break;

                case TextBox:
                    string loU2 = BindingOperations.GetBinding( PreviousFocusedControl , TextBox.TextProperty ).Path.Path;
                    break;

                case RadioButton:
                    string loU3 = BindingOperations.GetBinding( PreviousFocusedControl , RadioButton.IsCheckedProperty ).Path.Path;
                    break;

                case null:
                    break;

                case CheckBox:
                    string loU4 = BindingOperations.GetBinding( PreviousFocusedControl , CheckBox.IsCheckedProperty ).Path.Path;
                    break;

                case ComboBox:
                    string loU5 = BindingOperations.GetBinding( PreviousFocusedControl , ComboBox.SelectedValueProperty ).Path.Path;
                    break;
            }
        }

        private void comboboxSignalAnalysisMethod_SelectionChanged( object sender , SelectionChangedEventArgs e )
        {
            return;
        }
    }
}
