// Stands in for UnityEngine.AndroidJavaClass/AndroidJavaObject, and behind them the game's Android activity
// (com.unity3d.player.UnityPlayer.currentActivity): payment and the carriers' quit dialogs answer through UnitySendMessage.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string m_ClassName;
		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
		public virtual void Dispose() { }

		public void Call(string methodName, params object[] args)
		{
			string[] a = Array.ConvertAll(args ?? new object[0], x => x == null ? "" : x.ToString());
			Engine.DeviceCalls.Add(methodName + (a.Length > 0 ? " " + string.Join(" ", a) : ""));
			if (m_ClassName != Activity) return;
			switch (methodName)
			{
				case "StartActivity0":
					// the pay dialog: the user answers after a short wait; unpaid unless a test set Engine.PayAnswer
					Engine.Later(1f, () => Engine.DeliverUnityMessage("GameManager", "SetCallBack", Engine.PayAnswer));
					break;
				case "ExitByYD":
				case "ExitByDX":
					// the carrier's quit dialog: the user asked to quit, so yes
					Engine.UnitySendMessage("GameManager", "QuitGameByYDCallBack", "yes");
					break;
				case "SetUnityProvider":
					// the SIM's carrier, as PayManager.SetProvider reads it
					Engine.UnitySendMessage("GameManager", "SetProvider", Engine.Carrier);
					break;
				// MoreGame, sendNotification, receiveEnergyChange: taken, recorded, nothing else
			}
		}

		internal const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject) && m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject(Activity);
			// Any other static field gives the default in this stub; Unity reads the real Java
			// field.
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
