// スタンドイン: AS-60 機器のリクエスト/レスポンス・セキュリティ層(入手不可)の代わり。
// 暗号化は行わず、平文の CGI をそのまま通す。
using System;
using System.Text;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
	/// <summary>
	/// AS-60 セキュリティ層のスタンドイン
	/// </summary>
	public class HsSecurity
	{
		private string _cryptMode = "";
		private string _as60Err = "";

		/// <summary>
		/// 通信方式
		/// </summary>
		public string CryptMode
		{
			get { return _cryptMode; }
			set { _cryptMode = value; }
		}

		/// <summary>
		/// AS-60 エラー値
		/// </summary>
		public string AS60ERR
		{
			get { return _as60Err; }
			set { _as60Err = value; }
		}

		/// <summary>
		/// 送信先URIを取得する(平文のまま)
		/// </summary>
		public Uri GetUri(string url)
		{
			return new Uri(url);
		}

		/// <summary>
		/// レスポンスを文字列にする(平文のまま)
		/// </summary>
		public string DecodResponse(byte[] body, string host, Encoding encoding)
		{
			return encoding.GetString(body);
		}

		/// <summary>
		/// UID 制御(平文通信では何もしない)
		/// </summary>
		public void UidCtl(Uri uri, string response)
		{
		}
	}
}
