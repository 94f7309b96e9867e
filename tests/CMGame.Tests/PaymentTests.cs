/*
 * Checks that coins and diamonds change only when the device's billing answers paid. The saved
 * User row 1 is compared with the in-memory player data. The constructor clears the collected
 * toasts so that each test sees only its own. AnswerNextPayPaid makes the next payment come back
 * paid with the given order id.
 */
using BRIVABEX.Model;
using gEnum;
using UnityEngine;
using Xunit;

namespace CMGame.Tests
{
	// payments go to the device's billing, which answers unpaid unless the test answers paid
	public class PaymentTests
	{
		public PaymentTests()
		{
			GameHost.FreshDevice();
			GameHost.StartApp();
			AndroidJavaObject.toasts.Clear();
		}

		static CMUiMainManager Main { get { return CMUiMainManager.inst; } }
		/// <summary>
		/// Each access calls FindById(1), so values read after a purchase show what was written to
		/// the database.
		/// </summary>
		static User Saved { get { return User.FindById(1); } }
		/// <summary>
		/// The localized failure text, matched against both toasts and popup messages.
		/// </summary>
		static string PayFail { get { return CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_FAIL); } }

		static void Lobby()
		{
			CMApp.playerData.SkipAllTutorial();
			GameScene.Main();
			GameHost.Frames(2);
		}

		static void BuyDiamonds()
		{
			// The clicked item is handed a GameObject named "0". The message box's OK then
			// confirms, and three frames let the purchase finish.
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
			// Unpaid, neither the database nor the in-memory count moves.
			Assert.Equal(diamonds, Saved.Diamonds);
			Assert.Equal(diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);

			AndroidJavaObject.AnswerNextPayPaid("order-dia");
			BuyDiamonds();
			Assert.True(Saved.Diamonds > diamonds);
			Assert.Equal(Saved.Diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);

			// paid, but the server does not grant them: the player is told
			CMDatabaseManager.Instance.Conn.Delete(ConfigShopDia.FindOneByDiaId(1));
			AndroidJavaObject.AnswerNextPayPaid("order-lost");
			BuyDiamonds();
			// With the shop row for dia id 1 deleted, a paid answer still ends in the failure
			// message on the popup.
			Assert.Equal(PayFail, Main.m_PopupMsgBox.m_LabelMsg.text);
		}

		// unpaid: the code's failure toast and nothing granted; then paid: granted through req_pay_com
		static void UnpaidThenPaid(System.Action buy, string orderId)
		{
			// Summing coins and diamonds lets the same check serve products that grant either
			// currency or both.
			int total = Saved.Coins + Saved.Diamonds;
			buy();
			GameHost.Frames(3);
			Assert.Contains(PayFail, AndroidJavaObject.toasts);
			Assert.Equal(total, Saved.Coins + Saved.Diamonds);

			AndroidJavaObject.AnswerNextPayPaid(orderId);
			buy();
			GameHost.Frames(3);
			Assert.True(Saved.Coins + Saved.Diamonds > total);
		}

		[Fact]
		public void APackageFailsUnpaidAndIsGrantedPaid()
		{
			Lobby();
			CMUiPanelDialogShopPackage shop = Main.m_DialogShopPackage;
			shop.ShowPopupDetailInBuyDiaWithPackageIndex(0);
			UnpaidThenPaid(shop.OnClickBuy, "order-package");
			Assert.Equal(Saved.Diamonds, CMApp.playerData.m_MyUserInfos.m_nDiamond);
		}

		[Fact]
		public void TheFlashSaleFailsUnpaidAndIsGrantedPaid()
		{
			Lobby();
			CMUiPanelDialogShopPackage shop = Main.m_DialogShopPackage;
			shop.ShowPopopFlashsale();
			UnpaidThenPaid(shop.OnClickBuyFalshsale, "order-flash");
			// Once the flash sale is paid for, another cannot be bought.
			Assert.False(CMApp.playerData.m_MyPlayerShopPackageInfos.CanBuyAnother(CMGameConstant.BuyIDFlashSale));
		}

		[Fact]
		public void APaidReviveFailsUnpaidAndGrantsItsDiamondsPaid()
		{
			GameScene.Playing(GAME_MODE.SINGLE_RANK, 2);
			int diamonds = Saved.Diamonds;
			// Null means the callback has not run. Assert.False fails on a null bool?, so the
			// callback must have answered false.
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
