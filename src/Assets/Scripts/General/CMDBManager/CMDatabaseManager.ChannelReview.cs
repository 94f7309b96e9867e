using System;
using System.IO;
using BRIVABEX.Model;
using SQLite4Unity3d;
using UnityEngine;

public partial class CMDatabaseManager
{
	// the channel review this build belongs to; the client files of another one are removed
	private const string ChannelReviewVersion = "2_0";

	private void DealChannelReviewBeforeInit()
	{
		if (!File.Exists(DBFile))
		{
			return;
		}
		string lastVersion = null;
		try
		{
			CreateConnection(SQLiteOpenFlags.ReadWrite);
			conn.CreateTable<ChannelReview>();
			lastVersion = ChannelReview.GetLastVersion();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		if (lastVersion != null && lastVersion != ChannelReviewVersion)
		{
			RemoveClientFiles();
		}
		else if (conn != null)
		{
			conn.Close();
			conn = null;
		}
	}
}
