/*
 * Gives the process one shared ASDBObject through a lazily created singleton. Instance builds the
 * manager on first access under a lock. ASDB returns the same ASDBObject for the manager's
 * lifetime.
 */
using System;

namespace Lorvolin.Bus.Asx.Logic.ASDBRemoteObject {
    /// <summary>
    /// ASDBオブジェクト管理クラス
    /// (.NET 10 にはリモーティングが無いため、同一プロセス内のオブジェクトを提供する)
    /// </summary>
    public class ASDBRemoteObjectManager {	// singleton
        private static object _syncRoot = new object();					// singleton
        private static ASDBRemoteObjectManager _manager = null;			// singleton
        private ASDBObject _asdb = new ASDBObject();

        /// <summary>
        /// The constructor is private, so Instance is the only way to get a manager.
        /// </summary>
        private ASDBRemoteObjectManager() {
        }

        /// <summary>
        /// インスタンス取得用
        /// </summary>
        public static ASDBRemoteObjectManager Instance {
            get {
                if (_manager == null) {
                    lock (_syncRoot) {
                        // This second check inside the lock stops two threads that both passed the
                        // outer check from creating two managers.
                        if (_manager == null) {
                            _manager = new ASDBRemoteObjectManager();
                        }
                    }
                }
                return _manager;
            }
        }

        /// <summary>
        /// ASDBオブジェクト
        /// </summary>
        public ASDBObject ASDB {
            get { return _asdb; }
        }
    }
}
