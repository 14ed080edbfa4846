// Stand-in for the licensing service's authorization decisions. A client that is not signed in
// receives no decision entries, so every licensed item reads as not granted.
using System.Collections.Generic;

namespace Tenduke.Client.EntApi.Authz
{
    /// <summary>
    /// The service's answer for licensed items: item name to value (true when granted).
    /// </summary>
    public class AuthorizationDecision : Dictionary<string, object>
    {
        /// <summary>
        /// The decoded response the decision was read from.
        /// </summary>
        public object ResponseObject { get; set; }

        /// <summary>
        /// The entry of an item, or null when the decision holds none.
        /// </summary>
        public new object this[string key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}
