/*
 * Wraps a System.Data.SQLite connection whose connect methods open a database file and immediately
 * begin a transaction held in _trans. ExecQuery, ExecCommand and ExecLoadTable attach their
 * commands to that connection and transaction, so a connect method must run first and Commit or
 * Rollback ends the unit of work. Connect failures are not thrown: they are logged and kept in
 * ErrorCode for the caller to check. The static ExecTransCommand overloads run a callback as
 * connect, callback, Commit, with Rollback on error and Disconnect afterwards. They retry the
 * whole sequence when SQLite reports Locked or when the connection failed to open.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Threading;
using System.Globalization;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.DBConnectionLib
{
	/// <summary>
	/// SQLite接続制御クラス。
	/// </summary>
	public class SQLiteDBConnection : IDisposable
	{
		#region <member>

		#region <inner class>
		/// <summary>
		/// Receives a connection that is open and has a transaction; the ExecTransCommand overloads
		/// commit once the callback returns.
		/// </summary>
		public delegate void ExecTransCommandCallback(SQLiteDBConnection connection);
		#endregion

		#region <field>
		private SQLiteConnection _conn;
		/// <summary>
		/// Begun by every connect method, and renewed by ExecQuery, ExecLoadTable(command) and
		/// ExecTransCommand once a commit or rollback has finished it.
		/// </summary>
		private SQLiteTransaction _trans;
		/// <summary>
		/// 0 after a successful connect; otherwise the ErrorCode of the SQLiteException raised
		/// while opening.
		/// </summary>
		private int _errorCode;
		#endregion


		#region <public method>

		/// <summary>
		/// SQLiteコネクション文字列の取得を行う。
		/// </summary>
		/// <param name="connectionName">接続名。</param>
		/// <returns>
		/// コネクション文字列。
		/// </returns>
		public static System.Security.SecureString GetConnectionString(string connectionName)
		{
			// Re-reads connection.xml on every call; an unknown name throws ArgumentException,
			// which the SQLiteException handlers in the connect methods do not catch.
			SQLiteDBConnectString connectString = new SQLiteDBConnectString(connectionName);
			return connectString.ConnectionString;
		}

		/// <summary>
		/// SQLiteデータベースとの接続を切る。
		/// </summary>
		public void Disconnect()
		{
			// Closes and disposes _conn but leaves the field and _trans set; a SQLiteException
			// here is logged and swallowed.
			try
			{
				if (_conn != null)
				{
					_conn.Close();
					_conn.Dispose();
				}
			}
			catch (SQLiteException error)
			{
				// 異常：Exceptionに記録してリターン
				APLogLib.APLog.Print(
					"DBConnection.cs"
					  , APLogLib.APLog.LogLevel.Error
					  , "Disconnect()でエラーが発生しました。");
				APLogLib.APLog.Print(
					"DBConnection.cs"
					, APLogLib.APLog.LogLevel.Error
					, error.Message);
				return;
			}
		}


		/// <summary>
		/// デフォルトのSQLiteデータベースとの接続を行う。
		/// </summary>
		public void SqlConnection()
		{
			// デフォルト・コネクションに接続
			SqlConnection("Default");
		}

		/// <summary>
		/// 同期スレッド用　SQLiteデータベースとの接続を行う。
		/// </summary>
		/// <param name="connectionName">接続名。</param>
		public void SqlConnection(string connectionName)
		{

			// connectに失敗したらリターンする。
			_errorCode = 0;
			// Only the Initial Catalog value of the configured string is used, to choose between
			// two fixed database files; every other part is discarded.
			try
			{
                // パスワードはDecodeする
                string secConnectionString = SecureStringConverter.Decode(GetConnectionString(connectionName));

                string sqliteFilePath = "";

                //接続文字列からアクセスファイルの名前で分別する
                int intKey = secConnectionString.IndexOf("Initial Catalog=");
                // "Initial Catalog=" is 16 characters, so intKey + 16 is where the name starts.
                // Example: "...;Initial Catalog=ASDB;Integrated..." reads up to the next ';' and
                // yields "ASDB", while a string ending without ';' reads to its end.
                if (intKey > -1)//取得出来たら
                {
                    string strDBName = "";
                    int intEnd = secConnectionString.IndexOf(";", intKey + 16);
                    if (intEnd > -1)
                    {
                        strDBName = secConnectionString.Substring(intKey + 16, intEnd - (intKey + 16));
                    }
                    else
                    {
                        strDBName = secConnectionString.Substring(intKey + 16, secConnectionString.Length - (intKey + 16));
                    }

                    // Any name other than exactly "ASDB", the empty string included, selects the
                    // second file; a string with no Initial Catalog falls back to the first.
                    if (strDBName == "ASDB")//ASDB = 本番DB
                    {
                        sqliteFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                            + "/Lorvolin/ASM300/db/asdb.db";
                    }
                    else//ASLDB = 学習DB
                    {
                        sqliteFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                            + "/Lorvolin/ASM300/db/astldb.db";
                    }
                }
                else
                {
                    sqliteFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                        + "/Lorvolin/ASM300/db/asdb.db";
                }
                
                // Foreign keys are enforced and DateTime values are handled as UTC for every
                // connection opened here.
                secConnectionString = "Data Source=" + sqliteFilePath + ";Version=3;foreign keys=true;DateTimeKind=Utc";
				_conn = new SQLiteConnection(secConnectionString);
				_conn.Open();
				// Starting the transaction here means every later Exec call runs inside it until
				// Commit or Rollback.
				_trans = _conn.BeginTransaction();
			}
			catch (SQLiteException error)
			{
				// 異常：Exceptionに記録してリターン
				APLogLib.APLog.Print(
					"DBConnection.cs"
					, APLogLib.APLog.LogLevel.Error
					, "Open()でエラーが発生しました。" + error.ErrorCode.ToString());
				// Only SQLiteException is turned into an error code; _conn may already hold an
				// unopened connection at this point.
				_errorCode = error.ErrorCode;
			}
		}

        /// <summary>
        /// Temp用SQLiteデータベースとの接続を行う。
        /// </summary>
        /// <param name="asdbPath">asdbのパス。</param>
        public void SqlConnectionForTemp(string asdbPath)
        {
            // 失敗したらリターンする。
            _errorCode = 0;
            try
            {
                // Uses the given path directly, with the same options as the configured
                // connections and without reading connection.xml.
                string secConnectionString = "Data Source=" + asdbPath + ";Version=3;foreign keys=true;DateTimeKind=Utc";
                _conn = new SQLiteConnection(secConnectionString);
                _conn.Open();
                _trans = _conn.BeginTransaction();
            }
            catch (SQLiteException error)
            {
                // 異常：Exceptionに記録してリターン
                APLogLib.APLog.Print(
                    "DBConnection.cs"
                    , APLogLib.APLog.LogLevel.Error
                    , "Open()でエラーが発生しました。" + error.ErrorCode.ToString());
                _errorCode = error.ErrorCode;
            }
        }

		/// <summary>
		/// リモート　SQLiteデータベースとの接続を行う。
		/// </summary>
		/// <param name="connectionName">接続名。</param>
		/// <param name="server">データベースが存在するサーバー名</param>
		public void SqlConnection(string connectionName, string server)
		{
			// 失敗したらリターンする。
			_errorCode = 0;
			try
			{
                // パスワードはDecodeする
                string secConnectionString = SecureStringConverter.Decode(GetConnectionString(connectionName));

                string sqliteFilePath = "";

                //接続文字列からアクセスファイルの名前で分別する
                int intKey = secConnectionString.IndexOf("Initial Catalog=");
                if (intKey > -1)//取得出来たら
                {
                    string strDBName = "";
                    int intEnd = secConnectionString.IndexOf(";", intKey + 16);
                    if (intEnd > -1)
                    {
                        strDBName = secConnectionString.Substring(intKey + 16, intEnd - (intKey + 16));
                    }
                    else
                    {
                        strDBName = secConnectionString.Substring(intKey + 16, secConnectionString.Length - (intKey + 16));
                    }

                    if (strDBName == "ASDB")//ASDB = 本番DB
                    {
                        sqliteFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                            + "/Lorvolin/ASM300/db/asdb.db";
                    }
                    else//ASLDB = 学習DB
                    {
                        sqliteFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                            + "/Lorvolin/ASM300/db/astldb.db";
                    }
                }
                else
                {
                    sqliteFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                        + "/Lorvolin/ASM300/db/asdb.db";
                }

                secConnectionString = "Data Source=" + sqliteFilePath + ";Version=3;foreign keys=true;DateTimeKind=Utc";
                //(server) -> サーバー名　文字列置換
				secConnectionString = secConnectionString.Replace("(server)", server);
				_conn = new SQLiteConnection(secConnectionString);
				_conn.Open();
				_trans = _conn.BeginTransaction();
			}
			catch (SQLiteException error)
			{
				// 異常：Exceptionに記録してリターン
				APLogLib.APLog.Print(
					"DBConnection.cs"
					, APLogLib.APLog.LogLevel.Error
					, "Open()でエラーが発生しました。" + error.ErrorCode.ToString());
				_errorCode = error.ErrorCode;
				return;
			}
		}

		/// <summary>
		/// SQLiteDBCommandの実行、SQLiteDataReaderの取得を行う。
		/// </summary>
		/// <param name="command">SQLiteDBCommand。</param>
		/// <param name="retryTimes">リトライ回数</param>
		/// <param name="retryInterval">リトライ時待ち時間</param>
		/// <returns>
		/// SQLiteDataReader
		/// </returns>
		public SQLiteDataReader ExecQuery(SQLiteCommand command, int retryTimes = 0, int retryInterval = 1000)
		{
			// Stays null only when retryTimes is negative, because then the loop makes no attempt.
			SQLiteDataReader sr = null;

			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			
			command.Connection = _conn;
            // A committed or rolled-back SQLiteTransaction reports a null Connection, so a fresh
            // transaction is begun before the command is bound.
            if (_trans.Connection == null)
            {
                _trans = _conn.BeginTransaction();
            }
			command.Transaction = _trans;	// Transactionによりトランザクション実行
			APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, GetApLogString(command));

			// Attempts run retryTimes + 1 times. For example, with retryTimes 2 a Locked error on
			// attempts 1 and 2 sleeps retryInterval ms each time, and a third Locked error is
			// rethrown.
			for (int index = 0; index <= retryTimes; index++)
			{
				bool isRetry = true;
				try
				{
					sr = command.ExecuteReader();
					isRetry = false;
				}
				catch (SQLiteException error)
				{
					// Only Locked is retried; any other SQLite error, or a Locked error on the
					// final attempt, is logged and rethrown.
					if (error.ResultCode != SQLiteErrorCode.Locked || index == retryTimes)
					{
						APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.Message);
						throw;
					}
				}
				catch (Exception error)
				{
					APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.ToString());
					throw;
				}

				if (isRetry == false)
				{
					break;
				}

				Thread.Sleep(retryInterval);
				APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "ExecQuery Retry " + (index + 1).ToString());
			}

			// The reader is returned open on this connection; the caller must close it before
			// running further commands that need the connection.
			return sr;
		}


		/// <summary>
		/// ロールバック。
		/// </summary>
		public void Rollback()
		{
			// An InvalidOperationException, as raised when the transaction has already finished,
			// is ignored so Rollback can be called in error paths without throwing.
			try
			{
				if (_trans != null)
				{
					_trans.Rollback();
				}
			}
			catch (InvalidOperationException)
			{
				// if not used with Commit or RollBack
				return;
			}
		}

		/// <summary>
		/// コミット。
		/// </summary>
		public void Commit()
		{
			if (_trans != null)
			{
				_trans.Commit();
			}
		}

		/// <summary>
		/// トランザクション内でSQLiteを実行する。
		/// (スレッドセーフなCommandはこちらを使ってください。)
		/// </summary>
		public static void ExecTransCommand(ExecTransCommandCallback callback, int retryTimes = 0, int retryInterval = 1000)
		{
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}

			// One instance serves every attempt; each attempt reconnects, which replaces _conn and
			// _trans.
			SQLiteDBConnection connection = new SQLiteDBConnection();

			for (int index = 0; index <= retryTimes; index++)
			{
				bool isRetry = true;
				try
				{
                    connection.SqlConnection(); // DB接続
					// If the connect failed, the callback is skipped and isRetry stays true, so a
					// failed open is retried like a lock.
					if (connection.ErrorCode == 0)
					{
						callback(connection);
                        // retry後などにconnectionが破棄されている場合があるので再作成
                        if (connection._trans.Connection == null)
                        {
                            connection._trans = connection._conn.BeginTransaction();
                        }
                        connection.Commit();
						isRetry = false;
					}
				}
				catch (SQLiteException error)
				{
					// Rolls back the current attempt before deciding between retry and rethrow.
					connection.Rollback();
					if (error.ResultCode != SQLiteErrorCode.Locked || index == retryTimes)
					{
						APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.Message);
						throw;
					}
				}
				catch (Exception error)
				{
					connection.Rollback();
					APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.ToString());
					throw;
				}
				finally
				{
					// Runs after every attempt, whether it succeeded, is being retried or is
					// rethrowing.
					connection.Disconnect();
				}
                if (isRetry == false)
                {
                    break;
                }

                // The sleep also runs after the final failed connect. For example, retryTimes 0
                // with an open error waits retryInterval ms once before the throw below.
                Thread.Sleep(retryInterval);
                APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "ExecTransCommand(a) Retry " + (index + 1).ToString());
            }
            // Reached with a nonzero code only when every attempt failed to open; the stored code
            // becomes the thrown SQLiteException.
            if (connection.ErrorCode != 0)
            {
                throw new SQLiteException((SQLiteErrorCode)connection.ErrorCode, "Open()でエラーが発生しました。");
            }
        }

        /// <summary>
        /// トランザクション内でSQLiteを実行する。
        /// (スレッドセーフなCommandで実行したい場合は、こちら使ってください。)
        /// </summary>
        public static void ExecTransCommand(SQLiteDBConnection conn, ExecTransCommandCallback callback, int retryTimes = 0, int retryInterval = 1000)
		{
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}

			// Uses the caller's connection as is: it neither connects nor disconnects here, so the
			// caller keeps ownership and must dispose it.
			for (int index = 0; index <= retryTimes; index++)
			{
				bool isRetry = true;
				try
				{
					if (conn.ErrorCode == 0)
					{
						callback(conn);
						// This commit finishes conn's transaction; a later ExecQuery or
						// ExecLoadTable(command) on conn begins a new one.
						conn.Commit();
						isRetry = false;
					}
				}
				catch (SQLiteException error)
				{
					conn.Rollback();
					if (error.ResultCode != SQLiteErrorCode.Locked || index == retryTimes)
					{
						APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.Message);
						throw;
					}
				}
				catch (Exception error)
				{
					conn.Rollback();
					APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.ToString());
					throw;
				}
				if (isRetry == false)
				{
					break;
				}

				Thread.Sleep(retryInterval);
				APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "ExecTransCommand(b) Retry " + (index + 1).ToString());
			}
			if (conn.ErrorCode != 0)
			{
				throw new SQLiteException((SQLiteErrorCode)conn.ErrorCode, "Open()でエラーが発生しました。");
			}
		}

        /// <summary>
        /// トランザクション内でSQLiteを実行する。
        /// </summary>
        public static void ExecTransCommand(string connectionName, ExecTransCommandCallback callback, int retryTimes = 0, int retryInterval = 1000)
        {
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}

			// Same sequence as the default-connection overload, except that it opens the named
			// connection on every attempt.
			SQLiteDBConnection connection = new SQLiteDBConnection();

			for (int index = 0; index <= retryTimes; index++)
			{
				bool isRetry = true;
				try
				{
					connection.SqlConnection(connectionName);	// DB接続
					if (connection.ErrorCode == 0)
					{
						callback(connection);
						connection.Commit();
						isRetry = false;
					}
				}
				catch (SQLiteException error)
				{
					connection.Rollback();
					if (error.ResultCode != SQLiteErrorCode.Locked || index == retryTimes)
					{
						APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.Message);
						throw;
					}
				}
				catch (Exception error)
				{
					connection.Rollback();
					APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.ToString());
					throw;
				}
				finally
				{
					connection.Disconnect();
				}
				if (isRetry == false)
				{
					break;
				}

				Thread.Sleep(retryInterval);
				APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "ExecTransCommand(c) Retry " + (index + 1).ToString());
			}
			if (connection.ErrorCode != 0)
			{
				throw new SQLiteException((SQLiteErrorCode)connection.ErrorCode, "Open()でエラーが発生しました。");
			}
		}

		/// <summary>
		/// トランザクション内でSQLiteを実行する。
		/// </summary>
		public static int ExecTransCommand(string connectionName, string server, ExecTransCommandCallback callback, int retryTimes = 0, int retryInterval = 1000)
		{
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}

			SQLiteDBConnection connection = new SQLiteDBConnection();

			for (int index = 0; index <= retryTimes; index++)
			{
				bool isRetry = true;
				try
				{
					connection.SqlConnection(connectionName, server);	// DB接続
					if (connection.ErrorCode == 0)
					{
						callback(connection);
						connection.Commit();
						isRetry = false;
					}
				}
				catch (SQLiteException error)
				{
					connection.Rollback();
					if (error.ResultCode != SQLiteErrorCode.Locked || index == retryTimes)
					{
						APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.Message);
						throw;
					}
				}
				catch (Exception error)
				{
					connection.Rollback();
					APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.ToString());
					throw;
				}
				finally
				{
					connection.Disconnect();
				}
				if (isRetry == false)
				{
					break;
				}

				Thread.Sleep(retryInterval);
				APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "ExecTransCommand(d) Retry " + (index + 1).ToString());
			}
			// Returns the last open error code instead of throwing; 0 means the callback ran and
			// was committed.
			return connection.ErrorCode;
		}

		/// <summary>
		/// SQLiteDBCommandの実行を行う。
		/// </summary>
		/// <param name="command">SQLiteDBCommand。</param>
		/// <param name="retryTimes">リトライ回数</param>
		/// <param name="retryInterval">リトライ時待ち時間</param>
		/// <returns>
		/// 実行結果
		/// </returns>
		public int ExecCommand(SQLiteCommand command, int retryTimes = 0, int retryInterval = 1000)
		{
			// Remains -1 only if retryTimes is negative, because then no attempt is made.
			int ret = -1;

			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			command.Connection = _conn;
			command.Transaction = _trans;	// Transactionによりトランザクション実行
			APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, GetApLogString(command));
			
			//新規にSQLiteCommandを用意し、外部キー制約ONにする
			//SQLiteCommandが再利用されている状態では、ExecuteNonQueryで「tran_system_info の SET MaintenanceFlag=2」でエラーが発生する
			SQLiteCommand updateCMD = _conn.CreateCommand();
			//AlertMessageにユニークエラーが発生していた為、PRAGMA foreign_keysの状態を常にONにしておく
			updateCMD.CommandText = "PRAGMA foreign_keys=ON";
			// Runs on the same connection before each call, so foreign-key enforcement is on even
			// if earlier SQL turned it off.
			updateCMD.ExecuteNonQuery();
			updateCMD.Dispose();

			for (int index = 0; index <= retryTimes; index++)
			{
				bool isRetry = true;
				try
				{
					ret = command.ExecuteNonQuery();
					isRetry = false;
				}
				catch (SQLiteException error)
				{
					if (error.ResultCode != SQLiteErrorCode.Locked || index == retryTimes)
					{
						APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.Message);
						throw;
					}
				}
				catch (Exception error)
				{
					APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.ToString());
					throw;
				}

				if (isRetry == false)
				{
					break;
				}

				Thread.Sleep(retryInterval);
				APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "ExecCommand Retry " + (index + 1).ToString());
			}
			return ret;
		}

		/// <summary>
		/// SQLiteDBCommandの実行を行う(ログ出力無し)。
		/// </summary>
		/// <param name="command">SQLiteDBCommand。</param>
		/// <param name="retryTimes">リトライ回数</param>
		/// <param name="retryInterval">リトライ時待ち時間</param>
		/// <returns>
		/// 実行結果
		/// </returns>
		public int ExecCommandNoLogOutput(SQLiteCommand command, int retryTimes = 0, int retryInterval = 1000)
		{
			int ret = -1;

			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			command.Connection = _conn;
			command.Transaction = _trans;	// Transactionによりトランザクション実行
			string apLogString = GetApLogString(command);
			// The trace is written only when its text is at most 102400 characters; larger
			// commands, for example those with big parameter values, run without a trace line.
			if (apLogString.Length <= 102400)
			{
				APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, apLogString);
			}

			for (int index = 0; index <= retryTimes; index++)
			{
				bool isRetry = true;
				try
				{
					ret = command.ExecuteNonQuery();
					isRetry = false;
				}
				catch (SQLiteException error)
				{
					if (error.ResultCode != SQLiteErrorCode.Locked || index == retryTimes)
					{
						APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.Message);
						throw;
					}
				}
				catch (Exception error)
				{
					APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Error, error.ToString());
					throw;
				}

				if (isRetry == false)
				{
					break;
				}

				Thread.Sleep(retryInterval);
				APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "ExecCommandNoLogOutput Retry " + (index + 1).ToString());
			}
			return ret;
		}

		/// <summary>
		/// SQLiteCommandの実行を行う。
		/// </summary>
		/// <param name="commandText">SQL文。</param>
		/// <returns>
		/// 実行結果。
		/// </returns>
		public int ExecCommand(string commandText)
		{
			if (commandText == null)
			{
				throw new ArgumentNullException("commandText");
			}

			// SQLiteCommandの作成
			SQLiteCommand command = new SQLiteCommand();
			command.Connection = _conn;
			command.Transaction = _trans;	// Transactionによりトランザクション実行
			command.CommandText = commandText;

			// Runs with the default retry count of 0, so a Locked error is rethrown at once.
			int ret = ExecCommand(command);
			command.Dispose();
			return ret;
		}

		/// <summary>
		/// SQLiteAdapterの実行を行う。
		/// </summary>
		/// <param name="tableName">テーブル名。</param>
		/// <param name="commandText">SQL文。</param>
		/// <returns>
		/// 実行結果。
		/// </returns>
		public DataSet ExecLoadTable(string tableName, string commandText)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			if (commandText == null)
			{
				throw new ArgumentNullException("commandText");
			}

			APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "TableName:" + tableName + "\r\nCommand:" + commandText);

			SQLiteDataAdapter sda = new SQLiteDataAdapter(commandText, _conn);
			sda.SelectCommand.Transaction = _trans;	// Transactionによりトランザクション実行
			sda.SelectCommand.CommandType = CommandType.Text;

			DataSet ds = new DataSet();
			ds.Locale = CultureInfo.InvariantCulture;
			// FillSchema creates a table named tableName in the DataSet, so the Fill below writes
			// rows into that table.
			sda.FillSchema(ds, SchemaType.Source, tableName);
			sda.Fill(ds.Tables[tableName]);
			sda.Dispose();

			return ds;
		}

		/// <summary>
		/// SQLiteAdapterLoadを実行する。
		/// </summary>
		/// <param name="tableName">テーブル名。</param>
		/// <param name="command">SQLiteDBCommand。</param>
		/// <returns>
		/// 実行結果。
		/// </returns>
		public DataSet ExecLoadTable(string tableName, SQLiteCommand command)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			command.Connection = _conn;
            // As in ExecQuery, a transaction finished by Commit or Rollback is replaced before the
            // command is bound.
            if (_trans.Connection == null)
            {
                _trans = _conn.BeginTransaction();
            }
			command.Transaction = _trans;	// Transactionによりトランザクション実行
			APLogLib.APLog.Print("SQLTRACE", APLogLib.APLog.LogLevel.Information, "TableName:" + tableName + "\r\n" + GetApLogString(command));

			SQLiteDataAdapter sda = new SQLiteDataAdapter(command);
			sda.SelectCommand.Transaction = _trans;	// Transactionによりトランザクション実行
			sda.SelectCommand.CommandType = CommandType.Text;

			DataSet ds = new DataSet();
			ds.Locale = CultureInfo.InvariantCulture;
			sda.FillSchema(ds, SchemaType.Source, tableName);
			sda.Fill(ds.Tables[tableName]);
			sda.Dispose();

			return ds;
		}
		#endregion

		#region <static method>
		/// <summary>
		/// SQLiteコマンド文字列(ApLog出力用)を取得する。
		/// </summary>
		/// <param name="command">SQLiteCommand。</param>
		/// <returns>
		/// SQLiteコマンド文字列。
		/// </returns>
		public static string GetApLogString(SQLiteCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// Example output: "Command:SELECT ...\r\nCommandTimeout:30\r\n@id=5", one line per
			// parameter; a null Value appends nothing after '='.
			StringBuilder sb = new StringBuilder("Command:" + command.CommandText);
			sb.Append("\r\nCommandTimeout:" + command.CommandTimeout);

			if (command.Parameters != null)
			{
				for (int i = 0; i < command.Parameters.Count; i++)
				{
					sb.Append("\r\n" + command.Parameters[i].ParameterName);
					sb.Append("=");
					sb.Append(command.Parameters[i].Value);
				}
			}

			return sb.ToString();
		}
		#endregion

		#region <IDisposable Members>

		/// <summary>
		/// SQLiteDBConnection に関連付けられているリソースをこのインスタンスで使用している
		/// アンマネージ　リソースも含めすべて解放します。 
		/// </summary>
		public void Dispose()
		{
			// このインスタンスに関連付けられているリソースの解放
			Dispose(true);

			// ファイナライザの呼び出しを抑制(解放後は不要なため)
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ファイナライザ
		/// </summary>
		~SQLiteDBConnection()
		{
			// このインスタンスに関連付けられているリソースの解放
			Dispose(false);
		}

		/// <summary>
		/// このインスタンスに関連付けられているリソースを解放する
		/// </summary>
		/// <param name="disposing">disposing</param>
		protected virtual void Dispose(bool disposing)
		{
			// Only the explicit Dispose path releases the transaction and connection, in that
			// order; the finalizer path releases nothing.
			if (disposing)
			{
				if (_trans != null)
				{
					_trans.Dispose();
					_trans = null;
				}
				if (_conn != null)
				{
					_conn.Dispose();
					_conn = null;
				}
			}
		}
		#endregion

		#region <Properties>
		public int ErrorCode
		{
			get { return _errorCode; }
		}
		#endregion
		#endregion
	}
}
