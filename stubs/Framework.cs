// 替身:宿主框架中本项目调用的部分,够宿主进入和离开Minecraft部分,不是真框架。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameRole.Model;
using NdGui;
using NGUIWinManager;
using UnityEngine;

namespace GameProcess
{
	public abstract class BaseGamePart
	{
		public abstract string Key { get; }
		public abstract void Enter(object data);
		public abstract void Quit(Action finishCb);
	}

	public class RoleInfo
	{
		public string roleName;
	}

	public class GameProcessor
	{
		public static GameProcessor Instance = new();
		public RoleInfo CurrentRoleInfo = new();
		public GamePartsManager PartsMgr = new();
	}

	public class GamePartsManager
	{
		private BaseGamePart _current;

		public void ChangeGamePart(string key, object data)
		{
			Action enter = () => (_current = typeof(BaseGamePart).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseGamePart)))
				.Select(t => (BaseGamePart)Activator.CreateInstance(t)).FirstOrDefault(p => p.Key == key))?.Enter(data);
			if (_current == null)
			{
				enter();
			}
			else
			{
				_current.Quit(enter);
			}
		}
	}
}

namespace PublicStageLogic_Loading
{
	public class BaseLoadingReceiver
	{
		public float NowPercent;
		public bool Finished;

		public BaseLoadingReceiver(float weight) { }
		public virtual void OnInit() { }
		public virtual void OnDestroy() { }
		public virtual void Update() { }
	}

	public class LoadingManager
	{
		public static LoadingManager Instance = new();
		private List<BaseLoadingReceiver> _receivers = new();

		public void AddReceiver(BaseLoadingReceiver receiver) => _receivers.Add(receiver);

		public void OpenUI() => _receivers.ForEach(r => r.OnInit());

		public void Quit()
		{
			_receivers.ForEach(r => r.OnDestroy());
			_receivers.Clear();
		}
	}
}

namespace BS_GameCommon
{
	public class CoroutineMgrUtil : MonoBehaviour
	{
		public static CoroutineMgrUtil Instance = new();
	}
}

namespace BS_GameCommon.NdGuiURP
{
	public static class URPUtil
	{
		public static void SetBaseCamera(Camera camera) { }
	}
}

namespace Context
{
	public class Bundle : Dictionary<string, object>
	{
		public object GetValue(string key) => TryGetValue(key, out object value) ? value : null;

		public T GetValue<T>(string key) => GetValue(key) is T value ? value : default;
	}

	public class ApplicationContext
	{
		public static ApplicationContext Instance = new();
		private Bundle _bundle = new();

		public Bundle GetBundle() => _bundle;
	}
}

namespace GameRole.Model
{
	public class MySelf
	{
		public string name, userId;
		public int gender;
		public Vector3 position;

		public Vector3 GetPosition() => position;
	}

	public class GameRoleManager
	{
		private static GameRoleManager _instance = new();
		internal MySelf mySelf;

		public static GameRoleManager GetInstance() => _instance;

		public static void Release() => _instance.mySelf = null;

		public MySelf GetMySelf() => mySelf;
	}
}

namespace GameRole.Plugin
{
	public class LSGameRoleModule
	{
		public void Initialize(object data) { }
		public void Quit() { }
	}
}

namespace NDFaceAdapter
{
	public static class NDFaceAdapter
	{
		public static void CreateMyself(string name, string userId, int gender, Vector3 position, Vector3 rotation, Action<MySelf> callback, int layer, bool isMyself)
		{
			MySelf mySelf = new() { name = name, userId = userId, gender = gender, position = position };
			GameRoleManager.GetInstance().mySelf = mySelf;
			callback(mySelf);
		}
	}
}

namespace NdGui
{
	public class GObject
	{
		public string name;
		public GButton asButton => this as GButton;
	}

	public class GComponent : GObject
	{
		public List<GObject> children = new();

		public GObject GetChild(string name) => children.Find(c => c.name == name);
	}

	public class GButton : GObject
	{
		public EventListener onClick = new();
	}

	public class EventListener : List<Action>
	{
		public void Call() => ForEach(c => c());
	}

	public static class UIPackage
	{
		public static void AddPackage(string path) { }

		public static GComponent CreateObject(string path, string componentName)
		{
			GComponent component = new();
			component.children.AddRange(File.ReadLines(Resources.FullPath($"{path}/{componentName}.txt")).Select(n => new GButton { name = n }));
			return component;
		}
	}
}

namespace NGUIWinManager
{
	public class WindowAttribute(string name) : Attribute
	{
		public string name = name;
	}

	public abstract class WindowBase
	{
		protected string mPackageName, mPackagePath, mComponentName;
		protected bool IsSingle;
		protected int mFillType;

		public abstract void Init();
		public abstract void OnDisable();
		public abstract void OnEnable();
		public abstract void OnHide();
		public abstract void OnShow();
		public abstract void Realse();
		protected abstract void InitWidget();
		protected abstract void OnAddListener();
		protected abstract void OnRemoveListener();
		protected abstract void RealseWidget();
		internal abstract void CreateUI();

		internal void Show()
		{
			CreateUI(); InitWidget(); OnAddListener(); OnShow(); OnEnable();
		}

		internal void Close()
		{
			OnHide(); OnDisable(); OnRemoveListener(); RealseWidget(); Realse();
		}
	}

	public abstract class WindowBase<T> : WindowBase where T : GObject
	{
		public T ui;

		internal override void CreateUI() => ui = (T)(GObject)UIPackage.CreateObject(mPackagePath, mComponentName);
	}
}

public class WindowManager
{
	public static WindowManager Instance = new();
	public Dictionary<string, WindowBase> windows = new();

	public WindowBase ShowWindow(string name)
	{
		if (!windows.TryGetValue(name, out WindowBase window))
		{
			Type type = typeof(WindowManager).Assembly.GetTypes().First(t => t.GetCustomAttribute<WindowAttribute>()?.name == name);
			windows[name] = window = (WindowBase)Activator.CreateInstance(type);
			window.Show();
		}
		return window;
	}

	public void CloseWindow(string name)
	{
		if (windows.Remove(name, out WindowBase window))
		{
			window.Close();
		}
	}
}
