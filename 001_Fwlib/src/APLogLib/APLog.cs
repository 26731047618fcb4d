/*
 * Appends one tab-separated line per call (timestamp, level, source name, message) to APLog.log in
 * the folder of the assembly holding ConstantManager. A process-wide lock keeps lines from
 * concurrent callers from interleaving.
 */
using System;
using System.Globalization;
using System.IO;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.APLogLib
{
	/// <summary>
	/// アプリケーションログ出力クラス。
	/// </summary>
	public static class APLog
	{
		#region <member>

		#region <inner class>
		/// <summary>
		/// ログレベル
		/// </summary>
		public enum LogLevel
		{
			Debug,
			Information,
			Error
		}
		#endregion

		#region <field>
		private static object _syncRoot = new object();
		private static string _fileName = ConstantManager.GetAssemblyPath() + "/APLog.log";
		#endregion

		#region <public method>

		/// <summary>
		/// ログを1行出力する。
		/// </summary>
		/// <param name="name">出力元の名称</param>
		/// <param name="level">ログレベル</param>
		/// <param name="message">メッセージ</param>
		public static void Print(string name, LogLevel level, string message)
		{
			// InvariantCulture keeps the slashes and digits fixed; under some cultures the '/'
			// date separator or the calendar would change.
			string line = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
				+ "\t" + level.ToString() + "\t" + name + "\t" + message + Environment.NewLine;

			lock (_syncRoot)
			{
				File.AppendAllText(_fileName, line);
			}
		}

		#endregion
		#endregion
	}
}
