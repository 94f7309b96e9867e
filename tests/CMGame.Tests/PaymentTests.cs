using BRIVABEX.Model;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// payments go to the device's billing, which answers unpaid unless the test answers paid (issue 12)
	public class PaymentTests
	{
		public PaymentTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
			AndroidJavaObject.toasts.Clear();
		}

		static CMUiMainManager Main { get { return CMUiMainManager.inst; } }
		static User Saved { get { return User.FindById(1); } }
		static string PayFail { get { return CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_FAIL); } }

		static void Lobby()
		{
			CMApp.playerData.SkipAllTutorial();
			GameScene.Main();
			GameHost.Frames(2);
		}

		static void BuyDiamonds()
		{
			Main.m_DialogShopDia.SendMessage("OnClickItem", new GameObject("0"));
			Main.m_PopupMsgBox.SendMessage("OnClickOk");
			GameHost.Frames(3);
		}

		[Fact]
		public void DiamondsAreGrantedOnlyForAPaidAnswer()
		{
			Lobby();
			int diamonds = Saved.Diamonds;
			BuyDiamonds();
			Assert.Equal(diamonds, Saved.Diamonds);
			Assert.Equal(diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);

			AndroidJavaObject.AnswerNextPayPaid("order-dia");
			BuyDiamonds();
			Assert.True(Saved.Diamonds > diamonds);
			Assert.Equal(Saved.Diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);
		}

		[Fact]
		public void APackageFailsUnpaidAndIsGrantedPaid()
		{
			Lobby();
			CMUiPanelDialogShopPackage shop = Main.m_DialogShopPackage;
			shop.ShowPopupDetailInBuyDiaWithPackageIndex(0);
			int total = Saved.Coins + Saved.Diamonds;
			shop.OnClickBuy();
			GameHost.Frames(3);
			Assert.Contains(PayFail, AndroidJavaObject.toasts);
			Assert.Equal(total, Saved.Coins + Saved.Diamonds);

			AndroidJavaObject.AnswerNextPayPaid("order-package");
			shop.OnClickBuy();
			GameHost.Frames(3);
			Assert.True(Saved.Coins + Saved.Diamonds > total);
			Assert.Equal(Saved.Diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);
		}

		[Fact]
		public void TheFlashSaleFailsUnpaidAndIsGrantedPaid()
		{
			Lobby();
			CMUiPanelDialogShopPackage shop = Main.m_DialogShopPackage;
			shop.ShowPopopFlashsale();
			int total = Saved.Coins + Saved.Diamonds;
			shop.OnClickBuyFalshsale();
			GameHost.Frames(3);
			Assert.Contains(PayFail, AndroidJavaObject.toasts);
			Assert.Equal(total, Saved.Coins + Saved.Diamonds);

			AndroidJavaObject.AnswerNextPayPaid("order-flash");
			shop.OnClickBuyFalshsale();
			GameHost.Frames(3);
			Assert.True(Saved.Coins + Saved.Diamonds > total);
			Assert.False(CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDFlashSale));
		}

		[Fact]
		public void APaidReviveFailsUnpaidAndGrantsItsDiamondsPaid()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK, 2);
			int diamonds = Saved.Diamonds;
			bool? paid = null;
			CMGameSystem.inst.StartTouchReviveForAndroidOrIOS(CHAR_CODE.SKP_BLUE, ok => paid = ok);
			GameHost.Frames(3);
			Assert.False(paid);
			Assert.Contains(PayFail, AndroidJavaObject.toasts);
			Assert.Equal(diamonds, Saved.Diamonds);

			AndroidJavaObject.AnswerNextPayPaid("order-revive");
			CMGameSystem.inst.StartTouchReviveForAndroidOrIOS(CHAR_CODE.SKP_BLUE, ok => paid = ok);
			GameHost.Frames(3);
			Assert.True(paid);
			Assert.True(Saved.Diamonds > diamonds);
			Assert.Equal(Saved.Diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);
		}
	}
}
