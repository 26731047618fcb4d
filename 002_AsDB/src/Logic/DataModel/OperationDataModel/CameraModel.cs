/*
 * Holds one camera row as SelectCamera fills it: camera id, the recorder id it belongs to, two
 * channel numbers, name and IP address. The properties are plain get/set with no validation.
 */
using System;

namespace Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel {
    /// <summary>
    /// カメラ情報モデル
    /// </summary>
    public class CameraModel {
        private int _cameraId;
        /// <summary>
        /// Holds tran_camera_info.equipment_id, the same kind of id that GetEquipmentInfo looks up.
        /// </summary>
        private int _equipmentId;
        private int _channelId;
        private int _encChannelId;
        /// <summary>
        /// The string fields stay null when SelectCamera finds a NULL or non-text column.
        /// </summary>
        private string _cameraName;
        private string _ipAddress;

        /// <summary>
        /// カメラID
        /// </summary>
        public int CameraId {
            get { return _cameraId; }
            set { _cameraId = value; }
        }

        /// <summary>
        /// 録画機ID
        /// </summary>
        public int EquipmentId {
            get { return _equipmentId; }
            set { _equipmentId = value; }
        }

        /// <summary>
        /// 録画機のチャンネル
        /// </summary>
        public int ChannelId {
            get { return _channelId; }
            set { _channelId = value; }
        }

        /// <summary>
        /// エンコーダーのチャンネル
        /// </summary>
        public int EncChannelId {
            get { return _encChannelId; }
            set { _encChannelId = value; }
        }

        /// <summary>
        /// カメラ名
        /// </summary>
        public string CameraName {
            get { return _cameraName; }
            set { _cameraName = value; }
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
