using System;
using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.Logic.AsDB {
    /// <summary>
    /// レポートID用情報クラス
    /// </summary>
    public class IdInfo {
        private int _id;
        private string _name;
        private List<int> _alarmTypeIdList;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">表示文字列</param>
        /// <param name="alarmTypeIdList">警報種類IDリスト</param>
        public IdInfo(int id, string name, List<int> alarmTypeIdList) {
            _id = id;
            _name = name;
            _alarmTypeIdList = alarmTypeIdList;
        }

        /// <summary>
        /// ID
        /// </summary>
        public int Id {
            get { return _id; }
        }

        /// <summary>
        /// 表示文字列
        /// </summary>
        public string Name {
            get { return _name; }
        }

        /// <summary>
        /// 警報種類IDリスト
        /// </summary>
        public List<int> AlarmTypeIdList {
            get { return _alarmTypeIdList; }
        }
    }
}
