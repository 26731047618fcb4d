using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;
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
			Assert.Equal("200 /x.cgi?a=1&b=v", CgiSender.Instance.CallCgi(Device(), "GetX", "v"));
		}

		[Fact]
		public void CallCgi_BuildsQueryFromFixedFilledMissingAndExtraParameters()
		{
			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra.Add("c", "3");

			Assert.Equal("200 /x.cgi?a=1&b=", CgiSender.Instance.CallCgi(Device(), "GetX"));
			Assert.Equal("200 /x.cgi?a=1&b=v&c=3", CgiSender.Instance.CallCgi(Device(), "GetX", 1F, extra, "v"));
			Assert.Equal("200 /y.cgi?c=3", CgiSender.Instance.CallCgi(Device(), "GetY", 1F, extra, (string[])null));
			Assert.Equal("200 /x.cgi?a=1&b=w", CgiSender.Instance.CallCgiNotRetry(Device(), "GetX", "w"));
		}

		[Fact]
		public void CallCgi_SendsWithBasicAuthUser()
		{
			HttpConnection withUser = new HttpConnection("127.0.0.1", _port, null, 0, false, "admin", SecureStringConverter.Encode("12345"), false);
			Assert.Equal("200 /x.cgi?a=1&b=v", CgiSender.Instance.CallCgi(withUser, "GetX", "v"));
		}

		[Fact]
		public void CallDlCgi_HandsBodyBytesToDlAnalyzer()
		{
			Assert.Equal("200 /dl.cgi?file=a.mp4", CgiSender.Instance.CallDlCgi(Device(), "GetDl", 1F, 5000, null, "a.mp4"));
		}

		[Fact]
		public void CallCgi_UnknownIdThrowsArgumentException()
		{
			Assert.Throws<ArgumentException>(delegate() { CgiSender.Instance.CallCgi(Device(), "NoSuchCgi"); });
		}

		[Fact]
		public void CallCgi_RetriesThenThrowsWebExceptionWhereNothingListens()
		{
			HttpConnection nobody = new HttpConnection("127.0.0.1", DeviceServer.GetFreePort(), false);
			int waitingTime = CgiSender.Instance.GetRetryWaitingTime("Retry");

			Stopwatch watch = Stopwatch.StartNew();
			Assert.Throws<WebException>(delegate() { CgiSender.Instance.CallCgi(nobody, "Retry"); });
			Assert.True(watch.ElapsedMilliseconds >= CgiSender.Instance.GetRetryFrequency("Retry") * waitingTime);

			watch.Restart();
			Assert.Throws<WebException>(delegate() { CgiSender.Instance.CallCgiNotRetry(nobody, "Retry"); });
			Assert.True(watch.ElapsedMilliseconds < waitingTime);
		}
	}
}
