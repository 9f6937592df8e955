using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The phone's message box. The answer comes to objectName's Response:
/// {"messageId":"...","buttonId":"N"}, or "escape" when the back key closes it.
/// </summary>
public static class SysMessageBox {
	public static void Show(string objectName, string messageId, string title, string message, string[] buttons) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.SysMessageBox.SysMessageBox")) {
			pluginClass.Call("Show", objectName, messageId, title, message, buttons);
		}
	}
	
	public static Dictionary<string, string> JsonToDictionary(string json) {
		return AdShowProvider.JsonToDictionary(json);
	}
}
