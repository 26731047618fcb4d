/*
 * Loads report classification data from CSV and XML files in the application XML folder and
 * answers lookups between report type names, recorder and camera IDs, alarm types and filter item
 * names. Instance lazily creates the single object. Load must run before any lookup, because the
 * lists and the place and alarm tables stay null until then. Load reads the seven ID lists, then
 * the report type CSV (which needs the alarm type list), then the log info XML, then builds the
 * per-type name tables. Lookups catch and log their own exceptions, while CSV read errors go to
 * the system error log and are thrown out of Load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Account;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;

namespace Lorvolin.Bus.Asx.Logic.AsDB {
    /// <summary>
	/// 分類表示文字列管理クラス
	/// </summary>
	public class ReportTypeManager {	// singleton
        // レポート分類表示文字列csv
        private static string _fileReportTypeName       = ConstantManager.GetApplicationXmlPath() + "/ReportType.csv";
        // レポート分類表示文字列xml
        private static string _fileReportTypeNameLogInfo      = ConstantManager.GetApplicationXmlPath() + "/ReportTypeLogInfo.xml";
        /// <summary>
        /// Names read from the log info XML: every loginfo element anywhere in the document
        /// supplies an alarm_no integer key and a message string.
        /// </summary>
        private const string  ELEMENT_LOGINFO = "loginfo";
        private const string  ATTRIBUTE_ALARMNO = "alarm_no";
        private const string  ATTRIBUTE_MESSAGE = "message";

        // レポートID名称表示文字列
        private static string _fileReportIdAlarmContentName  = ConstantManager.GetApplicationXmlPath() + "/ReportIdAlarmContent.csv";
        /// <summary>
        /// Paths of the ID CSV files read by ReadCsvFileReportId. Each path is also compared by
        /// string equality in that method's catch block to choose which system error log key to
        /// write.
        /// </summary>
        private static string _fileReportIdSexName           = ConstantManager.GetApplicationXmlPath() + "/ReportIdSex.csv";
        private static string _fileReportIdCountryName       = ConstantManager.GetApplicationXmlPath() + "/ReportIdCountry.csv";
        private static string _fileReportIdAgeName           = ConstantManager.GetApplicationXmlPath() + "/ReportIdAge.csv";
        private static string _fileReportIdGroupName         = ConstantManager.GetApplicationXmlPath() + "/ReportIdGroup.csv";
        private static string _fileReportIdResultName        = ConstantManager.GetApplicationXmlPath() + "/ReportIdResult.csv";
        private static string _fileReportIdAlarmTypeName     = ConstantManager.GetApplicationXmlPath() + "/ReportIdAlarmType.csv";

        /// <summary>
        /// Per-report-type name tables keyed by the alarm type list's names. CreateHashTable clears
        /// and refills these same dictionary instances on every Load. A reference taken through
        /// TypeToContentTable therefore sees the rebuilt contents, while collections returned
        /// earlier by the GetReport...List(string) methods are the old ones.
        /// </summary>
        private Dictionary<string, Collection<string>> _typeToContentTable  = new Dictionary<string, Collection<string>>();
        private Dictionary<string, Collection<string>> _typeToSexTable      = new Dictionary<string, Collection<string>>();
        private Dictionary<string, Collection<string>> _typeToCountryTable  = new Dictionary<string, Collection<string>>();
        private Dictionary<string, Collection<string>> _typeToAgeTable      = new Dictionary<string, Collection<string>>();
        private Dictionary<string, Collection<string>> _typeToGroupTable    = new Dictionary<string, Collection<string>>();
        private Dictionary<string, Collection<string>> _typeToResultTable   = new Dictionary<string, Collection<string>>();


        // カメラ、録画機、レポート分類、警報種類 の対応テーブル
        private Dictionary<string, Dictionary<int, Dictionary<int, Dictionary<string, Collection<int>>>>>
            _typeToPlaceTable = null;

        // カメラ、録画機、警報種類、レポート分類 の対応テーブル
        private Dictionary<int, Dictionary<int, Dictionary<string, Dictionary<int, Collection<string>>>>>
            _alarmToTypeTable = null;

        // 警報種類、スーパーインポーズ情報 の対応テーブル
        private Dictionary<int, string> _alarmToLogInfoTable = null;

        // レポートID用情報リスト
        private List<IdInfo> _idAlarmTypeList   = null;
        /// <summary>
        /// The ID lists keep file order after out-of-range rows are dropped. Each stays null until
        /// Load, and CreateHashTable and the GetReport...List() overloads read them.
        /// </summary>
        private List<IdInfo> _idAlarmContentList= null;
        private List<IdInfo> _idSexList         = null;
        private List<IdInfo> _idCountryList     = null;
        private List<IdInfo> _idAgeList         = null;
        private List<IdInfo> _idGroupList       = null;
        private List<IdInfo> _idResultList      = null;

        /// <summary>
        /// Guards only the creation of the single instance in Instance; Load and the lookups take
        /// no lock.
        /// </summary>
        private static object _syncRoot = new object();					// singleton
        private static ReportTypeManager _reportTypeManager = null;		// singleton
        /// <summary>
        /// Returned by GetReportTypeName whenever no report type name is found.
        /// </summary>
        private string SPACE = " ";

        #region ■ コンストラクタ
        /// <summary>
        /// 初期化処理
        /// </summary>
        private ReportTypeManager() {
            // Registers the code page encodings so that Encoding.GetEncoding("Shift_JIS") in both
            // CSV readers succeeds. On .NET Core and later that encoding is not built in, and
            // GetEncoding would throw without this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "ReportTypeManager()");
        }
        #endregion

        #region ■ プロパティ
        /// <summary>
        /// インスタンス取得用
        /// </summary>
        public static ReportTypeManager Instance {
            get {
                // Double-checked creation. The outer null test skips the lock once the object
                // exists, and the inner test inside the lock keeps two threads that both saw null
                // from creating two objects.
                if (_reportTypeManager == null) {
                    lock (_syncRoot) {
                        if (_reportTypeManager == null) {
                            _reportTypeManager = new ReportTypeManager();
                        }
                    }
                }
                return _reportTypeManager;
            }
        }

        /// <summary>
        /// Null until Load has read the log info XML, and it stays null if that file does not
        /// exist.
        /// </summary>
        public Dictionary<int, string> AlarmToLogInfoTable {
            get { return _alarmToLogInfoTable; }
        }

        /// <summary>
        /// Returns the live dictionary that CreateHashTable fills, keyed by alarm type name.
        /// </summary>
        public Dictionary<string, Collection<string>> TypeToContentTable {
            get { return _typeToContentTable; }
        }

        /// <summary>
        /// レポートID用の警報種類リスト
        /// </summary>
        public List<IdInfo> AlarmTypeList {
            // These list properties return the lists Load stored, so they are null before the
            // first Load.
            get { return _idAlarmTypeList; }
        }
        /// <summary>
        /// レポートID用の検索カテゴリ「警報内容」リスト
        /// </summary>
        public List<IdInfo> AlarmContentList {
            get { return _idAlarmContentList; }
        }
        /// <summary>
        /// レポートID用の顔領域検索素材リスト「国籍」
        /// </summary>
        public List<IdInfo> CountryList {
            get { return _idCountryList; }
        }
        /// <summary>
        /// レポートID用の顔領域検索素材リスト「年代」
        /// </summary>
        public List<IdInfo> AgeList {
            get { return _idAgeList; }
        }
        /// <summary>
        /// レポートID用の顔領域検索素材リスト「性別」
        /// </summary>
        public List<IdInfo> SexList {
            get { return _idSexList; }
        }
        /// <summary>
        /// レポートID用の顔領域検索素材リスト「グループ」
        /// </summary>
        public List<IdInfo> GroupList {
            get { return _idGroupList; }
        }
        /// <summary>
        /// レポートID用の顔領域検索素材リスト「照合結果」
        /// </summary>
        public List<IdInfo> ResultList {
            get { return _idResultList; }
        }
        #endregion

        /// <summary>
        /// データの取得初期化
        /// </summary>
        public void Load() {
            // Order matters here. ReadCsvFile looks up report type names in _idAlarmTypeList, and
            // CreateHashTable reads all seven ID lists, so both must follow the ID list reads. An
            // error in an ID file or the report type CSV throws out of Load, and the later steps
            // do not run.
            APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "Load()");

            // Each call passes the allowed ID range and the maximum name length. A row whose ID is
            // outside the range is dropped without an error, for example ID 0 in the sex file or
            // ID 20 in the alarm type file. Longer names are cut to the given length.
            _idAlarmTypeList    = ReadCsvFileReportId(_fileReportIdAlarmTypeName,   0, 19, 50); // 警報種類              IDは0（空番号）, 1～19
            _idAlarmContentList = ReadCsvFileReportId(_fileReportIdAlarmContentName,1, 255, 50); // 検索カテゴリ「警報内容」IDは1～255（アッパーコンポジション関連は129～255）
            _idSexList          = ReadCsvFileReportId(_fileReportIdSexName,         1, 255, 20); // 顔領域検索素材「性別」IDは1～255
            _idCountryList      = ReadCsvFileReportId(_fileReportIdCountryName,     1, 255, 20); // 顔領域検索素材「国籍」IDは1～255
            _idAgeList          = ReadCsvFileReportId(_fileReportIdAgeName,         1, 255, 20); // 顔領域検索素材「年代」IDは1～255
            _idGroupList        = ReadCsvFileReportId(_fileReportIdGroupName,       1, 255, 20); // 顔領域検索素材「グループ」IDは1～255
            _idResultList       = ReadCsvFileReportId(_fileReportIdResultName,      1, 255, 50); // 顔領域検索素材「照合結果」IDは1～255

            // The report type CSV and the log info XML are read only while their tables are still
            // null, so a repeated Load keeps the first results. The ID lists and the name tables
            // are rebuilt on every call.
            ReadCsvFile();
            ReadAlarmTypeLogInfoFile();     // 警報種類のスーパーインポーズ情報
            CreateHashTable();              // レポート分類の警報内容、検索条件、検索結果のハッシュテーブルを作成
        }

        /// <summary>
        /// レポートの分類から場所一覧を抽出
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>場所一覧のディクショナリ，キーがカメラ名、値がEquivID-CameraIDのコレクション</returns>
        public Dictionary<string, Collection<int>> GetReportPlaceList(string reportTypeName) {
            // Walks every recorder and camera registered for the report type and keys the result
            // by camera name from GetCameraInfo. Each value holds the recorder ID, then the camera
            // ID. Cameras sharing a name collapse to the first one met. Example: recorder 1 has
            // cameras 10 and 11, recorder 2 has camera 20, and 11 and 20 share the name G. The
            // result is {name of 10: [1, 10], G: [1, 11]}.
            APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetReportPlaceList()");
            Dictionary<string, Collection<int>> retval = new Dictionary<string, Collection<int>>();

            try {
                // An unknown report type, or a table that Load has not built, gives an empty
                // dictionary.
                if (_typeToPlaceTable != null) {
                    if (_typeToPlaceTable.ContainsKey(reportTypeName)) {
                        // 録画機毎の調査
                        foreach (int equipmentId in _typeToPlaceTable[reportTypeName].Keys) {

                            EquipmentModel equipment = null;
                            // 録画機情報を取得する
                            ASDBRemoteObjectManager.Instance.ASDB.GetEquipmentInfo(equipmentId, ref equipment);

                            // カメラ毎の調査
                            foreach (int cameraId in _typeToPlaceTable[reportTypeName][equipmentId].Keys) {
                                // カメラ情報を取得し、名称設定
                                CameraModel camera = new CameraModel();
                                // A fresh model is created for each camera and filled through ref
                                // by the remote call.
                                ASDBRemoteObjectManager.Instance.ASDB.GetCameraInfo(cameraId, ref camera);

                                // すでに設定されている場合にはログ取得以外はスキップ
                                if (!retval.ContainsKey(camera.CameraName)) {
                                    // The collection always holds exactly two items: the recorder
                                    // ID at index 0 and the camera ID at index 1.
                                    Collection<int> placeCollect = new Collection<int>();
                                    placeCollect.Add(equipmentId);      // EquipId設定
                                    placeCollect.Add(cameraId);         // CamId設定
                                    retval.Add(camera.CameraName, placeCollect);
                                }
                                else {
                                    APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetReportPlaceList() ■カメラ名重複：" + camera.CameraName);
                                    // 名称重複の場合にはスキップ
                                    continue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                // An exception stops the walk but is only logged, so the caller gets whatever
                // entries were added before it.
                APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetReportPlaceList() ex="+ex);
            }

            return retval;
        }

        /// <summary>
        /// Numbers the recorder and camera pairs of a report type from 0, in the order the nested
        /// dictionaries enumerate them. It returns the pairs at the requested positions, keyed by
        /// position. Positions count every camera entry regardless of camera names. Example:
        /// recorder 1 with cameras 10 and 11 and recorder 2 with camera 20 are positions 0, 1 and
        /// 2, so checkedIndices {2, 0} gives {2: [2, 20], 0: [1, 10]}.
        /// </summary>
        public Dictionary<int, Collection<int>> GetIdList(string reportTypeName, Collection<int> checkedIndices) {
            APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetIdList()");
            Dictionary<int, Collection<int>> retval = new Dictionary<int, Collection<int>>();

            try {
                if (_typeToPlaceTable != null) {
                    if (_typeToPlaceTable.ContainsKey(reportTypeName)) {

                        // The whole table is walked again for each requested index. An index past
                        // the last position adds nothing. A repeated index makes Add throw; the
                        // catch below logs it and the entries gathered so far are returned.
                        foreach(int index in checkedIndices){
                            // Reset for each requested index, so positions are always counted from
                            // the first pair.
                            int currentIndex = 0;
                            foreach (int equipmentId in _typeToPlaceTable[reportTypeName].Keys) {
                                foreach (int cameraId in _typeToPlaceTable[reportTypeName][equipmentId].Keys) {
                                    if (index == currentIndex){
                                        Collection<int> idCollect = new Collection<int>();
                                        idCollect.Add(equipmentId);
                                        idCollect.Add(cameraId);
                                        retval.Add(index, idCollect);
                                    }
                                    // Incremented for every camera, matched or not, so a pair's
                                    // position does not depend on which indices were requested.
                                    currentIndex++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetIdList() ex="+ex);
            }

            return retval;
        }


        #region ■ GetReportList
        /// <summary>
        /// レポートの分類から検索カテゴリ「警報内容」一覧を抽出
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>検索カテゴリ「警報内容」のコレクション</returns>
        public Collection<string> GetReportContentList(string reportTypeName) {

            return GetSelectNameListCommon(reportTypeName, _typeToContentTable);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「性別」一覧を抽出
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>顔領域検索素材「性別」のコレクション</returns>
        public Collection<string> GetReportSexList(string reportTypeName) {

            return GetSelectNameListCommon(reportTypeName, _typeToSexTable);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「国籍」一覧を抽出
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>顔領域検索素材「国籍」のコレクション</returns>
        public Collection<string> GetReportCountryList(string reportTypeName) {

            return GetSelectNameListCommon(reportTypeName, _typeToCountryTable);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「年代」一覧を抽出
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>顔領域検索素材「年代」のコレクション</returns>
        public Collection<string> GetReportAgeList(string reportTypeName) {

            return GetSelectNameListCommon(reportTypeName, _typeToAgeTable);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「グループ」一覧を抽出
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>顔領域検索素材「グループ」のコレクション</returns>
        public Collection<string> GetReportGroupList(string reportTypeName) {

            return GetSelectNameListCommon(reportTypeName, _typeToGroupTable);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「照合結果」一覧を抽出
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>顔領域検索素材「照合結果」のコレクション</returns>
        public Collection<string> GetReportResultList(string reportTypeName) {

            return GetSelectNameListCommon(reportTypeName, _typeToResultTable);

        }

        /// <summary>
        /// レポートの分類から項目一覧を抽出(取得処理共通)
        /// </summary>
        /// <param name="reportTypeName">レポートの分類</param>
        /// <returns>検索カテゴリ「警報内容」のコレクション</returns>
        private Collection<string> GetSelectNameListCommon(string reportTypeName, Dictionary<string, Collection<string>> dict) {
            // This is the default for an unknown report type. It is also returned for a null name,
            // because ContainsKey throws ArgumentNullException and the catch leaves this empty
            // collection.
            Collection<string> retval = new Collection<string>();

            try {
                if (dict != null) {
                    if (dict.ContainsKey(reportTypeName)) {
                        // Returns the collection stored in the table itself, so a caller that
                        // changes it changes the table until the next Load rebuilds it.
                        retval = dict[reportTypeName];
                    }
                }
            }
            catch (Exception ex) {
                APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetSelectNameListCommon() ex="+ex);
            }

            return retval;
        }

        #region ■レポートの分類から項目一覧を抽出（全オブジェクト）
        /// <summary>
        /// レポートの分類から検索カテゴリ「警報内容」一覧を抽出（全オブジェクト）
        /// </summary>
        /// <returns>検索カテゴリ「警報内容」のコレクション</returns>
        public Collection<string> GetReportContentList() {

            return GetAllNameListCommon(_idAlarmContentList);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「性別」一覧を抽出（全オブジェクト）
        /// </summary>
        /// <returns>顔領域検索素材「性別」のコレクション</returns>
        public Collection<string> GetReportSexList() {

            return GetAllNameListCommon(_idSexList);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「国籍」一覧を抽出（全オブジェクト）
        /// </summary>
        /// <returns>顔領域検索素材「国籍」のコレクション</returns>
        public Collection<string> GetReportCountryList() {

            return GetAllNameListCommon(_idCountryList);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「年代」一覧を抽出（全オブジェクト）
        /// </summary>
        /// <returns>顔領域検索素材「年代」のコレクション</returns>
        public Collection<string> GetReportAgeList() {

            return GetAllNameListCommon(_idAgeList);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「グループ」一覧を抽出（全オブジェクト）
        /// </summary>
        /// <returns>顔領域検索素材「グループ」のコレクション</returns>
        public Collection<string> GetReportGroupList() {

            return GetAllNameListCommon(_idGroupList);

        }
        /// <summary>
        /// レポートの分類から顔領域検索素材「照合結果」一覧を抽出（全オブジェクト）
        /// </summary>
        /// <returns>顔領域検索素材「照合結果」のコレクション</returns>
        public Collection<string> GetReportResultList() {

            return GetAllNameListCommon(_idResultList);

        }

        /// <summary>
        /// レポートの分類から項目一覧を抽出（全オブジェクト取得処理共通）
        /// </summary>
        /// <returns>検索カテゴリ「警報内容」のコレクション</returns>
        private Collection<string> GetAllNameListCommon(List<IdInfo> inList) {

            // Names come back in the list's order, which is file order after range filtering.
            // Before Load the list is null, the foreach throws, and the catch returns this empty
            // collection.
            Collection<string> retval = new Collection<string>();

            try {
                foreach(IdInfo info in inList) { 
                    retval.Add(info.Name);
                }
            }
            catch (Exception ex) {
                APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetAllNameListCommon() ex="+ex);
            }

            return retval;
        }
        #endregion

        #endregion

        #region ■GetReportTypeName
        /// <summary>
        /// 警報種類からレポート分類文字列取得
        /// </summary>
        /// <param name="equipmentId"> 録画機ID</param>
        /// <param name="cameraId"> カメラID</param>
        /// <param name="alarmType"> 警報種類</param>
        /// <returns>レポート分類文字列</returns>
        public String GetReportTypeName(int reportId, string reportContents, int equipmentId, int cameraId, int categoryDiv, int messageId, int alarmType) {            
            // With a nonzero reportId, only its top byte is used, to find the alarm type list
            // entry with that ID. With reportId 0, the name comes from the table built from the
            // report type CSV, chosen by recorder, camera, camera or recorder side, and alarm
            // type. Any miss leaves SPACE.
            string retval = SPACE;
            string sendKey = "";

            try {
                // リポートIDチェック
                if (reportId != 0) {
                    // The alarm type ID sits in the top 8 bits: reportId 0x05000123 gives 5. The
                    // shift is arithmetic, so a reportId with the high bit set gives a negative ID
                    // that matches no entry. A nonzero reportId below 0x01000000 gives 0.
                    int alarmTypeId = reportId >> 24;
                    // Before Load this list is null, the foreach throws, and the catch returns
                    // SPACE.
                    foreach (IdInfo info in _idAlarmTypeList) {
                        if (alarmTypeId == info.Id) {
                            retval = info.Name;
                            break;
                        } 
                    }
                }
                else { // リポートID指定無の場合は従来通りの処理
                    // ■alarmToTypeTableの条件を満たしていなかった場合は空白を返す
                    if (!_alarmToTypeTable.ContainsKey(equipmentId)) {
                        // If the report type CSV was missing, the table is null and the
                        // ContainsKey test throws, so the catch also returns SPACE.
                        return retval;
                    }
                    if (!_alarmToTypeTable[equipmentId].ContainsKey(cameraId)) {
                        return retval;
                    }

                    // 警報種類対カメラ・Recorder対応分け処理
                    switch (categoryDiv) {
                        // 設定更新
                        case 1 :
                        // 再起動後設定更新
                        case 3 :
                            // Category divisions 1 and 3 always use the camera side, whatever
                            // messageId and alarmType are.
                            sendKey = "CAMERA";
                            break;
                        // その他
                        default :
                            // AIまたは解析の場合Recorderかどうかレコードインデックスでチェック
                            if (messageId != 0 || alarmType == 4){
                                // Recorder
                                sendKey = "RECORDER";
                            }else{
                                // Other divisions use the recorder side when messageId is nonzero
                                // or alarmType is 4, and the camera side otherwise. For example,
                                // messageId 0 with alarmType 4 gives RECORDER, and messageId 0
                                // with alarmType 3 gives CAMERA.
                                sendKey = "CAMERA";
                            }
                            break;
                    }
                    
                    // 警報種類対CameraまたはRecorder対応テーブルに登録がない場合は空白を返す
                    if (!_alarmToTypeTable[equipmentId][cameraId].ContainsKey(sendKey)) {
                        return retval;
                    }
                    // 警報種類のテーブルに登録がなければ空白を返す
                    if(!_alarmToTypeTable[equipmentId][cameraId][sendKey].ContainsKey(alarmType)){
                        return retval;
                    }
                    // When several report types were registered for this slot, the first one read
                    // from the CSV is returned.
                    retval = _alarmToTypeTable[equipmentId][cameraId][sendKey][alarmType][0];
                }
            }
            catch (Exception ex) {
                APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "GetReportTypeName() ex="+ex);
            }

            return retval;
        }
        #endregion

        /// <summary>
        /// _fileReportTypeNameファイルからレポート分類データ読み込み
        /// </summary>
        private void ReadCsvFile() {
            // Builds the place table and the alarm table from the report type CSV. Each row's IP
            // address and channel are matched against cameras directly, filed under CAMERA, and
            // against cameras of a recorder with that IP address, filed under RECORDER. A row that
            // matches nothing adds nothing. A malformed row writes a system error log and throws
            // out of Load.
            char[] delimiter = {','};	// カンマ区切り

            // Runs only when the file exists and neither table is built. The tables are assigned
            // before any row is read, so after a row error they stay non-null and partly filled,
            // and later Load calls skip this method.
            if (File.Exists(_fileReportTypeName) && _typeToPlaceTable == null && _alarmToTypeTable == null) {
                _typeToPlaceTable = new Dictionary<string, Dictionary<int, Dictionary<int, Dictionary<string, 
                    Collection<int>>>>>();

                _alarmToTypeTable = new Dictionary<int, Dictionary<int, Dictionary<string, 
                    Dictionary<int, Collection<string>>>>>();

                string[] buf;
                // すべての録画機リストを取得
                Collection<EquipmentModel> everyRecorder = new Collection<EquipmentModel>();
                CommandInfo commandRecorder = null;
                // The recorder and camera lists are fetched only when the permission query returns
                // OK. Otherwise they stay empty, no row can match, and both tables end up empty
                // but non-null.
                PermissionController.Instance.QueryCommand("EquipmentInfo", null, out commandRecorder);
                if(commandRecorder != null){
                    if(commandRecorder.CommandStatus == CommandStatus.OK){
                        ASDBRemoteObjectManager.Instance.ASDB.GetEquipmentList(ref everyRecorder);
                    }
                }

                // すべてのカメラリストを取得
                Collection<CameraModel> everyCamera = new Collection<CameraModel>();
                CommandInfo commandCamera = null;
                PermissionController.Instance.QueryCommand("CameraInfo", null, out commandCamera);
                if(commandCamera != null){
                    if(commandCamera.CommandStatus == CommandStatus.OK){
                        ASDBRemoteObjectManager.Instance.ASDB.GetCameraList(ref everyCamera);
                    }
                }

                // The file is read as Shift_JIS, which needs the provider registered in the
                // constructor. The first line is a header and is skipped.
                Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
                using StreamReader sr = new StreamReader(_fileReportTypeName, enc);
                // １行読み込む（ヘッダ）
                string line = sr.ReadLine();
                // Peek returns -1 at end of file, so the loop stops after the last line. A file
                // that is empty or holds only a header adds nothing.
                while(sr.Peek() >= 0){
                    // 行を読み込む
                    line = sr.ReadLine();
                    buf = line.Split(delimiter);
                    // A row must have exactly four comma-separated fields. Split does not treat
                    // quotes specially, so a field containing a comma also fails here.
                    if(buf.Length != 4){
                        ASDBRemoteObjectManager.Instance.ASDB.AddSystemErrorLog("SYS_LOG_REPORTCSV_ERR", 0, 0, 0);
                        throw new Exception();
                    }
                    // 要素数分ループ
                    uint i = 0;
                    // Every field must be non-empty, so two adjacent commas are an error.
                    for(; i < 4; i++){
                        if(string.IsNullOrEmpty(buf[i])){
                            ASDBRemoteObjectManager.Instance.ASDB.AddSystemErrorLog("SYS_LOG_REPORTCSV_ERR", 0, 0, 0);
                            throw new Exception();
                        }
                    }
                    // 要素数分のループが正常に行えれば
                    if(i != uint.MaxValue){
                        // 数値エラーチェック
                        try
                        {
                            // 数値に変換できない文字列であるので、エラーの例外処理を発生させる。
                            int dummy1, dummy2, dummy3 = 0;
                            // The channel, alarm type number and report type ID must parse as
                            // integers. The throw is caught by the catch below, which writes the
                            // error log and throws again, so one bad number aborts the whole read.
                            if (!int.TryParse(buf[1], out dummy1) || !int.TryParse(buf[2], out dummy2) || !int.TryParse(buf[3], out dummy3))
                            {
                                throw new Exception();
                            }
                        }
                        // 数値エラーの場合、例外処理に入ります
                        catch
                        {
                            ASDBRemoteObjectManager.Instance.ASDB.AddSystemErrorLog("SYS_LOG_REPORTCSV_ERR", 0, 0, 0);
                            throw new Exception();
                        }

                        // The IP address is compared by exact string equality, so extra spaces or
                        // a different notation make the row match nothing.
                        string bufIpAddress = buf[0];
                        string bufChannel = buf[1];
                        string bufAlarmType = buf[2];
                        string alarmTypeName = String.Empty;

                        // Resolves the report type ID to its display name. If no alarm type list
                        // entry has that ID, the name stays empty and the row is still registered
                        // under the empty string.
                        foreach (IdInfo info in _idAlarmTypeList) {
                            if (int.Parse(buf[3]) == info.Id) {
                                alarmTypeName = info.Name;
                                break;
                            }
                        }

                        // Camera side: every camera whose own IP address equals the row's and
                        // whose EncChannelId equals the row's channel is filed under CAMERA.
                        if(everyCamera != null){
                            foreach(CameraModel tempCamera in everyCamera){
                                if(bufIpAddress.Equals(tempCamera.IPAddress)){
                                    if(int.Parse(bufChannel) == tempCamera.EncChannelId){
                                        // Missing levels of the nested table are created before
                                        // each indexing step, so the indexing below never meets an
                                        // absent key.
                                        if (!_alarmToTypeTable.ContainsKey(tempCamera.EquipmentId)) {
                                            _alarmToTypeTable.Add(
                                                tempCamera.EquipmentId,
                                                new Dictionary<int, Dictionary<string, Dictionary<int, 
                                                Collection<string>>>>());
                                        }
                                        if (!_alarmToTypeTable[tempCamera.EquipmentId].ContainsKey(tempCamera.CameraId)) {
                                            _alarmToTypeTable[tempCamera.EquipmentId].Add(
                                                tempCamera.CameraId,
                                                new Dictionary<string, Dictionary<int, Collection<string>>>());
                                        }

                                        if (!_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId].ContainsKey("CAMERA")) {
                                            _alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId].Add(
                                                "CAMERA",
                                                new Dictionary<int, Collection<string>>());
                                        }
                                        if (!_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["CAMERA"].ContainsKey(int.Parse(bufAlarmType))) {
                                            _alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["CAMERA"].Add(
                                                int.Parse(bufAlarmType),
                                                new Collection<string>());
                                        }
                                        // A report type name is added once per slot. If adding it
                                        // makes the slot hold two or more names, the continue
                                        // skips the place table, so the later type is known here
                                        // but gets no place entry for this camera. Example: two
                                        // rows with the same IP address, channel and alarm type 3,
                                        // but report types A then B, give the slot [A, B], and
                                        // only A lists the camera.
                                        if (!_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["CAMERA"][int.Parse(bufAlarmType)].Contains(alarmTypeName)) {
                                            _alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["CAMERA"][int.Parse(bufAlarmType)].Add(alarmTypeName);
                                            if (_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["CAMERA"][int.Parse(bufAlarmType)].Count >= 2) {
                                                continue;
                                            }
                                        }

                                        // The place table path is report type name, recorder ID,
                                        // camera ID and side key, ending in alarm type numbers.
                                        // The Contains test keeps each number only once.
                                        if (!_typeToPlaceTable.ContainsKey(alarmTypeName)) {
                                            _typeToPlaceTable.Add(
                                                alarmTypeName,
                                                new Dictionary<int, Dictionary<int, Dictionary<string, Collection<int>>>>());
                                        }
                                        if (!_typeToPlaceTable[alarmTypeName].ContainsKey(tempCamera.EquipmentId)) {
                                            _typeToPlaceTable[alarmTypeName].Add(
                                                tempCamera.EquipmentId,
                                                new Dictionary<int, Dictionary<string, Collection<int>>>());
                                        }
                                        if (!_typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId].ContainsKey(tempCamera.CameraId)) {
                                            _typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId].Add(
                                                tempCamera.CameraId,
                                                new Dictionary<string, Collection<int>>());
                                        }
                                        if (!_typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId].ContainsKey("CAMERA")) {
                                            _typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId].Add(
                                                "CAMERA",
                                                new Collection<int>());
                                        }
                                        if (!_typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId]["CAMERA"].Contains(int.Parse(buf[2]))) {
                                            _typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId]["CAMERA"].Add(int.Parse(buf[2]));
                                        }
                                    }
                                }
                            }
                        }

                        // Recorder side: for each recorder whose IP address equals the row's, each
                        // of its cameras whose ChannelId equals the row's channel is filed under
                        // RECORDER. This branch compares ChannelId, while the camera side compares
                        // EncChannelId.
                        if(everyRecorder != null){
                            foreach(EquipmentModel tempEquipment in everyRecorder){
                                if(bufIpAddress.Equals(tempEquipment.IPAddress)){
                                    if(everyCamera != null){
                                        foreach(CameraModel tempCamera in everyCamera){
                                            if((tempCamera.EquipmentId == tempEquipment.EquipmentId) && (tempCamera.ChannelId == int.Parse(bufChannel))){
                                                if (!_alarmToTypeTable.ContainsKey(tempCamera.EquipmentId)) {
                                                    _alarmToTypeTable.Add(
                                                        tempCamera.EquipmentId,
                                                        new Dictionary<int, Dictionary<string, Dictionary<int, 
                                                        Collection<string>>>>());
                                                }
                                                if (!_alarmToTypeTable[tempCamera.EquipmentId].ContainsKey(tempCamera.CameraId)) {
                                                    _alarmToTypeTable[tempCamera.EquipmentId].Add(
                                                        tempCamera.CameraId,
                                                        new Dictionary<string, Dictionary<int, Collection<string>>>());
                                                }

                                                if (!_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId].ContainsKey("RECORDER")) {
                                                    _alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId].Add(
                                                        "RECORDER",
                                                        new Dictionary<int, Collection<string>>());
                                                }
                                                if (!_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["RECORDER"].ContainsKey(int.Parse(bufAlarmType))) {
                                                    _alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["RECORDER"].Add(
                                                        int.Parse(bufAlarmType),
                                                        new Collection<string>());
                                                }
                                                // Same rule as the camera side: a second distinct
                                                // report type for the slot skips the place table.
                                                if (!_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["RECORDER"][int.Parse(bufAlarmType)].Contains(alarmTypeName)) {
                                                    _alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["RECORDER"][int.Parse(bufAlarmType)].Add(alarmTypeName);
                                                    if (_alarmToTypeTable[tempCamera.EquipmentId][tempCamera.CameraId]["RECORDER"][int.Parse(bufAlarmType)].Count >= 2) {
                                                        continue;
                                                    }
                                                }

                                                if (!_typeToPlaceTable.ContainsKey(alarmTypeName)) {
                                                    _typeToPlaceTable.Add(
                                                        alarmTypeName,
                                                        new Dictionary<int, Dictionary<int, Dictionary<string, Collection<int>>>>());
                                                }
                                                if (!_typeToPlaceTable[alarmTypeName].ContainsKey(tempCamera.EquipmentId)) {
                                                    _typeToPlaceTable[alarmTypeName].Add(
                                                        tempCamera.EquipmentId,
                                                        new Dictionary<int, Dictionary<string, Collection<int>>>());
                                                }
                                                if (!_typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId].ContainsKey(tempCamera.CameraId)) {
                                                    _typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId].Add(
                                                        tempCamera.CameraId,
                                                        new Dictionary<string, Collection<int>>());
                                                }
                                                if (!_typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId].ContainsKey("RECORDER")) {
                                                    _typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId].Add(
                                                        "RECORDER",
                                                        new Collection<int>());
                                                }
                                                if (!_typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId]["RECORDER"].Contains(int.Parse(bufAlarmType))) {
                                                    _typeToPlaceTable[alarmTypeName][tempCamera.EquipmentId][tempCamera.CameraId]["RECORDER"].Add(int.Parse(bufAlarmType));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The using declaration also disposes the reader when the enclosing block ends.
                sr.Close();
            }
        }

        /// <summary>
        /// [レポートの分類]-[レポートID用情報]のcsvファイル読み込み
        /// </summary>
        /// <param name="fileName">レポートID用情報のcsvファイルパス</param>
        /// <param name="minNum">ID番号の最小値</param>
        /// <param name="maxNum">ID番号の最大値</param>
        /// <param name="maxDispName">名称の最大文字数</param>
        /// <returns>IdInfo型のリスト</returns>
        private List<IdInfo> ReadCsvFileReportId(string fileName, int minNum, int maxNum, int maxDispName) {
            // Reads one ID CSV into entries that hold an ID, a display name and the alarm type IDs
            // from the remaining fields. A missing file gives an empty list without an error. Rows
            // with IDs outside minNum to maxNum are dropped. Any format error, duplicate ID or
            // duplicate name writes a file-specific system error log and throws out of Load.
            APLog.Print("ReportTypeManager", APLog.LogLevel.Debug,
                "ReadCsvFileReportId() fileName=" + fileName
                +", minNum=" + minNum.ToString() + ", maxNum=" + maxNum.ToString());

            try {
                char[] delimiter = {','};	// カンマ区切り
                string readLine;
                string[] buf;
                List<IdInfo> retval = new List<IdInfo>();
                                
                if (File.Exists(fileName)) {
                    Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
                    using StreamReader sr = new StreamReader(fileName, enc);
                    // １行読み込む（ヘッダ）
                    readLine = sr.ReadLine();
                    while(sr.Peek() >= 0){
                        // These per-row outputs are reset for every line, so values from the
                        // previous row cannot carry over.
                        int outId = 0;
                        string outName = string.Empty;
                        List<int> outAlarmTypeIdCollect = new List<int>();

                        // 行を読み込む
                        readLine = sr.ReadLine();
                        buf = readLine.Split(delimiter);
                        // Each row needs at least an ID and a name; any further fields are
                        // optional alarm type IDs.
                        if(buf.Length < 2){
                            throw new Exception("データ数エラー:" + readLine);
                        }

                        for (int i = 0; i < buf.Length; i++)
                        {
                            switch (i)
                            {
                                // ID
                                case 0:
                                    if (string.IsNullOrEmpty(buf[i]))
                                    {
                                        throw new Exception("空文字エラー:" + readLine);
                                    }
                                    else
                                    {
                                        int id = 0;
                                        // The ID must parse as an integer. The range test comes
                                        // later, so an integer outside the range only drops the
                                        // row.
                                        if (!int.TryParse(buf[i], out id))
                                        {
                                            throw new Exception("数値エラー:" + readLine);
                                        }
                                        else
                                        {
                                            outId = id;
                                        }
                                    }
                                    break;
                                // 表示データ
                                case 1:
                                    if (string.IsNullOrEmpty(buf[i]))
                                    {
                                        throw new Exception("空文字エラー:" + readLine);
                                    }
                                    else
                                    {
                                        // Names longer than maxDispName UTF-16 characters are cut
                                        // rather than rejected: with maxDispName 20, a
                                        // 25-character name keeps its first 20 characters. The
                                        // duplicate check below compares the cut names, so two
                                        // names sharing their first maxDispName characters count
                                        // as duplicates.
                                        if (buf[i].Length > maxDispName)
                                        {
                                            APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "ReadCsvFileReportId() 最大文字数オーバー：" + buf[i]);
                                            buf[i] = buf[i].Substring(0, maxDispName);
                                        }
                                        outName = buf[i];
                                    }

                                    break;
                                // 警報種類
                                default:
                                    // Empty alarm type fields are skipped, which allows trailing
                                    // commas. Non-numeric ones are errors. A repeated alarm type
                                    // ID within a row is kept only once.
                                    if (!string.IsNullOrEmpty(buf[i]))
                                    {
                                        int alarmType = 0;
                                        if (!int.TryParse(buf[i], out alarmType))
                                        {
                                            throw new Exception("数値エラー:" + readLine);
                                        }
                                        else
                                        {
                                            if (!outAlarmTypeIdCollect.Contains(alarmType))
                                            {
                                                outAlarmTypeIdCollect.Add(alarmType);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }

                        // Out-of-range rows are dropped silently, but only after their fields were
                        // validated, so a malformed out-of-range row still throws.
                        if (outId >= minNum && outId <= maxNum)
                        {
                            IdInfo idInfo = new IdInfo(outId, outName, outAlarmTypeIdCollect);
                            retval.Add(idInfo);
                        }
                    }

                    sr.Close();

                    // A pairwise check over the kept entries only, so duplicates involving dropped
                    // rows are not seen. Unique names here let CreateHashTable use names as
                    // dictionary keys without Add throwing.
                    for (int i = 0; i < retval.Count; i++) {
                        for (int j = i+1; j < retval.Count; j++) {
                            if (retval[i].Id == retval[j].Id) {
                                throw new Exception("同一IDエラー:" + retval[i].Id);
                            }
                            if (retval[i].Name == retval[j].Name) {
                                throw new Exception("同一表示文字列エラー:" + retval[i].Name);
                            }
                        }
                    }
                }

                return retval;
            }
            catch (Exception ex) {
                // Chooses the system error log key by comparing the file name with each ID file
                // path. Any other path falls back to the general report CSV key.
                string errSysLog;
                if (fileName == _fileReportIdAgeName) {
                    errSysLog = "SYS_LOG_REPORTCSV_ID_AGE_ERR";
                }
                else if (fileName == _fileReportIdAlarmContentName) {
                    errSysLog = "SYS_LOG_REPORTCSV_ID_ALARMCONTENT_ERR";
                }
                else if (fileName == _fileReportIdAlarmTypeName) {
                    errSysLog = "SYS_LOG_REPORTCSV_ID_ALARMTYPE_ERR";
                }
                else if (fileName == _fileReportIdCountryName) {
                    errSysLog = "SYS_LOG_REPORTCSV_ID_COUNTRY_ERR";
                }
                else if (fileName == _fileReportIdGroupName) {
                    errSysLog = "SYS_LOG_REPORTCSV_ID_GROUP_ERR";
                }
                else if (fileName == _fileReportIdResultName) {
                    errSysLog = "SYS_LOG_REPORTCSV_ID_RESULT_ERR";
                }
                else if (fileName == _fileReportIdSexName) {
                    errSysLog = "SYS_LOG_REPORTCSV_ID_SEX_ERR";
                }
                else {
                    errSysLog = "SYS_LOG_REPORTCSV_ERR";
                }

                APLog.Print("ReportTypeManager", APLog.LogLevel.Debug,
                    "ReadCsvFileReportId() fileName=" + fileName
                    +", ★ex=" + ex);
                ASDBRemoteObjectManager.Instance.ASDB.AddSystemErrorLog(errSysLog, 0, 0, 0);
                // The new exception carries no message; the original reason appears only in the
                // debug log written above.
                throw new Exception();
            }
        }

        /// <summary>
        /// 指定した警報種類ＩＤに対応した名称一覧を取得
        /// </summary>
        /// <param name="type">警報種類ＩＤ</param>
        /// <param name="inList">対象リスト</param>
        /// <returns>Collection<string>型名称一覧</returns>
        private Collection<string> GetPertinentInfoOnAlarmType(int type, List<IdInfo> inList) {

            // Collects, in list order, the names of entries whose alarm type ID list contains
            // type. Each entry's ID list has no repeats, so a name appears at most once. Example:
            // entries (1, X, [3, 4]) and (2, Y, [4]) with type 3 give [X].
            Collection<string> retval = new Collection<string>();
            for (int i = 0; i < inList.Count; i++)
            {
                for (int j = 0; j < inList[i].AlarmTypeIdList.Count; j++)
                {
                    // 警報種類リストの警報種類が一致した場合、リストへ追加する
                    if (type == inList[i].AlarmTypeIdList[j])
                    {
                        retval.Add(inList[i].Name);
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// _fileReportTypeNameLogInfoファイルから警報種類スーパーインポーズデータ読み込み
        /// </summary>
        private void ReadAlarmTypeLogInfoFile() {
            // Reads the XML only if it exists and only on the first Load, because the table is
            // left non-null afterwards. A missing file leaves AlarmToLogInfoTable null.
            if (File.Exists(_fileReportTypeNameLogInfo)) {

                if (_alarmToLogInfoTable == null) {
                    try {

                        // Assigned before parsing, so a parse error leaves a partly filled table
                        // that later Load calls keep.
                        _alarmToLogInfoTable = new Dictionary<int, string>();
                        
                        XmlDocument xDoc = new XmlDocument();

                        xDoc.Load(_fileReportTypeNameLogInfo);
                        // 要素を配列に入れる
                        XmlNodeList root = xDoc.GetElementsByTagName(ELEMENT_LOGINFO);
                        // GetElementsByTagName finds loginfo elements at any depth, in document
                        // order.
                        for(int cnt = 0; cnt < root.Count; cnt++){
                            XmlElement elem = (XmlElement)root.Item(cnt);
                            // 属性を取得
                            string tagAlarmNo = elem.GetAttribute(ATTRIBUTE_ALARMNO);
                            string tagMessage = elem.GetAttribute(ATTRIBUTE_MESSAGE);
                            
                            // A missing or non-numeric alarm_no makes int.Parse throw, because
                            // GetAttribute gives an empty string for an absent attribute. That
                            // ends the loop, is only logged, and leaves the remaining elements
                            // unread. For a repeated alarm_no, the first message wins.
                            if (!_alarmToLogInfoTable.ContainsKey(int.Parse(tagAlarmNo))) {
                                 _alarmToLogInfoTable.Add(int.Parse(tagAlarmNo), tagMessage);
                            }
                        }
                    }
                    catch (Exception ex) {
                        APLog.Print("ReportTypeManager", APLog.LogLevel.Debug, "ReadAlarmTypeLogInfoFile() ex="+ex);
                    }
                }
            }
        }

        /// <summary>
        /// レポート分類の警報内容、検索条件、検索結果のハッシュテーブルを作成
        /// </summary>
        private void CreateHashTable()
        {
            // The six tables are cleared and refilled on every Load, with one key per alarm type
            // list entry, including an entry with ID 0.
            _typeToContentTable.Clear();
            _typeToSexTable.Clear();
            _typeToCountryTable.Clear();
            _typeToAgeTable.Clear();
            _typeToGroupTable.Clear();
            _typeToResultTable.Clear();

            foreach (IdInfo info in _idAlarmTypeList)
            {
                CreateHashTableCommon(info.Id, info.Name);
            }

        }

        /// <summary>
        /// レポート分類の警報内容、検索条件、検索結果のハッシュテーブルを作成（共通処理）
        /// </summary>
        /// <param name="alarmTypeId">警報種類ID</param>
        /// <param name="alarmTypeName">警報種類名</param>
        private void CreateHashTableCommon(int alarmTypeId, string alarmTypeName) {

            // For an alarm type entry (3, A), each table gets key A holding the names of every
            // entry in the matching list whose alarm type IDs include 3. A type with no matches
            // still gets an empty collection, so lookups by that name return an empty result
            // rather than the default.
            Collection<string> outNameList = GetPertinentInfoOnAlarmType(alarmTypeId, _idAlarmContentList);
            _typeToContentTable.Add(alarmTypeName, outNameList);

            outNameList = GetPertinentInfoOnAlarmType(alarmTypeId, _idSexList);
            _typeToSexTable.Add(alarmTypeName, outNameList);

            outNameList = GetPertinentInfoOnAlarmType(alarmTypeId, _idCountryList);
            _typeToCountryTable.Add(alarmTypeName, outNameList);

            outNameList = GetPertinentInfoOnAlarmType(alarmTypeId, _idAgeList);
            _typeToAgeTable.Add(alarmTypeName, outNameList);

            outNameList = GetPertinentInfoOnAlarmType(alarmTypeId, _idGroupList);
            _typeToGroupTable.Add(alarmTypeName, outNameList);

            outNameList = GetPertinentInfoOnAlarmType(alarmTypeId, _idResultList);
            _typeToResultTable.Add(alarmTypeName, outNameList);

        }

    }
}
