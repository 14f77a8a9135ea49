using UnityEngine;
using static Runner.Build;

namespace Runner
{
	/// <summary>Stand-ins of the Shop, Trophies, TopScores and LoadingWebAdvertisement scenes and of the popups they open.</summary>
	public static class Screens
	{
		/// <summary>A list row's height: its Rule2 marker, where the next row goes, sits this far below it.</summary>
		private const float RowHeight = 110;

		public static void Register()
		{
			Host.RegisterScene("Shop", ShopScene);
			Host.RegisterScene("Trophies", TrophiesScene);
			Host.RegisterScene("TopScores", TopScoresScene);
			Host.RegisterScene("LoadingWebAdvertisement", () =>
			{
				// Untagged: the back key goes to the object tagged Scene, and no script looks the loading screen up by that tag.
				var content = Obj("Content", Root<LoadingWebAdvertisement>("LoadingWebAdvertisement", "Untagged"));
				Quad("Hint", content, 0, 0, 640, 480);
				Quad("Ad", content, 0, 400, 320, 50);
			});
			Host.RegisterPrefab("Popups/PopupRedeemCode", () =>
			{
				var root = TypingPopup<PopupRedeemCode>("PopupRedeemCode", 3, out var content);
				Label("TxtResponse1", content, 0, -20);
				Label("TxtResponse2", content, 0, -60);
				return root;
			});
			Host.RegisterPrefab("Popups/PopupAchievementEarned", () =>
			{
				var root = Popup<PopupAchievementEarned>("PopupAchievementEarned", 4, out var content);
				Quad("Icon", content, 0, 250, 128, 128);
				Label("Label1", content, 0, 120);
				Label("Description", content, 0, 40);
				Button("BtnClose", content, 250, 400, "Popup");
				Button("BtnFacebook", content, -150, -150, "Popup", "OnClickSocialMedia");
				Button("BtnTwitter", content, 150, -150, "Popup", "OnClickSocialMedia");
				return root;
			});
		}

		/// <summary>A popup with a typed field: a Blocker in front of it all (shown while typing), and
		/// Content/{BtnClose, BtnSubmit, BtnPlayer over TxtPlayer, Cursor}, the buttons sending OnClick to the popup.</summary>
		public static GameObject TypingPopup<T>(string name, int slot, out GameObject content) where T : Component
		{
			var root = Popup<T>(name, slot, out content);
			Tappable("Blocker", root, 0, 0, 768, 1152).transform.localPosition = new Vector3(0, 0, -50);
			Button("BtnClose", content, 250, 350, "Popup");
			Button("BtnSubmit", content, 0, -200, "Popup");
			Button("BtnPlayer", content, 0, 80, "Popup").GetComponent<BoxCollider>().size = new Vector3(400, 80, 10);
			Label("TxtPlayer", content, 0, 80, "", 16);
			Quad("Cursor", content, 0, 80, 4, 40);
			return root;
		}

		private static void ShopScene()
		{
			var root = Root<Shop>("Shop", "Scene");
			var content = ScrollingContent(root);
			Button("BtnRedeemCode", content.transform.Find("TopLayer").gameObject, 250, -540, "Scene", "OnClickBtnRedeemCode", "");
			var slots = Obj("Slots", content, -120, 480);
			foreach (var group in new[] { Obj("Backgrounds", slots), Obj("Powerups", slots) })
				for (int i = 1; i <= 3; i++) Quad(i.ToString(), group, 120 * (i - 1), 0, 86, 86);
			Label("Coins", content, 250, 480);
			var shop = root.GetComponent<Shop>();
			shop.sfxBuy = Audio("sfxBuy", root);
			shop.prefabProduct = Host.MakePrefab(() => Product("Product"));
			shop.prefabProductCharacter = Host.MakePrefab(() =>
			{
				var product = Product("ProductCharacter");
				Button("BtnSelect", product, 120, 0, "Scene", "OnClickCharacter");
				return product;
			});
		}

		private static void TrophiesScene()
		{
			var root = Root<Trophies>("Trophies", "Scene");
			var content = ScrollingContent(root);
			Label("LabelYards", content, -250, 500, "Yards");
			Label("Yards", content, -250, 440);
			Label("LabelYardsNewYork", content, 0, 500, "Yards");
			Label("YardsNewYork", content, 0, 440);
			Label("Coins", content, 250, 440);
			var trophies = root.GetComponent<Trophies>();
			trophies.prefabTrophy = Host.MakePrefab(() => Trophy("Trophy"));
			trophies.prefabContest = Host.MakePrefab(() => Trophy("Contest"));
		}

		private static void TopScoresScene()
		{
			var content = Obj("Content", Root<TopScores>("TopScores", "Scene"));
			// Its texture offset is TopScores' (the Game or Monthly half), not the press animation's.
			Button("BtnToggleCategory", content, 0, 450, "Scene", "OnClickBtnToggleCategory", "").animateOnInput = false;
			Label("TxtNames", content, -150, 200);
			Label("TxtScores", content, 100, 200);
			Label("TxtPlayer", content, 0, -250);
			var buttons = new[] { "BtnFacebook", "BtnTwitter", "BtnHome", "BtnBack" };
			for (int i = 0; i < buttons.Length; i++)
				Button(buttons[i], content, -270 + 180 * i, -450, "Scene", i < 2 ? "OnClickSocialMedia" : "OnClick");
		}

		/// <summary>Shop's and Trophies' Content: ScrollPane (rows stack down from y 300) with its arrows, the bottom masks,
		/// TopLayer/BtnHome, and behind the rows a drag area that starts a scroll.</summary>
		private static GameObject ScrollingContent(GameObject root)
		{
			var content = Obj("Content", root);
			var pane = Obj("ScrollPane", content, 0, 300).Tagged("ScrollPane").Add<ScrollPaneSmoothVertical>();
			var drag = Tappable("ScrollArea", content, 0, 25, 768, 661);
			drag.transform.localPosition = new Vector3(0, 25, 20);
			var scroll = drag.Add<TouchButtonSpriteSheet>();
			scroll.downTargetTag = "ScrollPane";
			scroll.downFunction = "OnScrollStart";
			Quad("MaskBottom", content, 0, -462, 768, 100);
			var accessories = Obj("ScrollPaneAccessories", content);
			Quad("MaskBottom", accessories, 0, -462, 768, 100);
			pane.arrowUp = Quad("ArrowUp", accessories, 0, 330, 60, 30);
			pane.arrowDown = Quad("ArrowDown", accessories, 0, -440, 60, 30);
			Button("BtnHome", Obj("TopLayer", content), -250, -540);
			return content;
		}

		/// <summary>A list row: icon, texts, and the rules above and below it.</summary>
		private static GameObject ListRow(string name)
		{
			var row = Obj(name);
			Quad("Icon", row, -310, 0, 80, 80);
			Label("Label1", row, -200, 35);
			Label("Label2", row, -200, 10);
			Label("Description", row, -40, -15, "", 6);
			Quad("Rule1", row, 0, RowHeight / 2, 768, 2);
			Quad("Rule2", row, 0, -RowHeight, 768, 2);
			return row;
		}

		private static GameObject Product(string name)
		{
			var product = ListRow(name);
			Label("Cost", product, -200, -40);
			Button("BtnBuy", product, 290, 0, "Scene", "OnClickProduct");
			return product;
		}

		private static GameObject Trophy(string name)
		{
			var trophy = ListRow(name);
			Label("Reward", trophy, -200, -40);
			return trophy;
		}
	}
}
