// Stand-in for the bridge to the phone's native plugins (AndroidJavaObject) and for the plugins
// themselves. A plugin is reached by its Java class name; each prints the calls it gets. Their
// answers to the game come as messages to named objects (AndroidPlugin.UnitySendMessage), which
// the start sends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		// The stand-in of each plugin, by its Java class name.
		public static readonly Dictionary<string, Func<AndroidPlugin>> Plugins = new Dictionary<string, Func<AndroidPlugin>> {
			{ "com.syderix.AdShow.AdShow", () => new PhonePlugin() },
			{ "com.syderix.AdShowAdMob.AdShowAdMob", () => new AdNetworkPlugin("AdMob") },
			{ "com.syderix.AdShowAmazon.AdShowAmazon", () => new AdNetworkPlugin("Amazon") },
			{ "com.syderix.AdShowAppLovin.AdShowAppLovin", () => new AdNetworkPlugin("AppLovin") },
			{ "com.syderix.AdShowChartboost.AdShowChartboost", () => new AdNetworkPlugin("Chartboost") },
			{ "com.syderix.AdShowRevMob.AdShowRevMob", () => new AdNetworkPlugin("RevMob") },
			{ "com.syderix.AdShowUpsight.AdShowUpsight", () => new AdNetworkPlugin("Upsight") },
			{ "com.syderix.AdShowHouse.AdShowHouse", () => new AdNetworkPlugin("House") },
			{ "com.syderix.GameRateBox.GameRateBox", () => new RateBoxPlugin() },
			{ "com.syderix.SysMessageBox.SysMessageBox", () => new AndroidPlugin("SysMessageBox") },
			{ "com.syderix.InAppManager.InAppManager", () => new BillingPlugin() },
		};

		readonly AndroidPlugin plugin;

		public AndroidJavaObject(string className) { plugin = Plugins[className](); }

		public void Call(string methodName, params object[] args) { plugin.Call(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)plugin.Call(methodName, args); }
		public void Dispose() { }
	}

	public class AndroidPlugin {
		readonly string pluginName;

		public AndroidPlugin(string pluginName) { this.pluginName = pluginName; }

		public virtual object Call(string method, object[] args) {
			Debug.Log(pluginName + " plugin: " + method + "(" + string.Join(", ", args.Select(Show)) + ")");
			return null;
		}

		static string Show(object arg) {
			switch (arg) {
				case int[] pixels: return pixels.Length + " ARGB ints, first 0x" + pixels.FirstOrDefault().ToString("X8");
				case string[] items: return "[" + string.Join(", ", items) + "]";
				default: return arg == null ? "null" : arg.ToString();
			}
		}

		// The plugins' way back: a message to a named object's method, as the engine delivers it.
		public static void UnitySendMessage(string objectName, string methodName, string message) {
			GameObject target = GameObject.Find(objectName);
			if (target == null) {
				Debug.Log("UnitySendMessage: no object " + objectName);
			} else {
				target.SendMessage(methodName, message);
			}
		}
	}

	// A phone, not a tablet; what it would open or show is printed.
	class PhonePlugin : AndroidPlugin {
		public PhonePlugin() : base("Phone") { }

		public override object Call(string method, object[] args) {
			switch (method) {
				case "IsPhone": return true;
				case "IsTablet": return false;
				default: return base.Call(method, args);
			}
		}
	}

	// An ad network: a content is ready from its request until it is shown or destroyed.
	class AdNetworkPlugin : AndroidPlugin {
		readonly HashSet<string> ready = new HashSet<string>();

		public AdNetworkPlugin(string network) : base("AdShow" + network) { }

		public override object Call(string method, object[] args) {
			base.Call(method, args);
			switch (method) {
				case "RequestContent":
					ready.Add((string)args[0]);
					break;
				case "ShowContent":
				case "DestroyContent":
					ready.Remove((string)args[0]);
					break;
				case "IsContentReady":
					return ready.Contains((string)args[0]);
			}
			return null;
		}
	}

	// The rate dialog; the installed app's version is APP_VERSION, "1.0" unless set.
	class RateBoxPlugin : AndroidPlugin {
		public RateBoxPlugin() : base("GameRateBox") { }

		public override object Call(string method, object[] args) {
			base.Call(method, args);
			return method == "GetGameVersion" ? Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0" : null;
		}
	}

	// The store's billing: no purchase is paid, every one answers Failed (2).
	class BillingPlugin : AndroidPlugin {
		public BillingPlugin() : base("Billing") { }

		public override object Call(string method, object[] args) {
			base.Call(method, args);
			return 2;
		}
	}
}
