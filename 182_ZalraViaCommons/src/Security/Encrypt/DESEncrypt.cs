/*
 * Encrypts and decrypts strings with DES, with the ciphertext passed as Base64, and derives a DES
 * key and IV from any string. Encrypt writes the text plus a line break, which Decrypt strips
 * again. Both sides must build the provider from the same key string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using HashEncrypt = MelveTec.Utility.HashEncrypt;


namespace ZalraVia.Commons.Security.Encrypt
{
	/// <summary>
	/// DESEncrypt 的摘要说明。
	/// </summary>
    internal class DESEncrypt
	{
		/// <summary>
		/// DES加密字符串
		/// </summary>
		/// <param name="PlainText">明文</param>
		/// <param name="key">密钥</param>
		/// <returns>密文</returns>
		public static string Encrypt(String PlainText,DESCryptoServiceProvider key)
		{
			MemoryStream ms = new MemoryStream();
			CryptoStream encStream = new CryptoStream(ms, key.CreateEncryptor(), CryptoStreamMode.Write);
			StreamWriter sw = new StreamWriter(encStream);
			// WriteLine appends Environment.NewLine, and closing the writer flushes the final
			// padded block into ms before ToArray.
			sw.WriteLine(PlainText);
			sw.Close();
			encStream.Close();
			byte[] buffer = ms.ToArray();		
			ms.Close();
			return Convert.ToBase64String(buffer);
	
		}
		
		/// <summary>
		/// DES解密字符串
		/// </summary>
		/// <param name="strCypherText">加密的文本</param>
		/// <param name="key">密钥</param>
		/// <returns>明文</returns>
		public static string Decrypt(string strCypherText,DESCryptoServiceProvider key)
		{
			byte[] bKey = Convert.FromBase64String(strCypherText);
			MemoryStream ms = new MemoryStream(bKey);
			CryptoStream encStream = new CryptoStream(ms,key.CreateDecryptor(),CryptoStreamMode.Read);
			StreamReader sr = new StreamReader(encStream);
			string val = sr.ReadToEnd();
			// The line break added by Encrypt is removed here, whether it is \r\n or \n.
			if (val.EndsWith("\r\n"))
				val = val.Substring(0, val.Length - 2);
			else if (val.EndsWith("\n"))
				val = val.Substring(0, val.Length - 1);
			sr.Close();
			encStream.Close();
			ms.Close();
			return val;
	
		}
		/// <summary>
		/// 输入一个加密字符串,返回一个DESCryptoServiceProvider对象。
		/// </summary>
		/// <param name="strkey">有任意字符组成的字符串，可以对此进行进行调整，确保他是由英文的大小写字母和数字组成的。</param>
		/// <returns>DES加密对象</returns>
		public static DESCryptoServiceProvider CreateKey(string strkey)
		{
			DESCryptoServiceProvider myKey = new DESCryptoServiceProvider();
			// Strings of 40 or more UTF-8 bytes are used as given; shorter ones are first replaced
			// by the text from HashEncrypt.EncryptSha1.
			if (Encoding.UTF8.GetByteCount(strkey) < 40)
			{
				strkey = HashEncrypt.EncryptSha1(strkey);
			}
			byte[] bKey = System.Text.Encoding.UTF8.GetBytes(strkey);
			byte[] mIV = new byte[myKey.Key.Length];
			byte[] mKey = new byte[myKey.Key.Length];
			// DES keys are 8 bytes, so Key gets bytes 0 to 7 and IV gets bytes 4, 9, 14 up to 39,
			// since (i+1)*5-1 runs from 4 to 39.
			for(int i = 0;i<myKey.Key.Length;i++)
			{

				mIV[i] = bKey[i];
				mKey[i] = bKey[(i+1)*5 -1];
			}
			myKey.Key = mIV;
			myKey.IV = mKey;
			return myKey;
			
		}

	}
}
