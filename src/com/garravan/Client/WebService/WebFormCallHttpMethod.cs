/*
 * Chooses Get or Post as the HTTP method; Get is first, so it is the default.
 */
namespace com.garravan.Client.WebService
{
    public enum WebFormCallHttpMethod
    {
        Get, Post
    }
}
