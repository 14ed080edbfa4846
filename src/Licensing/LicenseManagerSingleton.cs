using System;
using AlroVex.SI.Resources;
using System.Threading.Tasks;
using System.Windows;
using AlroVex.SI.Licensing;

    internal partial class ai
    {
        #nullable disable

        /// <summary>
        /// Asynchronously creates the online license session for the given license type and starts it.
        /// </summary>
        /// 
        /// <param name="licenseType">The license type.</param>
        /// <param name="username">Username for authentication.</param>
        /// <param name="InstitutionName">The institution name.</param>
        /// <param name="InstitutionType">The institution type.</param>
        /// <param name="Country">The country name.</param>
        /// <param name="Client">The client name.</param>
        /// 
        /// <returns>The session start task.</returns>
        internal static async Task StartOnlineLicenseSessionAsync(
            enumSILicenseType licenseType,
            string username,
            string InstitutionName,
            string InstitutionType,
            string Country,
            string Client)
        {
            // This replaces any earlier session without detaching that session's handlers or
            // disposing it.
            st_oLicenseFileHandler = new DefaultBrowserFloatingLicense(
                enumFloatingConsumptionMethod.SeatsInConsumption,
                licenseType,
                true,
                username,
                InstitutionName,
                InstitutionType,
                Country,
                Client
            );

            st_oLicenseFileHandler.LicenseNotice += b;
            st_oLicenseFileHandler.LicenseAlert += a;
            st_oLicenseFileHandler.LicenseRefreshed += a;

            // The handlers are attached first so that errors and messages raised during StartAsync
            // are not lost.
            await st_oLicenseFileHandler.RefreshLicenseStateAsync();
        }

        /// <summary>
        /// Asynchronously restores the stored license level and license type.
        /// The application is shut down when the stored license type differs from the current one.
        /// </summary>
        /// 
        /// <returns>The restore task.</returns>
        internal static async Task RestoreStoredLicenseAsync()
        {
            // Any failure during restore is swallowed, so the current license state stays as it
            // was.
            try
            {
                // Nothing is restored unless a license was stored, and a stored level of None is
                // treated the same way.
                if (!(bool)Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
                {
                    return;
                }

                ac storedLevel = (ac)Instance.GetValue(LicenseManagerSingleton.LicenseLevelProperty);
                enumSILicenseType storedLicenseType = (enumSILicenseType)Instance.GetValue(LicenseManagerSingleton.SILicenseTypeProperty);

                if (storedLevel == ac.a)
                {
                    return;
                }

                // With no current level, the stored level and type are adopted as they are, and no
                // restart is needed.
                if (ValidationMode == ac.a)
                {
                    ValidationMode = storedLevel;
                    StoredLicenseType = storedLicenseType;
                    return;
                }

                if (StoredLicenseType != storedLicenseType)
                {
                    StoredLicenseType = storedLicenseType;

                    // The invitation token check is skipped only when both the current and the
                    // stored levels are Full.
                    if (ValidationMode != ac.d || storedLevel != ac.d)
                    {
                        await ConfirmLicenseTypeChange(false);
                    }

                    // Shutdown runs whenever the stored type differs from the current one, even
                    // after the token check above, so a type change always ends the application.
                    Application.Current.Shutdown();
                }

                // Reached when both levels are set and the types match; the stored level then
                // overwrites the current one.
                ValidationMode = storedLevel;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Asynchronously validates an invitation token.
        /// </summary>
        /// 
        /// <param name="invitationToken">Invitation token.</param>
        /// 
        /// <returns>Asynchronous InvitationTokenResponse, or null when the token could not be validated.</returns>
        internal static async Task<InvitationTokenResponse> ValidateInvitationTokenAsync(string invitationToken)
        {
            DefaultBrowserFloatingLicense session = null;

            try
            {
                // This short-lived session carries no user or institution details and is disposed
                // in the finally block.
                session = new DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod.SeatsInConsumption, enumSILicenseType.NETWORK, true, null, null, null, null, null);

                session.LicenseNotice += b;
                session.LicenseAlert += a;

                // When Initialize fails, no request is sent and the method falls through to return
                // null.
                if (session.Activate())
                {
                    return await session.ProcessInvitationToken(invitationToken);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The session is null here only when its constructor threw, so there is nothing to
                // detach or dispose.
                if (session != null)
                {
                    session.LicenseNotice -= b;

                    try
                    {
                        session.Dispose();
                    }
                    catch
                    {
                    }

                    // MessageReceived is detached only after Dispose, so messages raised while the
                    // session is disposed still reach a.
                    session.LicenseAlert -= a;
                }
            }

            return null;
        }

        /// <summary>
        /// Asynchronously redeems an invitation token.
        /// </summary>
        /// 
        /// <param name="invitationToken">Invitation token.</param>
        /// 
        /// <returns>Asynchronous bool.</returns>
        internal static async Task<bool> RedeemInvitationTokenAsync(string invitationToken)
        {
            DefaultBrowserFloatingLicense session = null;

            try
            {
                // A separate session is used for each redeem and is disposed afterwards, so it
                // never replaces the shared st_oLicenseFileHandler.
                session = new DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod.SeatsInConsumption, enumSILicenseType.NETWORK, true, null, null, null, null, null);

                session.LicenseNotice += b;
                session.LicenseAlert += a;

                if (session.Activate())
                {
                    return await session.AcceptInvitationAsync(invitationToken);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (session != null)
                {
                    session.LicenseNotice -= b;

                    try
                    {
                        session.Dispose();
                    }
                    catch
                    {
                    }

                    session.LicenseAlert -= a;
                }
            }

            // Initialization failures and exceptions both give false, so callers cannot tell them
            // apart from a rejected token.
            return false;
        }
    }
