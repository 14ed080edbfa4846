/*
 * Keeps licensing state in WPF dependency properties on one UIElement and reacts to changes in a
 * few of them. Setting LicensingMethod reconfigures ai and then runs that method's licence read or
 * floating-seat dialogs in the background, keeping the running task in LicensingMethodWork.
 * Changes to the floating server address and the custom licence file are passed on to ai. A custom
 * file also triggers a fresh read when SOLO is the active method. A change to ExpirationTime
 * rebuilds ExpirationTimeText from the time left, using string resources looked up in the running
 * application. The static callbacks read other properties through Instance, so they work on that
 * object whatever the sender.
 */
using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Ribbon;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace AlroVex.SI.Licensing
{
    /// <summary>
    /// Holds the current licence state as dependency properties so the UI can bind to it. It
    /// derives from UIElement so it can raise the bubbling Error and Message routed events. The
    /// static change callbacks read and write state through Instance, not through
    /// the source object.
    /// </summary>
    public partial class LicenseManagerSingleton : UIElement
    {
        /// <summary>
        /// Starts at -1 until a method is chosen, and only LicensingMethodChanged reacts when it
        /// changes. The value is stored as an int and cast to enumLicensingMethod wherever it is
        /// read.
        /// </summary>
        public static readonly DependencyProperty LicensingMethodProperty = DependencyProperty.Register(
            "LicensingMethod", typeof(int), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(-1, LicensingMethodChanged));

        /// <summary>
        /// Has no change callback, like most properties below; it only holds a value for bindings
        /// and code that reads it.
        /// </summary>
        public static readonly DependencyProperty HasUsedFloatingLicenseBeforeProperty = DependencyProperty.Register(
            "HasUsedFloatingLicenseBefore", typeof(bool), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(false// default
                ));

        /// <summary>
        /// LicensingMethodChangedAsync reads this flag twice in the FLOATING case: once to choose
        /// between the seat dialog and the user-profile dialog, and again after the profile dialog
        /// to decide whether a seat can be requested.
        /// </summary>
        public static readonly DependencyProperty HasFloatingStoredAuthorizationDataProperty = DependencyProperty.Register(
            "HasFloatingStoredAuthorizationData",
            typeof(bool),
            typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(false// default
                ));

        public static readonly DependencyProperty FloatingConsumptionMethodProperty = DependencyProperty.Register(
            "FloatingConsumptionMethod", typeof(enumFloatingConsumptionMethod), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(enumFloatingConsumptionMethod.SeatsInConsumption// default
                ));

        public static readonly DependencyProperty FloatingLicenseTypeProperty = DependencyProperty.Register(
            "FloatingLicenseType", typeof(enumSILicenseType), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                enumSILicenseType.NETWORK // default
                ));

        /// <summary>
        /// In the FLOATING case a non-blank value here, with stored authorization data, counts as
        /// already holding a seat, so no dialog is opened.
        /// </summary>
        public static readonly DependencyProperty FloatingLicensedItemNameProperty = DependencyProperty.Register(
            "FloatingLicensedItemName", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty FloatingLicensedOwnerNameProperty = DependencyProperty.Register(
            "FloatingLicensedOwnerName", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty FloatingLicensedOwnerTypeProperty = DependencyProperty.Register(
            "FloatingLicensedOwnerType", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty FloatingSelectedEntitlementIdProperty = DependencyProperty.Register(
            "FloatingSelectedEntitlementId", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(string.Empty// default
            ));

        public static readonly DependencyProperty FloatingSelectedLicenseIdProperty = DependencyProperty.Register(
            "FloatingSelectedLicenseId", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(string.Empty// default
            ));

        /// <summary>
        /// The callback passes each new value to ai and swallows any exception, so setting this
        /// property does not throw from the callback.
        /// </summary>
        public static readonly DependencyProperty FloatingLicenseServerAddrProperty = DependencyProperty.Register(
            "FloatingLicenseServerAddr", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(string.Empty// default
                , FloatingLicenseServerAddrChanged
                ));

        /// <summary>
        /// The callback pushes the new path to ai and rereads the licence only while SOLO is the
        /// active method.
        /// </summary>
        public static readonly DependencyProperty CustomLicenseFileProperty = DependencyProperty.Register(
            "CustomLicenseFile", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty, // default
                CustomLicenseFileChanged
                ));

        public static readonly DependencyProperty HaspStatusCodeProperty = DependencyProperty.Register(
            "HaspStatusCode", typeof(int), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                0 // default
                ));

        public static readonly DependencyProperty IsLicensedProperty = DependencyProperty.Register(
            "IsLicensed", typeof(bool), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                false // default
                ));

        public static readonly DependencyProperty SILicenseTypeProperty = DependencyProperty.Register(
            "SILicenseType", typeof(enumSILicenseType), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                enumSILicenseType.NETWORK // default
                ));

        public static readonly DependencyProperty LicenseCategoryProperty = DependencyProperty.Register(
            "LicenseCategory", typeof(enumSSLicenseCategory), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                enumSSLicenseCategory.Trial // default
                ));

        public static readonly DependencyProperty IsTrialProperty = DependencyProperty.Register(
            "IsTrial", typeof(bool), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                false // default
                ));

        public static readonly DependencyProperty LicenseExpiryTypeProperty = DependencyProperty.Register(
            "LicenseExpiryType", typeof(enumLicenseExpiryType), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                enumLicenseExpiryType.Licensed // default
                ));

        /// <summary>
        /// Unlike the other flags, this one defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsTimeLimitedProperty = DependencyProperty.Register(
            "IsTimeLimited", typeof(bool), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                true // default
                ));

        /// <summary>
        /// Unlike the static callbacks, this lambda casts the sender and calls an instance method,
        /// so the text is updated on whichever object changed.
        /// </summary>
        public static readonly DependencyProperty ExpirationTimeProperty = DependencyProperty.Register(
            "ExpirationTime", typeof(DateTime), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                default(DateTime),
                (source, e) => ((LicenseManagerSingleton)source).ExpirationTimeChanged(e)
                ));

        /// <summary>
        /// Written only by UpdateLicensingStatusText. It is empty until ExpirationTime changes or
        /// that method is called.
        /// </summary>
        public static readonly DependencyProperty ExpirationTimeTextProperty = DependencyProperty.Register(
            "ExpirationTimeText", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty LicenseWatermarkOptionProperty = DependencyProperty.Register(
            "LicenseWatermarkOption", typeof(enumSSLicenseWatermarkOption), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                enumSSLicenseWatermarkOption.Showing // default
                ));

        public static readonly DependencyProperty LicenseLevelProperty = DependencyProperty.Register(
            "LicenseLevel", typeof(enumLicenseLevel), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                enumLicenseLevel.GOLD // default
                ));

        public static readonly DependencyProperty MaxLicSeatsProperty = DependencyProperty.Register(
            "MaxLicSeats", typeof(int), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                0 // default
                ));

        public static readonly DependencyProperty MaxNetworkSitesProperty = DependencyProperty.Register(
            "MaxNetworkSites", typeof(int), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                0 // default
                ));

        public static readonly DependencyProperty IsAssignFeatureEnabledProperty = DependencyProperty.Register(
            "IsAssignFeatureEnabled", typeof(bool), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                false // default
                ));

        public static readonly DependencyProperty IsRegisteredProperty = DependencyProperty.Register(
            "IsRegistered", typeof(bool), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                false // default
                ));

        public static readonly DependencyProperty Is1PCActivatedProperty = DependencyProperty.Register(
            "Is1PCActivated", typeof(bool), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                false // default
                ));

        public static readonly DependencyProperty LicenseIDProperty = DependencyProperty.Register(
            "LicenseID", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        /// <summary>
        /// The Solo IDs are ints defaulting to 0, while LicenseID and CustomerID are strings
        /// defaulting to empty.
        /// </summary>
        public static readonly DependencyProperty SoloLicenseIDProperty = DependencyProperty.Register(
            "SoloLicenseID", typeof(int), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                0 // default
                ));

        public static readonly DependencyProperty CustomerIDProperty = DependencyProperty.Register(
            "CustomerID", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty SoloCustomerIDProperty = DependencyProperty.Register(
            "SoloCustomerID", typeof(int), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                0 // default
                ));

        public static readonly DependencyProperty CompanyNameProperty = DependencyProperty.Register(
            "CompanyName", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty LicensingErrorTextProperty = DependencyProperty.Register(
            "LicensingErrorText", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty LicensingStatusTextProperty = DependencyProperty.Register(
            "LicensingStatusText", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));

        public static readonly DependencyProperty LicenseTypeTextProperty = DependencyProperty.Register(
            "LicenseTypeText", typeof(string), typeof(LicenseManagerSingleton),
            new UIPropertyMetadata(
                string.Empty // default
                ));


        /// <summary>
        /// Bubbling means a handler on any ancestor element in the tree also receives Error raised
        /// here.
        /// </summary>
        public static readonly RoutedEvent ErrorEvent = EventManager.RegisterRoutedEvent("Error", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LicenseManagerSingleton));

        /// <summary>
        /// The CLR event wrapper stores handlers through UIElement's routed-event handler store
        /// rather than a delegate field, so they fire only when ErrorEvent is raised on this
        /// element.
        /// </summary>
        public event RoutedEventHandler Error
        {
            add { AddHandler(ErrorEvent, value); }
            remove { RemoveHandler(ErrorEvent, value); }
        }

        /// <summary>
        /// Same bubbling registration as ErrorEvent, used for Message.
        /// </summary>
        public static readonly RoutedEvent MessageEvent = EventManager.RegisterRoutedEvent("Message", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LicenseManagerSingleton));

        public event RoutedEventHandler Message
        {
            add { AddHandler(MessageEvent, value); }
            remove { RemoveHandler(MessageEvent, value); }
        }

        /// <summary>
        /// The work of the last licensing method set (its licence read and dialogs); the start
        /// awaits it so the command-line batch reads the licence that method takes.
        /// </summary>
        internal static Task LicensingMethodWork = Task.CompletedTask;

        /// <summary>
        /// This is an async void callback, so WPF's property set returns at the first await. The
        /// licence read and the dialogs run afterwards on the dispatcher, kept in
        /// LicensingMethodWork; exceptions from them are not seen by whoever set LicensingMethod.
        /// </summary>
        private static async void LicensingMethodChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // The task is stored before it is awaited, so LicensingMethodWork already refers to it
            // when the setter returns. A later change overwrites the field, so only the newest
            // method's work is tracked.
            await (LicensingMethodWork = LicensingMethodChangedAsync(e));
        }

        /// <summary>
        /// Everything before the first await runs synchronously inside the property set. Everything
        /// after runs later on the dispatcher.
        /// </summary>
        private static async Task LicensingMethodChangedAsync(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != e.OldValue)
            {
                // Resets ai before passing it the new method, so nothing from the previous
                // method's state carries over.
                ai.Reset();
                ai.SetLicensingMethod((int)e.NewValue);
                // This is the first await that actually suspends. Reset and SetLicensingMethod run
                // during the set, and the method-specific step runs at least 100 ms later, after
                // the setter has returned.
                await Task.Delay(100);

                // Each case drives ai in its own way: HASP, Fixed and SOLO each await a single
                // read or start call, while FLOATING may first open dialogs.
                switch ((enumLicensingMethod)e.NewValue)
                {
                    case enumLicensingMethod.HASP:
                        await ai.ReadHaspLicenseAsync();
                        break;

                    // Fixed licensing is held by the licensing service's local agent.
                    case enumLicensingMethod.Fixed:
                        await ai.StartFixedLicensing();
                        break;

                    case enumLicensingMethod.FLOATING:
                        bool hasSeat = false;
                        // The property values are read through Instance, not through the sender.
                        // The sender is not used anywhere in this method.
                        if ((bool)Instance.GetValue(HasFloatingStoredAuthorizationDataProperty))
                        {
                            // With stored authorization data, a non-blank item name means a seat
                            // is already held. For example, a name of "  " counts as blank, so the
                            // seat dialog opens and its out value decides hasSeat.
                            hasSeat = !string.IsNullOrWhiteSpace((string)Instance.GetValue(FloatingLicensedItemNameProperty));
                            if (!hasSeat)
                                LicensingRibbonTab.OpenLicFloatingAcquireSeatDialog(out hasSeat);
                        }
                        else
                        {
                            // With no stored authorization data, ai is reset again before the
                            // user-profile dialog opens.
                            ai.Reset();
                            LicensingRibbonTab.OpenLicFloatingUserProfileDialog();
                            // The flag is read again after the dialog, because the dialog may have
                            // stored authorization data. If it has not, hasSeat stays false and
                            // the seat dialog is skipped.
                            if ((bool)Instance.GetValue(HasFloatingStoredAuthorizationDataProperty))
                                LicensingRibbonTab.OpenLicFloatingAcquireSeatDialog(out hasSeat);
                        }

                        // Every path through the FLOATING case ends here. With a seat the session
                        // licence is registered; otherwise ai.HandleLicensingFailure is called
                        // with null.
                        if (hasSeat)
                            await ai.RegisterSessionLicense();
                        else
                            ai.HandleLicensingFailure(null);
                        break;

                    case enumLicensingMethod.SOLO:
                        await ai.ReadLicenseAsync();
                        break;
                }
            }
        }

        private static void FloatingLicenseServerAddrChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The value is cast with as, so a non-string value reaches ai as null instead of
                // throwing a cast exception.
                ai.SetFloatingLicenseServerAddress(e.NewValue as string);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The file path is passed to ai synchronously. Because the method is async void, a SOLO
        /// reread finishes after the setter returns, and its task is not kept anywhere.
        /// </summary>
        private static async void CustomLicenseFileChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != e.OldValue)
            {
                ai.SetCustomLicenseFile((string)e.NewValue);

                // The active method is read from Instance. Under HASP, Fixed or FLOATING the new
                // path is stored but no read starts.
                if ((enumLicensingMethod)Instance.GetValue(LicensingMethodProperty) == enumLicensingMethod.SOLO)
                    await ai.ReadLicenseAsync();
            }
        }

        /// <summary>
        /// Runs on every ExpirationTime change, so the displayed text reflects the time left at the
        /// moment of the change. It is not refreshed on a timer here.
        /// </summary>
        private void ExpirationTimeChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateLicensingStatusText();
        }

        /// <summary>
        /// Picks one resource string from the whole days left, falling back to hours only when
        /// FLOATING is active and under one whole day remains. Whatever it picks is written to
        /// ExpirationTimeText, so it can also be called directly to refresh the text.
        /// </summary>
        internal void UpdateLicensingStatusText()
        {
            var expirationTimeText = "";
            // ExpirationTime is subtracted from the current UTC time, so it is treated as a UTC
            // value. The default DateTime gives a large negative span.
            var timeDelta = (DateTime)GetValue(ExpirationTimeProperty) - DateTime.UtcNow;
            // Days are rounded down, not toward zero. For example, 3.5 days gives 3, 0.4 gives 0,
            // and -0.3 gives -1.
            var numberOfTimeDelta = (int)Math.Floor(timeDelta.TotalDays);
            // A value of 3 formats the days template with 3, a value of 1 uses the one-day text,
            // and anything below 0 goes to the final else.
            if (numberOfTimeDelta > 1)
            {
                expirationTimeText = string.Format((Application.Current.TryFindResource("stringLicensingDaysRemainingTextFormat_days") as string), numberOfTimeDelta);
            }
            else if (numberOfTimeDelta == 1)
            {
                expirationTimeText = Application.Current.TryFindResource("stringLicensingDaysRemainingText_1day") as string;
            }
            else if (numberOfTimeDelta == 0)
            {
                // Only floating licences show hours when less than a full day is left. Other
                // methods show the zero-day text.
                if ((enumLicensingMethod)GetValue(LicensingMethodProperty) == enumLicensingMethod.FLOATING)
                {
                    // Here the span is between 0 and 1 day, so it is floored in hours instead. For
                    // example, 0.5 days is 12 hours and gives the hours template formatted with
                    // 12, while 0.02 days is about 0.48 hours and gives the zero-hour text.
                    numberOfTimeDelta = (int)Math.Floor(timeDelta.TotalHours);
                    if (numberOfTimeDelta > 1)
                    {
                        expirationTimeText = string.Format((Application.Current.TryFindResource("stringLicensingDaysRemainingTextFormat_hours") as string), numberOfTimeDelta);
                    }
                    else if (numberOfTimeDelta == 1)
                    {
                        expirationTimeText = Application.Current.TryFindResource("stringLicensingDaysRemainingTextFormat_1hour") as string;
                    }
                    else if (numberOfTimeDelta == 0)
                    {
                        expirationTimeText = Application.Current.TryFindResource("stringLicensingDaysRemainingTextFormat_0hour") as string;
                    }
                    else
                    {
                        expirationTimeText = Application.Current.TryFindResource("stringLicensingDaysRemainingText_negative_days") as string;
                    }
                }
                else
                {
                    expirationTimeText = Application.Current.TryFindResource("stringLicensingDaysRemainingText_0day") as string;
                }
            }
            else
            {
                // Reached once expiry has passed. For example, -0.3 days floors to -1. This is
                // also the result while ExpirationTime holds its default.
                expirationTimeText = Application.Current.TryFindResource("stringLicensingDaysRemainingText_negative_days") as string;
            }

            // Setting the property notifies bindings on ExpirationTimeText. Because
            // TryFindResource with as string gives null when a resource is missing, this can also
            // store null.
            SetValue(ExpirationTimeTextProperty, expirationTimeText);
        }
    }
}
