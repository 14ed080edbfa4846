using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Licensing
{
    /// <summary>
    /// The floating licence session as the seat dialog uses it, with the licensing service's client
    /// that is never signed in, and the sign-in service on the refusing licence server.
    /// </summary>
    [Collection("Licensing")]
    public class FloatingSessionTests
    {
        private readonly LicensingFixture fixture;

        public FloatingSessionTests(LicensingFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A session with no stored authorization whose sign-in the user closes without signing in.
        /// </summary>
        private sealed class UnsignedSession : aj
        {
            internal int SignInsOffered;

            internal UnsignedSession(bool loadSignerKey = false)
                : base(false, enumFloatingConsumptionMethod.Offline, enumSILicenseType.NETWORK, loadSignerKey)
            {
            }

            protected override void a()
            {
            }

            protected override void b()
            {
                SignInsOffered++;
            }

            protected override byte[] c()
            {
                return null;
            }

            protected override void d()
            {
            }
        }

        [Fact]
        public async Task ListingTheFloatingLicencesOffersSignInAndRefusesWhileNotSignedIn()
        {
            using (UnsignedSession session = new UnsignedSession())
            {
                Exception error = await Assert.ThrowsAsync<Exception>(() => session.GetFloatingLicensedItemOptionsAsync());

                Assert.Equal("Could not authorize with the licensing service.", error.Message);
                Assert.Equal(1, session.SignInsOffered);
            }
        }

        [Fact]
        public void SigningInAsksTheServerTheSettingNamesForTheSigningKeyAndStopsAtItsRefusal()
        {
            int refused = fixture.Server.Refused;

            AggregateException error = Assert.Throws<AggregateException>(() => new UnsignedSession(true));

            HttpRequestException refusal = Assert.IsType<HttpRequestException>(error.InnerException);
            Assert.Equal(HttpStatusCode.Forbidden, refusal.StatusCode);
            Assert.True(fixture.Server.Refused > refused);
        }
    }
}
