/*
 * Tests CgiSender against a local HTTP server that answers every GET with status 200 and the
 * request's raw path and query as the body. The test analyzers join the status code and body with
 * a space, so an expected string such as '200 /x.cgi?a=1&b=v' checks the exact URL built for a CGI
 * id. Other tests use a listener that never answers, a TLS server with a self-signed certificate,
 * and a port with no listener, to check timeouts, certificate refusal, retry timing and the
 * exceptions thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.Stubs;
using Xunit;

namespace Lorvolin.Bus.Asx.Tests
{
	/// <summary>
	/// テスト用アナライザー: ステータスコードと本文を返す
	/// </summary>
	public class EchoAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string httpBody, HttpStatusCode statusCode)
		{
			return (int)statusCode + " " + httpBody;
		}
	}

	/// <summary>
	/// テスト用DLアナライザー: 受信データを文字列にして返す
	/// </summary>
	public class DlAnalyzer : ICgiDlRetAnalyzer
	{
		public object Analyze(string httpBody, byte[] responseData, HttpStatusCode statusCode)
		{
			return (int)statusCode + " " + Encoding.UTF8.GetString(responseData);
		}
	}

	public class CgiSenderTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test has its own port and server,
		/// stopped again in Dispose.
		/// </summary>
		private int _port = DeviceServer.GetFreePort();
		private DeviceServer _device;

		public CgiSenderTests()
		{
			_device = new DeviceServer(_port);
		}

		public void Dispose()
		{
			_device.Dispose();
		}

		private HttpConnection Device()
		{
			return new HttpConnection("127.0.0.1", _port, false);
		}

		[Fact]
		public void CallCgi_SendsToDeviceAndReturnsAnalyzerResult()
		{
			// a=1 is fixed for GetX, and the trailing 'v' fills b.
			Assert.Equal("200 /x.cgi?a=1&b=v", CgiSender.Instance.CallCgi(Device(), "GetX", "v"));
		}

		[Fact]
		public void CallCgi_BuildsQueryFromFixedFilledMissingAndExtraParameters()
		{
			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra.Add("c", "3");

			// Without a value, b is still sent, empty. The dictionary entry c=3 is appended after
			// the defined parameters, and GetY sends only the extra entry whether the value array
			// is null or omitted.
			Assert.Equal("200 /x.cgi?a=1&b=", CgiSender.Instance.CallCgi(Device(), "GetX"));
			Assert.Equal("200 /x.cgi?a=1&b=v&c=3", CgiSender.Instance.CallCgi(Device(), "GetX", 1F, extra, "v"));
			Assert.Equal("200 /y.cgi?c=3", CgiSender.Instance.CallCgi(Device(), "GetY", 1F, extra, (string[])null));
			Assert.Equal("200 /y.cgi?c=3", CgiSender.Instance.CallCgi(Device(), "GetY", 1F, extra));
			Assert.Equal("200 /x.cgi?a=1&b=w", CgiSender.Instance.CallCgiNotRetry(Device(), "GetX", "w"));
		}

		[Fact]
		public void CallCgi_SendsWithBasicAuthUser()
		{
			// The server never checks authentication, so this only shows that a connection with a
			// user and a password sends the same URL.
			HttpConnection withUser = new HttpConnection("127.0.0.1", _port, null, 0, false, "admin", SecureStringConverter.Encode("12345"), false);
			Assert.Equal("200 /x.cgi?a=1&b=v", CgiSender.Instance.CallCgi(withUser, "GetX", "v"));
		}

		[Fact]
		public void CallDlCgi_HandsBodyBytesToDlAnalyzer()
		{
			Assert.Equal("200 /dl.cgi?file=a.mp4", CgiSender.Instance.CallDlCgi(Device(), "GetDl", 1F, 5000, null, "a.mp4"));
			Assert.Equal("200 /dl.cgi?file=a.mp4", CgiSender.Instance.CallDlCgi(Device(), "GetDl", 1.5F, 5000, null, "a.mp4"));
		}

		[Fact]
		public void CallCgi_ScalesTimeoutByFractionalMagnification()
		{
			// 接続は受け付けるが応答しない機器
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			HttpConnection connection = new HttpConnection("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port, false);

			Stopwatch watch = Stopwatch.StartNew();
			Assert.Throws<WebException>(delegate() { CgiSender.Instance.CallCgi(connection, "GetX", 0.5F, "v"); });
			// A timeout scaled by 0.5 must end the call within 1400 to 2900 ms; a wait much
			// shorter or longer fails the test.
			Assert.InRange(watch.ElapsedMilliseconds, 1400, 2900);
			silent.Stop();
		}

		[Fact]
		public void CallCgi_RefusesSelfSignedCertificateWithoutProcessWideCallback()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Thread server = new Thread(delegate()
			{
				using (RSA key = RSA.Create(2048))
				using (TcpClient client = listener.AcceptTcpClient())
				using (SslStream ssl = new SslStream(client.GetStream()))
				{
					CertificateRequest request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
					try
					{
						// The certificate is valid from yesterday to tomorrow, so its dates are
						// not the reason for a refusal.
						ssl.AuthenticateAsServer(request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)));
						ssl.Read(new byte[4096], 0, 4096);
						ssl.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK"));
					}
					catch (Exception)
					{
						// 証明書が拒否された
					}
				}
			});
			server.IsBackground = true;
			server.Start();
			HttpConnection selfSigned = new HttpConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, true);

			Assert.Throws<WebException>(delegate() { CgiSender.Instance.CallCgi(selfSigned, "GetX", "v"); });
			// The callback must still be null, so the certificate was rejected without a
			// process-wide validation hook, which would affect every other connection in the
			// process.
			Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
			listener.Stop();
		}

		[Fact]
		public void CallCgi_UnknownIdThrowsArgumentException()
		{
			Assert.Throws<ArgumentException>(delegate() { CgiSender.Instance.CallCgi(Device(), "NoSuchCgi"); });
		}

		[Fact]
		public void CallCgi_RetriesThenThrowsWebExceptionWhereNothingListens()
		{
			// GetFreePort releases the port before returning, so nothing listens there and each
			// attempt is refused.
			HttpConnection nobody = new HttpConnection("127.0.0.1", DeviceServer.GetFreePort(), false);
			int waitingTime = CgiSender.Instance.GetRetryWaitingTime("Retry");

			Stopwatch watch = Stopwatch.StartNew();
			Assert.Throws<WebException>(delegate() { CgiSender.Instance.CallCgi(nobody, "Retry"); });
			// For example, with a frequency of 3 and a waiting time of 1000 ms, the retrying call
			// must take at least 3000 ms, while the no-retry call below must end before a single
			// wait.
			Assert.True(watch.ElapsedMilliseconds >= CgiSender.Instance.GetRetryFrequency("Retry") * waitingTime);

			watch.Restart();
			Assert.Throws<WebException>(delegate() { CgiSender.Instance.CallCgiNotRetry(nobody, "Retry"); });
			Assert.True(watch.ElapsedMilliseconds < waitingTime);
		}
	}
}
