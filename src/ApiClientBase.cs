/*
 * Fetches a JSON document with an HTTP GET and returns the first entry in its objects.Items array
 * whose Name matches exactly. The lookup method builds on the fetch method.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal abstract partial class aj : IDisposable {
    protected async Task<JToken> FindItemAsync(string name, string requestUri) {
        var document = await this.GetDocumentAsync(requestUri);
        // Returns null when no item matches. The comparison is case-sensitive.
        return document["objects"]["Items"].FirstOrDefault(item => (string)item["Name"] == name);
    }

    protected async Task<JObject> GetDocumentAsync(string requestUri) {
        var json = await this.HttpRequest(new Uri(requestUri), HttpMethod.Get);
        // The as cast yields null when the body is valid JSON but not an object, such as an array.
        return JsonConvert.DeserializeObject(json) as JObject;
    }
}
