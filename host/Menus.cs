/*
 * Registers a builder with Host for each menu scene and menu prefab. Each builder assembles a
 * GameObject tree through the Build helpers and fills the fields its components need. Buttons get
 * a target string, Scene or Popup, and sometimes a function name. A button and whatever handles
 * its press must agree on both. Choice, Row and ControlSchemes lay out button groups that several
 * builders share, and Run reuses Choice for its recovery popup.
 */
using UnityEngine;
using static Runner.Build;

namespace Runner
{
	/// <summary>Stand-ins of the menu scenes and of the prefabs they load.</summary>
	public static class Menus
	{
		public static void Register()
		{
			Host.RegisterScene("Splash", () => Root<Splash>("Splash", "Scene"));
			Host.RegisterScene("Title", TitleScene);
			Host.RegisterScene("MainMenu", MainMenuScene);
			Host.RegisterScene("Options", OptionsScene);
			Host.RegisterScene("Instructions", InstructionsScene);
			Host.RegisterScene("Loading", () => Cam("Camera", Root<Loading>("Loading", "Untagged"), 0));
			Host.RegisterPrefab("Sound", SoundPrefab);
			Host.RegisterPrefab("Popups/PopupNewCharacters", () => Choice<PopupNewCharacters>("PopupNewCharacters", 0, "BtnPickNow", "BtnPickLater"));
			Host.RegisterPrefab("Popups/PopupRateThisGame", () => Choice<PopupRateThisGame>("PopupRateThisGame", 0, "BtnRateGame", "BtnRemindMe", "BtnNever"));
			Host.RegisterPrefab("Popups/PopupDefaultControlScheme", () =>
			{
				var root = Popup<PopupDefaultControlScheme>("PopupDefaultControlScheme", 1, out var content);
				// Popup is the target here, so the three scheme buttons report to the popup; the
				// Options scene passes Scene for the same buttons.
				ControlSchemes(content, "Popup");
				return root;
			});
			Host.RegisterPrefab("Popups/PopupSelectLevel", () =>
			{
				var root = Popup<PopupSelectLevel>("PopupSelectLevel", 2, out var content);
				var levels = Obj("Levels", content, 0, 100);
				// Field and NewYork are the same names Run uses for its level folders
				// (Levels/Field, Levels/NewYork); both buttons call OnClickLevel on the popup.
				Button("Field", levels, -150, 0, "Popup", "OnClickLevel");
				Button("NewYork", levels, 150, 0, "Popup", "OnClickLevel");
				return root;
			});
		}

		/// <summary>A popup whose buttons send OnClick(their name) to it.</summary>
		public static GameObject Choice<T>(string name, int slot, params string[] buttons) where T : Component
		{
			var root = Popup<T>(name, slot, out var content);
			// Buttons stack downward 150 apart from y 200, so three buttons land at 200, 50 and
			// -100.
			for (int i = 0; i < buttons.Length; i++) Button(buttons[i], content, 0, 200 - 150 * i, "Popup");
			return root;
		}

		/// <summary>Buttons in a row, each sending OnClick(its name) to the scene.</summary>
		private static void Row(GameObject parent, float y, params string[] buttons)
		{
			// Spreads the buttons evenly from x -270 to 270. With two buttons the step is 540, so
			// they sit at -270 and 270; with three they sit at -270, 0 and 270. A single button
			// would divide by zero, so the divisor becomes 1 and that button sits at -270.
			for (int i = 0; i < buttons.Length; i++) Button(buttons[i], parent, -270 + 540f / (buttons.Length - 1 == 0 ? 1 : buttons.Length - 1) * i, y);
		}

		private static void ControlSchemes(GameObject content, string target)
		{
			// The group sits 200 above the content; Tap, Swipe and Tilt sit at x -250, 0 and 250,
			// and each sends OnClickControlScheme to the given target.
			var schemes = Obj("ControlSchemes", content, 0, 200);
			foreach (var (scheme, x) in new[] { ("Tap", -250f), ("Swipe", 0f), ("Tilt", 250f) })
				Button(scheme, schemes, x, 0, target, "OnClickControlScheme");
		}

