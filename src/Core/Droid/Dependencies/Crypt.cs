/*
 * Reversibly encrypts strings with AES, and encrypts or decrypts the string properties of whole
 * objects, as the Xamarin.Forms dependency for ICrypt. Encrypt and Decrypt use the sso flag to
 * pick one of two Base64 key/IV pairs from Config and stream the text through a CryptoStream;
 * ciphertext travels as Base64. CryptObject copies an object through JSON and runs every writable
 * string property through Encrypt or Decrypt with the default key pair. Every failure is reported
 * to Crashes and ExceptionCatcher and swallowed, so callers get an empty string or the untouched
 * input instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Droid.Dependencies.Crypt))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Droid.Dependencies
{
    public class Crypt : OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts.ICrypt
    {
        /// <summary>
        /// Encrypts or decrypts every writable public string property of a copy of the object.
        /// </summary>
        /// <returns>The copy, or the object itself when that fails.</returns>
        /// <typeparam name="T">The object's type.</typeparam>
        /// <param name="obj">Object.</param>
        /// <param name="opt">1 encrypts; any other value decrypts.</param>
        public T CryptObject<T>(T obj, int opt)
        {
            try
            {
                // The JSON round trip gives a separate instance, so the caller's object is never
                // changed; members Json.NET does not serialize come back with default values.
                var copy = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
                // GetType uses the runtime type, so string properties declared on a derived type
                // are included; a null obj makes copy null, GetType throws and the catch returns
                // obj.
                var props = copy.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(pa => pa.PropertyType == typeof(string) && pa.CanWrite);

                foreach (PropertyInfo info in props)
                {
                    var value = (string)info.GetValue(copy);
                    // Null or empty values make Encrypt or Decrypt return "", so such properties
                    // come back as empty strings rather than null.
                    info.SetValue(copy, opt == 1 ? Encrypt(value) : Decrypt(value));
                }

                return copy;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                ExceptionCatcher.Process(ex);
                // Any failure hands back the input object itself, unencrypted or undecrypted.
                return obj;
            }
        }

        /// <summary>
        /// Decrypts an encrypted string
        /// </summary>
        /// <returns>The decrypted string</returns>
        /// <param name="encryptedString">Encrypted string</param>
        /// <param name="sso">If set to <c>true</c> sso.</param>
        public string Decrypt(string encryptedString, bool sso = false)
        {
            try
            {
                // sso true selects the DB pair and false, the default, selects the Ticket pair;
                // text only decrypts with the same sso value used to encrypt it.
                string Key = sso ? Config.KeyDB : Config.KeyTicket;
                string Iv = sso ? Config.IvDB : Config.IvTicket;

                // Null or empty input throws here, so it ends in the catch and yields "".
                if (encryptedString == null || encryptedString.Length <= 0)
                {
                    throw new ArgumentNullException("plainText");
                }

                if (Key == null || Key.Length <= 0)
                {
                    throw new ArgumentNullException("Key");
                }

                if (Iv == null || Iv.Length <= 0)
                {
                    throw new ArgumentNullException("Key");
                }

                string plaintext = null;

                // Create an AesManaged object
                // with the specified key and IV.
                using (var aes = new AesManaged())
                {
                    // The decoded key must be 16, 24 or 32 bytes and the IV 16 bytes, or
                    // AesManaged rejects them and the catch returns "".
                    aes.Key = Convert.FromBase64String(Key);
                    aes.IV = Convert.FromBase64String(Iv);

                    // Create a decryptor to perform the stream transform.
                    var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                    // Create the streams used for decryption.
                    using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(encryptedString)))
                    {
                        // AesManaged's defaults, CBC with PKCS7 padding, are used on both sides,
                        // so Encrypt and Decrypt stay compatible as long as neither sets a mode.
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            // With no byte order mark the reader decodes UTF-8, matching the
                            // StreamWriter in Encrypt.
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }

                return plaintext;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                ExceptionCatcher.Process(ex);
                // Bad Base64, a wrong key or corrupt padding all end here as "".
                return "";
            }
        }

        /// <summary>
        /// Encrypts a string
        /// </summary>
        /// <returns>The encrypted string</returns>
        /// <param name="str">string to encrypt</param>
        /// <param name="sso">If set to <c>true</c> sso.</param>
        public string Encrypt(string str, bool sso = false)
        {
            try
            {
                string Key = sso ? Config.KeyDB : Config.KeyTicket;
                string Iv = sso ? Config.IvDB : Config.IvTicket;

                if (str == null || str.Length <= 0)
                {
                    throw new ArgumentNullException("plainText");
                }

                if (Key == null || Key.Length <= 0)
                {
                    throw new ArgumentNullException("Key");
                }

                if (Iv == null || Iv.Length <= 0)
                {
                    throw new ArgumentNullException("Key");
                }

                byte[] encrypted;

                using (var aes = new AesManaged())
                {
                    aes.Key = Convert.FromBase64String(Key);
                    aes.IV = Convert.FromBase64String(Iv);

                    // Create an encryptor to perform the stream transform.
                    var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                    // Create the streams used for encryption.
                    using (var ms = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        using (var sw = new StreamWriter(cs))
                        {
                            sw.Write(str);
                        }
                        // The writer and crypto stream are disposed before ToArray so the final
                        // padded block is flushed into ms; reading earlier would lose that block.
                        encrypted = ms.ToArray();
                    }

                    // For example "hello" is 5 UTF-8 bytes, padded to one 16-byte block, which
                    // becomes 24 Base64 characters.
                    return Convert.ToBase64String(encrypted);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                ExceptionCatcher.Process(ex);
                return "";
            }
        }
    }
}
