/*
 * Part of the LicenceKeyManage singleton: it creates the single instance lazily under a lock,
 * holds an InstallationInformation object exposed read-only, and offers two private helpers that
 * open keys under HKEY_LOCAL_MACHINE. Both helpers catch every exception and log it at Debug level
 * through APLog. They then return an empty result (IntPtr.Zero or null) instead of throwing, so
 * callers have to check the return value.
 */
using System;
using Microsoft.Win32;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.FW.Common
{
	/// <summary>
	/// ライセンスキー　読取記録クラス(レジストリ読取部)
	/// </summary>
	public partial class LicenceKeyManage
	{
		#region <inner class>
		/// <summary>
		/// インストール情報
		/// </summary>
		public class InstallationInformation
		{
			private string _modelCode;
			private int _destinationsCode;

			/// <summary>
			/// モデルコード(16進文字列)
			/// </summary>
			public string ModelCode
			{
				get { return _modelCode; }
			}

			/// <summary>
			/// 仕向けコード
			/// </summary>
			public int DestinationsCode
			{
				get { return _destinationsCode; }
			}
		}
		#endregion

		#region <field>
		private const string _SoftwarePass = "SOFTWARE\\Wow6432Node\\Lorvolin\\ASM300\\";
		private const string PRODUCT_TYPE_PASS_NO = "ProductType\\No";
		private const string PRODUCT_TYPE_PASS_DAY = "ProductType\\Day";
		private const string MPRD_INFO_USE_PASS = "MprdInfo";
		private const string MPRD_INFO_USE_NAME = "Use";

		private static object _syncRoot = new object();
		private static LicenceKeyManage _licenceKeyManage;
		private InstallationInformation _instrallationInfo = new InstallationInformation();
		#endregion

		private LicenceKeyManage()
		{
		}

		/// <summary>
		/// シングルトンパターンのインスタンスを提供するプロパティです。
		/// </summary>
		public static LicenceKeyManage Instance
		{
			get
			{
				// The unlocked null check skips the lock once the instance exists; the second
				// check inside the lock stops two threads that both saw null from each creating an
				// instance.
				if (_licenceKeyManage == null)
				{
					lock (_syncRoot)
					{
						if (_licenceKeyManage == null)
						{
							_licenceKeyManage = new LicenceKeyManage();
						}
					}
				}
				return _licenceKeyManage;
			}
		}

		/// <summary>
		/// インストール情報
		/// </summary>
		public InstallationInformation InstallationInfo
		{
			get { return _instrallationInfo; }
		}

		/// <summary>
		/// HKLM\SOFTWARE 配下のキーを開く
		/// </summary>
		/// <param name="keyPath">SOFTWARE\ からのキーパス</param>
		/// <returns>キーのハンドル(存在確認用)、開けない場合は IntPtr.Zero</returns>
		private IntPtr RegHideOpen(string keyPath)
		{
			try
			{
				// The SOFTWARE\ prefix is added here, so keyPath is relative to HKLM\SOFTWARE,
				// unlike ReadNormalRegistry, which takes a path from HKLM itself.
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + keyPath))
				{
					if (key == null)
					{
						return IntPtr.Zero;
					}
					return key.Handle.DangerousGetHandle();
				}
			}
			catch (Exception ex)
			{
				APLog.Print("LicenceKeyManage", APLog.LogLevel.Debug, "RegHideOpen() ex=" + ex.Message);
				return IntPtr.Zero;
			}
		}

		/// <summary>
		/// HKLM 配下の値を読み取る
		/// </summary>
		/// <param name="keyPath">キーパス</param>
		/// <param name="valueName">値の名前</param>
		/// <returns>値、存在しない場合は null</returns>
		private byte[] ReadNormalRegistry(string keyPath, string valueName)
		{
			try
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
				{
					if (key == null)
					{
						return null;
					}
					// 'as byte[]' gives null both when the value is absent and when it holds a
					// non-binary type such as a string or a DWORD.
					return key.GetValue(valueName) as byte[];
				}
			}
			catch (Exception ex)
			{
				APLog.Print("LicenceKeyManage", APLog.LogLevel.Debug, "ReadNormalRegistry() ex=" + ex.Message);
				return null;
			}
		}
	}
}
