/*
 * Xunit tests that enter the Minecraft part through the stub host and check the created player,
 * terrain and camera modifier. They then move the player so that one stub frame loads distant
 * chunks, press back, and check that everything is released.
 */
using Context;
using GameProcess;
using GameRole.Model;
using MinecraftMap;
using MinecraftStage;
using UnityEngine;
using Xunit;

public class MinecraftTests
{
	private static MySelf Enter(string userId, string gender)
	{
		Bundle bundle = ApplicationContext.Instance.GetBundle();
		bundle["UserInfo.NickName"] = "Steve";
		bundle["UserInfo.UserId"] = userId;
		bundle["UserInfo.AccountId"] = "guest";
		bundle["UserInfo.Gender"] = gender;
		GameProcessor.Instance.PartsMgr.ChangeGamePart("GamePart_Minecraft", null);
		return GameRoleManager.GetInstance().GetMySelf();
	}

	private static void Back() => ((DlgMinecraft)WindowManager.Instance.windows["DlgMinecraft"]).ui.GetChild("btn_back").asButton.onClick.Call();

	[Fact]
	public void EnterFollowAndBack()
	{
		MySelf me = Enter("1001", "2");
		Assert.Equal(("Steve", "1001", 1, 34f), (me.name, me.userId, me.gender, me.GetPosition().y));
		Assert.True(TerrainGenerator.chunks.ContainsKey((1, 2)));
		TerrainModifier modifier = Camera.main.gameObject.GetComponent<TerrainModifier>();
		Assert.Equal((10f, 1 << 8), (modifier.maxDist, modifier.groundLayer));
		Assert.NotNull(modifier.inv);
		me.position = new Vector3(1000, 34, 1000);
		MonoBehaviour.RunFrame();
		// 1000 / 16 = 62.5 floors to 62, so (62, 62) is the centre of the 5x5 block that this
		// frame fills.
		Assert.True(TerrainGenerator.chunks.ContainsKey((62, 62)));
		Back();
		Assert.Empty(TerrainGenerator.chunks);
		Assert.Null(GameRoleManager.GetInstance().GetMySelf());
		Assert.Empty(WindowManager.Instance.windows);
	}

	[Fact]
	public void UserInfoRules()
	{
		GameProcessor.Instance.CurrentRoleInfo.roleName = "Alex";
		// Passes a null user id and a non-numeric gender. The assertions below expect the role
		// name, the bundle's account id and gender 0 in their place.
		MySelf me = Enter(null, "x");
		// The processor is a shared static, so the name is cleared here to keep it out of other
		// tests.
		GameProcessor.Instance.CurrentRoleInfo.roleName = null;
		Back();
		Assert.Equal(("Alex", "guest", 0), (me.name, me.userId, me.gender));
	}
}
