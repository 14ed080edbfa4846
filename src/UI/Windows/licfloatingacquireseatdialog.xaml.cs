/*
 * Shows a floating-licence picker dialog. The user selects a licensed item from a fetched list and
 * chooses online or offline consumption, and for offline use can download or renew a lease for a
 * chosen number of days. On Loaded it first records the incoming selection, then fills
 * AvailableLicensedItems, re-selects the matching entry, reads any stored offline licence for it,
 * and refreshes the instruction text and status panel; only after that are accepted selection
 * changes written to LicenseManagerSingleton and ai. Change callbacks for the licence type,
 * consumption method and offline validity all lead into UpdateInstructions, which ends in
 * UpdateStatusPanel, so badges, rows and popup text are recomputed from the dependency properties
 * and the cached lease text. Button handlers switch the consumption method, persist it at once,
 * and raise RequiresFloatingLicenseRefresh after a successful offline checkout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Serilog;
using EVMEVIK;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class LicFloatingAcquireSeatDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Day counts offered for an offline checkout. DurationButton_Checked maps the dur1, dur7,
        /// dur14 and dur30 buttons to these same values, so a new option needs a change in both
        /// places.
        /// </summary>
        private static readonly IEnumerable<int> _availableDurations = [1, 7, 14, 30];
        /// <summary>
        /// _licensedItemsLoaded stops LoadLicensedItemsAsync from fetching twice for one dialog
        /// instance. _persistUserChanges stays false until dialog_Loaded has finished, so the
        /// automatic selection made while loading is not written back as if the user had chosen it.
        /// </summary>
        private bool _licensedItemsLoaded = false,
                     _persistUserChanges = false;
        /// <summary>
        /// The _initial* strings hold the selection the dialog was opened with, and
        /// UpdateInstructions compares against them to tell whether the user kept the same licence.
        /// _offlineLeaseExpirationText caches the formatted local time from the last offline read
        /// and is empty whenever no offline licence could be read.
        /// </summary>
        private string _initialSelectedLicensedItemName = string.Empty,
                       _initialSelectedLicensedOwnerName = string.Empty,
                       _initialSelectedLicensedOwnerType = string.Empty,
                       _offlineLeaseExpirationText = string.Empty;

        #region DependencyProperties

        /// <summary>
        /// Becomes true only after a successful offline checkout in buttonConfirmGoOffline_Click,
        /// so the caller can check it once the dialog has closed; the private setter keeps outside
        /// code from raising it.
        /// </summary>
        public bool RequiresFloatingLicenseRefresh
        {
            get;
            private set;
        } = false;


        /// <summary>
        /// Holds an enumSILicenseType value as an int. OnSelectedLicensedItemChanged sets it from
        /// the chosen item's LicenseType, and the offline read and download cast it back to the
        /// enum.
        /// </summary>
        public int FloatingLicType
        {
            get => (int)GetValue(FloatingLicTypeProperty);
            set => SetValue(FloatingLicTypeProperty, value);
        }

        public static DependencyProperty FloatingLicTypeProperty = DependencyProperty.Register(
            nameof(FloatingLicType),
            typeof(int),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(0, (s, e) => ((LicFloatingAcquireSeatDialog)s).OnFloatingLicTypeChanged(e)));


        /// <summary>
        /// The registration lambda discards the returned Task. Because the only await is on an
        /// already completed task, the body runs synchronously inside the SetValue call that
        /// changed the property. It re-reads offline data only when the dialog is loaded, in
        /// offline mode and with an item selected, since that read is keyed by the selected item's
        /// fields.
        /// </summary>
        private async Task OnFloatingLicTypeChanged(DependencyPropertyChangedEventArgs e)
        {
            await Task.CompletedTask;

            // Before Loaded, dialog_Loaded makes the first offline read itself, so a change made
            // while the XAML is being set up does not trigger a read early.
            if (IsLoaded &&
                FloatingConsumptionMethod == (int)enumFloatingConsumptionMethod.Offline &&
                SelectedLicensedItem is not null)
            {
                TryReadOfflineLicenceData();
            }

            UpdateInstructions();
        }


        public int FloatingConsumptionMethod
        {
            get => (int)GetValue(FloatingConsumptionMethodProperty);
            set => SetValue(FloatingConsumptionMethodProperty, value);
        }

        public static DependencyProperty FloatingConsumptionMethodProperty = DependencyProperty.Register(
            nameof(FloatingConsumptionMethod),
            typeof(int),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(0, (s, e) => ((LicFloatingAcquireSeatDialog)s).OnFloatingConsumptionMethodChanged(e)));


        /// <summary>
        /// Unlike the licence-type callback, this one does not require a selected item.
        /// TryReadOfflineLicenceData copes with that by passing null item fields through
        /// null-conditional access.
        /// </summary>
        private void OnFloatingConsumptionMethodChanged(DependencyPropertyChangedEventArgs e)
        {
            if (IsLoaded && FloatingConsumptionMethod == (int)enumFloatingConsumptionMethod.Offline)
            {
                TryReadOfflineLicenceData();
            }

            UpdateInstructions(); // triggers UpdateStatusPanel at end
        }


        /// <summary>
        /// Set only by TryReadOfflineLicenceData: true when the licence object it reads returns a
        /// non-default DateTime from af(), and false after a failed read.
        /// </summary>
        public bool HasOfflineLicense
        {
            get => (bool)GetValue(HasOfflineLicenseProperty);
            set => SetValue(HasOfflineLicenseProperty, value);
        }

        public static DependencyProperty HasOfflineLicenseProperty = DependencyProperty.Register(
            nameof(HasOfflineLicense),
            typeof(bool),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(false));


        /// <summary>
        /// Describes the lease of the currently selected item. It controls the download
        /// confirmation prompt, the offline rows in UpdateStatusPanel and the guard in
        /// buttonUseOffline_Click, and its change callback refreshes the instructions.
        /// </summary>
        public bool IsOfflineLicenseValid
        {
            get => (bool)GetValue(IsOfflineLicenseValidProperty);
            set => SetValue(IsOfflineLicenseValidProperty, value);
        }

        public static DependencyProperty IsOfflineLicenseValidProperty = DependencyProperty.Register(
            nameof(IsOfflineLicenseValid),
            typeof(bool),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(false, (s, e) => ((LicFloatingAcquireSeatDialog)s).OnIsOfflineLicenseValidChanged(e)));

        private void OnIsOfflineLicenseValidChanged(DependencyPropertyChangedEventArgs e)
            => UpdateInstructions();  // refreshes the status panel via UpdateStatusPanel


        /// <summary>
        /// Defaults to 30, the largest entry in _availableDurations, which is the value used if the
        /// user never clicks a duration button.
        /// </summary>
        public static readonly DependencyProperty SelectedDurationProperty = DependencyProperty.Register(
            nameof(SelectedDuration),
            typeof(int),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(30));

        public int SelectedDuration
        {
            get => (int)GetValue(SelectedDurationProperty);
            set => SetValue(SelectedDurationProperty, value);
        }

        public IEnumerable<int> AvailableDurations => _availableDurations;

        /// <summary>
        /// Starts as the empty collection created in the constructor. LoadLicensedItemsAsync clears
        /// and refills this same instance, so list bindings keep the same source.
        /// </summary>
        public static readonly DependencyProperty AvailableLicensedItemsProperty = DependencyProperty.Register(
            nameof(AvailableLicensedItems),
            typeof(ObservableCollection<FloatingLicensedItemOption>),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(null));

        public ObservableCollection<FloatingLicensedItemOption> AvailableLicensedItems
        {
            get => (ObservableCollection<FloatingLicensedItemOption>)GetValue(AvailableLicensedItemsProperty);
            set => SetValue(AvailableLicensedItemsProperty, value);
        }


        /// <summary>
        /// Every assignment, including those made by SelectItemByName and LoadLicensedItemsAsync,
        /// runs OnSelectedLicensedItemChanged, which may prompt the user and persist the choice.
        /// </summary>
        public static readonly DependencyProperty SelectedLicensedItemProperty = DependencyProperty.Register(
            nameof(SelectedLicensedItem),
            typeof(FloatingLicensedItemOption),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(null, (s, e) => ((LicFloatingAcquireSeatDialog)s).OnSelectedLicensedItemChanged(e)));

        public FloatingLicensedItemOption SelectedLicensedItem
        {
            get => (FloatingLicensedItemOption)GetValue(SelectedLicensedItemProperty);
            set => SetValue(SelectedLicensedItemProperty, value);
        }


        /// <summary>
        /// This and the two owner properties are text copies of the last accepted item. They are
        /// updated only after a change is confirmed, so a rejected change can be reversed by
        /// looking the old item up again with these values.
        /// </summary>
        public static readonly DependencyProperty SelectedLicensedItemNameProperty = DependencyProperty.Register(
            nameof(SelectedLicensedItemName),
            typeof(string),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(string.Empty));

        public string SelectedLicensedItemName
        {
            get => (string)GetValue(SelectedLicensedItemNameProperty);
            set => SetValue(SelectedLicensedItemNameProperty, value);
        }


        public static readonly DependencyProperty SelectedLicensedOwnerNameProperty = DependencyProperty.Register(
            nameof(SelectedLicensedOwnerName),
            typeof(string),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(string.Empty));

        public string SelectedLicensedOwnerName
        {
            get => (string)GetValue(SelectedLicensedOwnerNameProperty);
            set => SetValue(SelectedLicensedOwnerNameProperty, value);
        }


        public static readonly DependencyProperty SelectedLicensedOwnerTypeProperty = DependencyProperty.Register(
            nameof(SelectedLicensedOwnerType),
            typeof(string),
            typeof(LicFloatingAcquireSeatDialog),
            new PropertyMetadata(string.Empty));

        public string SelectedLicensedOwnerType
        {
            get => (string)GetValue(SelectedLicensedOwnerTypeProperty);
            set => SetValue(SelectedLicensedOwnerTypeProperty, value);
        }

        /// <summary>
        /// Async void, so it returns to the property system at the first real await and finishes
        /// later. The confirmation prompt appears only when the dialog is loaded, the app's
        /// licensing method is FLOATING and the new item's licence type differs from the stored
        /// floating type. At that point the new item is already selected.
        /// </summary>
        private async void OnSelectedLicensedItemChanged(DependencyPropertyChangedEventArgs e)
        {
            // Clearing the selection blanks the three name strings and stops there;
            // FloatingLicType, offline state and persisted values are left as they were.
            if (SelectedLicensedItem is null)
            {
                SelectedLicensedItemName = string.Empty;
                SelectedLicensedOwnerName = string.Empty;
                SelectedLicensedOwnerType = string.Empty;
                return;
            }

            var acceptChange = true;
            var newLicenseType = SelectedLicensedItem.LicenseType;

            if (IsLoaded &&
                (int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicensingMethodProperty) == (int)enumLicensingMethod.FLOATING &&
                (enumSILicenseType)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.FloatingLicenseTypeProperty) != newLicenseType)
            {
                acceptChange = await ai.ConfirmLicenseTypeChange(true);
            }

            if (!acceptChange)
            {
                // Restore the previous selection
                SelectItemByName(SelectedLicensedItemName, SelectedLicensedOwnerName, SelectedLicensedOwnerType);
                // The SelectItemByName call above sets SelectedLicensedItem back to the old item,
                // which enters this callback again for that item.
                return;
            }

            // Setting FloatingLicType can by itself run the offline read and UpdateInstructions
            // through its change callback while the name strings still hold the old values. The
            // explicit calls below run again once the strings are current.
            FloatingLicType = (int)newLicenseType;
            SelectedLicensedItemName = SelectedLicensedItem.LicensedItemName;
            // Null owner fields become empty strings, so the case-insensitive comparisons in
            // UpdateInstructions and the values persisted by PersistSelectedLicensedItem are never
            // null.
            SelectedLicensedOwnerName = SelectedLicensedItem.OwnerName ?? string.Empty;
            SelectedLicensedOwnerType = SelectedLicensedItem.OwnerType ?? string.Empty;

            if (IsLoaded &&
                FloatingConsumptionMethod == (int)enumFloatingConsumptionMethod.Offline &&
                SelectedLicensedItem is not null)
            {
                TryReadOfflineLicenceData();
            }

            UpdateInstructions();

            // Once loading has finished, each accepted selection is written to the licence manager
            // straight away, before OK is pressed. This means Cancel does not undo it.
            if (_persistUserChanges)
            {
                PersistSelectedLicensedItem();
            }
        }


        /// <summary>
        /// The order of steps matters here. The incoming selection is captured first, then the list
        /// is loaded and matched, then offline data is read, and only then are instructions and the
        /// status panel built and persistence switched on.
        /// </summary>
        private async void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // This is captured before LoadLicensedItemsAsync, because loading can replace the
            // selection with the first selectable item and change these properties.
            _initialSelectedLicensedItemName = SelectedLicensedItemName ?? string.Empty;
            _initialSelectedLicensedOwnerName = SelectedLicensedOwnerName ?? string.Empty;
            _initialSelectedLicensedOwnerType = SelectedLicensedOwnerType ?? string.Empty;

            try
            {
                await LoadLicensedItemsAsync();
            }
            catch (Exception ex)
            {
                showErrorMessage(ex.Message);
                // Setting DialogResult closes a window opened with ShowDialog. This path is
                // reached only if an exception escapes LoadLicensedItemsAsync, whose own catch
                // handles failures raised inside its try block.
                DialogResult = false;
                return;
            }

            // TryReadOfflineLicenceData and UpdateInstructions each end by calling
            // UpdateStatusPanel, so the call after them is a third refresh of the same panel.
            TryReadOfflineLicenceData();
            UpdateInstructions();
            UpdateStatusPanel();
            _persistUserChanges = true;
        }


        #endregion

        #region Constructors

        /// <summary>
        /// A non-null empty collection is assigned right after InitializeComponent, so bindings and
        /// SelectItemByName have a list to search before loading.
        /// </summary>
        public LicFloatingAcquireSeatDialog()
        {
            InitializeComponent();
            AvailableLicensedItems = [];
            RequiresFloatingLicenseRefresh = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns at once after a first pass that fetched data, even if that list was empty. Items
        /// are sorted with OrderBy on IsExpired, which places false before true and keeps the
        /// original order among equals: fetched [A expired, B, C expired] becomes [B, A, C].
        /// </summary>
        private async Task LoadLicensedItemsAsync()
        {
            if (_licensedItemsLoaded)
            {
                return;
            }

            if (AvailableLicensedItems is null)
            {
                AvailableLicensedItems = [];
            }
            else
            {
                AvailableLicensedItems.Clear();
            }

            try
            {
                var availableItems = await ai.g();
                var orderedItems = availableItems
                    .OrderBy(o => o.IsExpired);

                foreach (var item in orderedItems)
                {
                    AvailableLicensedItems.Add(item);
                }

                // The flag is set before the empty check, so an empty result is not fetched again
                // when the method is called a second time.
                _licensedItemsLoaded = true;

                if (AvailableLicensedItems.Any() == false)
                {
                    // This exception is caught by the catch below in this same method, so an empty
                    // list produces the log entry and the generic connection message rather than
                    // the resource text.
                    throw new Exception(TryFindResource("dialogtextLicenseFloatingNoAvailableLicensedItems") as string);
                }

                // First tries to restore the selection the dialog was opened with. If that fails,
                // it falls back to the first selectable item, which is null when no item is
                // selectable.
                if (!SelectItemByName(SelectedLicensedItemName, SelectedLicensedOwnerName, SelectedLicensedOwnerType))
                {
                    SelectedLicensedItem = AvailableLicensedItems.FirstOrDefault(o => o.IsSelectable);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from ai.g(), is logged and shown here and not
                // rethrown, so the list may be left empty or partly filled while the dialog
                // carries on.
                Log.Error(ex, "Error occured while retrieving available licences.");
                MessageBox.Show(
                    "Could not retrieve licences. Please check that you have a valid internet connection.",
                    "Error Retrieving Licences",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Tries to select item matching the given licensed item name
        /// </summary>
        /// <param name="licensedItemName"></param>
        /// <param name="ownerName"></param>
        /// <param name="ownerType"></param>
        /// <returns>True if selection is successful.</returns>
        private bool SelectItemByName(string licensedItemName, string? ownerName = null, string? ownerType = null)
        {
            // A blank name never matches. When owner name or type is given, the first pass needs a
            // case-insensitive match on name, owner name and owner type, with null treated as
            // empty. If nothing matches, the second pass takes the first selectable item with that
            // name and any owner: name X with owner P missing but owner Q present selects X/Q.
            // Non-selectable items are never chosen.
            if (string.IsNullOrWhiteSpace(licensedItemName))
            {
                return false;
            }

            FloatingLicensedItemOption item = null;

            if (!string.IsNullOrWhiteSpace(ownerName) || !string.IsNullOrWhiteSpace(ownerType))
            {
                item = AvailableLicensedItems.FirstOrDefault(o =>
                    o.IsSelectable
                    && string.Equals(o.LicensedItemName, licensedItemName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(o.OwnerName ?? string.Empty, ownerName ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(o.OwnerType ?? string.Empty, ownerType ?? string.Empty, StringComparison.OrdinalIgnoreCase));
            }

            item ??= AvailableLicensedItems.FirstOrDefault(o =>
                o.IsSelectable
                && string.Equals(o.LicensedItemName, licensedItemName, StringComparison.OrdinalIgnoreCase));

            if (item is not null)
            {
                SelectedLicensedItem = item;
                return true;
            }

            return false;
        }

        /// <summary>
        /// OK persists the selection once more regardless of _persistUserChanges and then closes.
        /// The consumption method is not written here, because the mode buttons persist it when
        /// they are clicked.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PersistSelectedLicensedItem();
            Close();
        }

        /// <summary>
        /// Closes without persisting the current selection, although selections accepted after
        /// loading and any mode switches have already been written.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Does nothing with no selection. Each value is written as a pair, to the
        /// LicenseManagerSingleton property and to the matching ai setter, with null strings turned
        /// into empty ones. The entitlement and licence ids go only to the singleton.
        /// </summary>
        private void PersistSelectedLicensedItem()
        {
            if (SelectedLicensedItem == null)
            {
                return;
            }

            LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.FloatingLicenseTypeProperty, (enumSILicenseType)FloatingLicType);
            ai.SetFloatingLicenseType(FloatingLicType);

            LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty, SelectedLicensedItemName ?? string.Empty);
            ai.SetFloatingLicensedItemName(SelectedLicensedItemName ?? string.Empty);

            LicenseManagerSingleton.Instance
                .SetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty, SelectedLicensedOwnerName ?? string.Empty);
            ai.SetFloatingLicensedOwnerName(SelectedLicensedOwnerName ?? string.Empty);

            LicenseManagerSingleton.Instance
                .SetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty, SelectedLicensedOwnerType ?? string.Empty);
            ai.SetFloatingLicensedOwnerType(SelectedLicensedOwnerType ?? string.Empty);

            LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.FloatingSelectedEntitlementIdProperty, SelectedLicensedItem.EntitlementId ?? string.Empty);
            LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty, SelectedLicensedItem.LicenseId ?? string.Empty);
        }


        /// <summary>
        /// Writes the mode both to the singleton, cast back to the enum, and through ai as the raw
        /// int.
        /// </summary>
        private void PersistFloatingConsumptionMethod()
        {
            LicenseManagerSingleton.Instance.SetValue(LicenseManagerSingleton.FloatingConsumptionMethodProperty, (enumFloatingConsumptionMethod)FloatingConsumptionMethod);
            ai.SetFloatingConsumptionMethod(FloatingConsumptionMethod);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// An AggregateException holding any HttpRequestException gets the no-internet warning.
        /// Every other exception, including an HttpRequestException that is not wrapped, gets the
        /// generic error with the exception's message or the combined aggregate message. After
        /// either outcome, the offline state is re-read.
        /// </summary>
        private async void buttonDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await DownloadOrRenewOfflineLic();
            }
            catch (Exception ex)
            {
                var aggEx = ex as AggregateException;

                if (aggEx is not null && aggEx.InnerExceptions.Any(o => o is HttpRequestException))
                {
                    MessageBox.Show(
                        SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet"),
                        SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet_Title"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
                else
                {
                    showErrorMessage($"{SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError")}{Environment.NewLine}{(aggEx is null ? ex.Message : SIApp.GetAggregateExceptionMessage(aggEx))}");
                }
            }

            TryReadOfflineLicenceData();
            UpdateStatusPanel();
        }

        /// <summary>
        /// Throws when no item is selected and returns false when the user declines the prompt. The
        /// prompt appears only when there is no valid lease; renewing a valid one goes ahead
        /// without asking. True means the ai.a download call completed.
        /// </summary>
        private async Task<bool> DownloadOrRenewOfflineLic()
        {
            if (SelectedLicensedItem is null)
            {
                throw new Exception(TryFindResource("dialogtextLicenseFloatingLicensedItemNotSelected") as string);
            }

            if (!IsOfflineLicenseValid)
            {
                var res = MessageBox.Show(this,
                    TryFindResource("dialogtextLicenseFloatingDownloadOfflineLicWarning") as string,
                    TryFindResource("dialogtextLicenseFloatingDownloadOfflineLicWarningTitle") as string,
                    MessageBoxButton.YesNo);

                if (res != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            // Setting the text and then awaiting a short delay returns control to the dispatcher,
            // so the downloading message can be drawn before the awaited download call.
            goOfflinePanelSubtitle.Text = TryFindResource("dialogtextLicenseFloatingOfflineLicNote_DownloadingLicense") as string;
            await Task.Delay(100);

            await ai.a(
                (enumSILicenseType)FloatingLicType,
                SelectedDuration,
                SelectedLicensedItem.LicensedItemName,
                SelectedLicensedItem.OwnerName,
                SelectedLicensedItem.OwnerType,
                SelectedLicensedItem.EntitlementId,
                SelectedLicensedItem.LicenseId);

            TryReadOfflineLicenceData();
            return true;
        }


        /// <summary>
        /// Uses null-conditional access on the selected item, so with no selection it passes null
        /// strings to ai.a. On any exception it resets HasOfflineLicense, IsOfflineLicenseValid and
        /// the cached text and shows the error. UpdateStatusPanel at the end sets
        /// goOfflinePanelSubtitle.Text in each of its branches, replacing the subtitle written
        /// here.
        /// </summary>
        private void TryReadOfflineLicenceData()
        {
            DefaultBrowserFloatingLicense? lic = null;

            try
            {
                lic = ai.a(
                    (enumSILicenseType)FloatingLicType,
                    SelectedLicensedItem?.LicensedItemName,
                    SelectedLicensedItem?.OwnerName,
                    SelectedLicensedItem?.OwnerType,
                    SelectedLicensedItem?.EntitlementId,
                    SelectedLicensedItem?.LicenseId);

                // A default DateTime from af() counts as no offline licence. Any non-default value
                // counts as present even if it has passed, and validity is then taken separately
                // from ai().
                HasOfflineLicense = lic.af() != default(DateTime);

                if (HasOfflineLicense)
                {
                    IsOfflineLicenseValid = lic.ai();
                    // Stored as local time in 24-hour format. This cached text is what
                    // UpdateStatusPanel uses for both the expiry rows and the "reserved until"
                    // subtitles.
                    _offlineLeaseExpirationText = lic.af().ToLocalTime().ToString("dd MMM yyyy HH:mm:ss");

                    // Falls back to a resource keyed by the numeric type when the item has no
                    // display name or nothing is selected: FloatingLicType 2 looks up
                    // "enumSILicenseType_2".
                    var licenceDisplayName = SelectedLicensedItem?.LicensedItemDisplayName ?? TryFindResource($"enumSILicenseType_{FloatingLicType}") as string;

                    if (IsOfflineLicenseValid)
                    {
                        goOfflinePanelSubtitle.Text = string.Format(
                            TryFindResource("dialogtextLicenseFloatingOfflineLicNote_ActiveLicenseStrFormat") as string,
                            licenceDisplayName) +
                            $"\nExpires: {_offlineLeaseExpirationText}" +
                            $"\n{TryFindResource("dialogtextLicenseFloatingOfflineLicNote_ActiveLicenseClickRenew") as string}";
                    }
                    else
                    {
                        goOfflinePanelSubtitle.Text = string.Format(
                            TryFindResource("dialogtextLicenseFloatingOfflineLicNote_ExpiredLicenseStrFormat") as string,
                            licenceDisplayName,
                            _offlineLeaseExpirationText);
                    }
                }
                else
                {
                    // No offline licence - set panel text for downloading
                    IsOfflineLicenseValid = false;
                    _offlineLeaseExpirationText = string.Empty;
                    goOfflinePanelSubtitle.Text = TryFindResource("dialogtextLicenseFloatingOfflineLicNote_DownloadLicense") as string;
                }
            }
            catch (Exception ex)
            {
                HasOfflineLicense = false;
                IsOfflineLicenseValid = false;
                _offlineLeaseExpirationText = string.Empty;
                goOfflinePanelSubtitle.Text = TryFindResource("dialogtextLicenseFloatingOfflineLicNote_DownloadLicense") as string;
                var aggEx = ex as AggregateException;
                showErrorMessage(aggEx is null ? ex.Message : SIApp.GetAggregateExceptionMessage(aggEx));
            }
            finally
            {
                // The licence object is disposed whether the read succeeded or failed, and any
                // exception from Dispose is ignored so it cannot replace the real result.
                if (lic is not null)
                {
                    try
                    {
                        lic.Dispose();
                    }
                    catch
                    {
                    }
                }
            }

            UpdateStatusPanel();
        }


        /// <summary>
        /// Uses this dialog as the owner so the box stays in front of it. The caption comes from
        /// application-level resources rather than the dialog's.
        /// </summary>
        private void showErrorMessage(string msg)
        {
            MessageBox.Show(this, msg, Application.Current.TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Picks instruction text from a transition table. When the object from ai.e() is non-null
        /// and its ai() is true, lic.LicenseRecord is treated as the old mode. A new offline mode
        /// splits on IsOfflineLicenseValid and on whether the old mode was online. A new online
        /// mode after an old offline one has its own text. Online to online depends on whether the
        /// type and the initial item and owner strings all still match. Without such an object, the
        /// unlicensed texts are used.
        /// </summary>
        private void UpdateInstructions()
        {
            string offlineLicenceDisplayName;
            DefaultBrowserFloatingLicense lic;
            bool hasOnlineSeat = false;
            // These defaults stay in use when no branch replaces them. The seat note is shown only
            // when hasOnlineSeat is set.
            string releaseOnlineSeatNote = "An Online Licence Seat has been successfully acquired.";
            string instructionsText = "Click OK to close the dialog.";

            try
            {
                var consumptionMethod = (enumFloatingConsumptionMethod)FloatingConsumptionMethod;
                var newFltLicType = (enumSILicenseType)FloatingLicType;

                offlineLicenceDisplayName = SelectedLicensedItem?.LicensedItemDisplayName ?? TryFindResource($"enumSILicenseType_{FloatingLicType}") as string;
                lic = ai.e();

                if (lic is not null && lic.ai())
                {
                    var oldConsumptionMethod = lic.LicenseRecord;
                    var oldFltLicType = lic.RequestedLicenseType;

                    // Transition to NEW offline
                    if (consumptionMethod != enumFloatingConsumptionMethod.Online)
                    {
                        // IsOfflineLicenseValid describes the selected item's lease as last read
                        // by TryReadOfflineLicenceData, so that read has to happen before this
                        // method for the text to match.
                        if (IsOfflineLicenseValid)
                        {
                            instructionsText = oldConsumptionMethod == enumFloatingConsumptionMethod.Online ?
                                TryFindResource("dialogtextLicenseFloatingInstructions_OldOnline_NewOffline_Downloaded") as string :
                                TryFindResource("dialogtextLicenseFloatingInstructions_OldOffline_NewOffline_Downloaded") as string;
                        }
                        else
                        {
                            instructionsText = oldConsumptionMethod == enumFloatingConsumptionMethod.Online ?
                                TryFindResource("dialogtextLicenseFloatingInstructions_OldOnline_NewOffline_NotDownloaded") as string :
                                TryFindResource("dialogtextLicenseFloatingInstructions_OldOffline_NewOffline_NotDownloaded") as string;
                        }
                    }

                    // Transition from OLD offline to NEW online
                    else if (oldConsumptionMethod != enumFloatingConsumptionMethod.Online)
                    {
                        instructionsText = TryFindResource("dialogtextLicenseFloatingInstructions_OldOffline_NewOnline") as string;
                    }

                    // Transition from OLD online to NEW online with the same licence
                    else if (oldFltLicType == newFltLicType &&
                            string.Equals(_initialSelectedLicensedItemName, SelectedLicensedItemName, StringComparison.OrdinalIgnoreCase) &&
                            string.Equals(_initialSelectedLicensedOwnerName, SelectedLicensedOwnerName, StringComparison.OrdinalIgnoreCase) &&
                            string.Equals(_initialSelectedLicensedOwnerType, SelectedLicensedOwnerType, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only this branch sets hasOnlineSeat. It needs the same licence type and
                        // a case-insensitive match of item, owner name and owner type against the
                        // values captured in dialog_Loaded.
                        releaseOnlineSeatNote = string.Format(TryFindResource("dialogtextLicenseFloatingReleaseOnlineSeatNote_SeatAcquiredStrFormat") as string, offlineLicenceDisplayName);
                        hasOnlineSeat = true;
                        instructionsText = TryFindResource("dialogtextLicenseFloatingInstructions_OldOnline_NewOnline_SameLevel") as string;
                    }

                    // Transition from OLD online to NEW online with a different licence
                    else
                    {
                        instructionsText = TryFindResource("dialogtextLicenseFloatingInstructions_OldOnline_NewOnline_DiffLevel") as string;
                    }
                }

                // Transition from Unlicensed to online
                else if (consumptionMethod == enumFloatingConsumptionMethod.Online)
                {
                    instructionsText = TryFindResource("dialogtextLicenseFloatingInstructions_OldUnlicensed_NewOnline") as string;
                }

                // Transition from Unlicensed to offline
                else if (IsOfflineLicenseValid)
                {
                    instructionsText = TryFindResource("dialogtextLicenseFloatingInstructions_OldUnlicensed_NewOffline_Downloaded") as string;
                }
                else
                {
                    instructionsText = TryFindResource("dialogtextLicenseFloatingInstructions_OldUnlicensed_NewOffline_NotDownloaded") as string;
                }
            }
            catch (Exception)
            {
                // Any exception in the selection logic, such as from ai.e(), falls back to the
                // default text. The group box and status panel are still updated below.
                instructionsText = "Click OK to close the dialog.";
            }

            // Without an online seat, the group box is collapsed. This method only ever collapses
            // it and never sets it back to visible.
            if (hasOnlineSeat)
            {
                textBlockReleaseOnlineSeatNote.Text = releaseOnlineSeatNote;
            }
            else
            {
                groupBoxOnlineLicSeat.Visibility = Visibility.Collapsed;
            }

            instructionsTextBlock.Text = instructionsText;
            UpdateStatusPanel();
        }

        /// <summary>
        /// Derives every status control from five inputs: FloatingConsumptionMethod, whether
        /// goOfflinePanel is visible, the change-licence toggle, the selected item, and
        /// IsOfflineLicenseValid together with the cached lease text. It keeps no state of its own,
        /// so it can be called again at any time.
        /// </summary>
        private void UpdateStatusPanel()
        {
            string currentLicType, currentOwnerName;
            bool isCurrentlyOffline, isGoOfflinePanelOpen, isChangingLicence, showOnlineActions, hasOfflineLease;

            isCurrentlyOffline = FloatingConsumptionMethod == (int)enumFloatingConsumptionMethod.Offline;
            isGoOfflinePanelOpen = goOfflinePanel.Visibility == Visibility.Visible;
            isChangingLicence = toggleChangeLicence.IsChecked == true;

            // The owner is appended only when it is not blank, giving "Name - Owner" or just
            // "Name".
            currentLicType = SelectedLicensedItem?.LicensedItemDisplayName ?? "No licence selected";
            currentOwnerName = SelectedLicensedItem?.OwnerName;

            // Switch current mode badge
            textBlockCurrentMode.Text = isCurrentlyOffline ? "Offline" : "Online";
            badgeOnline.Visibility = isCurrentlyOffline ? Visibility.Collapsed : Visibility.Visible;
            badgeOffline.Visibility = isCurrentlyOffline ? Visibility.Visible : Visibility.Collapsed;

            // Licence type and owner name
            textBlockCurrentLicence.Text = string.IsNullOrWhiteSpace(currentOwnerName) ?
                currentLicType : $"{currentLicType} - {currentOwnerName}";

            // Offline expiry row — visible only when offline with an active offline lease
            if (isCurrentlyOffline &&
                IsOfflineLicenseValid &&
                !string.IsNullOrWhiteSpace(_offlineLeaseExpirationText) &&
                !isGoOfflinePanelOpen)
            {
                // The expiry row needs offline mode, a valid lease, cached text and the popup
                // closed. Opening the popup hides the row even while offline.
                textBlockOfflineExpiry.Text = _offlineLeaseExpirationText;
                offlineExpiryRow.Visibility = Visibility.Visible;
            }
            else
            {
                offlineExpiryRow.Visibility = Visibility.Collapsed;
            }

            // "change licence" note — only while offline
            textBlockOfflineChangeLicNote.Visibility =
                isCurrentlyOffline ?
                    Visibility.Visible :
                    Visibility.Collapsed;

            // Online actions show only when online, with the popup closed and not changing
            // licence. Online, closed and not toggled with a valid lease shows the available row;
            // without a lease it shows the checkout row; offline, with the popup open or while
            // changing licence, both rows are hidden.
            showOnlineActions = !isCurrentlyOffline && !isGoOfflinePanelOpen && !isChangingLicence;
            hasOfflineLease = IsOfflineLicenseValid && !string.IsNullOrWhiteSpace(_offlineLeaseExpirationText);

            offlineActionDivider.Visibility = showOnlineActions ? Visibility.Visible : Visibility.Collapsed;

            if (showOnlineActions && hasOfflineLease)
            {
                // Offline available row — download done, not yet switched offline
                textBlockOfflineAvailableExpiry.Text = _offlineLeaseExpirationText;
                offlineAvailableRow.Visibility = Visibility.Visible;
                offlineCheckoutRow.Visibility = Visibility.Collapsed;
            }
            else if (showOnlineActions)
            {
                // 'Go offline' row — online, no offline seat downloaded
                offlineAvailableRow.Visibility = Visibility.Collapsed;
                offlineCheckoutRow.Visibility = Visibility.Visible;
            }
            else
            {
                offlineAvailableRow.Visibility = Visibility.Collapsed;
                offlineCheckoutRow.Visibility = Visibility.Collapsed;
            }

            // Update popup panel subtitle
            if (isCurrentlyOffline)
            {
                // In offline mode the button reads "Extend", with a generic subtitle when no lease
                // text is cached. Online with a lease also says "Extend", and every other case
                // offers "Confirm checkout".
                goOfflinePanelSubtitle.Text = string.IsNullOrWhiteSpace(_offlineLeaseExpirationText) ?
                    "Add more days to your offline seat. You can return online at any time to release it early." :
                    string.Format("Seat currently reserved until {0}. Add more time below.", _offlineLeaseExpirationText);
                goOfflineConfirmButtonText.Text = "Extend";
            }

            else if (hasOfflineLease)
            {
                goOfflinePanelSubtitle.Text = string.Format("Seat currently reserved until {0}. Add more time below.", _offlineLeaseExpirationText);
                goOfflineConfirmButtonText.Text = "Extend";
            }

            else
            {
                goOfflinePanelSubtitle.Text = "The licence seat will be reserved on this machine for the chosen duration. Internet access is not required during this period, but the seat cannot be used by others.";
                goOfflineConfirmButtonText.Text = "Confirm checkout";
            }
        }

        /// <summary>
        /// Opening the popup hides the online action rows and the expiry row through
        /// UpdateStatusPanel, because both check that goOfflinePanel is not visible.
        /// </summary>
        private void buttonGoOffline_Click(object sender, RoutedEventArgs e)
        {
            goOfflinePanel.Visibility = Visibility.Visible;
            UpdateDurationNote();
            UpdateStatusPanel();
        }

        private void DurationButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checks the buttons in order and the first checked one wins. If none is checked,
            // SelectedDuration keeps its value, which is 30 by default.
            if (dur1.IsChecked == true)
            {
                SelectedDuration = 1;
            }
            else if (dur7.IsChecked == true) 
            { 
                SelectedDuration = 7;
            }
            else if (dur14.IsChecked == true)
            {
                SelectedDuration = 14;
            }
            else if (dur30.IsChecked == true)
            {
                SelectedDuration = 30;
            }

            UpdateDurationNote();
        }

        /// <summary>
        /// Returns early before Loaded, so this handler can be raised while the XAML is still being
        /// set up. The date shown is the local clock plus SelectedDuration days: 7 gives the date
        /// one week ahead, as "d MMM yyyy" with no time, with the date in semibold.
        /// </summary>
        private void UpdateDurationNote()
        {
            if (IsLoaded == false) return;

            var expiry = DateTime.Now.AddDays(SelectedDuration);
            var formatted = expiry.ToString("d MMM yyyy");

            goOfflineDurationNote.Inlines.Clear();
            goOfflineDurationNote.Inlines.Add(new Run("Seat will be reserved until "));
            goOfflineDurationNote.Inlines.Add(new Run(formatted) { FontWeight = FontWeights.SemiBold });
            goOfflineDurationNote.Inlines.Add(new Run("."));
        }


        private void toggleChangeLicence_CheckedChanged(object sender, RoutedEventArgs e)
            => UpdateStatusPanel();

        private void buttonBack_Click(object sender, RoutedEventArgs e)
            => toggleChangeLicence.IsChecked = false;

        /// <summary>
        /// Choosing an item from the list unchecks the change-licence toggle, which returns the
        /// view to the status panel.
        /// </summary>
        private void licensedItemListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded && toggleChangeLicence.IsChecked == true)
            {
                toggleChangeLicence.IsChecked = false;
            }
        }

        /// <summary>
        /// Closes the popup without changing the mode or the lease. UpdateStatusPanel then brings
        /// back the online action rows when they apply.
        /// </summary>
        private void buttonCancelGoOffline_Click(object sender, RoutedEventArgs e)
        {
            goOfflinePanel.Visibility = Visibility.Collapsed;
            UpdateStatusPanel();
        }

        /// <summary>
        /// Switches to offline, persists the mode, raises the refresh flag and closes the popup
        /// only when the download returns true. A declined prompt leaves the popup open in online
        /// mode. Errors are reported the same way as in buttonDownload_Click.
        /// </summary>
        private async void buttonConfirmGoOffline_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (await DownloadOrRenewOfflineLic())
                {
                    // Downloaded - switch to offline mode
                    FloatingConsumptionMethod = (int)enumFloatingConsumptionMethod.Offline;
                    PersistFloatingConsumptionMethod();
                    RequiresFloatingLicenseRefresh = true;
                    goOfflinePanel.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                var aggEx = ex as AggregateException;

                if (aggEx is not null && aggEx.InnerExceptions.Any(o => o is HttpRequestException))
                {
                    MessageBox.Show(
                        SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet"),
                        SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet_Title"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
                else
                {
                    showErrorMessage($"{SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError")}{Environment.NewLine}{(aggEx is null ? ex.Message : SIApp.GetAggregateExceptionMessage(aggEx))}");
                }
            }

            TryReadOfflineLicenceData();
            UpdateStatusPanel();
        }

        /// <summary>
        /// Changes and persists the mode only; this handler makes no ai call for the offline lease.
        /// If the value changes, the mode callback also runs UpdateInstructions before the final
        /// status refresh.
        /// </summary>
        private void buttonReturnOnline_Click(object sender, RoutedEventArgs e)
        {
            FloatingConsumptionMethod = (int)enumFloatingConsumptionMethod.Online;
            PersistFloatingConsumptionMethod();
            goOfflinePanel.Visibility = Visibility.Collapsed;

            UpdateStatusPanel();
        }

        /// <summary>
        /// Unlike buttonUseOffline_Click, this handler switches to offline without checking
        /// IsOfflineLicenseValid.
        /// </summary>
        private void buttonSwitchToOffline_Click(object sender, RoutedEventArgs e)
        {
            FloatingConsumptionMethod = (int)enumFloatingConsumptionMethod.Offline;
            PersistFloatingConsumptionMethod();
            goOfflinePanel.Visibility = Visibility.Collapsed;

            UpdateStatusPanel();
        }

        /// <summary>
        /// Refuses to switch without a valid lease as last read. Otherwise it changes and persists
        /// the mode just as buttonSwitchToOffline_Click does.
        /// </summary>
        private void buttonUseOffline_Click(object sender, RoutedEventArgs e)
        {
            if (IsOfflineLicenseValid == false)
            {
                showErrorMessage("A valid offline seat is required.");
                return;
            }

            FloatingConsumptionMethod = (int)enumFloatingConsumptionMethod.Offline;
            PersistFloatingConsumptionMethod();
            goOfflinePanel.Visibility = Visibility.Collapsed;
            UpdateStatusPanel();
        }

        #endregion
    }
}
