/*
 * Game part for the Minecraft stage. Enter clears the load flag, rebuilds the role module and
 * registers a loading receiver with LoadingManager. That receiver's coroutine loads the scene and
 * generates terrain around the position given by GetPlayerPosition. It then creates the local
 * player, adds a TerrainModifier to the main camera and opens DlgMinecraft bound to it. Quit
 * clears the terrain chunks, releases the role and unloads unused assets.
 */
using System;
using System.Collections;
using GameProcess;
using GameRole.Plugin;
using MinecraftMap;
using NDFaceAdapter;
using PublicStageLogic_Loading;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using BS_GameCommon.NdGuiURP;
using Context;

namespace MinecraftStage
{
	public class MinecraftPart : BaseGamePart
	{
		private const string ScenePath = "YearEndSummaryApp/Scenes/MinecraftScene";
		
		
		public override string Key
		{
			get { return "GamePart_Minecraft"; }
		}
		
		/// <summary>
		/// Spawn point for the local player, and the terrain centre that GetPlayerPosition returns
		/// until loading has completed.
		/// </summary>
		private static Vector3 BIRTH_POSITION = new Vector3(17.6f, 34f, 37.3f); // 出生点
		
		/// <summary>
		/// Set only by OnLoadSceneComplete. Until then GetPlayerPosition returns BIRTH_POSITION,
		/// even if a player already exists.
		/// </summary>
		private bool _sceneLoadCompleted = false;
		
		LSGameRoleModule _roleModule;
		
		public override void Enter(object data)
		{
			_sceneLoadCompleted = false;
			// Releases any role left from an earlier entry before a new module is created.
			ReleaseRole();
			
			_roleModule = new LSGameRoleModule();
			_roleModule.Initialize(null);
			
			ShowLoadingPanelAndLoadScene();
		}

		public override void Quit(Action finishCb)
		{
			// Reached through the type name, so this is static state that would otherwise carry
			// into the next Enter.
			TerrainGenerator.chunks?.Clear();
			ReleaseRole();

			Resources.UnloadUnusedAssets();
			GC.Collect();
			
			if(finishCb != null)
				finishCb.Invoke();
		}
		
		/// <summary>
		/// 释放角色
		/// </summary>
		private void ReleaseRole()
		{
			GameRole.Model.GameRoleManager.Release();

			if (_roleModule != null)
			{
				_roleModule.Quit();
				_roleModule = null;
			}
		}
		
		/// <summary>
		/// 获取玩家当前位置
		/// </summary>
		private Vector3 GetPlayerPosition()
		{
			if (_sceneLoadCompleted)
			{
				GameRole.Model.MySelf mySelf = GameRole.Model.GameRoleManager.GetInstance().GetMySelf();
				if (mySelf != null)
				{
					return mySelf.GetPosition();
				}
			}

			return BIRTH_POSITION;
		}
		
		/// <summary>
		/// 展示loading界面并加载场景
		/// </summary>
		private void ShowLoadingPanelAndLoadScene()
		{
			LoadingManager.Instance.Quit(); // 关闭之前的上下文
			MineCraftLoading loadView = new MineCraftLoading(100f);
			// Passed as a method rather than a value, so each call returns the live player
			// position once loading has completed.
			loadView.actionPlayerPos = GetPlayerPosition;
			loadView.onComplete = OnLoadSceneComplete;
			LoadingManager.Instance.AddReceiver(loadView);
			LoadingManager.Instance.OpenUI();
		}

		private void OnLoadSceneComplete()
		{
			_sceneLoadCompleted = true;
		}
		
		/// <summary>
		/// 生成地图
		/// </summary>
		private class MineCraftLoading : BaseLoadingReceiver
		{
			public Func<Vector3> actionPlayerPos; // 外部传入的获取玩家位置回调
			public Action onComplete;             // 完成时回调
			
			public MineCraftLoading(float weight) : base(weight)
			{
			}
			
