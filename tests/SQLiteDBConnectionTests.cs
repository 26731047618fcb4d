/*
 * Tests SQLiteDBConnection's transaction helper against the database files in
 * TestDatabase.DbFolder. Commits through the default connection are read back with ExecQuery, with
 * ExecLoadTable and through a separate file connection, and the 'ASLDB' name writes astldb.db. An
 * exception in the callback rolls back and propagates, a table lock error leads to a second
 * attempt, and unknown names throw. It also checks manual commit and rollback on a temporary file,
 * and the decoded connection strings. Tables are dropped or emptied first, so leftovers from
 * earlier runs do not change the results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DBConnectionLib;
using Xunit;

namespace Lorvolin.Bus.Asx.Tests
{
	public class SQLiteDBConnectionTests
	{
		public SQLiteDBConnectionTests()
		{
			TestDatabase.Prepare();
		}

		/// <summary>
		/// Reads straight from the given file through a connection of its own, so assertions see
		/// what was committed to disk rather than what the calling connection holds.
		/// </summary>
		private static List<string> ReadNames(string dbPath, string table)
		{
			List<string> names = new List<string>();
			SQLiteDBConnection connection = new SQLiteDBConnection();
			connection.SqlConnectionForTemp(dbPath);
			SQLiteDBConnection.ExecTransCommand(connection, delegate(SQLiteDBConnection conn)
			{
				using (SQLiteDataReader reader = conn.ExecQuery(new SQLiteCommand("SELECT name FROM " + table + " ORDER BY id")))
				{
					while (reader.Read())
					{
						names.Add(reader.GetString(0));
					}
				}
			});
			connection.Dispose();
			return names;
		}

		[Fact]
		public void ExecTransCommand_CreatesInsertsAndReadsBackInAsdb()
		{
			// GUID suffixes make the names differ on every run, so a match cannot come from older
			// rows.
			string[] names = new string[] { "camera" + Guid.NewGuid().ToString("N"), "recorder" + Guid.NewGuid().ToString("N") };
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				connection.ExecCommand("DROP TABLE IF EXISTS test_item");
				connection.ExecCommand("CREATE TABLE test_item (id INTEGER PRIMARY KEY, name TEXT)");
				foreach (string name in names)
				{
					SQLiteCommand insert = new SQLiteCommand("INSERT INTO test_item (name) VALUES (@name)");
					insert.Parameters.AddWithValue("@name", name);
					// ExecCommand returns the number of affected rows, one per insert.
					Assert.Equal(1, connection.ExecCommand(insert));
				}
			});

			List<string> queried = new List<string>();
			DataSet loaded = null;
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				using (SQLiteDataReader reader = connection.ExecQuery(new SQLiteCommand("SELECT name FROM test_item ORDER BY id")))
				{
					while (reader.Read())
					{
						queried.Add(reader.GetString(0));
					}
				}
				// The first argument names the DataTable inside the returned DataSet, which is how
				// it is looked up below.
				loaded = connection.ExecLoadTable("test_item", "SELECT * FROM test_item ORDER BY id");
			});

			Assert.Equal(names, queried);
			Assert.Equal(2, loaded.Tables["test_item"].Rows.Count);
			Assert.Equal(names[1], loaded.Tables["test_item"].Rows[1]["name"]);
			Assert.Equal(queried, ReadNames(TestDatabase.DbFolder + "/asdb.db", "test_item"));
		}

		[Fact]
		public void ExecTransCommand_LearningConnectionWritesAstldb()
		{
			string name = "model" + Guid.NewGuid().ToString("N");
			SQLiteDBConnection.ExecTransCommand("ASLDB", delegate(SQLiteDBConnection connection)
			{
				connection.ExecCommand("DROP TABLE IF EXISTS test_learning");
				connection.ExecCommand("CREATE TABLE test_learning (id INTEGER PRIMARY KEY, name TEXT)");
				connection.ExecCommand("INSERT INTO test_learning (name) VALUES ('" + name + "')");
			});

			Assert.Equal(new string[] { name }, ReadNames(TestDatabase.DbFolder + "/astldb.db", "test_learning"));
		}

		[Fact]
		public void ExecTransCommand_ExceptionInCallbackRollsBackAndIsThrownOn()
		{
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				connection.ExecCommand("CREATE TABLE IF NOT EXISTS test_rollback (id INTEGER PRIMARY KEY, name TEXT)");
				connection.ExecCommand("DELETE FROM test_rollback");
			});

			Assert.Throws<InvalidOperationException>(delegate()
			{
				// The INSERT runs before the throw, so an empty table afterwards shows it was
				// rolled back. The test also expects the original InvalidOperationException, not a
				// wrapped one.
				SQLiteDBConnection.ExecTransCommand("Default", "server", delegate(SQLiteDBConnection connection)
				{
					connection.ExecCommand("INSERT INTO test_rollback (name) VALUES ('lost')");
					throw new InvalidOperationException();
				});
			});
			Assert.Empty(ReadNames(TestDatabase.DbFolder + "/asdb.db", "test_rollback"));
		}

		[Fact]
		public void ExecTransCommand_RetriesAfterTableLockedError()
		{
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				connection.ExecCommand("CREATE TABLE IF NOT EXISTS test_locked (id INTEGER PRIMARY KEY, name TEXT)");
				connection.ExecCommand("DELETE FROM test_locked");
				connection.ExecCommand("INSERT INTO test_locked (name) VALUES ('first')");
			});

			int attempts = 0;
			SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection)
			{
				attempts++;
				// Only the first attempt runs the failing DROP; the second skips this branch and
				// goes straight to the insert.
				if (attempts == 1)
				{
					// 読み込み中のテーブルは削除できない(ロックエラー 6)
					using (SQLiteDataReader reader = connection.ExecQuery(new SQLiteCommand("SELECT name FROM test_locked")))
					{
						reader.Read();
						connection.ExecCommand("DROP TABLE test_locked");
					}
				}
				connection.ExecCommand("INSERT INTO test_locked (name) VALUES ('retried')");
			}, 1, 10);

			// Two attempts with both names present: the failed attempt left the table and its
			// 'first' row in place, and the retry inserted 'retried'.
			Assert.Equal(2, attempts);
			Assert.Equal(new string[] { "first", "retried" }, ReadNames(TestDatabase.DbFolder + "/asdb.db", "test_locked"));
		}

		[Fact]
		public void ExecTransCommand_UnknownConnectionNameThrowsArgumentException()
		{
			Assert.Throws<ArgumentException>(delegate()
			{
				SQLiteDBConnection.ExecTransCommand("NoSuchConnection", delegate(SQLiteDBConnection connection) { });
			});
		}

		[Fact]
		public void SqlConnectionForTemp_CommitsAndRollsBackOnNamedFile()
		{
			string path = Path.Combine(Path.GetTempPath(), "fwlib_temp_" + Guid.NewGuid().ToString("N") + ".db");
			using (SQLiteDBConnection connection = new SQLiteDBConnection())
			{
				connection.SqlConnectionForTemp(path);
				// The test expects ErrorCode to stay 0 after connecting to a file that does not
				// exist yet.
				Assert.Equal(0, connection.ErrorCode);
				connection.ExecCommandNoLogOutput(new SQLiteCommand("CREATE TABLE test_temp (id INTEGER PRIMARY KEY, name TEXT)"));
				connection.ExecCommandNoLogOutput(new SQLiteCommand("INSERT INTO test_temp (name) VALUES ('kept')"));
				connection.Commit();
				connection.Disconnect();
			}
			using (SQLiteDBConnection connection = new SQLiteDBConnection())
			{
				connection.SqlConnectionForTemp(path);
				connection.ExecCommand("INSERT INTO test_temp (name) VALUES ('dropped')");
				// Rolled back, so 'dropped' never reaches the file and only the committed 'kept'
				// is read back.
				connection.Rollback();
				connection.Disconnect();
			}

			Assert.Equal(new string[] { "kept" }, ReadNames(path, "test_temp"));
			File.Delete(path);
		}

		[Fact]
		public void ConnectString_ReadsDataSourceAndServerFormsAndDecodesUser()
		{
			string local = SecureStringConverter.Decode(SQLiteDBConnection.GetConnectionString("Default"));
			string remote = SecureStringConverter.Decode(SQLiteDBConnection.GetConnectionString("ASLDB"));

			// 'Default' yields the Data Source form and 'ASLDB' the Server form, both with the
			// user and password decoded from the SecureString.
			Assert.Equal("Data Source=(local);Initial Catalog=ASDB;Integrated Security=false;User ID=asdbuser;Password=asdbpass;", local);
			Assert.Equal(@"Server=(server)\ASM200;Initial Catalog=ASLDB;Integrated Security=false;User ID=asdbuser;Password=asdbpass;", remote);

			SQLiteDBConnectString connectString = new SQLiteDBConnectString("ASLDB");
			// SQLiteDBConnectString exposes the same credentials as separate properties.
			Assert.Equal("asdbuser", connectString.UserID);
			Assert.Equal("asdbpass", connectString.Password);
		}
	}
}
