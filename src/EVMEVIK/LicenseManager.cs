/*
 * Runs two floating-licence flows against a browser-based licence client. One builds a short-lived
 * licence object, activates it and returns the user's organization group invitations, falling back
 * to an empty list when activation fails or anything throws. The other reads the stored item,
 * owner, entitlement and licence choices from Instance, awaits a selection built from them, and
 * writes the result back. It then requests the licence by the stored consumption method, refreshes
 * licensing status, and resets the main window status whatever the outcome.
 */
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
            // Created up front so every exit, including failed activation and swallowed
            // exceptions, returns a non-null list, empty unless invitations were fetched.
            List<OrganizationGroupInvitation> ogis = new List<OrganizationGroupInvitation>();

            // Declared outside the try so the finally block can detach handlers and dispose
            // whenever construction succeeded.
            DefaultBrowserFloatingLicense? lm = null;

            try
            {
                lm = new DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod.SeatsInConsumption, enumSILicenseType.NETWORK, true, null, null, null, null, null);

                // Handlers are attached before Activate, so events raised during activation reach
                // them.
                lm.LicenseNotice += b;
                lm.LicenseAlert += a;

                if (!lm.Activate())
                {
                    return ogis;
                }

                ogis = await lm.GetUserInvitations();
            }
            catch (Exception)
            { }
            finally
            {
                // Null only when the constructor threw, leaving nothing to detach or dispose.
                if (lm != null)
                {
                    lm.LicenseNotice -= b;

                    // Dispose is guarded separately so a failure there cannot skip removing the
                    // LicenseAlert handler below.
                    try
                    {
                        lm.Dispose();
                    }
                    catch
                    { }

                    // Detached after Dispose, so LicenseAlert events raised while disposing are
                    // still handled.
                    lm.LicenseAlert -= a;
                }
            }

            return ogis;
        }

        public static async Task FloatingLicenceItemSelectAndConnect()
        {
            // Null when there is no main window or it is another type; status updates and the
            // final reset are then skipped.
            MainWindow? mainWindow = Application.Current.MainWindow as MainWindow;

            try
            {
                // Display acquisition progress

                if (mainWindow != null)
                {
                    mainWindow.ApplicationStatus = (int)enumApplicationStatus.Licensing;
                    mainWindow.ApplicationStatusText = Application.Current.TryFindResource("stringLicensingFloatingAcquiringLicense") as string;
                }

                a();

                // Read before the selection is made; the offline/online branch below uses this
                // captured value.
                enumFloatingConsumptionMethod consumptionModel = (enumFloatingConsumptionMethod)Instance.GetValue(LicenseManagerSingleton.FloatingConsumptionMethodProperty);

                // Missing stored values become empty strings, so the selection never receives
                // nulls.
                string itemName = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty)) ?? string.Empty;
                string ownerName = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty)) ?? string.Empty;
                string ownerType = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty)) ?? string.Empty;
                string entitlementId = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingSelectedEntitlementIdProperty)) ?? string.Empty;
                string licenseId = ((string?)Instance.GetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty)) ?? string.Empty;

                FloatingLicensedItemOption floatingSelOption = await FloatingLicensedItemOptionsSelectionAsync(itemName, ownerName, ownerType, entitlementId, licenseId);


                // Set connection parameters

                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty, floatingSelOption.LicensedItemName ?? string.Empty);
                // Name and owner values are stored both in Instance and through their setters; the
                // entitlement and licence ids only in Instance.
                SetFloatingLicensedItemName(floatingSelOption.LicensedItemName ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty, floatingSelOption.OwnerName ?? string.Empty);
                SetFloatingLicensedOwnerName(floatingSelOption.OwnerName ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty, floatingSelOption.OwnerType ?? string.Empty);
                SetFloatingLicensedOwnerType(floatingSelOption.OwnerType ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingSelectedEntitlementIdProperty, floatingSelOption.EntitlementId ?? string.Empty);
                Instance.SetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty, floatingSelOption.LicenseId ?? string.Empty);


                // Request acquisition of a floating license

                if (consumptionModel == enumFloatingConsumptionMethod.Offline)
                {
                    // Offline consumption takes this synchronous call; every other method awaits
                    // the asynchronous request below.
                    b(floatingSelOption.LicenseType, floatingSelOption.LicensedItemName, floatingSelOption.OwnerName, floatingSelOption.OwnerType, floatingSelOption.EntitlementId, floatingSelOption.LicenseId);
                }
                else
                {
                    await c(floatingSelOption.LicenseType, floatingSelOption.LicensedItemName, floatingSelOption.OwnerName, floatingSelOption.OwnerType, floatingSelOption.EntitlementId, floatingSelOption.LicenseId);
                }

                // Reached only when selection and acquisition completed without throwing.
                RefreshLicensingStatus();
                await GetLicenseUpdate();
            }
            catch (Exception ex)
            {
                // Acquisition halted

                a();

                // Awaited failures may arrive wrapped in an AggregateException; its inner
                // exceptions are checked, and its combined message is used in the report.
                AggregateException? ae = ex as AggregateException;

                if (ae != null)
                {
                    // Process network errors separately

                    if (ae.InnerExceptions.Any(ie => qa.ffb.a(ie)))
                    {
                        MessageBox.Show(SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet"), SIResourceManager.GetStringResource("stringLicensingFloatingLicenseNoInternet_Title"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        // Returning here skips the generic report and CleanUp, but the finally
                        // block still resets the window.
                        return;
                    }
                }
                
                // Report generic licensing error

                string exceptionMessage = string.Format("{0}{1}{2}", SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError"), Environment.NewLine, ae != null ? SIApp.GetAggregateExceptionMessage(ae) : ex.Message);
                // The message is the localized error text, a newline, then the exception detail.
                CleanUp(exceptionMessage);
            }
            finally
            {
                if (mainWindow != null)
                {
                    // Ready is restored after success, a network failure or a generic failure
                    // alike.
                    mainWindow.ApplicationStatus = (int)enumApplicationStatus.Ready;
                
                    // Clears any application-wide cursor override.
                    Mouse.OverrideCursor = null;
                
                    a(mainWindow);
                }
            }
        }
    }
