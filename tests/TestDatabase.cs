/*
 * Creates the db folder under the common application data folder and runs the xml/asdb.sql script
 * through the default connection. Test constructors call Prepare before every test, so the script
 * runs again over the existing files each time.
 */
using System;
using System.IO;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DBConnectionLib;
using Xunit;

// asdb.db / astldb.db は1ファイルを共有するため、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorvolin.Bus.Asx.Tests
{
	/// <summary>
	/// テスト用データベース準備(インストーラーの代わりにフォルダ作成とスキーマ適用を行う)
	/// </summary>
	public static class TestDatabase
	{
		public static readonly string DbFolder =
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Lorvolin/ASM300/db";

		public static void Prepare()
		{
			Directory.CreateDirectory(DbFolder);
			string schema = File.ReadAllText(ConstantManager.GetApplicationXmlPath() + "/asdb.sql");
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				connection.ExecCommand(schema);
			});
		}
	}
}
