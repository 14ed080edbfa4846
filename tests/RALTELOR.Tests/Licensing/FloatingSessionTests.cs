using System;
using System.Threading.Tasks;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Licensing
{
    /// <summary>
    /// The floating licence session as the seat dialog uses it, with the licensing service's client
    /// that is never signed in.
    /// </summary>
    public class FloatingSessionTests
    {
        /// <summary>
        /// A session with no stored authorization whose sign-in the user closes without signing in.
        /// </summary>
        private sealed class UnsignedSession : aj
        {
            internal int SignInsOffered;

            internal UnsignedSession()
                : base(false, enumFloatingConsumptionMethod.Offline, enumSILicenseType.NETWORK, false)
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
    }
}
