// スタンドイン: 同時接続ライセンスサーバーの代わり。常に拒否側の値を返す
// (IssuerCheckMode は 1: 証明書発行者チェックは有効のまま)。
using System;

namespace Lorvolin.Bus.Asx.FW.Common
{
	/// <summary>
	/// 同時接続ライセンス管理のスタンドイン
	/// </summary>
	public class ConcurrentAccessLicenseManager
	{
		private static object _syncRoot = new object();
		private static ConcurrentAccessLicenseManager _manager;

		private ConcurrentAccessLicenseManager()
		{
		}

		/// <summary>
		/// シングルトンパターンのインスタンスを提供するプロパティです。
		/// </summary>
		public static ConcurrentAccessLicenseManager Instance
		{
			get
			{
				if (_manager == null)
				{
					lock (_syncRoot)
					{
						if (_manager == null)
						{
							_manager = new ConcurrentAccessLicenseManager();
						}
					}
				}
				return _manager;
			}
		}

		/// <summary>
		/// ライセンス設定値を取得する(ライセンスサーバーが無いので常に拒否側)
		/// </summary>
		public int GetValue(string name)
		{
			if (name == "IssuerCheckMode")
			{
				return 1;
			}
			return 0;
		}
	}
}
