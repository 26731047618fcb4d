/*
 * Builds folder paths from the location of the assembly containing this class, which need not be
 * the running executable; the xml folder is that path plus '/xml', joined with a forward slash.
 */
using System;
using System.IO;
using System.Reflection;

namespace Lorvolin.Bus.Asx.FW.Common
{
	/// <summary>
	/// 定数管理クラス。
	/// </summary>
	public static class ConstantManager
	{
		#region <public method>

		/// <summary>
		/// 実行中プログラムのフォルダを取得する。
		/// </summary>
		/// <returns>フォルダのパス</returns>
		public static string GetAssemblyPath()
		{
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}

		/// <summary>
		/// 設定ファイル(xml)フォルダを取得する。
		/// </summary>
		/// <returns>フォルダのパス</returns>
		public static string GetApplicationXmlPath()
		{
			return GetAssemblyPath() + "/xml";
		}

		#endregion
	}
}
