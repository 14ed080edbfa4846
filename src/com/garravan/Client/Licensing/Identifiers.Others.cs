using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// A network adapter's address. Read back from a licence by its type name.
    /// </summary>
    public class NicIdentifier : SystemIdentifier
    {
        public override string Type
        {
            get { return "NicIdentifier"; }
        }
    }

    /// <summary>
    /// The name of the signed-in user. Read back from a licence by its type name.
    /// </summary>
    public class UserNameIdentifier : SystemIdentifier
    {
        public override string Type
        {
            get { return "UserNameIdentifier"; }
        }
    }

    /// <summary>
    /// The host name of the licence server a floating licence is served from. Read back from a
    /// licence by its type name.
    /// </summary>
    public class ServerHostNameIdentifier : SystemIdentifier
    {
        public override string Type
        {
            get { return "ServerHostNameIdentifier"; }
        }
    }

    /// <summary>
    /// The ID of the licence itself, so that a licence counts as one of the identifiers it is
    /// bound to.
    /// </summary>
    public class LicenseIDIdentifier : SystemIdentifier
    {
        public LicenseIDIdentifier()
        {
        }

        public LicenseIDIdentifier(string name, string value)
            : base(name, value)
        {
        }

        public override string Type
        {
            get { return "LicenseIDIdentifier"; }
        }
    }

    /// <summary>
    /// Makes the licence-ID identifier of a licence.
    /// </summary>
    public class LicenseIDIdentifierAlgorithm
    {
        public List<SystemIdentifier> GetIdentifier(int licenseId)
        {
            return new List<SystemIdentifier> { new LicenseIDIdentifier("LicenseIDIdentifier1", licenseId.ToString()) };
        }
    }
}
