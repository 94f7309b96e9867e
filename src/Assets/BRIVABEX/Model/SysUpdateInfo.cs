/*
 * Tracks which seed versions have been applied, one row per pair of table name and version.
 * ExistOne tests whether a pair is present. CreateOne looks the pair up first and inserts only
 * when it is absent, so a repeated call returns the existing row instead of adding a duplicate.
 */
using System;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
    [Table("sys_update_info")]
    public class SysUpdateInfo : BaseModel<SysUpdateInfo> {
        public SysUpdateInfo() {

        }

        public string TableName { get; set; }
        public string Version { get; set; }

        public static bool ExistOne(string tableName, string version) {
            SysUpdateInfo obj = FindOneBySQL("TableName = ? and Version = ?", tableName, version);
            return obj != null;
        }

        public static SysUpdateInfo CreateOne(string tableName, string version) {
            SysUpdateInfo obj = FindOneBySQL("TableName = ? and Version = ?", tableName, version);
            if (obj == null) {
                obj = new SysUpdateInfo();
                obj.TableName = tableName;
                obj.Version = version;
                obj.Save();
            }
            return obj;
        }
    }
}
