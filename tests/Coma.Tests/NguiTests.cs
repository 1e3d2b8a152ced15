using System.Text;
using Coma.Game;
using Coma.OutGame.Visit;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Coma.Tests
{
	// The project's screens driven through the NGUI and iTween stand-in, as the player's click command drives them.
	public class NguiTests
	{
		[Fact]
		public void ClickingTheSlideMenuButtonSlidesTheMenuOpenAndShutOverFrames()
		{
			Host.Reset();
			SlideMenu menu = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UI/SlideMenu"))).GetComponent<SlideMenu>();
			menu.uiElements.tweenShowX = 300f;
			menu.uiElements.tweenTime = 0.5f;
			SlideMenu.UIElements ui = menu.uiElements;
			Transform target = ui.tweenTarget.transform;

			Assert.True(UICamera.Click(ui.button.gameObject));
			Assert.True(ui.GameObject_select.activeSelf && !ui.GameObject_deselect.activeSelf);
			Host.RunFor(0.25f);
			// With a 300 offset over 0.5 s, the target must be at least halfway at 0.25 s but not
			// yet at 300.
			Assert.InRange(target.localPosition.x, 150f, 299f);
			Host.RunFor(0.3f);
			// By now 0.55 s has passed, beyond the tween time, so the target rests exactly at 300.
			Assert.Equal(300f, target.localPosition.x);

			UICamera.Click(ui.button.gameObject);
			Host.RunFor(0.6f);
			Assert.Equal(0f, target.localPosition.x);
			Assert.True(!ui.GameObject_select.activeSelf && ui.GameObject_deselect.activeSelf);
		}

		[Fact]
		public void FloatingTextShowsItsKeyInTheChosenLanguageAndGoesWhenItsTweenEnds()
		{
			Host.Reset();
			// The quoted field keeps its comma and reads its doubled quote as one quote, giving
			// Combo, "x2".
			Localization.LoadCSV(Encoding.UTF8.GetBytes("KEY,en,kr\r\nUI.Combo,\"Combo, \"\"x2\"\"\",콤보\r\n"));
			Localization.language = "en";
			ShowText text = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("Game/ShowText"))).GetComponent<ShowText>();
			text.gameObject.AddComponent<UIRoot>();
			text.tween = text.gameObject.AddComponent<TweenScale>();

			text.Show("UI.Combo", 0.5f, Color.red);
			Assert.Equal("Combo, \"x2\"", text.label.text);
			Localization.language = "kr";
			Assert.Equal("콤보", text.label.text);
			text.Show("UI.Missing", 0.5f, Color.red);
			// A key missing from the table is shown as the key itself.
			Assert.Equal("UI.Missing", text.label.text);

			Host.RunFor(0.4f);
			Assert.True(text != null);
			Host.RunFor(0.2f);
			// Unity's overloaded equality makes a destroyed object equal null, so the text went
			// between 0.4 s and 0.6 s.
			Assert.True(text == null);
		}
	}
}
