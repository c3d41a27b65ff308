using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QuareRex.Algorithms
{
	/// <summary>
	/// MD5 digest of a string (StringOp.MD5Encode): the hex of the hash of its UTF-8 bytes.
	/// </summary>
	public class MD5Encrypt
	{
		public string GetMD5FromString(string src)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(src));
				StringBuilder sb = new StringBuilder();
				foreach (byte b in hash)
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}
	}

	/// <summary>
	/// DES of a string (StringOp.DESEncode/DESDecode): the text in EncodingMode, encrypted and written as Base64.
	/// No caller gives a key: key and IV are the library's name, eight bytes.
	/// </summary>
	public class DESEncrypt
	{
		private static readonly byte[] KeyBytes = Encoding.ASCII.GetBytes("QuareRex");

		public Encoding EncodingMode = Encoding.UTF8;

		public string EncryptString(string src)
		{
			using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
			using (ICryptoTransform t = des.CreateEncryptor(KeyBytes, KeyBytes))
			{
				byte[] data = EncodingMode.GetBytes(src);
				return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
			}
		}

		public string DecryptString(string str)
		{
			using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
			using (ICryptoTransform t = des.CreateDecryptor(KeyBytes, KeyBytes))
			{
				byte[] data = Convert.FromBase64String(str);
				return EncodingMode.GetString(t.TransformFinalBlock(data, 0, data.Length));
			}
		}
	}
}
