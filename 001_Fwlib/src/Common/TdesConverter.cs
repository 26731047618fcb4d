/*
 * Decrypts a hex ciphertext with TripleDES in ECB mode with PKCS7 padding, using a key built from
 * the MD5 hash of the UTF-8 key string, and returns the plaintext decoded as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lorvolin.Bus.Asx.FW.Common
{
	/// <summary>
	/// TripleDES復号クラス。
	/// </summary>
	public static class TdesConverter
	{
		#region <public method>

		/// <summary>
		/// 16進文字列の暗号文を復号する。
		/// </summary>
		/// <param name="key">キー文字列(MD5ハッシュを鍵とする)</param>
		/// <param name="cipherText">暗号文(16進文字列)</param>
		/// <returns>平文</returns>
		public static string Decode(string key, string cipherText)
		{
			// 16バイト鍵(K1K2)はK1K2K1の24バイト鍵と同じ
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(key));
			byte[] tdesKey = new byte[24];
			Array.Copy(hash, tdesKey, 16);
			Array.Copy(hash, 0, tdesKey, 16, 8);

			using (TripleDES tdes = TripleDES.Create())
			{
				tdes.Key = tdesKey;
				// FromHexString throws FormatException on an odd length or non-hex characters, and
				// a wrong key normally fails the padding check with CryptographicException.
				byte[] plain = tdes.DecryptEcb(Convert.FromHexString(cipherText), PaddingMode.PKCS7);
				return Encoding.UTF8.GetString(plain);
			}
		}

		#endregion
	}
}
