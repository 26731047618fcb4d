using System;
using System.Net;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
	/// <summary>
	/// DL系CGI応答解析インターフェースです
	/// </summary>
	public interface ICgiDlRetAnalyzer
	{
		/// <summary>
		/// CGI応答を解析します
		/// </summary>
		/// <param name="httpBody">レスポンス応答テキスト</param>
		/// <param name="responseData">レスポンス実データ</param>
		/// <param name="statusCode">レスポンスステータスコード</param>
		/// <returns>解析結果</returns>
		object Analyze(string httpBody, byte[] responseData, HttpStatusCode statusCode);
	}
}
