/*
 * Collects granted-item strings from a response body and releases held license seats through the
 * Tenduke authorization API. The collector tries the body as a JSON object, then as a JWT whose
 * payload is base64url-decoded, and reads the grantedItems array each time. It falls back to a
 * regex scan only when no seat entry was found. The release routine first makes sure the client is
 * activated and authorized, then releases up to the five most recent LicenseItems entries by their
 * jti claim. Each failure becomes a message raised through the LicenseAlert event instead of
 * propagating.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tenduke.Client;
using Tenduke.Client.DefaultBrowser.Config;
using Tenduke.Client.EntApi;
using Tenduke.Client.EntApi.Authz;

    internal abstract partial class aj : IDisposable
    {
        /// <summary>
        /// Every source adds into the same set, so duplicates from the JSON, JWT and regex paths
        /// collapse. A JSON parse error is swallowed so that the JWT and regex attempts still run.
        /// </summary>
        private void a(string content, HashSet<string> grantedItems)
        {
            if (string.IsNullOrWhiteSpace(content)) return;
            if (grantedItems == null) return;

            try
            {
                if (content.TrimStart().StartsWith("{", StringComparison.Ordinal))
                {
                    var jToken = JsonConvert.DeserializeObject(content) as JToken;
                    this.a(jToken, grantedItems);
                }
            }
            catch { }

            JObject payload;
            if (this.a(content, out payload))
            {
                this.a((JToken)payload, grantedItems);
            }

            // Seat entries already found make the loose text scan unnecessary. Otherwise every
            // INT: token in the raw text is added, e.g. "INT:License:Seats::x" inside any string.
            if (this.a((IEnumerable<string>)grantedItems)) return;

            foreach (Match match in Regex.Matches(content, "INT:[A-Za-z0-9:_-]+", RegexOptions.CultureInvariant))
            {
                if (!match.Success) continue;
                grantedItems.Add(match.Value.Trim());
            }
        }

        private bool a(IEnumerable<string> items)
        {
            if (items == null) return false;
            return items.Any(item => item.Trim().StartsWith("INT:License:Seats::"));
        }

        /// <summary>
        /// Reads the second dot-separated segment as the payload. The signature segment is never
        /// checked.
        /// </summary>
        private bool a(string token, out JObject payload)
        {
            payload = null;

            if (string.IsNullOrWhiteSpace(token))
                return false;

            string[] parts = token.Split('.');
            if (parts.Length < 2)
            {
                return false;
            }

            try
            {
                string base64 = parts[1].Replace('-', '+').Replace('_', '/');

                // Base64url drops padding: a length of 10 leaves remainder 2 and gets "==", and
                // remainder 3 gets "=". Remainder 1 is not valid Base64, so the decode throws and
                // false is returned.
                int remainder = base64.Length % 4;
                if (remainder == 2)
                {
                    base64 += "==";
                }
                else if (remainder == 3)
                {
                    base64 += "=";
                }

                string json = Encoding.UTF8.GetString(Convert.FromBase64String(base64));

                payload = JsonConvert.DeserializeObject(json) as JObject;

                return payload != null;
            }
            catch
            {
                return false;
            }
        }

        private void a(JToken token, HashSet<string> grantedItems)
        {
            if (token == null) return;
            if (grantedItems == null) return;

            JArray items = token["grantedItems"] as JArray;
            if (items == null) return;

            foreach (JToken item in items)
            {
                // Non-string entries such as numbers or objects are skipped rather than converted.
                if (!(item is { Type: JTokenType.String }))
                    continue;

                string value = ((string)item)?.Trim();

                if (string.IsNullOrWhiteSpace(value))
                    continue;

                grantedItems.Add(value);
            }
        }

        private void h()
        {
            if (this.LicenseItems == null)
                return;

            List<ax> tokens = null;

            // Only the last five entries of LicenseItems are released, newest first after the reverse
            // below; e.g. with 8 entries, indexes 3..7 are taken.
            if (this.LicenseItems.Count > 5)
                tokens = this.LicenseItems.GetRange(this.LicenseItems.Count - 5, 5);
            else
                tokens = this.LicenseItems.ToList();

            tokens.Reverse();

            // Authorization is attempted once before the loop. A failure here is reported, but the
            // release attempts still follow.
            if (tokens.Any())
            {
                try
                {
                    this.Activate();
                    if (!this.CheckLicense())
                    {
                        this.a();
                        if (((BaseClient<IDefaultBrowserAuthorizationCodeGrantConfig>)this.LicenseState).IsAuthorized())
                            this.GenerateUsername();
                    }
                }
                catch (Exception ex)
                {
                    this.a(ex);
                }
            }

            foreach (ax token in tokens)
            {
                try
                {
                    string tokenId = token.a()["jti"] as string;
                    if (tokenId == null)
                        continue;

                    Task<AuthorizationDecision> releaseTask = Task.Run<AuthorizationDecision>(() =>
                        ((BaseClient<IDefaultBrowserAuthorizationCodeGrantConfig>)this.LicenseState).AuthzApi.ReleaseLicenseAsync(tokenId, ResponseType.JWT));

                    // When token.b() is true, the wait uses RequestTimeoutMilliseconds and an
                    // overrun throws. Otherwise the wait is capped at 5000 ms without throwing,
                    // and Result below then blocks until the call finishes.
                    if (!releaseTask.Wait(token.b() ? RequestTimeoutMilliseconds : 5000) && token.b())
                        throw new Exception("The method to release a Licence Seat timeouts.");

                    AuthorizationDecision decision = releaseTask.Result;

                    // A missing entry counts as not released. The noConsumptionFoundById error
                    // code is treated like success.
                    bool released = decision[tokenId] != null ? (bool)decision[tokenId] : false;

                    string errorCode = decision[string.Concat(tokenId, "_errorCode")] as string;
                    bool noConsumptionFound = "noConsumptionFoundById" == errorCode;

                    if (!released && !noConsumptionFound)
                    {
                        throw new Exception(errorCode);
                    }
                }
                catch (Exception ex)
                {
                    // Each token is handled on its own, so one failed release does not stop the
                    // rest.
                    this.a(ex);
                }
            }

            tokens.Clear();
            // The whole list is cleared, including entries older than the last five and entries
            // whose release failed.
            this.LicenseItems.Clear();
        }

        /// <summary>
        /// AggregateException, as thrown by Task.Wait and Result, is flattened by
        /// ProcessAggregateExceptions. The handler is copied to a local so an unsubscribe between
        /// the check and the call cannot null it. With no subscriber, the error is dropped.
        /// </summary>
        private void a(Exception error)
        {
            AggregateException aggregateException = error as AggregateException;

            string message = aggregateException != null ?
                this.ProcessAggregateExceptions(aggregateException) :
                error.Message;

            EventHandler<ay> handler = this.LicenseAlert;

            if (handler == null)
                return;

            ay args = new ay();
            args.a(string.Format("Release Licence Seat Error: {0}", (object)message));
            handler(this, args);
        }
    }
