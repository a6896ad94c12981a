using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IspFramework.Misc
{
	/// <summary>
	/// Encrypts configuration values such as the database connection string. The key is fixed in
	/// the application, not tied to a user or machine, so a value written by the installer can be
	/// read by the programs under any account.
	/// </summary>
	public static class Util
	{
		/// <summary>
		/// Marks an encrypted value; a plain connection string never starts with it.
		/// </summary>
		private const string EncryptedPrefix = "ISPENC:";

		private static readonly byte[] m_Key =
			SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("IspFramework.Misc.Util"));

		/// <summary>
		/// Returns the prefix followed by Base64 of a random AES IV and the AES-CBC cipher text of
		/// the UTF-8 input.
		/// </summary>
		public static string EncryptString(string strInput)
		{
			using(Aes aes = Aes.Create())
			{
				aes.Key = m_Key;
				aes.GenerateIV();
				using(MemoryStream ms = new MemoryStream())
				{
					ms.Write(aes.IV, 0, aes.IV.Length);
					using(CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] data = Encoding.UTF8.GetBytes(strInput);
						cs.Write(data, 0, data.Length);
					}
					return EncryptedPrefix + Convert.ToBase64String(ms.ToArray());
				}
			}
		}

		/// <summary>
		/// Reverses EncryptString. Text without the prefix is returned as it is. Damaged encrypted
		/// text throws.
		/// </summary>
		public static string DecryptString(string strInput)
		{
			if(!CheckStringEncrypted(strInput))
				return strInput;

			byte[] data = Convert.FromBase64String(strInput.Substring(EncryptedPrefix.Length));
			using(Aes aes = Aes.Create())
			{
				byte[] iv = new byte[aes.BlockSize / 8];
				if(data.Length <= iv.Length)
					throw new CryptographicException("Encrypted string is too short");
				Array.Copy(data, iv, iv.Length);
				aes.Key = m_Key;
				aes.IV = iv;
				using(ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		/// <summary>
		/// True when the value was written by EncryptString.
		/// </summary>
		public static bool CheckStringEncrypted(string strInput)
		{
			return strInput != null && strInput.StartsWith(EncryptedPrefix, StringComparison.Ordinal);
		}
	}
}
