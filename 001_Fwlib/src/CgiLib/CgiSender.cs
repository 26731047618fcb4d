/*
 * Reads an XML file of CGI definitions keyed by id and turns each call by id into an HTTP request
 * on an HttpConnection the caller supplies. Load parses every "cgi" element into a CgiData holding
 * its url, its timeout and retry settings, its fixed or blank params and an optional analyser, and
 * the singleton Instance runs Load once, on first use. Each call method looks up the id, turns the
 * string attributes into numbers with defaults, builds the query with MakeCgiString, sets the
 * connection's CryptMode and calls Send. When an analyser was configured, its class is created by
 * name and its result is returned; otherwise the result is null. XmlPath must be set before the
 * first Instance access, because the file is read only in the constructor or by an explicit Load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;



namespace Lorvolin.Bus.Asx.FW.CgiLib
{
	/// <summary>
	/// CGI送信クラスです
	/// </summary>
	public class CgiSender
	{
		/// <summary>
		/// パラメータデータクラス
		/// </summary>
		private class ParamData
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="elemParam">XMLデータ</param>
			public ParamData(XmlElement elemParam)
			{
				// GetAttribute returns an empty string, not null, when the attribute is absent, so
				// a param without a value attribute gets an empty Value and MakeCgiString fills
				// that slot from its args.
				_name = elemParam.GetAttribute("name");
				_value = elemParam.GetAttribute("value");
			}

			private string _name;
			private string _value;

			/// <summary>
			/// パラメータ名取得用プロパティ
			/// </summary>
			public string Name
			{
				get { return this._name; }
			}

			/// <summary>
			/// パラメータ値取得用プロパティ
			/// </summary>
			public string Value
			{
				get { return this._value; }
			}
		}

		/// <summary>
		/// アナライザーデータクラス
		/// </summary>
		private class AnalyzerData
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="elemAnalyser">XMLアナライザー部分</param>
			public AnalyzerData(XmlElement elemAnalyser)
			{
				// The assembly name is later appended to the application's assembly path, and the
				// type name is passed with it to InstanceCreator.FromName.
				_assembly = elemAnalyser.GetAttribute("assembly");
				_className = elemAnalyser.GetAttribute("type");
			}

			private string _assembly;
			private string _className;

			/// <summary>
			/// アナライザー格納アセンブリ名
			/// </summary>
			public string Assembly
			{
				get { return this._assembly; }
			}

			/// <summary>
			/// アナライザークラス名
			/// </summary>
			public string ClassName
			{
				get { return this._className; }
			}
		}

		/// <summary>
		/// Holds one "cgi" element's settings as raw attribute strings; conversion to numbers and
		/// the defaults are applied on each call, so a non-numeric value throws a FormatException
		/// when the id is used, not when the file is loaded.
		/// </summary>
		private class CgiData
		{
			public CgiData(XmlElement elemCgi)
			{
				_url = elemCgi.GetAttribute("url");
				_timeOutValue = elemCgi.GetAttribute("timeout");
				_retryFrequencyValue = elemCgi.GetAttribute("retry_frequency");
				_retryWaitingTimeValue = elemCgi.GetAttribute("retry_waiting_time");
				_notRetryAtStatusNGValue = elemCgi.GetAttribute("not_retry_at_status_ng");
				_threadActionModeValue = elemCgi.GetAttribute("thread_action_mode");
				_cryptMode = elemCgi.GetAttribute("crypt_mode");

				XmlNodeList paramNodeList;
				// GetElementsByTagName searches all descendants in document order, and that order
				// decides which positional argument each blank param receives.
				paramNodeList = elemCgi.GetElementsByTagName("param");
				if (paramNodeList != null)
				{
					for (int i = 0; i < paramNodeList.Count; i++)
					{
						XmlElement elemParam = (XmlElement)paramNodeList[i];
						_paramDataCollection.Add(new ParamData(elemParam));
					}
				}
				XmlNodeList analyzerNodeList;
				// Only the first analyser element is used; with none, AnalyzerData stays null and
				// the call methods return null.
				analyzerNodeList = elemCgi.GetElementsByTagName("analyser");
				if (analyzerNodeList != null && 0 < analyzerNodeList.Count)
				{
					XmlElement elemAnalyzer = (XmlElement)analyzerNodeList.Item(0);
					_analyzerData = new AnalyzerData(elemAnalyzer);
				}
			}

			private string _url;
			private string _timeOutValue;
			private string _retryFrequencyValue;
			private string _retryWaitingTimeValue;
			private string _notRetryAtStatusNGValue;
			private string _threadActionModeValue;
			private Collection<ParamData> _paramDataCollection = new Collection<ParamData>();
			private AnalyzerData _analyzerData;
			private string _cryptMode = "";

			public string Url
			{
				get { return _url; }
			}

			public string TimeOutValue
			{
				get { return _timeOutValue; }
			}

			public string RetryFrequencyValue
			{
				get { return _retryFrequencyValue; }
			}

			public string RetryWaitingTimeValue
			{
				get { return _retryWaitingTimeValue; }
			}

			public string NotRetryAtStatusNGValue
			{
				get { return _notRetryAtStatusNGValue; }
			}

			public string ThreadActionModeValue
			{
				get { return _threadActionModeValue; }
			}

			public Collection<ParamData> ParamDataCollection
			{
				get { return _paramDataCollection; }
			}

			public AnalyzerData AnalyzerData
			{
				get { return _analyzerData; }
			}

			public string CryptMode
			{
				get { return _cryptMode; }
			}
		}

		/// <summary>
		/// Shared instance created lazily by Instance under _syncRoot.
		/// </summary>
		private static CgiSender _cgiSender;
		private Dictionary<string, CgiData> _cgiDataDictionary;

		/// <summary>
		/// Protected so that callers go through Instance; the file at XmlPath is read immediately,
		/// so a missing or malformed file makes the first Instance access throw.
		/// </summary>
		protected CgiSender()
		{
			Load();
		}

		/// <summary>
		/// シングルトンパターンのインスタンスを提供するプロパティです。
		/// </summary>
		public static CgiSender Instance
		{
			get
			{
				if (_cgiSender == null)
				{
					// Double-checked lock: the outer test avoids locking once the instance exists,
					// and the inner test stops a thread that waited on the lock from creating and
					// loading a second instance.
					lock (_syncRoot)
					{
						if (_cgiSender == null)
						{
							_cgiSender = new CgiSender();
						}
					}
				}
				return _cgiSender;
			}
		}

		/// <summary>
		/// XMLファイルを取得 or 設定します
		/// </summary>
		public static string XmlPath
		{
			get
			{
				return _fileName;
			}
			// A new path takes effect only on the next Load or on first creation of the instance.
			set
			{
				_fileName = value;
			}
		}

		/// <summary>
		/// リトライ回数を取り出す関数
		/// </summary>
		/// <param name="id">読み込むCGIのID</param>
		/// <returns>リトライ実行回数</returns>
		public int GetRetryFrequency(string id)
		{
			// Throws KeyNotFoundException for an unknown id and FormatException when
			// retry_frequency is blank, whereas CallCgi falls back to 2 for a blank value.
			return int.Parse(_cgiDataDictionary[id].RetryFrequencyValue);
		}

		/// <summary>
		/// リトライ間隔待ち時間を取り出す
		/// </summary>
		/// <param name="id">読み込むCGIのID</param>
		/// <returns>リトライ間隔待ち時間</returns>
		public int GetRetryWaitingTime(string id)
		{
			// A blank retry_waiting_time throws here, whereas CallCgi would use 3000.
			return int.Parse(_cgiDataDictionary[id].RetryWaitingTimeValue);
		}

		/// <summary>
		/// Replaces the whole dictionary with a fresh one built from the file; a duplicate id makes
		/// Dictionary.Add throw, leaving the dictionary holding the entries read before it.
		/// </summary>
		public void Load()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(_fileName);

			_cgiDataDictionary = new Dictionary<string, CgiData>();

			XmlNodeList nodeList;
			nodeList = doc.GetElementsByTagName("cgi");
			if (nodeList != null)
			{
				for (int i = 0; i < nodeList.Count; i++)
				{
					XmlElement elem = (XmlElement) nodeList[i];
					string id = elem.GetAttribute("id");

					_cgiDataDictionary.Add(id, new CgiData(elem));
				}
			}
		}

		public object CallCgi(HttpConnection httpConnection, string id)
		{
			// The cast selects the params overload with a null array, so every blank param is sent
			// as "name=" with an empty value.
			return CallCgi(httpConnection, id, (string[])null);
		}

		public object CallCgi(HttpConnection httpConnection, string id, params string[] args)
		{
			// A magnification of 1 keeps the configured timeout unchanged, and no extra key/value
			// parameters are added.
			return CallCgi(httpConnection, id, 1F, null, args);
		}

		public object CallCgi(HttpConnection httpConnection, string id, float magnification, params string[] args)
		{
			return CallCgi(httpConnection, id, magnification, null, args);
		}

		// 2011/04/19 タイムアウト延長対応　膨張率決定処理入り口 ↓↓↓
		/// <summary>
		/// CGIを送信します
		/// ※メモ※
		/// おそらく2種類のパラメータ生成方法がどうしても必要なので上記暫定対応とした
		/// </summary>
		/// <param name="httpConnection">通信オブジェクト</param>
		/// <param name="id">CGIのID</param>
		/// <param name="magnification">膨張率</param>
		/// <param name="args">可変引数</param>
		/// <returns></returns>
		public object CallCgi(HttpConnection httpConnection, string id, float magnification, Dictionary<string, string> parameters, params string[] args)
		{
			if (httpConnection == null)
			{
				throw new ArgumentNullException("conn");
			}
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException("id");
			}
			// Zero is rejected because it would scale a configured timeout to 0, which
			// HttpConnection.Send refuses; negative values pass this check.
			if (magnification == 0)	// UPDATE:2011.04.19 暫定判定変更 ※動的メモリアクセスの恐れ
			{
				throw new ArgumentException("無効な値が含まれています。");
			}
			if (!_cgiDataDictionary.ContainsKey(id))
			{
				throw new ArgumentException("存在しないID:" + id + "が指定されています。");
			}

			CgiData cgiData = _cgiDataDictionary[id];

			string cgiString = cgiData.Url;
			string timeOutValue = cgiData.TimeOutValue;
			string retryFrequencyValue = cgiData.RetryFrequencyValue;
			string retryWaitingTimeValue = cgiData.RetryWaitingTimeValue;
			string notRetryAtStatusNGValue = cgiData.NotRetryAtStatusNGValue;
			string threadActionModeValue = cgiData.ThreadActionModeValue;
			httpConnection.CryptMode = cgiData.CryptMode;
			// Defaults used when the matching attribute is blank: a 3000 ms timeout, 2 retries (3
			// attempts in total) and 3000 ms between attempts.
			int timeOut = 3000;
			int retryFrequency = 2;
			int retryWaitingTime = 3000;
			bool notRetryAtStatusNG = false;
			bool threadActionMode = false;

			// Any non-empty text, including "false" or "0", turns the flag on; only an absent or
			// empty attribute leaves it off.
			if (!string.IsNullOrEmpty(threadActionModeValue))
			{
				threadActionMode = true;
			}

			// Example: timeout="5000" with magnification 1.5 gives 7500 ms; the cast truncates, so
			// 1000 with 0.3333 gives 333.
			if (timeOutValue.Length != 0)
			{
				// UPDATE:2011.04.19 膨張処理を入れる
				timeOut = (int)(int.Parse(timeOutValue) * magnification);
			}

			if (retryFrequencyValue.Length != 0)
			{
				retryFrequency = int.Parse(retryFrequencyValue);
			}

			if (retryWaitingTimeValue.Length != 0)
			{
				retryWaitingTime = int.Parse(retryWaitingTimeValue);
			}

			// As with thread_action_mode, the presence of any text enables this flag.
			if (!string.IsNullOrEmpty(notRetryAtStatusNGValue))
			{
				notRetryAtStatusNG = true;
			}

			string httpBody = "";
			HttpStatusCode statusCode;

			string cgiStr;
			// This URL is sent exactly as configured, and its params, the parameters dictionary
			// and args are all ignored.
			if (cgiString == "/version.web")
			{
				// AS-60チェック用 バージョン情報CGIの場合は、ハードコード
				cgiStr = cgiString;
			}
			else
			{
				// 通常CGIの場合
				cgiStr = MakeCgiString(cgiString, cgiData.ParamDataCollection, parameters, args);
			}
			httpConnection.CryptMode = cgiData.CryptMode;
			httpConnection.Send(cgiStr,
								timeOut,
								retryFrequency,
								retryWaitingTime,
								notRetryAtStatusNG,
								out statusCode,
								out httpBody,
								threadActionMode);

			// アナライザ
			AnalyzerData analyzerData = cgiData.AnalyzerData;
			if (analyzerData != null)
			{
				string assembly = analyzerData.Assembly;
				string className = analyzerData.ClassName;
				// A new analyser is created on every call from the configured assembly file and
				// type name, and the type of the returned object depends on that analyser.
				ICgiRetAnalyzer analyzer = (ICgiRetAnalyzer) InstanceCreator.FromName(ConstantManager.GetAssemblyPath() + @"/" + assembly, className);

				return analyzer.Analyze(httpBody, statusCode);
			}
			else
				return null;
		}

		/// <summary>
		/// Sends once, with no retry wait, no status-NG handling and synchronous sending, and the
		/// timeout is not scaled; the version URL case and the parameters dictionary are not
		/// applied here.
		/// </summary>
		public object CallCgiNotRetry(HttpConnection httpConnection, string id, params string[] args)
		{
			if (httpConnection == null)
			{
				throw new ArgumentNullException("conn");
			}
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException("id");
			}
			if (!_cgiDataDictionary.ContainsKey(id))
			{
				throw new ArgumentException("存在しないID:" + id + "が指定されています。");
			}

			CgiData cgiData = _cgiDataDictionary[id];

			string timeOutValue = cgiData.TimeOutValue;
			int timeOut = 3000;
			if (timeOutValue.Length != 0)
			{
				timeOut = int.Parse(timeOutValue);
			}

			string cgiString = cgiData.Url;
			string httpBody = "";
			HttpStatusCode statusCode;

			string cgiStr = MakeCgiString(cgiString, cgiData.ParamDataCollection, null, args);
			httpConnection.CryptMode = cgiData.CryptMode;
			httpConnection.Send(cgiStr,
								timeOut,
								0,
								0,
								false,
								out statusCode,
								out httpBody,
								false);

			// アナライザ
			AnalyzerData analyzerData = cgiData.AnalyzerData;
			if (analyzerData != null)
			{
				string assembly = analyzerData.Assembly;
				string className = analyzerData.ClassName;
				ICgiRetAnalyzer analyzer = (ICgiRetAnalyzer)InstanceCreator.FromName(ConstantManager.GetAssemblyPath() + @"/" + assembly, className);

				return analyzer.Analyze(httpBody, statusCode);
			}
			else
				return null;
		}

		
		// 2011/04/19 ---- タイムアウト対応作成処理対応 ↑↑↑
		/// <summary>
		/// CGIの文字列を取得する
		/// </summary>
		/// <param name="url"></param>
		/// <param name="paramDataCollection"></param>
		/// <param name="args"> 面倒なので、argsにnullはないものとして考える </param>
		/// <returns></returns>
		private static string MakeCgiString(string url, Collection<ParamData> paramDataCollection, Dictionary<string, string> parameters, params string[] args)
		{
			// argsIndex points to the next positional argument, and each blank-valued param takes
			// one in order. Example: params a="1", b="", c="" with args {"x"} and parameters {k:v}
			// give url?a=1&b=x&c=&k=v, because c finds no arg left and keeps its empty value.
			int argsIndex = 0;

			StringBuilder cgiStr = new StringBuilder(url);
			if (0 < paramDataCollection.Count)
			{
				cgiStr.Append("?");
				for (int i = 0; i < paramDataCollection.Count; i++)
				{
					string name = paramDataCollection[i].Name;

					string value = paramDataCollection[i].Value;
					bool appended = false;
					if (value.Length == 0)
					{
						if ((args != null) && (argsIndex < args.Length))
						{
							value = args[argsIndex];
							argsIndex++;
						}
						// A null entry in args leaves value null, so the param is skipped entirely
						// and no separator follows it.
						if (null != value)
						{
							cgiStr.Append(name);
							cgiStr.Append("=");
							cgiStr.Append(value);

							appended = true;
						}
					}
					else
					{
						cgiStr.Append(name);
						cgiStr.Append("=");
						cgiStr.Append(value);

						appended = true;
					}

					// A separator follows an appended param unless it is the last in the
					// collection; the non-short-circuit & gives the same result as && for these
					// two bools.
					if (i < paramDataCollection.Count - 1 & appended)
					{
						cgiStr.Append("&");
					}
				}
			}
			if (parameters != null)
			{
				// ★0件かつ &param=1&param=2となる場合は
				// ? が無いため、作らないといけない
				bool first = false;
				// When the collection has params, "?" was already written and each dictionary pair
				// is prefixed with "&"; with none, "?" is written here and only the first pair
				// goes without "&". The order of the pairs is the dictionary's enumeration order.
				if (0 == paramDataCollection.Count)
				{
					first = true;
					cgiStr.Append("?");
				}

				foreach (KeyValuePair<string, string> pair in parameters)
				{
					if (!first)
					{
						cgiStr.Append("&");
					}
					cgiStr.Append(pair.Key);
					cgiStr.Append("=");
					cgiStr.Append(pair.Value);

					first = false;
				}
			}
			
			return cgiStr.ToString();
		}


		/// <summary>
		/// cgiずらし用ランダム値取得
		/// </summary>
		public static string GetRandomValue
		{
			get
			{
				// Sum of a random number below 10000, the current millisecond (0–999) and the
				// managed thread id, reduced modulo 10000; for example 9500 + 600 + 12 = 10112
				// gives "112", with no zero padding.
				Random random = new Random();
				int value = random.Next(10000);
				value += DateTime.Now.Millisecond;
				value += Thread.CurrentThread.ManagedThreadId;

				//スレッドによって異なる値になるため乱数周期に影響しないよう文字列に置き換えて格納する。
				value %= 10000;
				return value.ToString();
			}
		}

		private static object _syncRoot = new object();
		/// <summary>
		/// The default file is CgiLib.xml under the application XML path.
		/// </summary>
		private static string _fileName = ConstantManager.GetApplicationXmlPath() + @"/CgiLib.xml";

		// DL系リードライトタイムアウト付きのCGI送受信処理
		public object CallDlCgi(HttpConnection httpConnection, string id, float magnification, 
			int readWriteTimeout, Dictionary<string, string> parameters, params string[] args)
		{
			// Takes the same lookup and defaults as CallCgi, but ignores not_retry_at_status_ng
			// and thread_action_mode, passes readWriteTimeout, and hands the raw response bytes as
			// well as the decoded text to an ICgiDlRetAnalyzer.
			if (httpConnection == null)
			{
				throw new ArgumentNullException("conn");
			}
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException("id");
			}
			if (magnification == 0)	// UPDATE:2011.04.19 暫定判定変更 ※動的メモリアクセスの恐れ
			{
				throw new ArgumentException("無効な値が含まれています。");
			}
			if (!_cgiDataDictionary.ContainsKey(id))
			{
				throw new ArgumentException("存在しないID:" + id + "が指定されています。");
			}

			CgiData cgiData = _cgiDataDictionary[id];

			string cgiString = cgiData.Url;
			string timeOutValue = cgiData.TimeOutValue;
			string retryFrequencyValue = cgiData.RetryFrequencyValue;
			string retryWaitingTimeValue = cgiData.RetryWaitingTimeValue;
			string notRetryAtStatusNGValue = cgiData.NotRetryAtStatusNGValue;
			httpConnection.CryptMode = cgiData.CryptMode;
			int timeOut = 3000;
			int retryFrequency = 2;
			int retryWaitingTime = 3000;

			if (timeOutValue.Length != 0)
			{
				// UPDATE:2011.04.19 膨張処理を入れる
				timeOut = (int)(int.Parse(timeOutValue) * magnification);
			}

			if (retryFrequencyValue.Length != 0)
			{
				retryFrequency = int.Parse(retryFrequencyValue);
			}

			if (retryWaitingTimeValue.Length != 0)
			{
				retryWaitingTime = int.Parse(retryWaitingTimeValue);
			}

			string httpBody = "";
			HttpStatusCode statusCode;

			string cgiStr;
			if (cgiString == "/version.web")
			{
				// AS-60チェック用 バージョン情報CGIの場合は、ハードコード
				cgiStr = cgiString;
			}
			else
			{
				// 通常CGIの場合
				cgiStr = MakeCgiString(cgiString, cgiData.ParamDataCollection, parameters, args);
			}
			httpConnection.CryptMode = cgiData.CryptMode;
			// Overwritten by Send's out parameter, which receives the connection's last successful
			// response bytes.
			byte[] responseData = new byte[0];
			// This Send overload always passes false for both notRetryAtStatusNG and
			// threadActionMode.
			httpConnection.Send(cgiStr, timeOut, retryFrequency, retryWaitingTime,
				readWriteTimeout, out statusCode, out httpBody, out responseData);

			// アナライザ
			AnalyzerData analyzerData = cgiData.AnalyzerData;
			if (analyzerData != null)
			{
				string assembly = analyzerData.Assembly;
				string className = analyzerData.ClassName;
				ICgiDlRetAnalyzer analyzer = (ICgiDlRetAnalyzer)InstanceCreator.FromName(ConstantManager.GetAssemblyPath() + @"/" + assembly, className);

				return analyzer.Analyze(httpBody, responseData, statusCode);
			}
			else
				return null;
		}
	}
}
