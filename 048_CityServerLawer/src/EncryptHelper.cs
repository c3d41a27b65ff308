/*
 * Wraps DES encryption, SHA-1 hashing and RSA with OAEP padding behind string-in, string-out
 * calls. Each DES call builds a fresh provider from the passphrase through DESEncrypt.CreateKey.
 * RSADecrypt uses the XML key in rsaStr when it is not blank, and otherwise the key container
 * named by keyID. In both cases it decrypts the Base64 ciphertext block by block and decodes the
 * joined bytes as UTF-8. RSAEncrypt turns a PEM public key into the XML form and encrypts the
 * whole text as one block.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace CityServer.Lawer
{
    public class EncryptHelper
    {
        #region des相关加密解密
        public static string DES_Decrypt(string strCypherText, string key)
        {
            // Returns the text that DESEncrypt.Decrypt recovers.
            var DEKey = DESEncrypt.CreateKey(key);
            return DESEncrypt.Decrypt(strCypherText, DEKey);
        }

        public static string DES_Encrypt(string Text, string Key)
        {
            var DEKey = DESEncrypt.CreateKey(Key);
            return DESEncrypt.Encrypt(Text, DEKey);
        }

        public static string SHA_EncryptHash(string Text)
        {
            return HashEncrypt.EncryptSha1(Text);
        }

        #endregion
        /// <summary>
        /// private key
        /// </summary>
        public static string rsaStr = "<RSAKeyValue>RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
        /// <summary>
        /// return the clain text reading from text
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string RSADecrypt(string Text, string keyID)
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                return Text;
            }
            // Text of 15 characters or fewer is returned unchanged, without any Base64 decoding.
            if (Text.Length <= 15)
            {
                return Text; 
            }
            byte[] PlainByte = null;

            if (!string.IsNullOrWhiteSpace(rsaStr))
            {
                var Rsakey = new RSACryptoServiceProvider();
                // Loads the key pair from the XML held in rsaStr.
                Rsakey.FromXmlString(rsaStr);
                var cipherbytes = System.Convert.FromBase64String(Text);

                // 128 bytes is one ciphertext block for a 1024-bit key. Longer ciphertext is cut
                // into blocks, each is decrypted with OAEP padding, and the plaintext pieces are
                // appended in order.
                var keySize = 128;
                if (cipherbytes.Length > keySize)
                {
                    var signedDataSlice = new System.Collections.Generic.List<byte>();
                    for (int i = 0; i < cipherbytes.Length; i += keySize)
                    {
                        byte[] copyData = null;
                        if (i + keySize > cipherbytes.Length)
                        {
                            copyData = new byte[cipherbytes.Length - 1];
                        }
                        else
                        {
                            copyData = new byte[keySize];
                        }
                        Array.Copy(cipherbytes, i, copyData, 0, copyData.Length);
                        var plainDataSlice = Rsakey.Decrypt(copyData, true);
                        signedDataSlice.AddRange(plainDataSlice);
                    }
                    PlainByte = signedDataSlice.ToArray();
                }
                else
                {
                    //私钥解密
                    PlainByte = Rsakey.Decrypt(System.Convert.FromBase64String(Text), true);
                }

                // 返回明文   
                return Encoding.UTF8.GetString(PlainByte);
            }
            else
            {
                // With no XML key, the provider uses the CSP key container named keyID, opening it
                // or creating it if it does not exist. The block handling below is the same as
                // above.
                CspParameters param = new CspParameters();
                param.KeyContainerName = keyID;

                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
                {
                    var cipherbytes = System.Convert.FromBase64String(Text);

                    var keySize = 128;
                    if (cipherbytes.Length > keySize)
                    {
                        var signedDataSlice = new System.Collections.Generic.List<byte>();
                        for (int i = 0; i < cipherbytes.Length; i += keySize)
                        {
                            byte[] copyData = null;
                            if (i + keySize > cipherbytes.Length)
                            {
                                copyData = new byte[cipherbytes.Length - 1];
                            }
                            else
                            {
                                copyData = new byte[keySize];
                            }
                            Array.Copy(cipherbytes, i, copyData, 0, copyData.Length);
                            var plainDataSlice = rsa.Decrypt(copyData, true);
                            signedDataSlice.AddRange(plainDataSlice);
                        }
                        PlainByte = signedDataSlice.ToArray();
                    }
                    else
                    {
                        //私钥解密
                        PlainByte = rsa.Decrypt(System.Convert.FromBase64String(Text), true);
                    }
                    

                    // 返回明文   
                    return Encoding.UTF8.GetString(PlainByte);
                }

            }
        }


        /// <summary>
        /// Strips the PEM header, footer and line breaks, then decodes the Base64 as a
        /// SubjectPublicKeyInfo through BouncyCastle. It re-emits the modulus and exponent as
        /// unsigned big-endian Base64 in the XML layout that FromXmlString reads. A non-RSA key
        /// fails the cast with InvalidCastException.
        /// </summary>
        private static string RSAPublicKey(string publicKey)
        {
            publicKey = publicKey.Replace("-----BEGIN PUBLIC KEY-----", "");
            publicKey = publicKey.Replace("-----END PUBLIC KEY-----", "");
            publicKey = publicKey.Replace("\n", "");
            publicKey = publicKey.Replace("\r", "");

            Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters publicKeyParam = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", Convert.ToBase64String(publicKeyParam.Modulus.ToByteArrayUnsigned()), Convert.ToBase64String(publicKeyParam.Exponent.ToByteArrayUnsigned()));

        }
        /// <summary>
        /// RSA的加密函数 
        /// </summary>
        /// <param name="Text">要加密的字符串</param>
        /// <param name="publicKey">PEM格式的RSA公钥</param>
        public static string RSAEncrypt(string Text, string publicKey)
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                // Blank text yields an empty string without parsing the key.
                return string.Empty;
            }
            String xmlPublicKey = RSAPublicKey(publicKey);
            return RSAEncryptXml(Text, xmlPublicKey);
        }

        private static string RSAEncryptXml(string Text, string publicKeyXml)
        {

            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();

            RSA.FromXmlString(publicKeyXml);

            byte[] Plain = System.Text.UTF8Encoding.UTF8.GetBytes(Text);

            // Encrypts in a single OAEP block, so the UTF-8 bytes must fit in one block: 86 bytes
            // for a 1024-bit key. Longer input throws CryptographicException.
            byte[] Encrypted = RSA.Encrypt(Plain, true);

            return Convert.ToBase64String(Encrypted);
        }

    }
}
