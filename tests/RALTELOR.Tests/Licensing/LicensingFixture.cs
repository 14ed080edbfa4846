using System;
using System.Collections.Generic;
using System.IO;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using LicenseServerStandIn;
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
        /// The product key with an envelope key of the right length (48 bytes) and no envelope:
        /// the publisher's envelope is not in the source, so the key holds no keys.
        /// </summary>
        internal static AuthorEncryptionKey ProductKey()
        {
            return new AuthorEncryptionKey(Convert.ToBase64String(new byte[48]), string.Empty);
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
