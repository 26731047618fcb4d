/*
 * Tests that ReportTypeManager.Load combines the CSV files in the xml folder with camera rows from
 * the database into name lists and lookup tables. It also checks that GetReportTypeName resolves a
 * name or a single space, and that a malformed CSV both throws and writes one system error row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DBConnectionLib;
using Lorvolin.Bus.Asx.Logic.AsDB;
using Xunit;

namespace Lorvolin.Bus.Asx.Tests
{
	public class ReportTypeManagerTests
	{
		/// <summary>
		/// Runs before every test. INSERT OR REPLACE replaces a row that conflicts on a unique key,
		/// so repeated runs do not fail on rows left by earlier ones.
		/// </summary>
		public ReportTypeManagerTests()
		{
			TestDatabase.Prepare();
			// ReportType.csv の1行目はカメラのアドレスとエンコーダーチャンネル、2行目は録画機のアドレスとチャンネル
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				connection.ExecCommand("INSERT OR REPLACE INTO tran_equipment_info (equipment_id, ip_address) VALUES (1, '192.0.2.10')");
				connection.ExecCommand("INSERT OR REPLACE INTO tran_camera_info VALUES (1, 1, 1, 1, '入口カメラ', '192.0.2.21')");
				connection.ExecCommand("INSERT OR REPLACE INTO tran_camera_info VALUES (2, 1, 2, 1, 'レジ前カメラ', '192.0.2.22')");
			});
		}

		private static long CountSystemErrors(string messageId)
		{
			long count = 0;
			// The count is read inside the transaction callback and passed out through the
			// captured local.
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM tran_system_error_log WHERE message_id = @id");
				command.Parameters.AddWithValue("@id", messageId);
				using (SQLiteDataReader reader = connection.ExecQuery(command))
				{
					reader.Read();
					count = reader.GetInt64(0);
				}
			});
			return count;
		}

		[Fact]
		public void Load_MapsCsvNamesAndDatabaseCamerasToReportTypes()
		{
			ReportTypeManager manager = ReportTypeManager.Instance;
			manager.Load();

			Assert.Equal(new string[] { "顔照合", "侵入検知", "人数カウント" }, manager.AlarmTypeList.Select(info => info.Name));
			Assert.Equal(new string[] { "登録者検知", "不審者検知" }, manager.GetReportContentList("顔照合"));
			Assert.Equal(new string[] { "登録者検知", "不審者検知", "通過人数" }, manager.GetReportContentList());
			Assert.Equal(new string[] { "要注意人物" }, manager.GetReportGroupList("侵入検知"));
			Assert.Equal(new string[] { "通過人数" }, manager.TypeToContentTable["人数カウント"]);
			Assert.Equal("顔照合警報", manager.AlarmToLogInfoTable[4]);

			Dictionary<string, Collection<int>> places = manager.GetReportPlaceList("侵入検知");
			// These pairs come from the camera rows inserted in the constructor.
			Assert.Equal(new int[] { 1, 1 }, places["入口カメラ"]);
			places = manager.GetReportPlaceList("顔照合");
			Assert.Equal(new int[] { 1, 2 }, places["レジ前カメラ"]);
			Assert.Equal(new int[] { 1, 2 }, manager.GetIdList("顔照合", new Collection<int> { 0 })[0]);
		}

		[Fact]
		public void GetReportTypeName_ChoosesByReportIdThenCameraOrRecorder()
		{
			ReportTypeManager manager = ReportTypeManager.Instance;
			manager.Load();

			// 3 << 24 is 50331648, a value with 3 in its top byte. With it the expected name
			// depends on the report id alone, even though the other arguments are empty or zero.
			Assert.Equal("人数カウント", manager.GetReportTypeName(3 << 24, "", 0, 0, 0, 0, 0));
			Assert.Equal("侵入検知", manager.GetReportTypeName(0, "", 1, 1, 0, 0, 1));
			Assert.Equal("顔照合", manager.GetReportTypeName(0, "", 1, 2, 0, 0, 4));
			// 設定更新(categoryDiv=1)はカメラ扱い: カメラ側に登録が無いので空白
			Assert.Equal(" ", manager.GetReportTypeName(0, "", 1, 2, 1, 0, 4));
			// Unmatched cases give a single space, not an empty string. Here the third argument 9
			// has no equipment row; on the next line only the last argument changes, from 1 to 2,
			// and matches no type.
			Assert.Equal(" ", manager.GetReportTypeName(0, "", 9, 1, 0, 0, 1));
			Assert.Equal(" ", manager.GetReportTypeName(0, "", 1, 1, 0, 0, 2));
		}

		[Fact]
		public void Load_BadIdFileLogsSystemErrorAndThrows()
		{
			string ageFile = ConstantManager.GetApplicationXmlPath() + "/ReportIdAge.csv";
			string original = ageFile + ".org";
			File.Copy(ageFile, original, true);
			long before = CountSystemErrors("SYS_LOG_REPORTCSV_ID_AGE_ERR");
			try
			{
				File.WriteAllText(ageFile, "ID,NAME\nx,bad\n");
				// Assert.Throws requires exactly Exception, not a subclass, so the CSV error must
				// surface as a plain Exception.
				Assert.Throws<Exception>(delegate() { ReportTypeManager.Instance.Load(); });
			}
			finally
			{
				// 読み込み失敗時の StreamReader が開いたままのため、上書きではなく置き換える
				File.Move(original, ageFile, true);
			}
			// The failed load must add exactly one system error row.
			Assert.Equal(before + 1, CountSystemErrors("SYS_LOG_REPORTCSV_ID_AGE_ERR"));
		}
	}
}
