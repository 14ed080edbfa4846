using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Windows;

using EVMEVIK;


    internal partial class ai
    {
        // Floating licence connection, items selection, and manager

        public static async Task<List<OrganizationGroupInvitation>> GetOrganizationGroupInvitationsAsync()
        {
            List<OrganizationGroupInvitation> ogis = new List<OrganizationGroupInvitation>();

            SILicenseManager? lm = null;

            try
            {
                lm = new SILicenseManager(ConsumptionModel.Seat, enumSILicenseType.NETWORK, true, null, null, null, null, null);

                lm.OrganisationGroupInvitationsUpdated += DisplayFloatingLicenceInvitations;
                lm.LicensingStatusChanged += OnLicensingStatusChanged;

                // Users who are not floating users get an empty list without fetching.
                if (!lm.CheckIfIsFloatingUser())
                {
                    return ogis;
                }

                ogis = await lm.FetchOrganizationGroupInvitationsAsync();
            }
            catch (Exception)
            { }
            finally
            {
                // lm stays null if the constructor threw, so handlers are detached and the manager
                // disposed only when it was created.
                if (lm != null)
                {
                    lm.OrganisationGroupInvitationsUpdated -= DisplayFloatingLicenceInvitations;

                    try
                    {
                        // A failing Dispose is swallowed so that the status handler below is still
                        // detached and the method still returns the list.
                        lm.Dispose();
                    }
                    catch
                    { }

                    lm.LicensingStatusChanged -= OnLicensingStatusChanged;
                }
            }

            // Always returns a list, never null: empty when the user is not a floating user or
            // when creation or fetching throws, since every exception is swallowed above.
            return ogis;
        }

        public static async Task FloatingLicenceItemSelectAndConnect()
        {
            MainWindow? mainWindow = Application.Current.MainWindow as MainWindow;

            try
            {
                // Display acquisition progress

                if (mainWindow != null)
                {
                    mainWindow.ApplicationStatus = (int)enumApplicationStatus.Licensing;
                    mainWindow.ApplicationStatusText = Application.Current.TryFindResource("stringLicensingFloatingAcquiringLicense") as string;
                }

                // Any engine already held is released before a new licence is selected and
                // acquired.
                ReleaseLicenserEngine();

                // The stored consumption model picks the acquisition path below: Metered uses the
                // synchronous call, every other model awaits the asynchronous one.
                ConsumptionModel consumptionModel = (ConsumptionModel)Instance.GetValue(LicenseManagerSingleton.FloatingConsumptionMethodProperty);

                // Missing stored values become empty strings, so the selection dialog always
                // receives non-null arguments.
                string itemName = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty)) ?? string.Empty;
                string ownerName = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty)) ?? string.Empty;
                string ownerType = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty)) ?? string.Empty;
                string entitlementId = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingSelectedEntitlementIdProperty)) ?? string.Empty;
                string licenseId = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty)) ?? string.Empty;

                FloatingLicensedItemOption floatingSelOption = await FloatingLicensedItemOptionsSelectionAsync(itemName, ownerName, ownerType, entitlementId, licenseId);


                // Set connection parameters

                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty, floatingSelOption.LicensedItemName ?? string.Empty);
                // Item name, owner name and owner type are both set on the singleton and saved, so
                // the choice is remembered; entitlement and licence ids are only set for this
                // session.
                SaveFloatingLicensedItemName(floatingSelOption.LicensedItemName ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty, floatingSelOption.OwnerName ?? string.Empty);
                SaveFloatingLicensedOwnerName(floatingSelOption.OwnerName ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty, floatingSelOption.OwnerType ?? string.Empty);
                SaveFloatingLicensedOwnerType(floatingSelOption.OwnerType ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingSelectedEntitlementIdProperty, floatingSelOption.EntitlementId ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty, floatingSelOption.LicenseId ?? string.Empty);


                // Request acquisition of a floating license

                if (consumptionModel == ConsumptionModel.Metered)
                {
                    AcquireFloatingLicense(floatingSelOption.LicenseType, floatingSelOption.LicensedItemName, floatingSelOption.OwnerName, floatingSelOption.OwnerType, floatingSelOption.EntitlementId, floatingSelOption.LicenseId);
                }
                else
                {
                    await AcquireFloatingLicenseAsync(floatingSelOption.LicenseType, floatingSelOption.LicensedItemName, floatingSelOption.OwnerName, floatingSelOption.OwnerType, floatingSelOption.EntitlementId, floatingSelOption.LicenseId);
                }

                PrepareLicensedSession();
                await CompleteLicenseActivationAsync();
            }
            catch (Exception ex)
            {
                // Acquisition halted

                ReleaseLicenserEngine();

                // Network failures arrive wrapped in an AggregateException; a plain exception
                // skips the network check and goes straight to the generic report.
                AggregateException? ae = ex as AggregateException;

                if (ae != null)
                {
                    // Process network errors separately

                    if (ae.InnerExceptions.Any(ie => ie.IsNetworkException()))
                    {
                        // A network failure only shows a warning and returns, so CleanUp is not
                        // called for it.
                        MessageBox.Show(SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet"), SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
                
                // Report generic licensing error

                string exceptionMessage = string.Format("{0}{1}{2}", SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError"), Environment.NewLine, ae != null ? SIApp.GetAggregateExceptionMessage(ae) : ex.Message);
                CleanUp(exceptionMessage);
            }
            finally
            {
                // Status, cursor and licensing status are reset on success, on error and on the
                // early return for network errors.
                if (mainWindow != null)
                {
                    mainWindow.ApplicationStatus = (int)enumApplicationStatus.Ready;
                
                    Mouse.OverrideCursor = null;
                
                    HideLicensingStatus(mainWindow);
                }
            }
        }


        // Custom licensing file

        public static async Task SetCustomLicenseFile()
        {
            try
            {
                ReleaseLicenserEngine();

                string? customLicenseFile = Instance.GetValue(LicenseManagerSingleton.CustomLicenseFileProperty) as string;

                // With no custom file configured the method returns after the engine has already
                // been released, leaving no engine in place.
                if (string.IsNullOrEmpty(customLicenseFile))
                    return;

                // A path to a file that does not exist is reported through the same error path as
                // other failures.
                if (!new FileInfo(customLicenseFile).Exists)
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingExceptionInvalidPath"));

                m_si = new SILicenserEngine(AppVersionInfo.GetVersion(), 6016, ServiceEndpoints.GetHost(), ServiceEndpoints.GetSubscriptionServiceUrl(), customLicenseFile, true);

                // A custom file must give a licensing source other than DISCONNECTED or TENDUKE;
                // either of those is rejected with the same message.
                if (enumLicensingSource.DISCONNECTED == m_si.GetLicensingSource())
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingCustomLicOnePCOrFloatingNotAllowed"));

                if (enumLicensingSource.TENDUKE == m_si.GetLicensingSource())
                    throw new Exception(SIResourceManager.GetStringResource("stringLicensingCustomLicOnePCOrFloatingNotAllowed"));

                PrepareLicensedSession();
                await CompleteLicenseActivationAsync();
            }
            catch (Exception ex)
            {
                // Whatever engine was created from the rejected file is released before the error
                // is reported.
                ReleaseLicenserEngine();

                string exceptionMessage = string.Format("{0}{1}{2}", SIResourceManager.GetStringResource("stringLicensingCustomLicError"), Environment.NewLine, ex.Message);
                CleanUp(exceptionMessage);
            }
            finally
            {
                // Called with null here, unlike the floating path, which passes the main window.
                HideLicensingStatus(null);
            }
        }
    }
