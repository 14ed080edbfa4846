using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Tenduke.Client.WinBase;
using System.Net.Http.Headers;

    abstract partial class aj : IDisposable
    {
        public async Task<bool> AcceptInvitationAsync(string token)
        {
            try
            {
                // Empty or whitespace tokens are rejected before any request is built.
                if (string.IsNullOrWhiteSpace(token)) return false;

                var url = string.Format("{0}/api/idp/v1/organization-group-invitations/accept", ServiceUrl4);

                using (var request = ApplyRequestSettings(url, HttpMethod.Put))
                {
                    if (request == null) return false;

                    request.Content = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string,string>("token", token)
            });

                    using (var response = await SharedHttpClient.SendAsync(request))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            // The body is read but discarded; the result depends only on the
                            // status code.
                            await response.Content.ReadAsStringAsync();
                        }

                        return response.IsSuccessStatusCode;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task RefreshLicenseStateAsync()
        {
            ActivateOrDeactivate();
            if (LicenseState.IsAuthorized())
            {
                GenerateUsername();
                await n();
            }

            // No decision at all (the user is not signed in) counts as a licence not granted.
            ax licenseData = LicenseItems.LastOrDefault();

            if (licenseData == null || !licenseData.b())
            {
                // The error code key is built from the first itemCodes entry, so that entry must match
                // the key naming used by the license data.
                object errorValue = licenseData?.a()[string.Format("{0}_errorCode", itemCodes[0])];
                string errorCode = errorValue != null ? (string)errorValue : null;
                string licenseStateMessage;
                // Only licenseQuotaExceeded, compared case-insensitively, gets the no-seat
                // message; any other or missing code falls back to the generic message naming
                // itemCodes[0].
                if (!string.IsNullOrEmpty(errorCode) && errorCode.Equals("licenseQuotaExceeded", StringComparison.OrdinalIgnoreCase))
                {
                    licenseStateMessage = AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringLicensingFloatingNoLicSeat");
                }
                else
                {
                    licenseStateMessage = string.Format(AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringLicensingFloatingNoValidLicenseStrFormat"), itemCodes[0]);
                }

                // Copying the handler first keeps a concurrent unsubscribe from nulling it between
                // the check and the Invoke.
                var handler = LicenseNotice;
                if (handler != null)
                {
                    var args = new ay();
                    args.b(errorCode);
                    args.a(licenseStateMessage);
                    handler.Invoke(this, args);
                }
                return;
            }

            if (LicenseRecord != enumFloatingConsumptionMethod.Offline)
            {
                StartLogIn();
            }
            await SelectLastEntryAsync();
        }

        public async Task<bool> AuthorizeWithRetryAsync(CancellationToken cancellationToken)
        {
            bool authorized = false;
            Exception lastError = null;
            int attemptsLeft = ConnectionParameter5;
            bool stopRequested = false;

            // Runs up to ConnectionParameter5 + 1 attempts: attemptsLeft counts down to 0 and the loop still runs
            // once at 0, e.g. ConnectionParameter5 = 3 gives 4 attempts.
            while (attemptsLeft >= 0)
            {
                try
                {
                    Activate();
                    if (!CheckLicense())
                    {
                        b();
                        if (LicenseState.IsAuthorized())
                        {
                            GenerateUsername();
                        }
                    }
                    await n();
                    // Last() throws on an empty LicenseItems result; the catch records that as lastError
                    // and the attempt counts as failed.
                    authorized = LicenseItems.Last().b();
                }
                catch (Exception ex)
                {
                    lastError = ex;
                }

                // Checked after every attempt, including one that threw, so the final attempt at
                // attemptsLeft 0 never waits.
                if (authorized || attemptsLeft < 1 || cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                stopRequested = AppIsClosing;
                if (stopRequested)
                {
                    break;
                }

                // Waits up to counter3 steps of ConnectionParameter1 each between attempts, checking e() after every
                // step so a stop request cuts the wait short.
                for (int i = 0; i < counter3; i++)
                {
                    if (cancellationToken.IsCancellationRequested || stopRequested)
                    {
                        break;
                    }
                    // Passing the token makes Task.Delay throw TaskCanceledException on cancel, so
                    // a cancel during a wait leaves the method by exception instead of returning
                    // false.
                    await Task.Delay(ConnectionParameter1, cancellationToken);
                    stopRequested = AppIsClosing;
                }

                if (cancellationToken.IsCancellationRequested || stopRequested)
                {
                    break;
                }

                attemptsLeft--;
            }

            if (!authorized && lastError != null)
            {
                // Rethrows only when no attempt succeeded and at least one attempt threw; if the
                // last attempts just returned unauthorized, the earlier exception is still
                // rethrown.
                throw lastError;
            }
            return authorized;
        }
    }
