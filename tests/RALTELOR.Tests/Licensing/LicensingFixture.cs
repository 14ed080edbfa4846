using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using LicenseServerStandIn;
using RALTELOR.Licensing;
using Xunit;

namespace RALTELOR.Tests.Licensing
{
    /// <summary>
    /// Starts the refusing licence server stand-in on 127.0.0.1 and points the licence server
    /// URLs at it before any licence object exists, so no test reaches the shipped server.
    /// </summary>
    public sealed class LicensingFixture : IDisposable
    {
        public LicensingFixture()
        {
            Server = new RefusingLicenseServer();
            LicenseServerSettings.UseServer(Server.Url);
            Folder = Path.Combine(Path.GetTempPath(), "raltelor-lic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        internal RefusingLicenseServer Server { get; }

        internal string Folder { get; }

        /// <summary>
        /// A key pair as a loaded key envelope leaves it. The publisher's envelope keys are not in
        /// the source, so the test sets the envelope's keys directly.
        /// </summary>
        internal static AuthorEncryptionKey CreateKey(out RsaHelper client)
        {
            client = new RsaHelper();
            RsaHelper server = new RsaHelper();
            AuthorEncryptionKey key = new AuthorEncryptionKey("TEST", client, server);
            LicenseEnvelope envelope = new LicenseEnvelope();
            SetField(envelope, "clientKey", client);
            SetField(envelope, "serverKey", server);
            SetField(key, "m_Client", envelope);
            return key;
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public void Dispose()
        {
            Server.Dispose();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("Licensing")]
    public class LicensingCollection : ICollectionFixture<LicensingFixture>
    {
    }

    /// <summary>
    /// Gives the identifiers it was made with, as a machine's identifier algorithms would.
    /// </summary>
    internal sealed class FixedIdentifiers : SystemIdentifierAlgorithm
    {
        private readonly string[][] identifiers;

        internal FixedIdentifiers(params string[][] identifiers)
        {
            this.identifiers = identifiers;
        }

        public override List<SystemIdentifier> GetIdentifiers()
        {
            List<SystemIdentifier> result = new List<SystemIdentifier>();
            foreach (string[] identifier in identifiers)
                result.Add(new CustomSystemIdentifier(identifier[0] + "1", identifier[1], string.Empty, identifier[0]));
            return result;
        }
    }
}
