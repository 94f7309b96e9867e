/*
 * Gives each table row class static queries, plus instance Save and Delete, on the connection held
 * by CMDatabaseManager; BelongToUser adds lookups by the owning player's UserId.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

namespace BRIVABEX.Model {
	// a table row kept in the local database of CMDatabaseManager
	public class BaseModel<T> where T : BaseModel<T>, new() {
		[PrimaryKey, AutoIncrement]
		public int? Id { get; set; }

		protected static SQLiteConnection Conn {
			// Every call reads the connection from the CMDatabaseManager instance, so that
			// instance must exist before any query.
			get { return CMDatabaseManager.Instance.Conn; }
		}

		public static TableMapping Mapping {
			get { return Conn.GetMapping<T> (); }
		}

		public static int Count () {
			return Conn.Table<T> ().Count ();
		}

		public static T FindOne () {
			return Conn.Table<T> ().FirstOrDefault ();
		}

		public static List<T> FindAll () {
			return Conn.Table<T> ().ToList ();
		}

		public static T FindById (int id) {
			return Conn.Find<T> (id);
		}

		public static T FindOneBySQL (string whereClause, params object[] args) {
			// whereClause is pasted into the SQL as written while args bind to its ? marks; with
			// no match the result is null.
			return Conn.Query<T> ("select * from \"" + Mapping.TableName + "\" where " + whereClause + " limit 1", args).Find (obj => true);
		}

		public static void RemoveAll () {
			Conn.DeleteAll<T> ();
		}

		public static void RunInTransaction (Action action) {
			Conn.RunInTransaction (action);
		}

		public void Delete () {
			Conn.Delete (this);
		}

		public void Save () {
			// A null Id means the row is not stored yet: Insert adds it and fills Id through
			// AutoIncrement, otherwise Update rewrites it by key.
			if (Id == null) {
				Conn.Insert (this);
			} else {
				Conn.Update (this);
			}
		}
	}

	// a row of one player
	public class BelongToUser<T> : BaseModel<T> where T : BelongToUser<T>, new() {
		[Indexed]
		public int UserId { get; set; }

		public static List<T> FindAllByUserId (int userId) {
			return Conn.Query<T> ("select * from \"" + Mapping.TableName + "\" where UserId = ?", userId);
		}

		public static T FindOneByUserId (int userId) {
			return FindOneBySQL ("UserId = ?", userId);
		}
	}
}
