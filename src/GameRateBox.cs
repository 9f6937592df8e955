/*
 * Decides when to ask the player to rate the game and opens a native Android rate dialog for the
 * selected store. One persistent instance counts sessions in PlayerPrefs at launch and on each
 * resume. IsItRateTime compares the days since a stored reference date, and that session count,
 * against the configured thresholds. Response parses the dialog's small JSON reply, moves the
 * reference date forward to postpone the next prompt, and clears IsOpen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// The integer value indexes AppNames and AppLinks, so NONE uses slot 0 and AMAZON slot 3.
/// </summary>
public enum GameRateBoxStore {
    NONE,
    OTHER,
    GOOGLE,
    AMAZON,
};

public class GameRateBox : MonoBehaviour {
    public static GameRateBox Instance { get; private set; }
    public static bool IsOpen { get; private set; }

    public string[] AppNames = new string[16];
    public string[] AppLinks = new string[16];

    public bool AutomaticOpen = false;
	public int HowManyDays = 2;
	public int HowOftenDays = 2;
	public int HowManySessions = 10;
    public GameRateBoxStore SelectedStore;

    private AndroidJavaObject jo;
    private static Dictionary<string, int> bn;

    public string AppName {
        get { return AppNames[(int)SelectedStore]; }
        set { AppNames[(int)SelectedStore] = value; }
    }

    public string AppId {
        get { return AppLinks[(int)SelectedStore]; }
        set { AppLinks[(int)SelectedStore] = value; }
    }

    /// <summary>
    /// A later copy destroys itself, so only the first instance creates the plugin and counts the
    /// launch session.
    /// </summary>
    void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
        } else {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            jo = new AndroidJavaObject("com.syderix.GameRateBox.GameRateBox");
            Initialize();
        }
    }

    void Start() {
		if(AutomaticOpen) {
			ShowRateBox();
		}
    }

    public void Initialize() {
        if (jo != null) {
            jo.Call("Initialize", (int) SelectedStore);
        }

        int sessions = PlayerPrefs.GetInt("GameRateBoxSessions");
        PlayerPrefs.SetInt("GameRateBoxSessions", sessions + 1);
    }

	/// <summary>
	/// Returning from pause counts as a new session, and going into pause is when the automatic
	/// prompt may open.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (!paused) {
			int sessions = PlayerPrefs.GetInt("GameRateBoxSessions");
			PlayerPrefs.SetInt("GameRateBoxSessions", sessions + 1);
		} else {
			if(AutomaticOpen) {
				ShowRateBox();
			}
		}
	}

	public string GetGameVersion() {
        if (jo != null) {
            var version = jo.Call<string>("GetGameVersion");
            Debug.Log("Game version: " + version);
            return version;
        } else {
            return "1.0";
        }
	}

	public void ShowRateBox() {
        Debug.Log("Unity Game Version: " + GetGameVersion());
		// IsOpen is tested first, so IsItRateTime and its PlayerPrefs writes only run while no
		// dialog is showing.
		if (!IsOpen && IsItRateTime()) {
            OpenRateBox();
		}
	}

	void OpenRateBox() {
        Debug.Log("OpenRateBox");
		IsOpen = true;

        Debug.Log("UNITY_ANDROID");
        if(jo != null) {
            jo.Call("ShowRateBox", AppName, AppId);
        }
	}

    bool HasResult() {
        return false;
    }

    string GetResult() {
        return string.Empty;
    }

	void Update() {
	}

	public bool IsItRateTime() {

		// A changed game version deletes the reference date. The block below then stores today, so
		// the day count restarts at zero while the session count is kept.
		if (PlayerPrefs.HasKey("GameRateBoxVersion")) {
			var storedVersion = PlayerPrefs.GetString("GameRateBoxVersion");
			if(storedVersion != GetGameVersion()) {
				PlayerPrefs.SetString("GameRateBoxVersion", GetGameVersion());
				if(PlayerPrefs.HasKey("GameRateBoxDate")) {
					PlayerPrefs.DeleteKey("GameRateBoxDate");
				}
			}
		} else {
			PlayerPrefs.SetString("GameRateBoxVersion", GetGameVersion());
		}

		DateTime now = DateTime.Now;
		DateTime firstPlay = now;

		if (PlayerPrefs.HasKey("GameRateBoxDate")) {
			var date = PlayerPrefs.GetString("GameRateBoxDate");
			DateTime storedDate;
			if(DateTime.TryParse(date, out storedDate)) {
				firstPlay = storedDate;
			}
		} else {
            // Dates are stored without a time, so a parsed date means midnight. A stored value
            // that fails to parse leaves firstPlay at now.
			PlayerPrefs.SetString("GameRateBoxDate", now.ToString("yyyy-MM-dd"));
		}

		TimeSpan elapsed = now - firstPlay;

		Debug.Log("Time: " + elapsed.ToString());

		int sessions = PlayerPrefs.GetInt("GameRateBoxSessions");
		// With HowManyDays 2 and HowManySessions 10, a date two days back and 10 sessions pass.
		// The date is then reset to today, so the next prompt needs another two days.
		if (elapsed.TotalDays >= HowManyDays && sessions >= HowManySessions) {
            PlayerPrefs.SetString("GameRateBoxDate", now.ToString("yyyy-MM-dd"));
			return true;
		}

		return false;
	}

	public void OpenRateLink() {
        if (jo != null) {
            jo.Call("OpenRateLink", AppId);
        }
	}

    /// <summary>
    /// Quotes toggle an in-string flag and are dropped. A colon outside quotes turns the collected
    /// text into the key, and a comma or closing brace outside quotes adds the pair. For example,
    /// {"button":"1"} yields key button with value 1. A repeated key makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, string> JsonToDictionary(string json) {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string value = "";
        string key = "";
        bool quoted = false;
        for (int i = 0; i < json.Length; i++) {
            switch (json[i]) {
                case '{':
                    value = "";
                    key = "";
                    break;
                case '}':
                    if(!quoted) {
                        dict.Add(key, value);
                    }
                    break;
                case '"':
                    quoted = !quoted;
                    break;
                case ',':
                    if (quoted) {
                        value = value + json[i];
                    } else {
                        dict.Add(key, value);
                        value = "";
                        key = "";
                    }
                    break;
                case ':':
                    if(quoted) {
                        value = value + json[i];
                    } else {
                        key = value;
                        value = "";
                    }
                    break;
                default:
                    value += json[i];
                    break;
            }
        }
        return dict;
    }

	private void Response(string response) {
		Debug.Log("GameRateBox :" + response);
		var dict = JsonToDictionary(response);
		foreach(var item in dict) {
			Debug.Log("Key: " + item.Key);
			Debug.Log("Value: " + item.Value);
		}
		if(dict.ContainsKey("button")) {
			var button = dict["button"];
			if(button == "0") {
				// Answers 0 and 2 push the date a year ahead, so elapsed stays negative and no
				// prompt appears for about 365 plus HowManyDays days.
				var time = DateTime.Now + TimeSpan.FromDays(365);
				Debug.Log("Set Date: " + time.ToString());
				PlayerPrefs.SetString("GameRateBoxDate", time.ToString("yyyy-MM-dd"));
			} else if(button == "1") {
				// Lets the day check pass HowOftenDays from now. For example, HowOftenDays 5 and
				// HowManyDays 2 set the date three days ahead.
				var time = DateTime.Now + TimeSpan.FromDays(HowOftenDays - HowManyDays);
                PlayerPrefs.SetString("GameRateBoxDate", time.ToString("yyyy-MM-dd"));
			} else if(button == "2") {
				var time = DateTime.Now + TimeSpan.FromDays(365);
                PlayerPrefs.SetString("GameRateBoxDate", time.ToString("yyyy-MM-dd"));
			}
		}

		IsOpen = false;
	}
}
