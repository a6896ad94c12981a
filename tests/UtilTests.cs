/*
 * Round-trips a connection string through the encryption helpers. The encrypted form must hide the
 * password and be recognised as encrypted. Plain and empty strings are not recognised, and
 * DecryptString hands plain text back unchanged.
 */
using IspFramework.Misc;
using Xunit;

namespace Tests
{
    public class UtilTests
    {
        const string Plain = "Host=127.0.0.1;Database=capture;Username=capture;Password=secret";

        [Fact]
        public void EncryptedStringIsRecognisedAndDecryptsBack()
        {
            string enc = Util.EncryptString(Plain);

            Assert.DoesNotContain("secret", enc);
            Assert.True(Util.CheckStringEncrypted(enc));
            Assert.Equal(Plain, Util.DecryptString(enc));
        }

        [Fact]
        public void PlainStringIsNotRecognisedAndPassesAsItIs()
        {
            Assert.False(Util.CheckStringEncrypted(Plain));
            Assert.False(Util.CheckStringEncrypted(""));
            Assert.Equal(Plain, Util.DecryptString(Plain));
        }
    }
}
