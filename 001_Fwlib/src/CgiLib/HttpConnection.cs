/*
 * Holds a host, port, optional proxy and Basic credentials, and sends CGI paths to that host with
 * HttpWebRequest. Send validates its input, builds the request URI through HsSecurity and copies
 * every request setting into instance fields. It then runs AsyncSender on a new thread and joins
 * it at once, so the caller still blocks; the results and any final exception come back through
 * those same fields. AsyncSender makes up to the given number of retries, reads and decodes the
 * body, and in thread action mode only fires the request and does not wait for its result. Because
 * each call's settings and results live in shared fields, one instance must not run two Send calls
 * at once.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
	/// <summary>
	/// HTTP通信クラスです
	/// </summary>
	public class HttpConnection
	{
		private string _urlPrefix;
		private IWebProxy _proxy;
		private string _hostName;
		private int _port;
		private string _userId;
		private SecureString _password;
		private bool _useProxy;
		private string _proxyHostName;
		private int _proxyPort;
		/// <summary>
		/// Raw body of the last successful synchronous response; it is kept across calls, so after
		/// a failed or thread-mode call it still holds an earlier body.
		/// </summary>
		private byte[] _httpBody;
		private bool _ssl;
		private bool _cal;
        private SecureString _decKey;
		private bool _isErr;
		private Exception _exception;
		private int _retryFrequency;
		private Uri _prefix;
		private bool _threadActionMode;
		private HsSecurity _security;
		private Uri _orgUri;
		private bool _notRetryAtStatusNG;
		/// <summary>
		/// Copied into each new HsSecurity by Send; CgiSender sets it for each CGI id before
		/// sending.
		/// </summary>
		private string _cryptMode = "";
		/// <summary>
		/// Passed into each new HsSecurity and replaced by its AS60ERR after every successful
		/// response, so the value carries over from one call to the next.
		/// </summary>
		private string _as60Err = "\"99\"";

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="hostName">ホスト名</param>
		/// <param name="port">サーバーポート</param>
		/// <param name="ssl">SSL</param>
		public HttpConnection(string hostName, int port, bool ssl)
			: this(hostName, port, null, 0, false, null, null, ssl)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="hostName">ホスト名</param>
		/// <param name="port">サーバーポート</param>
		/// <param name="proxyHostName">プロキシーサーバーホスト名</param>
		/// <param name="proxyPort">プロキシーサーバーポート番号</param>
		/// <param name="useProxy">プロキシーを使用するか</param>
		/// <param name="userID">カメラアクセスのユーザーID</param>
		/// <param name="ssl">SSL</param>
		public HttpConnection(string hostName, int port, string proxyHostName, int proxyPort, bool useProxy, string userID, bool ssl)
			: this(hostName, port, proxyHostName, proxyPort, useProxy, userID, null, ssl)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="hostName">ホスト名</param>
		/// <param name="port">サーバーポート</param>
		/// <param name="proxyHostName">プロキシーサーバーホスト名</param>
		/// <param name="proxyPort">プロキシーサーバーポート番号</param>
		/// <param name="useProxy">プロキシーを使用するか</param>
		/// <param name="ssl">SSL</param>
		public HttpConnection(string hostName, int port, string proxyHostName, int proxyPort, bool useProxy, bool ssl)
			: this(hostName, port, proxyHostName, proxyPort, useProxy, null, null, ssl)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="hostName">ホスト名</param>
		/// <param name="port">サーバーポート</param>
		/// <param name="proxyHostName">プロキシーサーバーホスト名</param>
		/// <param name="proxyPort">プロキシーサーバーポート番号</param>
		/// <param name="useProxy">プロキシーを使用するか</param>
		/// <param name="userID">ユーザーID</param>
		/// <param name="password">パスワード</param>
		/// <param name="ssl">SSL</param>
		public HttpConnection(string hostName, int port, string proxyHostName, int proxyPort, bool useProxy, string userID, SecureString password, bool ssl)
			: this(hostName, port, proxyHostName, proxyPort, useProxy, userID, password, ssl, false, null)
		{

		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="hostName">ホスト名</param>
		/// <param name="port">サーバーポート</param>
		/// <param name="proxyHostName">プロキシーサーバーホスト名</param>
		/// <param name="proxyPort">プロキシーサーバーポート番号</param>
		/// <param name="useProxy">プロキシーを使用するか</param>
        /// <param name="userID">ユーザーID</param>
        /// <param name="password">パスワード</param>
        /// <param name="ssl">SSL</param>
		/// <param name="cal">CALを使用するか</param>
		/// <param name="decKey">CAL:SubmitEx用復号キー</param>
		public HttpConnection(string hostName, int port, string proxyHostName, int proxyPort, bool useProxy, string userID, SecureString password, bool ssl, bool cal, SecureString decKey)
		{
			// Values are stored as given; host and port are not checked here.
			_hostName = hostName;
			_port = port;
			_userId = userID;
			_password = password;
			_useProxy = useProxy;
			_proxyHostName = proxyHostName;
			_proxyPort = proxyPort;
			_cal = cal;
			_decKey = decKey;

			try
			{
				// WebProxy throws UriFormatException for a malformed proxy host; it is only
				// logged, which leaves _proxy null, and every later Send then fails with a "Bad
				// proxy" WebException.
				if (_useProxy)
				{
					_proxy = new WebProxy(proxyHostName, proxyPort);
				}
			}
			catch (UriFormatException ex)
			{
				APLog.Print("HttpConnection", APLog.LogLevel.Debug, "HttpConnection() ex=" + ex.Message);
			}

			_ssl = ssl;
			if (_ssl)
			{
				_urlPrefix = "https://" + this._hostName + ":" + this._port;
			}
			else
			{
				_urlPrefix = "http://" + this._hostName + ":" + this._port;
			}
		}

		/// <summary>
		/// プロキシー取得用プロパティ
		/// </summary>
		public IWebProxy Proxy
		{
			get
			{
				return _proxy;
			}
		}

		/// <summary>
		/// プロキシー使用取得用プロパティ
		/// </summary>
		public bool UseProxy
		{
			get
			{
				return _useProxy;
			}
		}

		/// <summary>
		/// ホスト名取得用プロパティ
		/// </summary>
		public string HostName
		{
			get
			{
				return _hostName;
			}
		}

		/// <summary>
		/// ポート番号取得用プロパティ
		/// </summary>
		public int Port
		{
			get
			{
				return _port;
			}
		}
		/// <summary>
		/// ユーザーID　取得用プロパティ
		/// </summary>
		public string UserId
		{
			get
			{
				return _userId;
			}
		}
		/// <summary>
		/// パスワード　取得用プロパティ
		/// </summary>
		public SecureString Password
		{
			get
			{
				return _password;
			}
		}
		/// <summary>
		/// プロキシーホスト名取得用プロパティ
		/// </summary>
		public string ProxyHostName
		{
			get
			{
				return _proxyHostName;
			}
		}

		/// <summary>
		/// プロキシーポート番号取得用プロパティ
		/// </summary>
		public int ProxyPort
		{
			get
			{
				return _proxyPort;
			}
		}

		/// <summary>
		/// 通信方式取得用プロパティ
		/// </summary>
		public string CryptMode
		{
			get
			{
				return _cryptMode;
			}
			set
			{
				_cryptMode = value;
			}
		}

		/// <summary>
		/// SSL使用取得用プロパティ
		/// </summary>
		public bool SSL
		{
			get
			{
				return _ssl;
			}
		}

		/// <summary>
		/// CAL使用取得用プロパティ
		/// </summary>
		public bool IsCAL
		{
			get
			{
				return _cal;
			}
		}

		/// <summary>
		/// CGIを送信する
		/// </summary>
		/// <param name="cgiSentence">CGI文</param>
		/// <param name="timeout">タイムアウト値（ミリ秒値）</param>
		/// <param name="retryFrequency">リトライ回数</param>
		/// <param name="retryWaitingTime">リトライ間隔待ち時間（ミリ秒値）</param>
		/// <param name="statusCode">レスポンスステータスコード</param>
		/// <param name="cgiRetSentence">レスポンス応答テキスト</param>
		/// <param name="httpBody">レスポンス実データ</param>
		public void Send(
							string		cgiSentence,
							int			timeout,
							int			retryFrequency,
							int			retryWaitingTime,
							int			readWriteTimeout, 		// Read/Writeタイムアウト
							out HttpStatusCode	statusCode,
							out string	cgiRetSentence,
							out byte[]  httpBody)
		{
			// readWriteTimeout reaches AsyncSender only through this field, and the finally block
			// resets it to -1 so that later sends without it keep the request default.
			_readWriteTimeout = readWriteTimeout;
			try
			{
				this.Send(cgiSentence, timeout, retryFrequency, retryWaitingTime, false, out statusCode, out cgiRetSentence, false);

				// Assigned only when Send returns without throwing, and it holds the last
				// successful body, which may come from an earlier call.
				httpBody = _httpBody;
			}
			finally
			{
				_readWriteTimeout = -1;
			}
		}

		/// <summary>
		/// CGIを送信する
		/// </summary>
		/// <param name="cgiSentence">CGI文</param>
		/// <param name="timeout">タイムアウト値（ミリ秒値）</param>
		/// <param name="retryFrequency">リトライ回数</param>
		/// <param name="retryWaitingTime">リトライ間隔待ち時間（ミリ秒値）</param>
		/// <param name="statusCode">レスポンスステータスコード</param>
		/// <param name="cgiRetSentence">レスポンス応答テキスト</param>
		public void Send(
							string		cgiSentence,
							int			timeout,
							int			retryFrequency,
							int			retryWaitingTime,
							out HttpStatusCode	statusCode,
							out string	cgiRetSentence)
		{
			// Same as the full overload, without stopping on an error status and with synchronous
			// sending.
			this.Send(cgiSentence, timeout, retryFrequency, retryWaitingTime, false, out statusCode, out cgiRetSentence, false);
		}

		/// <summary>
		/// CGIを送信する
		/// </summary>
		/// <param name="cgiSentence">CGI文</param>
		/// <param name="timeout">タイムアウト値（ミリ秒値）</param>
		/// <param name="retryFrequency">リトライ回数</param>
		/// <param name="retryWaitingTime">リトライ間隔待ち時間（ミリ秒値）</param>
		/// <param name="statusCode">レスポンスステータスコード</param>
		/// <param name="cgiRetSentence">レスポンス応答テキスト</param>
		/// <param name="notRetryAtStatusNG">ステータスNGの時リトライするかどうか true:リトライしない false:リトライする</param>
		/// <param name="threadActionMode">スレッドで非同期モードで動作する（true：する）</param>
		public void Send(
							string		cgiSentence,
							int			timeout,
							int			retryFrequency,
							int			retryWaitingTime,
							bool		notRetryAtStatusNG,
							out HttpStatusCode		statusCode,
							out string	cgiRetSentence,
							bool		threadActionMode)
		{
			if (string.IsNullOrEmpty(cgiSentence))
			{
				throw new ArgumentNullException("cgiSentence");
			}
			// Only zero is rejected; a negative timeout other than -1 makes the
			// HttpWebRequest.Timeout setter throw inside AsyncSender, where it counts as a failed
			// attempt.
			if (timeout == 0)
			{
				throw new ArgumentException("タイムアウト値に無効な値が含まれています。");
			}
			if (retryFrequency < 0)
			{
				throw new ArgumentException("リトライ回数に無効な値が含まれています。");
			}

			// A proxy that was requested at construction but could not be created is reported
			// before any request is made.
			if (_useProxy && (_proxy == null))
			{
				throw new WebException("Bad proxy", WebExceptionStatus.Timeout);
			}
			// A new HsSecurity is created for each call and given CryptMode and the error value
			// from the previous response; the request goes to the URI that GetUri returns, while
			// orgUri keeps the plain address for the host and for UidCtl.
			HsSecurity security = new HsSecurity();
			security.CryptMode = this.CryptMode;
			security.AS60ERR = _as60Err;
			Uri prefix = null;
			Uri orgUri = null;
			try
			{
				orgUri = new Uri(_urlPrefix + cgiSentence);
				prefix = security.GetUri(_urlPrefix + cgiSentence);
			}
			catch (Exception ex)
			{
				APLog.Print("HttpConnection", APLog.LogLevel.Debug, "Send() ex=" + ex.ToString());
				// Any failure building either URI is rethrown as a WebException, so callers that
				// catch only WebException still see it.
				throw new WebException("Bad URI:" + _urlPrefix + cgiSentence, WebExceptionStatus.Timeout);
			}
			// These fields are the only channel into AsyncSender, so all of them must be set
			// before the thread starts.
			_retryFrequency = retryFrequency;
			_prefix = prefix;
			_cgiSentence = cgiSentence;
			_timeout = timeout;
			_threadActionMode = threadActionMode;
			_security = security;
			_orgUri = orgUri;
			_notRetryAtStatusNG = notRetryAtStatusNG;
			_retryWaitingTime = retryWaitingTime;
			_isErr = false;
			_exception = null;

			// The worker is joined immediately, so Send blocks through all attempts and retry
			// waits.
			Thread sendThread = new Thread(new ThreadStart(this.AsyncSender));
			sendThread.IsBackground = true;
			APLog.Print("HttpConnection", APLog.LogLevel.Debug, "Send() Async Start");
			sendThread.Start();
			sendThread.Join();
			APLog.Print("HttpConnection", APLog.LogLevel.Debug, "Send() Async End");

			// Read after Join; on failure they hold InternalServerError and empty text unless an
			// error response supplied a status code.
			statusCode = _statusCode;
			cgiRetSentence = _cgiRetSentence;
			if (_isErr)
			{
				// The type check is exact, so subclasses of WebException are also wrapped, with
				// the original kept as the inner exception and the status set to Timeout.
				if (! (_exception.GetType().Equals(typeof(WebException))))
				{
					APLog.Print("HttpConnection", APLog.LogLevel.Debug, "Send() ★NotWebException ex=" + _exception.ToString());
					// WebExceptionにしておく。上位ではWebExceptionしか拾わない
					throw new WebException(_exception.Message, _exception, WebExceptionStatus.Timeout, null);
				}
				else
				{
					APLog.Print("HttpConnection", APLog.LogLevel.Debug, "Send() ★WebException ex=" + _exception.ToString());
					throw _exception;
				}
			}
		}

		/// <summary>
		/// Starts the request and returns at once; the response is only logged and closed in
		/// AsynchronousResponse, so in thread action mode Send returns with InternalServerError and
		/// empty text.
		/// </summary>
		private void AsynchronousSend(WebRequest webReq)
		{
			try
			{
				APLog.Print("HttpConnection", APLog.LogLevel.Information, "AsynchronousSend() ☆スレッドCGI送信開始 CGI:" + webReq.RequestUri.ToString());
				AsyncCallback callBack = new AsyncCallback(this.AsynchronousResponse);
				webReq.BeginGetResponse(callBack, webReq);
			}
			catch (Exception ex)
			{
				// A failure to start is only logged; it does not count as a failed attempt and
				// causes no retry.
				APLog.Print("HttpConnection", APLog.LogLevel.Information, "AsynchronousSend() ★スレッドCGI送信開始失敗 ex=" + ex.ToString());
			}

		}

		/// <summary>
		/// Runs as the BeginGetResponse callback, possibly after Send has returned; closing the
		/// response, or the one carried by a WebException, releases the connection.
		/// </summary>
		private void AsynchronousResponse(IAsyncResult result)
		{
			try
			{
				HttpWebRequest webReq = (HttpWebRequest)result.AsyncState;
				HttpWebResponse webRes = (HttpWebResponse)webReq.EndGetResponse(result);
				APLog.Print("HttpConnection", APLog.LogLevel.Information, "AsynchronousResponse() ☆スレッドCGI送信応答 Http StatusCode:" + webRes.StatusCode.ToString() + " 応答CGI:" + webRes.ResponseUri.ToString());
				webRes.Close();
			}
			catch (Exception ex)
			{
				WebException webEx = ex as WebException;
				if (webEx != null && webEx.Response != null)
				{
					webEx.Response.Close();
				}
				APLog.Print("HttpConnection", APLog.LogLevel.Information, "AsynchronousResponse() ★スレッドCGI送信応答失敗 ex=" + ex.ToString());
			}
		}

		/// <summary>
		/// In normal mode a certificate is accepted only when there are no policy errors. In CAL
		/// mode the policy errors are not checked: a missing certificate is rejected; with
		/// IssuerCheckMode 1 only an issuer equal to the value decoded from CERTIFICATE_ISSUER with
		/// _decKey is accepted; otherwise any certificate is accepted.
		/// </summary>
		private bool OnRemoteCertificateValidationCallback(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (_cal)
			{
				bool validation = false;

				if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) == SslPolicyErrors.RemoteCertificateNotAvailable)
				{
				}
				else
				{
					if (ConcurrentAccessLicenseManager.Instance.GetValue("IssuerCheckMode") == 1)
					{
						APLog.Print("Fw", APLog.LogLevel.Debug, "Issuer Check");
						String Issuer = String.Empty;
						try
						{
                            // If decoding fails, the exception is only logged and the
                            // certificate's issuer is compared with String.Empty.
                            Issuer = TdesConverter.Decode(SecureStringConverter.Decode(_decKey), SecureStringConverter.Decode(CERTIFICATE_ISSUER));
						}
						catch (Exception ex)
						{
							APLog.Print("Fw", APLog.LogLevel.Information, "ex=" + ex.Message);
						}
						if (certificate.Issuer == Issuer)
						{
							validation = true;
						}
					}
					else
					{
						APLog.Print("Fw", APLog.LogLevel.Debug, "Issuer No Check");
						validation = true;
					}
				}
				return validation;
			}
			else
			{
				return sslPolicyErrors == SslPolicyErrors.None;
			}
		}

		/// <summary>
		/// ワーカスレッドで動作する、CGI送信スレッド
		/// </summary>
		private void AsyncSender()
		{
			try
			{
				// Reset so that a failed call reports InternalServerError and empty text unless an
				// error response supplies a status.
				_statusCode = HttpStatusCode.InternalServerError;
				_cgiRetSentence = string.Empty;

				// _retryFrequency counts extra attempts: 0 sends once, and 2 sends up to three
				// times.
				for (int retry = 0; retry < _retryFrequency + 1; retry++)
				{
					try
					{
						// A new request is built for each attempt, and KeepAlive false closes the
						// connection after each response.
						HttpWebRequest wReq = (HttpWebRequest) HttpWebRequest.Create(_prefix);
						wReq.KeepAlive = false;

						//AS-60に対するCGIの場合は暗号化する
						APLog.Print("HttpConnection", APLog.LogLevel.Information, "AsyncSend() cgi:" + _urlPrefix + _cgiSentence);

						// Credentials are added only when a user id is set, and a null password
						// becomes an empty SecureString; they are registered for the plain address
						// built from _urlPrefix, while the request itself goes to _prefix.
						if (_userId != null)
						{
							CredentialCache authCredentials = new CredentialCache();
							SecureString secureWord = new SecureString();

							if (_password != null)
							{
                                secureWord = _password;
							}
                
							authCredentials.Add(new Uri(_urlPrefix + _cgiSentence), "Basic", new NetworkCredential(_userId, secureWord));
							wReq.PreAuthenticate = true;
							wReq.Credentials = authCredentials;
						}

						wReq.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(OnRemoteCertificateValidationCallback);

						wReq.Timeout = _timeout;
						wReq.Proxy = _proxy;

						// まとめ送受信タイムアウトを付与する
						if (0 < _readWriteTimeout)
						{
							// Only a positive value set through the readWriteTimeout overload of
							// Send is applied; -1 leaves the HttpWebRequest default.
							wReq.ReadWriteTimeout = _readWriteTimeout;
						}

						HttpWebResponse wRes = null;

						if (_threadActionMode)
						{
							// スレッドで動作するCGI送信が指定されている
							AsynchronousSend(wReq);
						}
						else
						{
							// スレッドで動作しない通常のCGI送信
							try
							{
								wRes = (HttpWebResponse)wReq.GetResponse();
								_statusCode = wRes.StatusCode;

								APLog.Print("HttpConnection",
											APLog.LogLevel.Information,
											"AsyncSend() Http StatusCode:" + _statusCode.ToString());

								// The body is copied in 32 KB chunks until Read returns 0; the
								// reader's UTF8 encoding does not affect reads of bytes.
								BinaryReader binaryReader = new BinaryReader(wRes.GetResponseStream(), Encoding.UTF8);
								MemoryStream ms = new MemoryStream();
								byte[] buf = new byte[32768];
								int len;
								while (0 < (len = binaryReader.Read(buf, 0, buf.Length)))
								{
									ms.Write(buf, 0, len);
								}
								_httpBody = ms.ToArray();
								ms.Close();
								// The text is decoded with the original host and the CryptMode set
								// by Send; UidCtl then gets the decoded text, and the updated
								// error value is kept for the next call.
								_cgiRetSentence = _security.DecodResponse(_httpBody, _orgUri.Host, Encoding.UTF8);
								_security.UidCtl(_orgUri, _cgiRetSentence);
								_as60Err = _security.AS60ERR;

								// Bodies of media and camera image requests are not logged; every
								// other decoded response is written to the log.
								if (_cgiSentence.Contains("get_mp4_file") || _cgiSentence.Contains("get_mov"))
								{
									APLog.Print("HttpConnection",
												APLog.LogLevel.Information,
												"AsyncSend() mp4 File Data.");
								}
                                else if (_cgiSentence.Contains("/cgi-bin/camera"))
								{
									APLog.Print("HttpConnection",
												APLog.LogLevel.Information,
												"Send() Camera Image Data.");
								}
								else
								{
									APLog.Print("HttpConnection",
												APLog.LogLevel.Information,
												"AsyncSend() " + _cgiRetSentence);
								}

								break;
							}
							catch (WebException e)
							{
								// With no response, as with a timeout or a connection failure, the
								// exception goes to the outer catch and counts as a failed
								// attempt.
								if (e.Response == null)
								{
									APLog.Print("HttpConnection", APLog.LogLevel.Information, "AsyncSend() ex.Response=null");
									throw;
								}

								HttpWebResponse errResponse = (HttpWebResponse)e.Response;
								_statusCode = errResponse.StatusCode;
								errResponse.Close();

								APLog.Print("HttpConnection",
											APLog.LogLevel.Information,
											"AsyncSend() Http StatusCode:" + _statusCode.ToString());

								// With notRetryAtStatusNG set, an HTTP error status ends the loop
								// with no exception, so Send returns normally with that status and
								// empty text.
								if (_notRetryAtStatusNG)
								{
									break;
								}
								else
								{
									// Otherwise the error is rethrown so that it is retried,
									// except on the last attempt, where the loop ends at the break
									// below and Send returns the error status without throwing.
									if (retry != _retryFrequency)
									{
										throw;
									}
								}
							}
							finally
							{
								// Closing in finally releases the response whether or not reading
								// succeeded; an exception from Close replaces any exception
								// already in flight.
								try
								{
									if (wRes != null)
									{
										wRes.Close();
									}
								}
								catch
								{
									// ここで例外が起ってしまったらtryの外にもみ出す
									// 正確な情報が取りたいからこれを届ける
									throw;
								}
							}
						}
						// Reached after a success, a thread-mode send or a handled error status,
						// and in each case no further attempt is made.
						break;
					}
					catch (Exception e)
					{
						APLog.Print("HttpConnection", APLog.LogLevel.Debug, "AsyncSend() ex=" + e.ToString());
						// Waits only between attempts, never after the last, and with zero retries
						// it never sleeps.
						if (_retryFrequency != 0)
						{
							if (retry != _retryFrequency)
							{
								Thread.Sleep(_retryWaitingTime);
							}
						}
						// On the last attempt the exception is stored for Send to rethrow on the
						// caller's thread; the rethrow here reaches only the outer catch, which
						// logs it, so the worker thread ends without an unhandled exception.
						if (retry == _retryFrequency)
						{
							APLog.Print("HttpConnection", APLog.LogLevel.Debug, "AsyncSend() リトライ失敗");
							_isErr = true;
							_exception = e;
							if (!e.GetType().Equals(typeof(WebException)))
							{
								APLog.Print("HttpConnection", APLog.LogLevel.Debug, "AsyncSend() ★NotWebException ex=" + e.ToString());
							}
							throw;
						}
					}
				}
			}
			catch (Exception ex)
			{
				APLog.Print("HttpConnection", APLog.LogLevel.Debug, "AsyncSend() ★Exception ex=" + ex.ToString());
			}
		}

		/// <summary>
		/// Issuer value stored in encoded form; TdesConverter decodes it with _decKey only while a
		/// certificate is validated in CAL issuer-check mode.
		/// </summary>
		private readonly SecureString CERTIFICATE_ISSUER = SecureStringConverter.Encode(
														"05a899bf7ed05758000aed5d0f21eeb73ddb0213276402e9e54b9bc3c7dbb627" +
                                                          "b7ae5a68b4b47e9a05b82fb461dd140a946c0ccdc2f4f59f212cbba82fcc97b5" +
                                                          "26b75cff0c02a74760be51a53b12096283b32683d62f189d91587447368bc259" +
                                                          "d2a0d13d8e8a27f158de3b3be014b9dff90209b2b8247823a8112393e4ea7d0f" +
                                                          "8673eb302575f2563231910759571233d247ab476fbfa38f760086beaa60057c" +
                                                          "8a34cdcb563f45e5659e321f3e35f6cc010b09b189cae7ee507fb0e0b2d28430" +
                                                          "ba85c2f0c3a26ac7c5546c2fa873b1fe63b0ad50d225a49fa6cf957f12ff2cbb"
														);

		/// <summary>
		/// Results written by AsyncSender and read by Send after Join.
		/// </summary>
		private HttpStatusCode _statusCode = HttpStatusCode.InternalServerError;	// レスポンスステータスコード
		private string _cgiRetSentence = String.Empty;								// レスポンス応答テキスト
		private string _cgiSentence = String.Empty;
		/// <summary>
		/// Overwritten by Send before every call, so these initial values are never used for a
		/// request.
		/// </summary>
		private int _timeout = 3000;
		private int _retryWaitingTime = 1000;

		//Read/Writeタイムアウト
		private int _readWriteTimeout = -1;
	}

}
