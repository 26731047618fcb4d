/*
 * Holds one recorder row, its id and IP address, as SelectEquipment fills it, with no validation.
 */
using System;

namespace Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel {
    /// <summary>
    /// 録画機情報モデル
    /// </summary>
    public class EquipmentModel {
        private int _equipmentId;
        /// <summary>
        /// Null when ip_address is NULL or not text.
        /// </summary>
        private string _ipAddress;

        /// <summary>
        /// 録画機ID
        /// </summary>
        public int EquipmentId {
            get { return _equipmentId; }
            set { _equipmentId = value; }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddress {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }
    }
}
