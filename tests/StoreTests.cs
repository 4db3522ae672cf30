/*
 * Checks the Store screen's purchase handling: an unpaid answer from Billing plays the error sound
 * and leaves the star total as it was, while a paid answer adds the SKU's stars and updates the
 * saved total.
 */
using UnityEngine;
using Xunit;

/// <summary>The Store screen and the billing stand-in.</summary>
public class StoreTests : GameTest
{
	[Fact]
	public void anUnpaidBuyChangesNothingAPaidOneAddsStars()
	{
		PlayerPrefs.SetInt(GameConstants.star, 50);
		load("Menu");
		click("btnStore");
		Host.Run(.5f);
		Assert.Equal("Store", Host.SceneName);
		Host.Frame();
		Assert.Equal("50", text("txtStar"));
		click("btnBuy2");
		Assert.True(logged("purchase " + Global.SKU[2] + ": unpaid"));
		Assert.True(logged("sound error"));
		Assert.Equal("50", text("txtStar"));
		Assert.Equal(50, PlayerPrefs.GetInt(GameConstants.star));
		// The flag is reset in finally so that later tests start with unpaid answers. Buying SKU 2
		// adds 2000 to the 50 stars.
		Billing.answerPaid = true;
		try
		{
			click("btnBuy2");
		}
		finally
		{
			Billing.answerPaid = false;
		}
		Assert.Equal("2050", text("txtStar"));
		Assert.Equal(2050, PlayerPrefs.GetInt(GameConstants.star));
		click("btnBack");
		Host.Run(.5f);
		Assert.Equal("Menu", Host.SceneName);
	}
}
