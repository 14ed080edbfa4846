/*
 * Talks to the licensing service's REST endpoints for organization invitations and holds helpers
 * for AES encryption of license text. Each request is built by ApplyRequestSettings from the
 * stored access token, sent through SharedHttpClient, and its JSON reply is turned into
 * OrganizationGroupInvitation objects by ParseOrganizationGroupInvitation. ProcessInvitationToken
 * joins these steps: it fetches one invitation, checks its state and validity window, then posts
 * the acceptance. EncryptStringStandardHidden and DecryptStringStandardHidden must build the same
 * key and IV, and they share a brace-delimited framing that GenerateRandomCodeString supports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using AlroVex.SI.Licensing;
using AlroVex;

    internal abstract partial class aj : IDisposable
    {
        /// <summary>
        /// Returns null for a null exception and the outer message when there are no inner
        /// exceptions. Otherwise it joins the non-empty inner messages with newlines, so inner
        /// messages "A", "" and "B" give "A\nB". If every inner message is empty, the result stays
        /// null.
        /// </summary>
        private string ProcessAggregateExceptions(AggregateException ae)
        {
            string result = null;
            if (ae != null)
            {
                if (!ae.InnerExceptions.Any())
                {
                    result = ae.Message;
                }
                else
                {
                    foreach (Exception ex in ae.InnerExceptions)
                    {
                        if (ex != null && !string.IsNullOrEmpty(ex.Message))
                        {
                            if (string.IsNullOrEmpty(result))
                            {
                                result = ex.Message;
                            }
                            else
                            {
                                result += Environment.NewLine + ex.Message;
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Tries three parsers in turn and returns null for empty input or when all of them fail.
        /// </summary>
        private DateTime? TryParseDateTime(string date)
        {
            DateTime parsedDate;
            // The first attempt uses the current culture with RoundtripKind, so an ISO string
            // ending in Z keeps DateTimeKind.Utc. The second falls back to invariant-culture
            // rules, and the third to plain current-culture parsing.
            if (string.IsNullOrEmpty(date))
                return null;
            else if (DateTime.TryParse(date, null, DateTimeStyles.RoundtripKind, out parsedDate))
                return parsedDate;
            else if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
                return parsedDate;
            else if (DateTime.TryParse(date, out parsedDate))
                return parsedDate;
            return null;
        }

        /// <summary>
        /// Returns null when no access token is stored, so callers can skip the call entirely. Each
        /// request carries a Bearer header and no-cache/no-store so replies are not served from a
        /// cache.
        /// </summary>
        private HttpRequestMessage ApplyRequestSettings(string endpoint, HttpMethod method, string content = null)
        {
            string accessToken = LicenseState.AccessToken;

            if (string.IsNullOrEmpty(accessToken))
            {
                return null; // If no access token, don't make the request
            }

            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(endpoint),
                Method = method,
                Headers =
                {
                    Authorization = new AuthenticationHeaderValue("Bearer", accessToken),
                    CacheControl = new CacheControlHeaderValue
                    {
                        NoCache = true,
                        NoStore = true
                    }
                }
            };
            // A body is attached only when content is given, sent as UTF-8 JSON.
            if (content != null)
            {
                request.Content = new StringContent(content, Encoding.UTF8, "application/json");
            }

            return request;
        }

        /// <summary>
        /// Missing JSON fields become null strings. CreatedAt falls back to DateTime.MinValue
        /// because it is not nullable, while ValidFrom and ValidUntil stay null when absent or
        /// unparseable.
        /// </summary>
        private OrganizationGroupInvitation ParseOrganizationGroupInvitation(Newtonsoft.Json.Linq.JToken apiInvitation)
        {
            var invitation = new OrganizationGroupInvitation
            {
                Id = (string)apiInvitation["id"],
                Token = (string)apiInvitation["token"],
                InviteeEmail = (string)apiInvitation["email"],
                InviterName = (string)apiInvitation["inviterName"],
                RecipientName = (string)apiInvitation["recipientName"],
                InvitationState = (string)apiInvitation["invitationState"],
                OrganizationId = (string)apiInvitation["organizationId"],
                InvitationScopeInformation = (string)apiInvitation["invitationScopeInformation"],
                Message = (string)apiInvitation["message"],
                CreatedAt = TryParseDateTime((string)apiInvitation["created"]) ?? DateTime.MinValue,
                ValidFrom = TryParseDateTime((string)apiInvitation["validFrom"]),
                ValidUntil = TryParseDateTime((string)apiInvitation["validUntil"]),
            };

            return invitation;
        }

        /// <summary>
        /// Sends a PATCH with the invitation's token and ValidUntilString, wrapped by
        /// MakeJSONLicInfo. The action text is used only in the error message. Any non-success
        /// status throws, with the response body included.
        /// </summary>
        private async Task UpdateOrganizationGroupInvitation(OrganizationGroupInvitation invitation, string action)
        {

            string endpoint = $"{OrganizationsRestEndPoint}/{this.SelectedOrganization.Id}/invitations/{invitation.Id}";
            string details = "{\"token\": \"" + invitation.Token + "\", \"validUntil\": \"" + invitation.ValidUntilString + "\"}";
            string requestContent = MakeJSONLicInfo(details);

            var request = ApplyRequestSettings(endpoint, HttpMethod.Patch, requestContent);
            var httpResponse = await SharedHttpClient.SendAsync(request);

            if (httpResponse.IsSuccessStatusCode)
            {
                return;
            }

            var errorContent = await httpResponse.Content.ReadAsStringAsync();
            throw new Exception($"Cannot {action} invitation. Status code: {httpResponse.StatusCode} Error Message: {errorContent}");
        }


        /// <summary>
        /// Returns an empty list instead of throwing when there is no access token. A non-success
        /// status throws.
        /// </summary>
        internal async Task<List<OrganizationGroupInvitation>> GetUserInvitations()
        {
            var result = new List<OrganizationGroupInvitation>();
            string invitationsEndpoint = InvitationsRestEndPoint;
            var request = ApplyRequestSettings(invitationsEndpoint, HttpMethod.Get);
            if (request == null)
            {
                return result; // No need to attempt if we are not authorized, just return an empty list.
            }

            var httpResponse = await SharedHttpClient.SendAsync(request);

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new Exception($"Cannot get invitations. Status code: {httpResponse.StatusCode}");
            }

            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            var json = Newtonsoft.Json.Linq.JObject.Parse(responseContent);

            // Each element of the "id" member of the reply is parsed as one invitation.
            foreach (var apiInvitation in json["id"])
                result.Add(ParseOrganizationGroupInvitation(apiInvitation));

            return result;
        }

        /// <summary>
        /// Fetches one invitation by id and parses the whole reply object as that invitation. A
        /// non-success status throws.
        /// </summary>
        private async Task<OrganizationGroupInvitation> GetInvitation(string id)
        {
            string invitationsEndpoint = $"{InvitationsRestEndPoint}/{id}";
            var request = ApplyRequestSettings(invitationsEndpoint, HttpMethod.Get);
            var httpResponse = await SharedHttpClient.SendAsync(request);

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new Exception($"Cannot get invitations. Status code: {httpResponse.StatusCode}");
            }
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            var json = Newtonsoft.Json.Linq.JObject.Parse(responseContent);

            return ParseOrganizationGroupInvitation(json);
        }
        /// <summary>
        /// Lists the invitations of SelectedOrganization, read from the reply's "invitations"
        /// array. It returns an empty list when unauthorized.
        /// </summary>
        internal async Task<List<OrganizationGroupInvitation>> GetOrganizationMemberInvitations()
        {
            var result = new List<OrganizationGroupInvitation>();
            string invitationsEndpoint = $"{OrganizationsRestEndPoint}/{this.SelectedOrganization.Id}/invitations";
            var request = ApplyRequestSettings(invitationsEndpoint, HttpMethod.Get);
            if (request == null)
            {
                return result; // No need to attempt if we are not authorized, just return an empty list.
            }

            var httpResponse = await SharedHttpClient.SendAsync(request);

            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new Exception($"Cannot get invitations. Status code: {httpResponse.StatusCode}");
            }
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            var json = Newtonsoft.Json.Linq.JObject.Parse(responseContent);
            foreach (var apiInvitation in json["invitations"])
                result.Add(ParseOrganizationGroupInvitation(apiInvitation));

            return result;
        }
        /// <summary>
        /// Posts an accept response for the given token. It returns true on success and otherwise
        /// throws with the status and body, so it never returns false.
        /// </summary>
        internal async Task<bool> UpdateOrganizationMemberInvitation(string token)
        {
            string endpoint = $"{OrganizationsRestEndPoint}{this.SelectedOrganization.Id}/invitations/{token}";
            string details = "{'response': 'accept'}";
            string requestContent = MakeJSONLicInfo(details);

            var request = ApplyRequestSettings(endpoint, HttpMethod.Post, requestContent);
            var httpResponse = await SharedHttpClient.SendAsync(request);

            if (httpResponse.IsSuccessStatusCode)
            {
                return true;
            }

            var errorContent = await httpResponse.Content.ReadAsStringAsync();
            throw new Exception($"Cannot respond to invitation. Status code: {httpResponse.StatusCode} Error Message: {errorContent}");
        }

        /// <summary>
        /// Checks run in order (found, pending, not expired, already valid) and the first failure
        /// returns IsValid false with its message. A null ValidUntil skips the expiry check. A null
        /// ValidFrom compares as false, so it never blocks.
        /// </summary>
        internal async Task<InvitationTokenResponse> ProcessInvitationToken(string id)
        {
            OrganizationGroupInvitation invitation = await GetInvitation(id);
            if (invitation == null)
            {
                return new InvitationTokenResponse()
                {
                    IsValid = false,
                    Message = $"Invalid invitation {id}"
                };
            }
            if (!invitation.IsPending)
            {
                return new InvitationTokenResponse()
                {
                    IsValid = false,
                    Message = $"It is not possible to process the invitation because it is not in the WAITING_USER state. "
                };
            }
            if (invitation.ValidUntil.HasValue && invitation.ValidUntil < DateTime.UtcNow)
            {
                return new InvitationTokenResponse()
                {
                    IsValid = false,
                    Message = $"It is not possible to process the invitation because it has expired."
                };
            }

            if (invitation.ValidFrom > DateTime.UtcNow)
            {
                return new InvitationTokenResponse()
                {
                    IsValid = false,
                    Message = $"It is not possible to process the invitation because it is not yet valid."
                };
            }

            // Since the update either returns true or throws, a failed acceptance reaches the
            // caller as an exception rather than as IsValid false.
            bool accepted = await UpdateOrganizationMemberInvitation(id);
            return new InvitationTokenResponse()
            {
                IsValid = accepted,
                Message = accepted ? null : "It was not possible to activate your invitation."
            };
        }

        /// <summary>
        /// Produces 1 to 28 printable ASCII characters (codes 32 to 126). The framing in the
        /// encryption helpers depends on this padding never holding a brace.
        /// </summary>
        private string GenerateRandomCodeString(Random rand)
        {
            int count = rand.Next(1, 29);
            char[] array = new char[count];
            // The index advances only when a character is kept, so a drawn '{' or '}' is simply
            // redrawn.
            for (int index = 0; index < count;)
            {
                int randInt = rand.Next(32, 127);
                switch (randInt)
                {
                    case '{':
                    case '}':
                        break;

                    default:
                        array[index] = (char)randInt;
                        index++;
                        break;
                }
            }
            return new string(array);
        }

        /// <summary>
        /// Encrypt the give string using standard algorithm and up-to-date key
        /// </summary>
        /// <param name="encryptString"></param>
        /// <param name="rand"></param>
        /// <returns></returns>
        private byte[] EncryptStringStandardHidden(string encryptString, Random rand)
        {
            byte[] encryptedString = null;

            using (var rDel = new AesCng())
            {

                var pc = new ProductCode().ToArray();
                var ss = new StringSeed();
                var nx = new SeedOffset();

                // Key and IV are base64 strings joined from literals and seed values, with pc[4] +
                // 456 added as an integer before concatenation. FromBase64String throws if the
                // joined text is not valid base64. The decoded key must be a valid AES size.
                // DecryptStringStandardHidden must build exactly the same values.
                rDel.Key = Convert.FromBase64String("KEY_PART_1" + ss.aes + (pc[4] + 456) + "KEY_PART_2" + nx.offset + "KEY_PART_3" + ss.pp + "KEY_PART_4");
                rDel.IV = Convert.FromBase64String("IV_PART_1" + nx.ivOffset + "IV_PART_2" + ss.iv + "IV_PART_3");

                StringBuilder stringToEncrypt = new StringBuilder();
                stringToEncrypt.Append(GenerateRandomCodeString(rand));
                stringToEncrypt.Append('{');
                stringToEncrypt.Append(encryptString);
                stringToEncrypt.Append('}');
                stringToEncrypt.Append(GenerateRandomCodeString(rand));

                using (var encryptor = rDel.CreateEncryptor(rDel.Key, rDel.IV))
                using (MemoryStream toEncrypt = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(toEncrypt, encryptor, CryptoStreamMode.Write))
                    using (BinaryWriter sw = new BinaryWriter(cs)) //Write all data to the stream.
                    {
                        // BinaryWriter writes a length prefix before the string's bytes. Disposing
                        // the writer and crypto stream here flushes the final padded block before
                        // ToArray reads the buffer.
                        sw.Write(stringToEncrypt.ToString());
                    }
                    encryptedString = toEncrypt.ToArray();
                }
                return encryptedString;
            }

        }

        /// <summary>
        /// Decrypts with the same derived key and IV and returns the text between the first '{' and
        /// the last '}'.
        /// </summary>
        private string DecryptStringStandardHidden(byte[] decryptBytes)
        {
            string decryptedString = null;

            using (var rDel = new AesCng())
            {
                var pc = new ProductCode().ToArray();
                var ss = new StringSeed();
                var nx = new SeedOffset();

                rDel.Key = Convert.FromBase64String("KEY_PART_1" + ss.aes + (pc[4] + 456) + "KEY_PART_2" + nx.offset + "KEY_PART_3" + ss.pp + "KEY_PART_4");
                rDel.IV = Convert.FromBase64String("IV_PART_1" + nx.ivOffset + "IV_PART_2" + ss.iv + "IV_PART_3");

                var encryptor = rDel.CreateDecryptor(rDel.Key, rDel.IV);

                using (MemoryStream toDecrypt = new MemoryStream(decryptBytes))
                using (CryptoStream cs = new CryptoStream(toDecrypt, encryptor, CryptoStreamMode.Read))
                using (StreamReader sw = new StreamReader(cs))
                {
                    // StreamReader also decodes the BinaryWriter length prefix as characters. That
                    // prefix and the leading padding sit before the first brace and are cut off
                    // below.
                    decryptedString = sw.ReadToEnd();
                }
            }

            int start = decryptedString.IndexOf('{') + 1;
            int end = decryptedString.LastIndexOf('}');
            // start > 1 requires at least one character before '{', which the prefix and padding
            // always supply. If no brace pair is found, IndexOf gives -1, start becomes 0, and the
            // method throws the localized licensing error.
            if (start > 1 && end > start)
            {
                return decryptedString.Substring(start, end - start);
            }

            throw new Exception(AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringLicensingLicInfoError"));
        }

        /// <summary>
        /// True only after initialization and when there is no WPF application or dispatcher, or
        /// when dispatcher shutdown has begun.
        /// </summary>
        private bool AppIsClosing
        {
            get
            {
                return isInitialized && (Application.Current == null || Application.Current.Dispatcher == null ||
                    Application.Current.Dispatcher.HasShutdownStarted);
            }
        }
    }
