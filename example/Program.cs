// The start: Unity's part for the first scene. It creates the CMApp object, runs frames until the
// game asks for the main scene, and prints what the player has. The saved data is in the folder of
// the setting UNITY_PERSISTENT_DATA_PATH (default ./persistent): a second run finds the same player.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		new GameObject("CMApp").AddComponent<CMApp>();
		for (int frame = 0; frame < 600 && Host.RequestedScene == null; frame++) Host.Frame();
		if (Host.RequestedScene == null)
		{
			Console.Error.WriteLine("the game did not ask for its main scene");
			return 1;
		}

		CMMyDataUserInfos user = CMApp.playerData.m_MyUserInfos;
		Console.WriteLine("player:    " + CMApp.playerData.m_UserID);
		Console.WriteLine("nickname:  " + user.m_UserName);
		Console.WriteLine("coins:     " + user.m_nCoin);
		Console.WriteLine("diamonds:  " + user.m_nDiamond);
		Console.WriteLine("energy:    " + user.m_nEnergyCount);
		Console.WriteLine("character: " + user.m_CurrentCharCode);
		Console.WriteLine("wand:      " + user.m_CurrentWandCode);
		Console.WriteLine("wings:     " + string.Join(", ", Array.ConvertAll(user.m_CurrentAttackWingsSlots, code => code.ToString())) + " / " + user.m_CurrentBuffWingsSlot);
		Console.WriteLine("scene:     " + Host.RequestedScene);
		CMDatabaseManager.Instance.Conn.Close();
		return 0;
	}
}
