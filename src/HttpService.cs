using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Licensing;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

abstract partial class aj : IDisposable
{
	public async Task<bool> DeclineInvitationTokenAsync(string token)
	{
		HttpRequestMessage request = null;
		HttpResponseMessage response = null;

		try
		{
			string url = $"{ServiceUrl4}/api/idp/v1/organization-group-invitations/decline";

			request = new HttpRequestMessage
			{
				RequestUri = new Uri(url),
				Method = HttpMethod.Put
			};

			// The token travels form-encoded in the PUT body rather than in the URL, as a single
			// "token" field.
			request.Content = new FormUrlEncodedContent( new[] { new KeyValuePair<string, string>("token", token) });

			response = await SharedHttpClient.SendAsync(request);

			if (!response.IsSuccessStatusCode)
			{
				// The error body is read and discarded; nothing is returned from it, the result is
				// only the status code.
				await response.Content.ReadAsStringAsync();
			}

			return response.IsSuccessStatusCode;
		}
		catch (Exception)
		{
			// Any exception, including a failed send or a malformed URL, is reported as a decline
			// that did not succeed.
			return false;
		}
		finally
		{
			request?.Dispose();
			response?.Dispose();
		}
	}

	/// <summary>
	/// Mutates the invitation in place; leaves it unchanged when the id is empty, a name is already
	/// set, or the lookup fails.
	/// </summary>
	public async Task AddOrganizationName(OrganizationGroupInvitation invitation)
	{
		if (string.IsNullOrEmpty(invitation.OrganizationId)) return;

		if (string.IsNullOrEmpty(invitation.OrganizationName))
		{
			try
			{
				string url = $"{ServiceUrl4}/graph/Organization[@id='{invitation.OrganizationId}']";

				JToken response = await SendAndParseAsync(url, "Organization");

				if (response != null)
				{
					// A missing "name" property sets the name to null.
					invitation.OrganizationName = (string)response["name"];
				}
			}
			catch (Exception)
			{

			}
		}
	}

	/// <summary>
	/// Asks the server to create a token for the specified organization group invitation.
	/// </summary>
	/// <param name="invitationId">The id of the organization invitation.</param>
	/// <returns>The e-mail and token of the invitation, or null if the request failed.</returns>
	public async Task<InvitationTokenResponse> CreateInvitationTokenAsync(string invitationId)
	{
		HttpRequestMessage request = null;
		HttpResponseMessage response = null;

		try
		{
			if (string.IsNullOrEmpty(invitationId)) return null;
			string url = $"{ServiceUrl4}/api/idp/v1/organization-group-invitations/{invitationId}/create-token";

			// A null request from CreateRequest skips sending and falls through to return
			// null.
			if ((request = CreateRequest(url, HttpMethod.Post, nameof(CreateInvitationTokenAsync))) is not null)
			{
				response = await SharedHttpClient.SendAsync(request);

				if (response.IsSuccessStatusCode)
				{
					string responseBody = await response.Content.ReadAsStringAsync();

					// A body that is not a JSON object yields null, as does any failure status.
					if (JsonConvert.DeserializeObject(responseBody) is JObject tokenResponse)
					{
						return new InvitationTokenResponse()
						{
							Email = (string)tokenResponse["email"],
							Token = (string)tokenResponse["token"]
						};
					}
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}
		}
		catch (Exception)
		{

		}
		finally
		{
			request?.Dispose();
			response?.Dispose();
		}

		return null;
	}

	/// <summary>
	/// Reads a document of the licensing service and gives the object of the named type it holds;
	/// null when the reply is not a JSON object or holds no such object.
	/// </summary>
	private async Task<JToken> SendAndParseAsync(string url, string objectName)
	{
		JObject document = await GetDocumentAsync(url);
		return document?[objectName];
	}
}
