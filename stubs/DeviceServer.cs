// スタンドイン: カメラ/録画機の代わり。127.0.0.1 の指定ポートで CGI の GET を受け、
// 200 と要求のパス・クエリそのものを本文として返す小さな HTTP サーバー。
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lorvolin.Bus.Asx.Stubs
{
	/// <summary>
	/// 機器(カメラ/録画機)のスタンドイン
	/// </summary>
	public sealed class DeviceServer : IDisposable
	{
		private HttpListener _listener = new HttpListener();

		/// <summary>
		/// 127.0.0.1 の指定ポートで待ち受けを開始する
		/// </summary>
		public DeviceServer(int port)
		{
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			Thread thread = new Thread(new ThreadStart(this.Serve));
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// 127.0.0.1 の空きポートを取得する
		/// </summary>
		public static int GetFreePort()
		{
			TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
			tcp.Stop();
			return port;
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = _listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes(context.Request.RawUrl);
					context.Response.StatusCode = 200;
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
			catch (HttpListenerException)
			{
				// 停止
			}
			catch (ObjectDisposedException)
			{
				// 停止
			}
		}

		/// <summary>
		/// 待ち受けを停止する
		/// </summary>
		public void Dispose()
		{
			_listener.Close();
		}
	}
}
