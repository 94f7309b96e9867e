/*
 * Keeps the id of the signed-in user as the single row of current_user. SetCurrentUser replaces
 * any existing row, and GetCurrentUser reads it back. GetCurrentUser returns null when the table
 * is empty, and returns the first row with a logged error when there are several.
 */
using System.Collections.Generic;
using SQLite4Unity3d;
using UnityEngine;

namespace BRIVABEX.Model {
    [Table("current_user")]
    public class CurrentUser : BaseModel<CurrentUser> {
        public CurrentUser() {

        }

        public int UserId { get; set; }

        public static CurrentUser GetCurrentUser() {
            List<CurrentUser> objList = FindAll();
            if (objList.Count == 0) {
                return null;
            }
            if (objList.Count == 1) {
                return objList[0];
            }
            Debug.LogError("current_user table should not have multi values");
            return objList[0];
        }

        public static void DeleteCurrentUser() {
            RemoveAll();
        }

        public static void SetCurrentUser(User user) {
            // Removing and inserting inside one transaction keeps the table at no more than one
            // row.
            RunInTransaction(() => {
                RemoveAll();
                CurrentUser obj = new CurrentUser { UserId = user.Id.Value };
                obj.Save();
            }
            );
        }
    }
}
