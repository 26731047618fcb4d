// スタンドイン: サインイン・権限サービスの代わり。問い合わせたコマンドを許可する。
using System;

namespace Lorvolin.Bus.Asx.FW.Account
{
	/// <summary>
	/// コマンド状態
	/// </summary>
	public enum CommandStatus
	{
		OK
	}

	/// <summary>
	/// コマンド情報
	/// </summary>
	public class CommandInfo
	{
		private CommandStatus _commandStatus;

		public CommandInfo(CommandStatus commandStatus)
		{
			_commandStatus = commandStatus;
		}

		/// <summary>
		/// コマンド状態
		/// </summary>
		public CommandStatus CommandStatus
		{
			get { return _commandStatus; }
		}
	}

	/// <summary>
	/// 権限管理のスタンドイン
	/// </summary>
	public class PermissionController
	{
		private static object _syncRoot = new object();
		private static PermissionController _controller;

		private PermissionController()
		{
		}

		/// <summary>
		/// シングルトンパターンのインスタンスを提供するプロパティです。
		/// </summary>
		public static PermissionController Instance
		{
			get
			{
				if (_controller == null)
				{
					lock (_syncRoot)
					{
						if (_controller == null)
						{
							_controller = new PermissionController();
						}
					}
				}
				return _controller;
			}
		}

		/// <summary>
		/// コマンドの権限を問い合わせる(常に許可)
		/// </summary>
		public void QueryCommand(string command, object parameter, out CommandInfo commandInfo)
		{
			commandInfo = new CommandInfo(CommandStatus.OK);
		}
	}
}
