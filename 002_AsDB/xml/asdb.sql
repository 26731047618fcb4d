-- ASDB (asdb.db) schema
CREATE TABLE IF NOT EXISTS tran_equipment_info (
    equipment_id INTEGER PRIMARY KEY,
    ip_address   TEXT
);

CREATE TABLE IF NOT EXISTS tran_camera_info (
    camera_id      INTEGER PRIMARY KEY,
    equipment_id   INTEGER NOT NULL,
    channel_id     INTEGER NOT NULL,
    enc_channel_id INTEGER NOT NULL,
    camera_name    TEXT NOT NULL,
    ip_address     TEXT
);

CREATE TABLE IF NOT EXISTS tran_system_error_log (
    log_no       INTEGER PRIMARY KEY AUTOINCREMENT,
    log_time     DATETIME NOT NULL,
    message_id   TEXT NOT NULL,
    equipment_id INTEGER NOT NULL,
    camera_id    INTEGER NOT NULL,
    detail       INTEGER NOT NULL
);