			public override void OnInit()
			{
				base.OnInit();
				BS_GameCommon.CoroutineMgrUtil.Instance.StartCoroutine(LoadScene());
			}
			
			public override void OnDestroy()
			{
				base.OnDestroy();
			}
			
			public override void Update()
			{
				base.Update();
			}
			
			private IEnumerator LoadScene()
			{
				yield return null;

				// LoadScene takes effect on the next frame, so the following yield makes sure the
				// generator object is created in the new scene rather than in the one being
				// unloaded.
				SceneManager.LoadScene(ScenePath, LoadSceneMode.Single);
				NowPercent = 0.1f;
				yield return null;

				GameObject generatorObj = new GameObject("MinecraftGenerator", typeof(TerrainGenerator));
				TerrainGenerator tg = generatorObj.GetComponent<TerrainGenerator>();
				tg.Init(actionPlayerPos);
        
				bool mapCompleted = false;
				// Map progress p fills the range 0.1 to 0.9. For example, p = 0.5 gives 0.5, and p
				// = 1 gives 0.9.
				tg.CreateMap(
					(p) => { NowPercent = 0.1f + p * 0.8f; },
					() => { mapCompleted = true; }
				);
				yield return new WaitUntil(() => mapCompleted);

				bool isCompleted = false;
				// The name falls back from the current role info to the bundle nickname. The user
				// ID falls back from UserId to AccountId.
				string name = GameProcessor.Instance?.CurrentRoleInfo?.roleName;
				if (string.IsNullOrEmpty(name))
				{
					name = ApplicationContext.Instance.GetBundle().GetValue<string>("UserInfo.NickName");
				}

				string userID = ApplicationContext.Instance.GetBundle().GetValue("UserInfo.UserId")?.ToString();
				object genderObj = ApplicationContext.Instance.GetBundle().GetValue("UserInfo.Gender");
				if (string.IsNullOrEmpty(userID))
				{
					userID = ApplicationContext.Instance.GetBundle().GetValue("UserInfo.AccountId")?.ToString();
				}

				string gender = string.Empty;
				if (genderObj != null)
				{
					gender = genderObj.ToString();
				}

				int genderInt;
				// A missing or non-numeric gender becomes 1. After the -1 below, "1" and the
				// default both pass 0, and "2" passes 1.
				if (string.IsNullOrEmpty(gender))
				{
					genderInt = 1;
				}
				else
				{
					if (!int.TryParse(gender, out genderInt))
					{
						genderInt = 1;
					}
				}
				
				NDFaceAdapter.NDFaceAdapter.CreateMyself(
					name,
					userID,
					genderInt-1,
					BIRTH_POSITION,
					Vector3.zero,
					role => { isCompleted = true; },
					2,
					true
				);

				// Progress holds at 0.9 until the player-creation callback fires.
				yield return new WaitUntil(() => isCompleted);
				NowPercent = 1f;
				Resources.UnloadUnusedAssets();

				// 获取相机并添加TerrainModifier组件
				TerrainModifier terrainModifier = null;
				Camera camera = Camera.main;
				if (camera != null)
				{
					URPUtil.SetBaseCamera(camera);
					terrainModifier = camera.gameObject.AddComponent<TerrainModifier>();
					terrainModifier.groundLayer = 1 << LayerMask.NameToLayer("Terrain");
					terrainModifier.maxDist = 10f;
				}
				
				// 显示DlgMinecraft窗口
				DlgMinecraft dlgMinecraft = WindowManager.Instance.ShowWindow("DlgMinecraft") as DlgMinecraft;
				// When there is no main camera, terrainModifier is null and Bind leaves the
				// inventory unbound.
				dlgMinecraft.Bind(terrainModifier);

				// Set last, so _sceneLoadCompleted becomes true only after the player, the camera
				// component and the window are all set up.
				Finished = true;
				onComplete?.Invoke();

			}
		}
	}
}
