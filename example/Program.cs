/*
 * Creates the database folder, applies the schema and seeds one recorder with two cameras. It then
 * prints report-type lookups, the result of a CGI call to a local DeviceServer on a free port, and
 * a licence check. Database setup runs first, so the tables exist before the later steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DBConnectionLib;
using Lorvolin.Bus.Asx.Logic.AsDB;
using Lorvolin.Bus.Asx.Stubs;

namespace Lorvolin.Bus.Asx.Example
{
	/// <summary>
	/// CGI応答を解析するアナライザー(CgiLib.xml で指定): ステータスとパラメータ数を返す
	/// </summary>
	public class QueryAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string httpBody, HttpStatusCode statusCode)
		{
			int query = httpBody.IndexOf('?');
			// For example, the body "a?x=1&y=2" gives query 1; the text after it, "x=1&y=2",
			// splits into 2 parts. With status 200 the result is "OK a?x=1&y=2 (2 params)". A body
			// with no '?' counts 0, and a trailing '?' counts 1 because splitting an empty string
			// yields one element.
			int count = (query < 0) ? 0 : httpBody.Substring(query + 1).Split('&').Length;
			return statusCode + " " + httpBody + " (" + count + " params)";
		}
	}

	/// <summary>
	/// ライブラリの呼び出し例
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			// データベースフォルダ作成・スキーマ適用・録画機とカメラの登録(インストーラーの代わり)
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Lorvolin/ASM300/db");
			// File.ReadAllText throws if the schema file is missing, before any database work.
			string schema = File.ReadAllText(ConstantManager.GetApplicationXmlPath() + "/asdb.sql");
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				connection.ExecCommand(schema);
				// INSERT OR REPLACE overwrites rows that conflict on a key, so rerunning the
				// program does not fail.
				connection.ExecCommand("INSERT OR REPLACE INTO tran_equipment_info (equipment_id, ip_address) VALUES (1, '192.0.2.10')");
				// No column list is given, so these values follow the table's column order.
				connection.ExecCommand("INSERT OR REPLACE INTO tran_camera_info VALUES (1, 1, 1, 1, '入口カメラ', '192.0.2.21')");
				connection.ExecCommand("INSERT OR REPLACE INTO tran_camera_info VALUES (2, 1, 2, 1, 'レジ前カメラ', '192.0.2.22')");
			});

			// レポート分類
			ReportTypeManager manager = ReportTypeManager.Instance;
			// Load runs before any Get call on the manager.
			manager.Load();
			Console.WriteLine("顔照合 contents: " + string.Join(", ", manager.GetReportContentList("顔照合")));
			foreach (KeyValuePair<string, Collection<int>> place in manager.GetReportPlaceList("顔照合"))
			{
				// Value[0] is printed as the recorder id and Value[1] as the camera id, so each
				// entry needs at least two items.
				Console.WriteLine("顔照合 place: " + place.Key + " = equipment " + place.Value[0] + ", camera " + place.Value[1]);
			}
			Console.WriteLine("report type of camera 2, alarm type 4: " + manager.GetReportTypeName(0, "", 1, 2, 0, 0, 4));

			// CGI (機器のスタンドインに送信)
			int port = DeviceServer.GetFreePort();
			// The using block disposes the device server right after the single CGI call.
			using (DeviceServer device = new DeviceServer(port))
			{
				object result = CgiSender.Instance.CallCgi(new HttpConnection("127.0.0.1", port, false), "GetCameraInfo", "3");
				Console.WriteLine("CGI GetCameraInfo: " + result);
			}

			// ライセンス
			Console.WriteLine("CheckLicense: " + LicenceKeyManage.Instance.CheckLicense());
		}
	}
}
