/*
 * Reads connection.xml under the application XML path, finds the Connection element whose name
 * attribute matches the requested name, and copies the value attributes of its child elements into
 * a dictionary. The constructor loads the XML and fills the dictionary in one pass, so the
 * properties can be read right after construction. ConnectionString builds a connection string
 * from those entries, decoding UserID and Password through TdesConverter.Decode with USER_KEY, and
 * returns the result wrapped by SecureStringConverter.Encode.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Security;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.DBConnectionLib
{
    /// <summary>
    /// SQLite接続文字列取得クラス。
    /// </summary>
    public sealed class SQLiteDBConnectString
    {
        #region <member>

        #region <field>
        /// <summary>
        /// Set once when the type is first used, so every instance reads the same file path.
        /// </summary>
        private static string _fileName = ConstantManager.GetApplicationXmlPath() + @"/connection.xml";
        private XmlDocument _reader = null;
        /// <summary>
        /// Key passed with each stored UserID and Password value to TdesConverter.Decode.
        /// </summary>
        private const string USER_KEY = "0123456789012345678";
        /// <summary>
        /// Filled only by SerializeConnectionDictionary, once per instance; keys are child element
        /// names and values are their value attributes.
        /// </summary>
        private Dictionary<string, string> _connectionDictionary = new Dictionary<string, string>();
        #endregion

        #region <public method>

        /// <summary>
        /// SQLite接続文字列取得クラスのコンストラクタ。
        /// </summary>
        /// <param name="name">接続名</param>
        public SQLiteDBConnectString(string name)
        {
            _reader = new XmlDocument();
            // With no resolver, Load does not fetch external resources that the file refers to.
            _reader.XmlResolver = null;
            _reader.Load(_fileName);

            Load(name);
        }

        /// <summary>
        /// XmlFileの読み込みを行う。
        /// </summary>
        /// <param name="connectionName">connectionString名</param>
        private void Load(string connectionName)
        {
            XmlDocument document =
                (XmlDocument)_reader.Clone();
            // Matches Connection elements at any depth in document order, so the first element
            // with a matching name wins.
            XmlNodeList nodeList = document.GetElementsByTagName("Connection");

            // 指定したconnectionStringを取得
            int i = 0;
            for (; i < nodeList.Count; i++)
            {
                XmlElement elemKey = (XmlElement)nodeList.Item(i);
                if (elemKey.GetAttribute("name") == connectionName)
                {// 該当名称だったら
                    SerializeConnectionDictionary(elemKey);//Dictionaryにする
                    break;
                }
            }

            // The loop exits early only on a match, so i equals Count exactly when nothing
            // matched; an empty list, for example, gives 0 == 0 and throws.
            if (i == nodeList.Count)
            {
                throw new ArgumentException(
                    "指定されたコネクションネイムが見つかりません。");
            }
        }

        /// <summary>
        /// 接続文字列を各アイテムのリストに格納する。
        /// </summary>
        private void SerializeConnectionDictionary(XmlElement elemKey)
        {
			// Any DataSource descendant selects the key set: Server is read only when DataSource
			// is absent, so the dictionary later holds exactly one of the two.
			if (elemKey.GetElementsByTagName("DataSource").Count == 0)
			{
				string[] properties = new string[]{"Server","InitialCatalog"
												,"Access","UserID","Password"};

				for (int i = 0; i < properties.Length; i++)
				{
					// If a listed child is missing, Item(0) returns null and the GetAttribute call
					// throws; a child without a value attribute yields an empty string.
					XmlElement elem =
						(XmlElement)elemKey.GetElementsByTagName(
						properties[i]).Item(0);

					string key = properties[i];
					string val = elem.GetAttribute("value");
					_connectionDictionary.Add(key, val);
				}
			}
			else
			{
				string[] properties = new string[]{"DataSource","InitialCatalog"
												,"Access","UserID","Password"};

				for (int i = 0; i < properties.Length; i++)
				{
					XmlElement elem =
						(XmlElement)elemKey.GetElementsByTagName(
						properties[i]).Item(0);

					string key = properties[i];
					string val = elem.GetAttribute("value");
					_connectionDictionary.Add(key, val);
				}
			}
        }

        public SecureString ConnectionString
        {
            get
            {
				string dataSource = "";
				// TryGetValue leaves dataSource null when the key is absent; the flag, not the
				// string, picks the format below.
				bool isDataSourceExists = _connectionDictionary.TryGetValue("DataSource", out dataSource);
				string initialCatalog = _connectionDictionary["InitialCatalog"];
				string access = _connectionDictionary["Access"];
				string server = "";
				_connectionDictionary.TryGetValue("Server", out server);
                string user = TdesConverter.Decode(USER_KEY, _connectionDictionary["UserID"]);
                string password = TdesConverter.Decode(USER_KEY, _connectionDictionary["Password"]);

                // Access "1" gives "Integrated Security=SSPI;"; any other value, the empty string
                // included, gives "false;" followed by the decoded user and password.
                if (access == "1")
                {// WindowsNT認証
                    access = "SSPI;";
                }
                else
                {// SQLServer認証
                    access = "false;User ID=" + user + ";Password=" + password + ";";
                }

				string connectString = "";
				//Data Source=制御/バス	値があれば、デスクトップアプリケーションのconnect文字列
				if (isDataSourceExists)
				{
					// Example: DataSource X, InitialCatalog Y and Access 1 give "Data
					// Source=X;Initial Catalog=Y;Integrated Security=SSPI;".
					connectString = "Data Source=" + dataSource + ";Initial Catalog=" + initialCatalog + ";Integrated Security=" + access;
				}
				else
				{
					// Without DataSource, the Server value gets a fixed backslash instance suffix
					// before Initial Catalog.
					connectString = "Server=" + server + @"\ASM200;Initial Catalog=" + initialCatalog + ";Integrated Security=" + access;
				}

                return SecureStringConverter.Encode(connectString);
            }
        }

        public string UserID
        {
            get
            {
                return TdesConverter.Decode(USER_KEY, _connectionDictionary["UserID"]);
            }
        }

        public string Password
        {
            get
            {
                return TdesConverter.Decode(USER_KEY, _connectionDictionary["Password"]);
            }
        }

        #endregion
        #endregion
    }
}
