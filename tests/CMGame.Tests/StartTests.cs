using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	public class StartTests
	{
		public StartTests() { GameHost.FreshDevice(); }

		[Fact]
		public void FirstStartCreatesThePlayerAndSavesTheProfile()
		{
			GameHost.StartApp();

			Assert.Equal(CMApp.SCENE_MAIN, Host.RequestedScene);
			Assert.Equal("1", CMApp.playerData.m_UserID);
			Assert.Equal(gEnum.CHAR_CODE.SKP_BLUE, CMApp.playerData.m_MyUserInfos.m_CurrentCharCode);
			Assert.Single(CMApp.playerData.m_MyPlayerCharInfos.GetPlayerCharList());
			Assert.False(CMApp.playerData.m_bFirstLogin);
			Assert.Equal("1", NcPlayerPrefs.GetString("m_UserID"));
		}
	}
}
