/*
 * Tests the keyed encryption of strings and SecureStrings and the machine-dependent weak
 * encryption with a chosen encoding. Secure builds a SecureString one character at a time, so both
 * input kinds can be compared.
 */
using System;
using System.Security;
using System.Text;
using Xunit;

namespace Alrinor.Sprout.Extensions.Tests
{
    public class SecureStringExtensionsTests
    {
        [Fact]
        public void EncryptAndDecryptWithAKeyRoundTrip()
        {
            var encrypted = "secret text".Encrypt("key");

            Assert.Equal("secret text", encrypted.Decrypt("key").ConvertToString());
            // A SecureString with the same text and key gives the same output, so the result
            // depends only on the text and the key.
            Assert.Equal(encrypted, Secure("secret text").Encrypt("key"));
            // Both a null key and an empty key throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => "secret text".Encrypt(null));
            Assert.Throws<ArgumentNullException>(() => Secure("secret text").Encrypt(string.Empty));
            Assert.Throws<ArgumentNullException>(() => encrypted.Decrypt(string.Empty));
        }

        [Fact]
        public void WeakEncryptionRoundTripsAndRejectsBadInput()
        {
            var encrypted = Secure("weak text").WeakEncryptMachineDependent(Encoding.Unicode);

            // Decryption has to use the same encoding as encryption, shown here for UTF-16 and
            // UTF-8.
            Assert.Equal("weak text", encrypted.WeakDecryptMachineDependent(Encoding.Unicode).ConvertToString());
            Assert.Equal(
                "weak text",
                Secure("weak text").WeakEncryptMachineDependent(Encoding.UTF8)
                                   .WeakDecryptMachineDependent(Encoding.UTF8).ConvertToString());
            // Empty input and input that is not Base64 give null rather than an exception.
            Assert.Null(string.Empty.WeakDecryptMachineDependent(Encoding.Unicode));
            Assert.Null("not base64!".WeakDecryptMachineDependent(Encoding.Unicode));
        }

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
            {
                secure.AppendChar(c);
            }

            return secure;
        }
    }
}