		private static void TitleScene()
		{
			var root = Root<Title>("Title", "Scene");
			var content = Obj("Content", root);
			var middle = Obj("Middle", content, 0, 100);
			// Logo1 is first in the array and Logo2 second; both are children of Middle, like the
			// three buttons below them.
			root.GetComponent<Title>().logos = new[] { Quad("Logo1", middle, 0, 350, 500, 120), Quad("Logo2", middle, 0, 220, 400, 80) };
			Button("BtnPlay", middle, 0, 0);
			Button("BtnMore", middle, 0, -120);
			Button("BtnShop", middle, 0, -240);
			var bottom = Obj("Bottom", content, 0, -500);
			Button("BtnFacebook", bottom, -270, 60, "Scene", "OnClickSocialMedia");
			Button("BtnTwitter", bottom, -90, 60, "Scene", "OnClickSocialMedia");
			Button("BtnBack", bottom, 270, 60);
			// The Feed tag set here is the string each feed word's downTargetTag names below, so
			// the two must stay equal for the words to point at this object.
			var feed = Obj("Feed", Obj("Rss", bottom, 0, -40)).Tagged("Feed").Add<RssFeed>();
			feed.bound = 300;
			feed.linkMaterial = new Material();
			// The word prefab is built once through Host.MakePrefab rather than placed in the
			// scene: a Label with no parent and empty text, carrying a TouchButtonSpriteSheet.
			feed.prefabTextMesh = Host.MakePrefab(() =>
			{
				var word = Label("TxtRss", null, 0, 0, "", 8);
				var link = word.gameObject.Add<TouchButtonSpriteSheet>();
				link.downTargetTag = "Feed";
				link.downFunction = "OnClick";
				return word.gameObject;
			});
		}

		private static void MainMenuScene()
		{
			var content = Obj("Content", Root<MainMenu>("MainMenu", "Scene"));
			var names = new[] { "BtnPlay", "BtnScores", "BtnShop", "BtnTrophies", "BtnOptions", "BtnInstructions", "BtnBack" };
			// Seven buttons stack from y 420 down 130 apart, so BtnOptions, the fifth, is at -100
			// and BtnBack, the last, is at -360.
			for (int i = 0; i < names.Length; i++) Button(names[i], content, 0, 420 - 130 * i);
		}

		private static void OptionsScene()
		{
			var root = Root<Options>("Options", "Scene");
			// Retagging the root's child named Camera as MainCamera lets Camera.main find it by
			// tag; this needs Root to have made a child with that name.
			root.transform.Find("Camera").gameObject.tag = "MainCamera";
			var content = Obj("Content", root);
			ControlSchemes(content, "Scene");
			// Each channel gets a parent named Sfx or Music, at y -20 and -200, holding one 60 by
			// 60 Knob with an Options_Slider_Audio; the two knobs are otherwise identical, and
			// only the parent's name tells them apart.
			foreach (var (channel, y) in new[] { ("Sfx", -20f), ("Music", -200f) })
				Tappable("Knob", Obj(channel, content, 0, y), 0, 0, 60, 60).Add<Options_Slider_Audio>();
			// With two buttons, Row puts BtnHome at x -270 and BtnBack at 270.
			Row(content, -450, "BtnHome", "BtnBack");
		}

		private static void InstructionsScene()
		{
			var content = Obj("Content", Root<Instructions>("Instructions", "Scene"));
			// The ScrollPane tag here is the string each page's downTargetTag names below.
			var pane = Obj("Pages", content).Tagged("ScrollPane").Add<ScrollPaneIncrementalHorizontal>();
			// The array is sized to the three pages and filled in order, so index i holds Page
			// i+1.
			pane.items = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// Pages are 768 apart on x: Page1 at 0, Page2 at 768, Page3 at 1536, each 700 wide
				// and raised 50.
				var page = Tappable("Page" + (i + 1), pane.gameObject, 768 * i, 50, 700, 800);
				var drag = page.Add<TouchButtonSpriteSheet>();
				drag.downTargetTag = "ScrollPane";
				drag.downFunction = "OnScrollStart";
				pane.items[i] = page;
			}
			Row(content, -480, "BtnHome", "BtnBack");
		}

		private static GameObject SoundPrefab()
		{
			// Three sources sit under one Sound object; only music_menu gets the extra Music
			// argument.
			var sound = Obj("Sound");
			Audio("btn_click", sound);
			Audio("btn_cancelClose", sound);
			Audio("music_menu", sound, "Music");
			return sound;
		}
	}
}
