// The scenes' objects, as the engine's scene files would hold them: built by the start, then woken
// by the engine stand-in.
using System;
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// Runs while the engine's building flag is set, so components added here are not woken at
	/// once. The engine wakes each one only after this returns, which means every field set below
	/// is already in place when Awake runs. An unknown name prints a line and builds nothing, yet
	/// the engine still records that name as the loaded scene.
	/// </summary>
	public static void Build(string scene) {
		switch (scene) {
			case "mainScene": MainScene(); break;
			case "optionsScene": OptionsScene(); break;
			case "inappScene": InAppScene(); break;
			case "gameScene": GameScene(); break;
			case "resultScene": ResultScene(); break;
			default: Console.WriteLine("No scene " + scene); break;
		}
	}

	/// <summary>
	/// Names the new object as given. GameObject.Find and the look command both go by these names,
	/// so names such as ButtonListener and Ball have to stay as they are.
	/// </summary>
	static T Add<T>(string name) where T : Component {
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// For example, Buttons("main") makes an object named "Button main" whose Target is "main".
	/// That Target is what the press command matches and what the button reports to the listener.
	/// Value stays 0.
	/// </summary>
	static void Buttons(params string[] targets) {
		foreach (string target in targets) {
			Add<Button>("Button " + target).Target = target;
		}
	}

	static void MainScene() {
		GameObject managers = new GameObject("GameManager");
		managers.AddComponent<GameSettings>();
		// The clip is set on whatever AudioSource the object already has, because the audio getter
		// only looks one up. Adding MusicManager is the step that has to put that AudioSource
		// there, since AddComponent also adds the types named by RequireComponent.
		managers.AddComponent<MusicManager>().audio.clip = new AudioClip { name = "music" };
		managers.AddComponent<SoundManager>();

		GameRateBox rateBox = Add<GameRateBox>("GameRateBox");
		rateBox.SelectedStore = GameRateBoxStore.GOOGLE;
		rateBox.AppName = "Candy Catch";
		rateBox.AppId = "com.example.candycatch";
		rateBox.AutomaticOpen = true;

		GameObject mediation = new GameObject("AdShowMediation");
		mediation.AddComponent<AdShowMediation>();
		Type[] providers = { typeof(AdShowAdMob), typeof(AdShowAmazon), typeof(AdShowAppLovin), typeof(AdShowChartboost),
			typeof(AdShowRevMob), typeof(AdShowUpsight), typeof(AdShowHouse) };
		// Each provider becomes a child of AdShowMediation, in the array's order, which is the
		// order GetChild returns them. The children are destroyed along with their parent.
		foreach (Type provider in providers) {
			GameObject child = new GameObject(provider.Name);
			child.AddComponent(provider);
			child.transform.parent = mediation.transform;
		}

		// Each Button's Start looks up the object named ButtonListener. Each scene with buttons
		// therefore builds exactly one object with that name.
		Add<mainButtonListener>("ButtonListener");
		Buttons("options", "game", "more", "ach", "scores", "rate", "facebook", "twitter", "gplus");
	}

	static void OptionsScene() {
		Add<optionsButtonListener>("ButtonListener");
		optionsBarListener bars = Add<optionsBarListener>("BarListener");
		foreach (string id in new[] { "MusicVolume", "SoundVolume" }) {
			// Each bar's id is also its object name. The bar command matches on the id, and
			// ProgressBar.Start calls this listener, so a bar without a listener would fail on its
			// first frame.
			ProgressBar bar = Add<ProgressBar>(id);
			bar.BarId = id;
			bar.listener = bars;
		}
		Buttons("main");
	}

	static void InAppScene() {
		SelectController select = Add<SelectController>("SelectController");
		select.ballName = Add<TextMesh>("BallName");
		select.ballNameS = Add<TextMesh>("BallNameS");
		select.picture = Add<SpriteRenderer>("Picture").gameObject;
		foreach (string[] ball in new[] { new[] { "Classic", "" }, new[] { "Gold", "ball_gold" }, new[] { "Rainbow", "ball_rainbow" } }) {
			// Each entry holds a name and an in-app id; the first entry's id is empty. The sprite
			// takes the ball's name, which is what look prints.
			select.balls.Add(new BallItem { Name = ball[0], InAppId = ball[1], Sprite = new Sprite { name = ball[0] } });
		}

		selectButtonListener listener = Add<selectButtonListener>("ButtonListener");
		listener.text1 = Add<TextMesh>("SelectText");
		listener.text1S = Add<TextMesh>("SelectTextS");
		Buttons("prev", "next", "select");
	}

	static void GameScene() {
		Add<GameController>("GameController");
		Add<Collider2D>("Ball");
		// Prefabs stay out of the scene's object list, so they are never listed, woken or updated.
		// Every candy shares the same two prefabs.
		GameObject sparkle = Engine.NewPrefab("Sparkle");
		GameObject burst = Engine.NewPrefab("Burst");
		// Each row gives x, y, speed and angleSpeed. For example, row 0 puts Candy0 at (-1, -4)
		// with speed 1.5. The catch command takes the lowest y first, which here is Candy2 at -8.
		float[][] candies = { new[] { -1f, -4f, 1.5f, 90f }, new[] { 0f, -6f, 2f, -120f }, new[] { 1f, -8f, 2.5f, 60f } };
		for (int i = 0; i < candies.Length; i++) {
			Candy candy = Add<Candy>("Candy" + i);
			candy.transform.position = new Vector3(candies[i][0], candies[i][1], 0);
			candy.speed = candies[i][2];
			candy.angleSpeed = candies[i][3];
			candy.shadow = new GameObject("Shadow" + i);
			candy.miracle1 = sparkle;
			candy.miracle2 = burst;
		}
		Add<Star>("Star").speed = 45f;
	}

	static void ResultScene() {
		ResultController result = Add<ResultController>("ResultController");
		result.gameObject.AddComponent<AudioSource>();
		result.pointText = Add<TextMesh>("PointText");
		result.pointTextS = Add<TextMesh>("PointTextS");
		result.recordSound = new AudioClip { name = "record" };
		result.tryagainSound = new AudioClip { name = "tryagain" };

		resultButtonListener listener = Add<resultButtonListener>("ButtonListener");
		listener.androidItems.Add(new StoreAppItem { appText = "Try Candy Match", appId = "com.example.candymatch" });
		listener.androidItems.Add(new StoreAppItem { appText = "Try Ball Bounce", appId = "com.example.ballbounce" });
		listener.buttonText = Add<TextMesh>("PromoText");
		Buttons("options", "game", "menu", "more", "ach", "scores", "rate", "solitaire", "inapp");
	}
}
