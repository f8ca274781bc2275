/*
 * Checks that Encryption's Encrypt and Decrypt round-trip a text under one key. It also checks the
 * error each returns for the wrong kind of input: text already sealed, text without the header, or
 * a different key.
 */
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The cipher the game keeps its local files in.
    public class EncryptionTests
    {
        const string Key = "local-key";

        [Fact]
        public void DecryptGivesBackWhatEncryptHid()
        {
            // The text mixes ASCII and non-ASCII characters, so an equal round trip shows that
            // both kinds survive sealing and unsealing.
            string text = "{\"beru\":1000,\"NickName\":\"ゲスト\"}";
            string sealedText = Encryption.Encrypt(text, Key);
            Assert.StartsWith("@Enc@", sealedText);
            Assert.DoesNotContain("beru", sealedText);
            Assert.Equal(text, Encryption.Decrypt(sealedText, Key));
        }

        [Fact]
        public void EncryptRefusesSealedTextAndDecryptRefusesPlainOrWrongKey()
        {
            string sealedText = Encryption.Encrypt("data", Key);
            Assert.Equal("Error! AlreadyHave Header", Encryption.Encrypt(sealedText, Key));
            string res;
            // The overload with an out parameter reports the same refusal as a false return
            // instead of an error string.
            Assert.False(Encryption.Encrypt(sealedText, Key, out res));
            Assert.Equal("MisMathHeader", Encryption.Decrypt("data", Key));
            Assert.Equal("Error! on decode", Encryption.Decrypt(sealedText, "other-key"));
        }
    }
}
