/*
 * Reads recorder and camera rows from the SQLite database into model objects, and adds rows to the
 * system error log. Each public getter passes its work to SelectEquipment or SelectCamera. These
 * build a query from a fixed SELECT plus an optional WHERE clause, run it inside an
 * SQLiteDBConnection.ExecTransCommand callback, and map each row to a new model. Single-item
 * getters take the first matching row and leave the caller's ref argument untouched when nothing
 * matches. List getters replace the ref argument with a new, possibly empty collection. No state
 * is kept between calls.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.DBConnectionLib;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;

namespace Lorvolin.Bus.Asx.Logic.ASDBRemoteObject {
    /// <summary>
    /// ASDB(asdb.db)アクセスクラス
    /// </summary>
    public class ASDBObject {
        /// <summary>
        /// SelectEquipment reads these columns by position (0 and 1), so changing their order here
        /// breaks the mapping.
        /// </summary>
        private const string SELECT_EQUIPMENT = "SELECT equipment_id, ip_address FROM tran_equipment_info";
        /// <summary>
        /// SelectCamera reads ordinals 0 to 5 in exactly this column order.
        /// </summary>
        private const string SELECT_CAMERA = "SELECT camera_id, equipment_id, channel_id, enc_channel_id, camera_name, ip_address FROM tran_camera_info";

        /// <summary>
        /// 録画機情報を取得する
        /// </summary>
        /// <param name="equipmentId">録画機ID</param>
        /// <param name="equipment">録画機情報(該当なしの場合は変更しない)</param>
        public void GetEquipmentInfo(int equipmentId, ref EquipmentModel equipment) {
            // The condition starts with a space because it is appended directly to the SELECT
            // text.
            Collection<EquipmentModel> list = SelectEquipment(" WHERE equipment_id = @id", equipmentId);
            // When several rows match, only the first row returned is used. When none match, the
            // caller's object keeps its prior value, which may be null if the caller never set it.
            if (list.Count > 0) {
                equipment = list[0];
            }
        }

        /// <summary>
        /// カメラ情報を取得する
        /// </summary>
        /// <param name="cameraId">カメラID</param>
        /// <param name="camera">カメラ情報(該当なしの場合は変更しない)</param>
        public void GetCameraInfo(int cameraId, ref CameraModel camera) {
            Collection<CameraModel> list = SelectCamera(" WHERE camera_id = @id", cameraId);
            if (list.Count > 0) {
                camera = list[0];
            }
        }

        /// <summary>
        /// すべての録画機情報を取得する
        /// </summary>
        /// <param name="equipmentList">録画機情報リスト</param>
        public void GetEquipmentList(ref Collection<EquipmentModel> equipmentList) {
            // An empty condition means no WHERE clause and no @id binding, so the 0 is ignored.
            // The caller's previous collection is replaced, not appended to.
            equipmentList = SelectEquipment("", 0);
        }

        /// <summary>
        /// すべてのカメラ情報を取得する
        /// </summary>
        /// <param name="cameraList">カメラ情報リスト</param>
        public void GetCameraList(ref Collection<CameraModel> cameraList) {
            // Returns every camera row, or an empty collection if the table has none.
            cameraList = SelectCamera("", 0);
        }

        /// <summary>
        /// システムエラーログを追加する
        /// </summary>
        /// <param name="messageId">メッセージID</param>
        /// <param name="equipmentId">録画機ID</param>
        /// <param name="cameraId">カメラID</param>
        /// <param name="detail">詳細コード</param>
        public void AddSystemErrorLog(string messageId, int equipmentId, int cameraId, int detail) {
            APLog.Print("ASDBObject", APLog.LogLevel.Debug, "AddSystemErrorLog() messageId=" + messageId);
            SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection) {
                SQLiteCommand command = new SQLiteCommand(
                    "INSERT INTO tran_system_error_log (log_time, message_id, equipment_id, camera_id, detail)"
                    + " VALUES (@log_time, @message_id, @equipment_id, @camera_id, @detail)");
                // The log time is stamped in UTC when the row is built, not local time.
                command.Parameters.AddWithValue("@log_time", DateTime.UtcNow);
                command.Parameters.AddWithValue("@message_id", messageId);
                command.Parameters.AddWithValue("@equipment_id", equipmentId);
                command.Parameters.AddWithValue("@camera_id", cameraId);
                command.Parameters.AddWithValue("@detail", detail);
                // Each placeholder in the INSERT text needs a parameter with the same name added
                // above.
                connection.ExecCommand(command);
            });
        }

        /// <summary>
        /// 録画機情報を検索する
        /// </summary>
        private static Collection<EquipmentModel> SelectEquipment(string condition, int id) {
            // The collection is created outside the delegate, which captures it, so rows added
            // inside the callback are visible after ExecTransCommand returns.
            Collection<EquipmentModel> retval = new Collection<EquipmentModel>();
            SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection) {
                SQLiteCommand command = new SQLiteCommand(SELECT_EQUIPMENT + condition);
                // @id is bound only when a WHERE clause was appended, since the bare SELECT has no
                // placeholder.
                if (condition.Length != 0) {
                    command.Parameters.AddWithValue("@id", id);
                }
                // The reader is disposed before the callback ends.
                using (SQLiteDataReader reader = connection.ExecQuery(command)) {
                    while (reader.Read()) {
                        EquipmentModel equipment = new EquipmentModel();
                        equipment.EquipmentId = reader.GetInt32(0);
                        // "as string" yields null instead of throwing when the column is NULL or
                        // not text.
                        equipment.IPAddress = reader[1] as string;
                        retval.Add(equipment);
                    }
                }
            });
            return retval;
        }

        /// <summary>
        /// カメラ情報を検索する
        /// </summary>
        private static Collection<CameraModel> SelectCamera(string condition, int id) {
            Collection<CameraModel> retval = new Collection<CameraModel>();
            SQLiteDBConnection.ExecTransCommand(delegate(SQLiteDBConnection connection) {
                SQLiteCommand command = new SQLiteCommand(SELECT_CAMERA + condition);
                if (condition.Length != 0) {
                    command.Parameters.AddWithValue("@id", id);
                }
                using (SQLiteDataReader reader = connection.ExecQuery(command)) {
                    while (reader.Read()) {
                        CameraModel camera = new CameraModel();
                        // The four integer columns are read with GetInt32, by position, in the
                        // SELECT_CAMERA column order.
                        camera.CameraId = reader.GetInt32(0);
                        camera.EquipmentId = reader.GetInt32(1);
                        camera.ChannelId = reader.GetInt32(2);
                        camera.EncChannelId = reader.GetInt32(3);
                        // Name and address become null when the column is NULL or not text.
                        camera.CameraName = reader[4] as string;
                        camera.IPAddress = reader[5] as string;
                        retval.Add(camera);
                    }
                }
            });
            return retval;
        }
    }
}
