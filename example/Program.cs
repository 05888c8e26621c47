/*
 * Drives one visit to the Minecraft part from the command line: stores user info in the shared
 * bundle, enters the part, prints the player and chunk count, then presses back and prints what
 * remains.
 */
using System;
using Context;
using GameProcess;
using GameRole.Model;
using MinecraftMap;
using MinecraftStage;

// 宿主:登录后填入用户信息,进入Minecraft部分,再点返回离开
var bundle = ApplicationContext.Instance.GetBundle();
// Needs three command-line arguments; with fewer, this throws IndexOutOfRangeException before
// anything is entered.
bundle["UserInfo.NickName"] = args[0];
bundle["UserInfo.UserId"] = args[1];
bundle["UserInfo.Gender"] = args[2];
bundle["UserInfo.AccountId"] = "guest";
GameProcessor.Instance.PartsMgr.ChangeGamePart("GamePart_Minecraft", null);
var player = GameRoleManager.GetInstance().GetMySelf();
Console.WriteLine($"player {player.name}, id {player.userId}, gender {player.gender}; chunks {TerrainGenerator.chunks.Count}");
((DlgMinecraft)WindowManager.Instance.windows["DlgMinecraft"]).ui.GetChild("btn_back").asButton.onClick.Call();
Console.WriteLine($"after back: chunks {TerrainGenerator.chunks.Count}, windows {WindowManager.Instance.windows.Count}");
