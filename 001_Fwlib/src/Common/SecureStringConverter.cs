/*
 * Converts between plain strings and SecureString. Encode copies characters one by one and makes
 * the result read-only; Decode copies to unmanaged memory, builds a managed string, and zeroes and
 * frees that buffer in finally even if the copy fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Lorvolin.Bus.Asx.FW.Common
{
	/// <summary>
	/// SecureString変換クラス。
	/// </summary>
	public static class SecureStringConverter
	{
		#region <public method>

		/// <summary>
		/// 文字列をSecureStringに変換する。
		/// </summary>
		/// <param name="text">文字列</param>
		/// <returns>SecureString</returns>
		public static SecureString Encode(string text)
		{
			SecureString secure = new SecureString();
			// A null text throws NullReferenceException here; an empty one gives an empty
			// read-only SecureString.
			foreach (char c in text)
			{
				secure.AppendChar(c);
			}
			secure.MakeReadOnly();
			return secure;
		}

		/// <summary>
		/// SecureStringを文字列に戻す。
		/// </summary>
		/// <param name="secure">SecureString</param>
		/// <returns>文字列</returns>
		public static string Decode(SecureString secure)
		{
			IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(secure);
			try
			{
				return Marshal.PtrToStringUni(ptr);
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(ptr);
			}
		}

		#endregion
	}
}
