/*
 * Two envelope upgrade behaviors; RequireLatest is 0 and is therefore the default.
 */
namespace com.garravan.Client.Encryption
{
    public enum EnvelopeUpgradeBehaviorOptions
    {
        RequireLatest = 0,
        AllowOlder = 1
    }
}
