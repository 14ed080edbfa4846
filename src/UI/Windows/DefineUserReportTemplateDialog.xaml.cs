/*
 * A dialog for editing the user report templates of one kind (site, network or route) and the
 * ordered report items, meaning fragments and page breaks, inside the selected template. Setting
 * TemplateType points UserReportTemplateCollection at one of the manager's shared collections, so
 * every command, double-click and drag-drop edit changes the manager's data directly.
 * SearchAvailableText drives the filter on the list of available fragments. When the window
 * closes, OK populates each template's source data and saves the manager's data to file, while any
 * other close re-reads that data from file instead.
 */
namespace AlroVex.SI.UI.Windows;

#region Using directives

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Extension;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using AlroVex.SI.Resources;

#endregion Using directives

public partial class DefineUserReportTemplateDialog : GeneralPurposeModelDialog, IDropTarget
    {
        #region Public globals

        #region Dependency properties

        /// <summary>
        /// Defaults to an empty string, which the filter treats as "accept every fragment". The
        /// change callback refreshes the available list so the filter runs again.
        /// </summary>
        public static readonly DependencyProperty SearchAvailableTextProperty = DependencyProperty.Register("SearchAvailableText", typeof(string), typeof(DefineUserReportTemplateDialog), new PropertyMetadata(string.Empty, SearchAvailableTextChanged));

        public string SearchAvailableText
        {
            get => (string)GetValue(SearchAvailableTextProperty);
            set => SetValue(SearchAvailableTextProperty, value);
        }

        /// <summary>
        /// The `as` cast makes the callback do nothing if the property is set on some other
        /// DependencyObject type.
        /// </summary>
        private static void SearchAvailableTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as DefineUserReportTemplateDialog)?.RefreshAvailableCollection();

        /// <summary>
        /// Tries three ways to re-run filtering, in order, and stops at the first that works. First
        /// it refreshes the view of the cvsAvailableReportFragments resource if one exists. Next it
        /// refreshes the available list box's items. Last it refreshes the default view of the
        /// resource object. Exceptions in the last two are swallowed, so a missing resource or list
        /// ends quietly.
        /// </summary>
        private void RefreshAvailableCollection()
        {
            CollectionViewSource templateView = TryFindResource("cvsAvailableReportFragments") as CollectionViewSource;
            if (templateView?.View != null)
            {
                templateView.View.Refresh();
                return;
            }

            if (ListAvailableItems != null)
            {
                try
                {
                    ListAvailableItems.Items.Refresh();
                    return;
                }
                catch { }
            }

            try
            {
                // FindResource throws when the key is absent, unlike TryFindResource above. The
                // empty catch turns that into a no-op.
                var view = CollectionViewSource.GetDefaultView(FindResource("cvsAvailableReportFragments"));
                view?.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// Pushes the text box text into the dependency property, which triggers the refresh.
        /// Setting the same text again does not raise the change callback.
        /// </summary>
        private void txtSearchAvailable_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox textBox)
                SearchAvailableText = textBox.Text;
        }

        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(AlroVex.SI.Data.Project), typeof(DefineUserReportTemplateDialog), new UIPropertyMetadata(null));

        public AlroVex.SI.Data.Project Project
        {
            get => (AlroVex.SI.Data.Project)GetValue(ProjectProperty);
            set => SetValue(ProjectProperty, value);
        }

        /// <summary>
        /// Stored as an int and cast to enumSIUserReportTemplateTypes in the callback. The callback
        /// only runs on an actual change, so leaving the default 0 in place does not load any
        /// collection.
        /// </summary>
        public static readonly DependencyProperty TemplateTypeProperty = DependencyProperty.Register("TemplateType", typeof(int), typeof(DefineUserReportTemplateDialog), new UIPropertyMetadata(0, (o, a) => ((DefineUserReportTemplateDialog)o).TemplateTypePropertyChanged(a)));

        public int TemplateType
        {
            get => (int)GetValue(TemplateTypeProperty);
            set => SetValue(TemplateTypeProperty, value);
        }

        public static readonly DependencyProperty IsDialogDataChangedProperty = DependencyProperty.Register("IsDialogDataChanged", typeof(bool), typeof(DefineUserReportTemplateDialog), new UIPropertyMetadata(false));

        public bool IsDialogDataChanged
        {
            get => (bool)GetValue(IsDialogDataChangedProperty);
            set => SetValue(IsDialogDataChangedProperty, value);
        }

        /// <summary>
        /// The templates shown in the template list. The name-uniqueness check and OnClosed read
        /// from it. It is normally the manager's own collection chosen by TemplateType.
        /// </summary>
        public static readonly DependencyProperty UserReportTemplateCollectionProperty = DependencyProperty.Register("UserReportTemplateCollection", typeof(ObservableCollection<UserReportTemplate>), typeof(DefineUserReportTemplateDialog), new UIPropertyMetadata(null, (o, a) => ((DefineUserReportTemplateDialog)o).UserReportTemplateCollectionPropertyChanged(a)));

        public ObservableCollection<UserReportTemplate> UserReportTemplateCollection
        {
            get => (ObservableCollection<UserReportTemplate>)GetValue(UserReportTemplateCollectionProperty);
            set => SetValue(UserReportTemplateCollectionProperty, value);
        }

        #endregion Dependency properties

        #region Execution routed commands

        // Template commands

        public static RoutedCommand AddUserTemplate = new RoutedCommand("AddUserTemplate", typeof(DefineUserReportTemplateDialog));

        /// <summary>
        /// Each template and fragment command below is paired by name with an Executed and a
        /// CanExecute handler further down.
        /// </summary>
        public static RoutedCommand CloneUserTemplate = new RoutedCommand("CloneUserTemplate", typeof(DefineUserReportTemplateDialog));

        public static RoutedCommand MoveUpUserTemplate = new RoutedCommand("MoveUpUserTemplate", typeof(DefineUserReportTemplateDialog));

        public static RoutedCommand MoveDownUserTemplate = new RoutedCommand("MoveDownUserTemplate", typeof(DefineUserReportTemplateDialog));

        public static RoutedCommand DeleteUserTemplate = new RoutedCommand("DeleteUserTemplate", typeof(DefineUserReportTemplateDialog));

        // Report fragment commands

        public static RoutedCommand AddReportFragment = new RoutedCommand("AddReportFragment", typeof(DefineUserReportTemplateDialog));

        public static RoutedCommand AddSelectedReportFragments = new RoutedCommand("AddSelectedReportFragments", typeof(DefineUserReportTemplateDialog));

        public static RoutedCommand RemoveReportFragment = new RoutedCommand("RemoveReportFragment", typeof(DefineUserReportTemplateDialog));

        public static RoutedCommand MoveUpReportFragment = new RoutedCommand("MoveUpReportFragment", typeof(DefineUserReportTemplateDialog));

        public static RoutedCommand MoveDownReportFragment = new RoutedCommand("MoveDownReportFragment", typeof(DefineUserReportTemplateDialog));

        // Page break command

        public static RoutedCommand AddPageBreak = new RoutedCommand("AddPageBreak", typeof(DefineUserReportTemplateDialog));

        #endregion Execution routed commands

        #endregion Public globals
        
        #region Private globals

        /// <summary>
        /// Captured when a template row gets focus, so a duplicate name entered later can be
        /// reverted on that same object.
        /// </summary>
        private UserReportTemplate _previousUserReportTemplate;

        /// <summary>
        /// The name as it was at focus time. This is the value restored when the edited name
        /// clashes with another template.
        /// </summary>
        private string _previousUserReportTemplateName;

        #endregion Private globals

        #region Construction and destruction

        public DefineUserReportTemplateDialog()
        {
            InitializeComponent();
        }

        #endregion Construction and destruction

        #region Execution command event handlers

        /// <summary>
        /// Setting DialogResult to true before closing is what makes OnClosed save instead of
        /// reload.
        /// </summary>
        private void commandOK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// A false DialogResult makes OnClosed re-read the manager's data from file, undoing edits
        /// made in this session.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Maps the template type to one of the manager's three collections. Any value outside the
        /// three cases leaves the current collection untouched.
        /// </summary>
        private void TemplateTypePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            switch ((enumSIUserReportTemplateTypes)TemplateType)
            {
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    UserReportTemplateCollection = UserReportTemplateManager.Instance.DataContainer.SiteUserReportTemplateObservableCollection;
                    break;

                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    UserReportTemplateCollection = UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection;
                    break;

                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    UserReportTemplateCollection = UserReportTemplateManager.Instance.DataContainer.RouteUserReportTemplateObservableCollection;
                    break;
            }
        }

        private void UserReportTemplateCollectionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// Uses the main window as owner. The caption comes from a resource and is null if that key
        /// is not found.
        /// </summary>
        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Selects the first template when nothing is selected yet. It then subscribes to changes
        /// in the included list's items, so the page-break label margin can follow the scrollbar.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Select first user report template

            if (listboxUserReportTemplate.SelectedItem == null)
                if (listboxUserReportTemplate.Items.Count > 0)
                    listboxUserReportTemplate.SelectedIndex = 0;


            ((INotifyCollectionChanged)ListIncludedItems.Items).CollectionChanged += ListIncludedItems_ItemsChanged;
        }

        /// <summary>
        /// The sender's DataContext is the template row that got focus. Selecting it keeps the list
        /// selection in step with the row being edited, and its name is saved before any edit.
        /// </summary>
        private void gridUserReportTemplate_GotFocus(object sender, RoutedEventArgs e)
        {
            // Save previous selected template

            listboxUserReportTemplate.SelectedItem = (sender as Grid).DataContext;
            _previousUserReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
            _previousUserReportTemplateName = _previousUserReportTemplate == null ? null : _previousUserReportTemplate.Name;
        }

        /// <summary>
        /// By the time focus leaves, the name binding has already written the new text into the
        /// template, so the check compares that current Name with every other template using
        /// case-sensitive Equals. For example, with templates "A" and "B", renaming B to "A" shows
        /// the message, sets B back to "B" and reselects it.
        /// </summary>
        private void txtboxbdReportName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_previousUserReportTemplate != null && UserReportTemplateCollection.Any(o => o != _previousUserReportTemplate && o.Name.Equals(_previousUserReportTemplate.Name)))
            {
                ShowErrorMessage(string.Format("There is already a User Report Template with the name '{0}'.", _previousUserReportTemplate.Name));

                _previousUserReportTemplate.Name = _previousUserReportTemplateName;
                listboxUserReportTemplate.SelectedItem = _previousUserReportTemplate;
            }
        }

        /// <summary>
        /// Creates a template named "New User Report" of the current type through the manager. It
        /// selects the template only when one is returned.
        /// </summary>
        private void AddUserTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UserReportTemplate newTemplate = UserReportTemplateManager.Instance.DataContainer.AddUserReportTemplate("New User Report", TemplateType);

            if (newTemplate != null)
                listboxUserReportTemplate.SelectedItem = newTemplate;
        }

        private void AddUserTemplateCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CloneUserTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Clones the selected template using the user's naming-suffix and placement options.
            // The selection then follows the placement option: with option 0 it moves just past
            // the source (index 2 becomes 3), otherwise to the last item.
            UserReportTemplateManager.Instance.DataContainer.CloneUserReportTemplate(listboxUserReportTemplate.SelectedItem as UserReportTemplate, (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option, (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option);
            listboxUserReportTemplate.SelectedIndex = (UserSettingsManager.UserOptions.New_item_placement_option == 0) ? listboxUserReportTemplate.SelectedIndex + 1 : listboxUserReportTemplate.Items.Count - 1;
        }

        private void CloneUserTemplateCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the list exists, has items and has a selection.
            e.CanExecute = listboxUserReportTemplate != null && listboxUserReportTemplate.Items.Count > 0 && listboxUserReportTemplate.SelectedItem != null;
        }

        private void MoveUpUserTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The boolean picks the direction: true here moves up, and the move-down handler
            // passes false.
            UserReportTemplateManager.Instance.DataContainer.MoveUserReportTemplate(listboxUserReportTemplate.SelectedItem as UserReportTemplate, true);
        }

        private void MoveUpUserTemplateCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled when the first template is selected, since it cannot move higher.
            e.CanExecute = listboxUserReportTemplate != null && listboxUserReportTemplate.Items.Count > 0 && listboxUserReportTemplate.SelectedItem != null && listboxUserReportTemplate.SelectedIndex != 0;    // Only if not the first item
        }

        private void MoveDownUserTemplateExecuted(object sender, ExecutedRoutedEventArgs e) => UserReportTemplateManager.Instance.DataContainer.MoveUserReportTemplate(listboxUserReportTemplate.SelectedItem as UserReportTemplate, false);

        /// <summary>
        /// Disabled when the last template is selected, since it cannot move lower.
        /// </summary>
        private void MoveDownUserTemplateCanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = listboxUserReportTemplate != null && listboxUserReportTemplate.Items.Count > 0 && listboxUserReportTemplate.SelectedItem != null && listboxUserReportTemplate.SelectedIndex != listboxUserReportTemplate.Items.Count - 1;    // Only if not the last item

        /// <summary>
        /// Reselects by the deleted template's Position, which UpdatePositions keeps equal to its
        /// list index after drags. For example, deleting the last of three (Position 2) leaves two
        /// items, so 2 is out of range and drops to 1. A negative Position is raised to 0.
        /// </summary>
        private void DeleteUserTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UserReportTemplate template = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
            if (template == null)
                return;

            int index = template.Position;
            UserReportTemplateManager.Instance.DataContainer.RemoveUserReportTemplate(template);

            if (listboxUserReportTemplate.Items.Count > 0)
            {
                if (index >= listboxUserReportTemplate.Items.Count)
                    index--;
                else if (index < 0)
                    index = 0;

                listboxUserReportTemplate.SelectedIndex = index;
            }
        }

        private void DeleteUserTemplateCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs more than one template, so the last remaining template can never be deleted.
            e.CanExecute = listboxUserReportTemplate != null && listboxUserReportTemplate.SelectedItem != null && listboxUserReportTemplate.Items.Count > 1;
        }

        /// <summary>
        /// Double-clicking an available fragment adds it to the selected template. With an included
        /// item selected, the fragment is inserted at that index, which places it before the
        /// selected item. With nothing selected, it is appended.
        /// </summary>
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UserReportTemplate userReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
            UserReportTemplateReportFragment userReportTemplateReportFragment = ((ListBoxItem)e.Source)?.Content as UserReportTemplateReportFragment;

            if (userReportTemplate == null || userReportTemplateReportFragment == null)
                return;

            int insertIndex = ListIncludedItems.SelectedIndex;

            if (insertIndex < 0)
                userReportTemplate.AddReportFragment(userReportTemplateReportFragment);
            else
                userReportTemplate.InsertReportFragment(insertIndex, userReportTemplateReportFragment);
        }

        /// <summary>
        /// Command form of the double-click: the fragment arrives as the command parameter and
        /// follows the same insert-or-append rule.
        /// </summary>
        private void AddReportFragmentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var userReportTemplateReportFragment = e.Parameter as UserReportTemplateReportFragment;
            if (userReportTemplateReportFragment == null)
                return;

            UserReportTemplate userReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
            if (userReportTemplate == null)
                return;

            var insertIndex = ListIncludedItems.SelectedIndex;

            if (insertIndex < 0)
                userReportTemplate.AddReportFragment(userReportTemplateReportFragment);
            else
                userReportTemplate.InsertReportFragment(insertIndex, userReportTemplateReportFragment);
        }

        private void AddReportFragmentCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = e.Parameter is UserReportTemplateReportFragment;
        }

        /// <summary>
        /// Adds every selected available fragment. The array is a snapshot taken before the
        /// template changes. When inserting, the index advances after each insert so the fragments
        /// stay in array order: inserting [X, Y] at 2 puts X at 2 and Y at 3.
        /// </summary>
        private void AddSelectedReportFragmentsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UserReportTemplate userReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
            if (userReportTemplate == null)
                return;

            var insertIndex = ListIncludedItems.SelectedIndex;
            UserReportTemplateReportFragment[] fragmentsArray = ListAvailableItems.SelectedItems.OfType<UserReportTemplateReportFragment>().ToArray();

            int index;
            if (insertIndex < 0)
            {
                index = 0;
                for (; index < fragmentsArray.Length;)
                {
                    UserReportTemplateReportFragment fragment = fragmentsArray[index];
                    userReportTemplate.AddReportFragment(fragment);
                    index++;
                }
            }
            else
            {
                for (index = 0; index < fragmentsArray.Length;)
                {
                    UserReportTemplateReportFragment fragment = fragmentsArray[index];
                    userReportTemplate.InsertReportFragment(insertIndex++, fragment);
                    index++;
                }
            }
        }

        private void AddSelectedReportFragmentsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled whenever at least one available fragment is selected, even if no template is
            // selected; the Executed handler then does nothing.
            e.CanExecute = ListAvailableItems != null && ListAvailableItems.SelectedItems.Count > 0;
        }

        /// <summary>
        /// With an IReportTemplateItem as parameter, removes just that one item, as a fragment or
        /// as a page break. Without one, it removes every selected included item. A parameter that
        /// is neither a fragment nor a page break removes nothing and does not fall through to the
        /// selection.
        /// </summary>
        private void RemoveReportFragmentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UserReportTemplate userReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
            if (userReportTemplate == null)
                return;

            IReportTemplateItem parameter = e.Parameter as IReportTemplateItem;
            UserReportTemplateReportFragment urtrf = null;
            PageBreakItem pageBreakItem = null;

            if (parameter != null)
            {
                urtrf = parameter as UserReportTemplateReportFragment;
                if (urtrf != null)
                {
                    userReportTemplate.RemoveReportFragment(urtrf);
                    return;
                }

                pageBreakItem = parameter as PageBreakItem;
                if (pageBreakItem != null)
                    userReportTemplate.RemovePageBreak(pageBreakItem);

                return;
            }

            if (ListIncludedItems == null || ListIncludedItems.SelectedItems.Count <= 0)
                return;

            // The selection is copied with ToArray because each removal also shrinks
            // SelectedItems, which would otherwise change under the loop.
            foreach (IReportTemplateItem reportTemplate in ListIncludedItems.SelectedItems.OfType<IReportTemplateItem>().ToArray())
            {
                urtrf = reportTemplate as UserReportTemplateReportFragment;
                if (urtrf != null)
                {
                    userReportTemplate.RemoveReportFragment(urtrf);
                    continue;
                }

                pageBreakItem = reportTemplate as PageBreakItem;
                if (pageBreakItem != null)
                    userReportTemplate.RemovePageBreak(pageBreakItem);
            }
        }

        private void RemoveReportFragmentCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled either by a usable parameter or by any selection in the included list.
            e.CanExecute = e.Parameter is IReportTemplateItem || (ListIncludedItems != null && ListIncludedItems.SelectedItems.Count > 0);
        }

        /// <summary>
        /// The while loop runs exactly once; its breaks act as early exits. Items are moved in
        /// ascending Position order so a selected block keeps its order. For example, with
        /// positions 3 and 4 selected, 3 moves to 2 and then 4 moves to 3. If 4 moved first, it
        /// would just swap with 3.
        /// </summary>
        private void MoveUpReportFragmentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            while (true)
            {
                UserReportTemplate userReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
                if (userReportTemplate == null)
                    break;

                IReportTemplateItem[] userReportTemplateReportFragmentArray = ListIncludedItems.SelectedItems.OfType<IReportTemplateItem>().OrderBy(f => f.Position).ToArray();
                var index = 0;
                for (; index < userReportTemplateReportFragmentArray.Length;)
                {
                    IReportTemplateItem fragment = userReportTemplateReportFragmentArray[index];
                    userReportTemplate.MoveItem(fragment, true);
                    index++;
                }

                break;
            }
        }

        /// <summary>
        /// Disabled when the first displayed item is selected. This stops a block from moving up
        /// partially when its top item has nowhere to go. The comparison is by reference.
        /// </summary>
        private void MoveUpReportFragmentCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ListIncludedItems == null || ListIncludedItems.SelectedItems.Count <= 0)
            {
                e.CanExecute = false;
                return;
            }

            var firstItem = ListIncludedItems.Items.GetItemAt(0);
            e.CanExecute = !ListIncludedItems.SelectedItems.OfType<object>().Any(o => o == firstItem);
        }

        /// <summary>
        /// Mirror of move-up. Descending Position order lets the lowest selected item move first,
        /// so a selected block does not swap within itself.
        /// </summary>
        private void MoveDownReportFragmentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            while (true)
            {
                UserReportTemplate userReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
                if (userReportTemplate == null)
                    break;

                IReportTemplateItem[] userReportTemplateReportFragmentArray = ListIncludedItems.SelectedItems.OfType<IReportTemplateItem>().OrderByDescending(f => f.Position).ToArray();
                var index = 0;
                for (; index < userReportTemplateReportFragmentArray.Length;)
                {
                    IReportTemplateItem fragment = userReportTemplateReportFragmentArray[index];
                    userReportTemplate.MoveItem(fragment, false);
                    index++;
                }

                break;
            }
        }

        /// <summary>
        /// Disabled when the last displayed item is selected, matching the move-up check at the
        /// other end.
        /// </summary>
        private void MoveDownReportFragmentCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ListIncludedItems == null || ListIncludedItems.SelectedItems.Count <= 0)
            {
                e.CanExecute = false;
                return;
            }

            var lastItem = ListIncludedItems.Items.GetItemAt(ListIncludedItems.Items.Count - 1);
            e.CanExecute = !ListIncludedItems.SelectedItems.OfType<object>().Any(o => o == lastItem);
        }

        /// <summary>
        /// Runs once. With no included item selected (index -1), it appends a page break and
        /// selects the last item. Otherwise it inserts the break just after the selected item and
        /// selects it: a selection at 1 puts the break at 2 and selects 2.
        /// </summary>
        private void AddPageBreakExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            while (true)
            {
                UserReportTemplate userReportTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;

                var pageBreakIndex = ListIncludedItems.SelectedIndex;

                if (userReportTemplate == null)
                    return;

                switch (ListIncludedItems.SelectedIndex)
                {
                    default:
                        // Insert page break after selected item
                        userReportTemplate.InsertPageBreak(pageBreakIndex + 1);
                        ListIncludedItems.SelectedIndex = pageBreakIndex + 1;
                        break;

                    case -1:
                        userReportTemplate.AddPageBreak();
                        ListIncludedItems.SelectedIndex = ListIncludedItems.Items.Count - 1;
                        break;
                }

                break;
            }
        }

        /// <summary>
        /// Only requires a selected template; the insert position is worked out in the Executed
        /// handler.
        /// </summary>
        private void AddPageBreakCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = listboxUserReportTemplate != null && listboxUserReportTemplate.SelectedItem != null;
        }

        #endregion Execution command event handlers

        #region Event handlers

        /// <summary>
        /// Runs after the base close handling. Only an explicit true DialogResult counts as OK, so
        /// a false or unset result (for example, closing from the title bar) takes the reload path.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (DialogResult == true)
            {
                // Each template's source data is populated before saving, so the file gets the
                // state built in this dialog.
                if (UserReportTemplateCollection != null)
                    foreach (UserReportTemplate userReportTemplate in UserReportTemplateCollection)
                        userReportTemplate.PopulateSourceData();

                UserReportTemplateManager.SaveInstanceDataToFile(null);
            }
            else
            {
                UserReportTemplateManager.ReadInstanceDataFromFile(null);
            }
        }

        /// <summary>
        /// Rejects anything that is not a report fragment. A blank or whitespace search accepts
        /// every fragment. Otherwise the trimmed query must appear, ignoring case, in the fragment
        /// data's Name or ShortName, with null names treated as empty. For example, " bus " matches
        /// "Busbar". A fragment with no ReportFragmentData is hidden whenever a search is active.
        /// </summary>
        private void cvsAvailableReportFragments_Filter(object sender, System.Windows.Data.FilterEventArgs e)
        {
            if (e.Item is not UserReportTemplateReportFragment fragment)
            {
                e.Accepted = false;
                return;
            }

            var accepted = true;

            if (!string.IsNullOrWhiteSpace(SearchAvailableText))
            {
                var query = SearchAvailableText.Trim();
                var f = fragment.ReportFragmentData;

                if (f != null)
                {
                    string name = f.Name ?? string.Empty;
                    string shortName = f.ShortName ?? string.Empty;

                    accepted = name.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0 || shortName.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0;
                }
                else
                {
                    accepted = false;
                }
            }

            e.Accepted = accepted;
        }

        /// <summary>
        /// Deferred to Render priority so the scroll viewer's ComputedVerticalScrollBarVisibility
        /// reflects the changed item count. The right margin of the page-break text block is then
        /// set to 27 when the vertical scrollbar shows and to 13 when it does not. If the text
        /// block cannot be found by name, nothing changes.
        /// </summary>
        private void ListIncludedItems_ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var listBox = ListIncludedItems;
            if (listBox == null)
                return;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (FindName("textBlockPageBreak") is not TextBlock textBlockPageBreak)
                    return;

                var scrollViewer = listBox.FindChildren<ScrollViewer>(3, 0).FirstOrDefault();
                switch (scrollViewer)
                {
                    case { ComputedVerticalScrollBarVisibility: Visibility.Visible }:
                        textBlockPageBreak.Margin = new Thickness(0, 5, 27, 2);
                        break;

                    default:
                        textBlockPageBreak.Margin = new Thickness(0, 5, 13, 2);
                        break;
                }
            }), DispatcherPriority.Render);
        }

        #region GongSolutions.WPF.DragDrop

        /// <summary>
        /// Decides the drag cursor. A dragged template is allowed only over a collection of
        /// templates. For fragments and items, the drop is allowed when the target already holds
        /// any dragged item, which is a reorder, or when the target is the selected template's item
        /// collection. Anything else gets no effect and no adorner.
        /// </summary>
        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            if (dropInfo == null || dropInfo.Data == null)
            {
                DisallowDrop(dropInfo);
                return;
            }

            if (dropInfo.Data is UserReportTemplate)
            {
                SetDropEffect(dropInfo, dropInfo.TargetCollection is ObservableCollection<UserReportTemplate>);
                return;
            }

            UserReportTemplateReportFragment[] reportTemplateReportFragmentsArray = GetFragments(dropInfo.Data);
            IReportTemplateItem[] reportTemplateItemArray = GetItems(dropInfo.Data);

            if (reportTemplateReportFragmentsArray.Length == 0 && reportTemplateItemArray.Length == 0)
            {
                DisallowDrop(dropInfo);
                return;
            }

            UserReportTemplate sourceTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;
            IList targetCollection = dropInfo.TargetCollection as IList;

            bool containsItems = targetCollection != null && (reportTemplateReportFragmentsArray.Any(f => targetCollection.Contains(f)) || reportTemplateItemArray.Any(i => targetCollection.Contains(i)));
            bool isTemplateCollection = sourceTemplate != null && ReferenceEquals(targetCollection, sourceTemplate.ReportItemsObservableCollection);

            SetDropEffect(dropInfo, containsItems | isTemplateCollection);
        }

        /// <summary>
        /// Checks in a fixed order: a template, then report template items, then fragments. The
        /// first kind found decides the drop, and nothing else is tried.
        /// </summary>
        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            if (dropInfo == null || dropInfo.Data == null)
                return;

            UserReportTemplate sourceTemplate = dropInfo.Data as UserReportTemplate;
            if (sourceTemplate != null)
            {
                DropTemplate(sourceTemplate, dropInfo);
                return;
            }

            IReportTemplateItem[] reportTemplateItemArray = GetItems(dropInfo.Data);
            if (reportTemplateItemArray.Length != 0)
            {
                DropItems(reportTemplateItemArray, dropInfo);
                return;
            }

            UserReportTemplateReportFragment[] reportTemplateReportFragmentsArray = GetFragments(dropInfo.Data);
            if (reportTemplateReportFragmentsArray.Length != 0)
                DropItems(reportTemplateReportFragmentsArray.Cast<IReportTemplateItem>().ToArray(), dropInfo);
        }

        /// <summary>
        /// Turns a single dragged fragment or a multi-item drag into an array. Any other data gives
        /// an empty array. A string is IEnumerable too, but holds no fragments, so it also yields
        /// none.
        /// </summary>
        private UserReportTemplateReportFragment[] GetFragments(object data)
        {
            UserReportTemplateReportFragment[] userReportTemplateReportFragmentArray;
            switch (data)
            {
                case UserReportTemplateReportFragment:
                    userReportTemplateReportFragmentArray = new UserReportTemplateReportFragment[] { (UserReportTemplateReportFragment)data };
                    break;

                case IEnumerable enumerable1:
                    userReportTemplateReportFragmentArray = enumerable1.OfType<UserReportTemplateReportFragment>().ToArray();
                    break;

                default:
                    userReportTemplateReportFragmentArray = Array.Empty<UserReportTemplateReportFragment>();
                    break;
            }

            return userReportTemplateReportFragmentArray;
        }

        /// <summary>
        /// Same normalising as GetFragments, but for any IReportTemplateItem, so page breaks are
        /// included.
        /// </summary>
        private IReportTemplateItem[] GetItems(object data)
        {
            IReportTemplateItem[] reportTemplateItemArray;
            switch (data)
            {
                case IReportTemplateItem:
                    reportTemplateItemArray = new IReportTemplateItem[] { (IReportTemplateItem)data };
                    break;

                case IEnumerable enumerable1:
                    reportTemplateItemArray = enumerable1.OfType<IReportTemplateItem>().ToArray();
                    break;

                default:
                    reportTemplateItemArray = Array.Empty<IReportTemplateItem>();
                    break;
            }

            return reportTemplateItemArray;
        }

        /// <summary>
        /// An allowed drop is always shown as a move with the insert adorner.
        /// </summary>
        private void SetDropEffect(IDropInfo dropInfo, bool allow)
        {
            if (dropInfo == null)
                return;

            if (allow)
            {
                dropInfo.Effects = DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
            else
            {
                DisallowDrop(dropInfo);
            }
        }

        /// <summary>
        /// Clears the effect and adorner. A null dropInfo is ignored so callers need no check of
        /// their own.
        /// </summary>
        private void DisallowDrop(IDropInfo dropInfo)
        {
            switch (dropInfo)
            {
                case null:
                    break;
                default:
                    dropInfo.Effects = DragDropEffects.None;
                    dropInfo.DropTargetAdorner = null;
                    break;
            }
        }

        /// <summary>
        /// Clamps the drop index to 0..Count. A template not yet in the collection is inserted
        /// there. Dropping onto its own slot or the slot right after it changes nothing. For
        /// example, with five templates, dragging index 1 to insert index 4 calls Move(1, 3), so it
        /// lands before the item that was at 4. Positions are then renumbered to match the order.
        /// </summary>
        private void DropTemplate(UserReportTemplate sourceTemplate, IDropInfo dropInfo)
        {
            var observableCollection = dropInfo.TargetCollection as ObservableCollection<UserReportTemplate>;
            if (observableCollection == null)
                return;

            var insertIndex = Math.Clamp(dropInfo.InsertIndex, 0, observableCollection.Count);
            var oldIndex = observableCollection.IndexOf(sourceTemplate);

            if (oldIndex == -1)
            {
                observableCollection.Insert(insertIndex, sourceTemplate);
            }
            else if (oldIndex != insertIndex && oldIndex + 1 != insertIndex)
            {
                // Moving down, the removed item shifts the target position by one
                observableCollection.Move(oldIndex, insertIndex > oldIndex ? insertIndex - 1 : insertIndex);
            }

            UpdatePositions(observableCollection);
        }

        /// <summary>
        /// Always edits the selected template's item list, whatever dropInfo.TargetCollection is.
        /// Fragments not yet in the list are inserted first, one after another, at the drop index.
        /// Items already in the list are then pulled out and put back after those new fragments, in
        /// their original order. Dragged page breaks that are not already in the list are not
        /// added.
        /// </summary>
        private void DropItems(IReportTemplateItem[] items, IDropInfo dropInfo)
        {
            // Get target template
            UserReportTemplate targetTemplate = listboxUserReportTemplate.SelectedItem as UserReportTemplate;

            var targetCollection = targetTemplate?.ReportItemsObservableCollection;
            if (targetCollection == null)
                return;

            // Clamping keeps an out-of-range drop index inside the list bounds.
            var insertIndex = Math.Clamp(dropInfo.InsertIndex, 0, targetCollection.Count);

            // Items already in the target collection are moved
            IReportTemplateItem[] existingItems = items.Where(i => targetCollection.Contains(i)).ToArray();

            // Report fragments not yet in the target collection are inserted
            UserReportTemplateReportFragment[] newFragments = items.OfType<UserReportTemplateReportFragment>().Except(existingItems.OfType<UserReportTemplateReportFragment>()).ToArray();

            for (var index = 0; index < newFragments.Length; index++)
                targetTemplate.InsertReportFragment(insertIndex++, newFragments[index]);

            if (existingItems.Length > 0)
            {
                // The old indexes are read after the new fragments were inserted, so they use the
                // same numbering as the advanced insertIndex.
                var orderedItems = existingItems.Select(i => new { Item = i, OldIndex = targetCollection.IndexOf(i) }).OrderBy(x => x.OldIndex).ToList();

                // Get number of items removed before insert position
                var itemsRemovedBefore = orderedItems.Count(x => x.OldIndex < insertIndex);

                foreach (IReportTemplateItem item in orderedItems.Select(x => x.Item).ToList())
                    targetCollection.Remove(item);

                var newIndex = Math.Clamp(insertIndex - itemsRemovedBefore, 0, targetCollection.Count);

                foreach (var x in orderedItems)
                    targetCollection.Insert(newIndex++, x.Item);
            }

            // Renumbers Position on every item. The move-up and move-down handlers sort by
            // Position, so it must match the list order.
            UpdateItemPositions(targetTemplate);
        }

        /// <summary>
        /// Sets each item's Position to its current index in the template's item list. A null
        /// template or a null list does nothing.
        /// </summary>
        private void UpdateItemPositions(UserReportTemplate template)
        {
            if (template == null)
                return;

            switch (template.ReportItemsObservableCollection)
            {
                case null:
                    return;
                case var _:
                    int index;
                    for (index = 0; index < template.ReportItemsObservableCollection.Count;)
                    {
                        IReportTemplateItem itm = template.ReportItemsObservableCollection[index];
                        itm.Position = index;
                        index++;
                    }

                    return;
            }
        }

        /// <summary>
        /// Sets each template's Position to its index. Delete uses Position to choose the next
        /// selection, so it must match the list order after a drag.
        /// </summary>
        private void UpdatePositions(ObservableCollection<UserReportTemplate> collection)
        {
            if (collection != null)
            {
                for (var index = 0; index < collection.Count; index++)
                {
                    UserReportTemplate itm = collection[index];
                    itm.Position = index;
                }
            }
        }

        #endregion GongSolutions.WPF.DragDrop

        #endregion Event handlers
    }
