/*
 * Tests for the project's UI and utility helpers: labels that re-localize when the language
 * changes, radio button text, currency formatting, a scroll view that recycles its rows, scene
 * parameters, transform child helpers and flag enum checks. Each test builds its own objects and
 * relies on the host state and two-language table that the constructor sets up.
 */
using System.Collections.Generic;
using System.Text;
using Coma.Game;
using Coma.OutGame;
using Coma.UI.Component;
using Coma.Utility;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class UiHelperTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test starts from Host.Reset with a
		/// table holding two keys in English and Korean, and with English selected.
		/// </summary>
		public UiHelperTests()
		{
			Host.Reset();
			Localization.LoadCSV(Encoding.UTF8.GetBytes("KEY,English,Korean\nUI.Hello,Hello {0},Annyeong {0}\nUI.Bye,Bye,Jalga\n"), true);
			Localization.language = "English";
		}

		/// <summary>
		/// Creates a named GameObject, parents it under parent when one is given, and returns the
		/// newly added component.
		/// </summary>
		static T Make<T>(string name, GameObject parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.parent = parent.transform;
			}
			return go.AddComponent<T>();
		}

		[Fact]
		public void ShowTextIsLocalizedAgainWhenTheLanguageChangesUntilPlainTextReplacesIt()
		{
			UIRoot root = Make<UIRoot>("UI Root");
			ShowText show = Make<ShowText>("text", root.gameObject);
			show.label = Make<UILabel>("label", show.gameObject);
			show.tween = show.gameObject.AddComponent<TweenAlpha>();

			// Showing a key makes the label follow the language, so the switch to Korean
			// re-localizes it to "Jalga".
			show.Show("UI.Bye", 1f, Color.white);
			Assert.Equal("Bye", show.label.text);
			Localization.language = "Korean";
			Assert.Equal("Jalga", show.label.text);

			show.label.localize("UI.Hello", 3);
			Assert.Equal("Annyeong 3", show.label.text);
			// Plain text ends localization, so the label keeps "plain" when the language changes
			// back to English.
			show.label.setText("plain");
			Localization.language = "English";
			Assert.Equal("plain", show.label.text);
			// A null key leaves the label empty rather than keeping the old text.
			show.label.localize(null);
			Assert.Equal(string.Empty, show.label.text);
		}

		[Fact]
		public void RadioButtonFixedTextStopsItsLocalizerAndAKeyStartsItAgain()
		{
			UIRoot root = Make<UIRoot>("UI Root");
			GameObject buttonObject = new GameObject("radio");
			buttonObject.transform.parent = root.transform;
			buttonObject.AddComponent<UIButton>();
			buttonObject.AddComponent<UIToggle>();
			Make<UILabel>("label", buttonObject).gameObject.AddComponent<SBBUILocalize>();
			RadioButton radio = buttonObject.AddComponent<RadioButton>();

			radio.localizeKey = "UI.Bye";
			Assert.Equal("Bye", radio.text);
			// Assigning fixed text stops the label's localizer, and assigning a key again restarts
			// it in the current language, Korean.
			radio.text = "fixed";
			Localization.language = "Korean";
			Assert.Equal("fixed", radio.text);
			radio.localizeKey = "UI.Bye";
			Assert.Equal("Jalga", radio.text);
		}

		[Fact]
		public void CurrencyFormatGroupsDigitsByThousands()
		{
			// The formatter works both as a static call and as an extension on long, and a
			// negative value keeps its sign before the first group.
			Assert.Equal("1,234,567", ZENMETORTextUtil.currencyFormat(1234567));
			Assert.Equal("-1,000", (-1000L).currencyFormat());
		}

		[Fact]
		public void ScrollViewMakesOnlyTheShownItemsAndReusesThemWhenScrolled()
		{
			SBBUIScrollView list = Make<SBBUIScrollView>("list");
			UIPanel panel = list.gameObject.AddComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.SoftClip;
			panel.baseClipRegion = new Vector4(0f, 0f, 200f, 300f);
			list.__UI_ItemRenderer = new GameObject("row");
			list.rowCount = 2;
			List<int> shown = new List<int>();
			int ends = 0;
			list.onInitializeItem = (go, index) => { shown.Add(index); go.name = index.ToString(); };
			list.onScrollEnd = () => ends++;

			// With the 300-high clip region and two items per row, nine data items produce only
			// six item objects, indices 0 to 5.
			list.SetDataCount(9);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, shown);
			Assert.Equal(6, list.transform.childCount);

			shown.Clear();
			// An index past the end scrolls to the last items and fires onScrollEnd once. The
			// reused objects show items 4 to 8, and the sixth object, with no item left for it, is
			// hidden.
			list.scrollToIndex(99);
			Assert.Equal(new[] { 4, 5, 6, 7, 8 }, shown);
			Assert.Equal(1, ends);
			Assert.False(list.transform.GetChild(5).gameObject.activeSelf);

			shown.Clear();
			// Without clipping, a refresh initializes every one of the nine items.
			panel.clipping = UIDrawCall.Clipping.None;
			list.Refresh(false);
			Assert.Equal(10, list.transform.childCount);
			Assert.Equal(9, shown.Count);
		}

		[Fact]
		public void SceneParamReadsAStoredEnumAsItsNumberAndAMissingKeyAsTheDefault()
		{
			// An enum stored in the parameters is read back as its integer value.
			SceneParam param = new SceneParam { { "Mode", CommonDataClass.GameModeType.RAID }, { "FromLogin", true } };
			Assert.Equal((int)CommonDataClass.GameModeType.RAID, param.Get<int>("Mode"));
			Assert.True(param.Get<bool>("FromLogin"));
			Assert.False(param.Contains("StageID"));
			Assert.Equal(7, param.Get("StageID", 7));
		}

		[Fact]
		public void ChildHelpersFollowPathsAndRemoveAllChildEmptiesAtOnce()
		{
			GameObject root = new GameObject("root");
			GameObject stars = new GameObject("stars");
			stars.transform.parent = root.transform;
			Make<UISprite>("star", stars);
			root.transform.SetChildActive("stars/star", false);
			Assert.False(root.transform.Find("stars/star").gameObject.activeSelf);
			root.transform.SetChildSpriteName("stars/star", "star_on");
			Assert.Equal("star_on", root.transform.FindComponent<UISprite>("stars/star").spriteName);
			// With false as the last argument, a missing path gives null.
			Assert.Null(root.transform.FindComponent<UILabel>("stars/none", false));

			root.transform.RemoveAllChild();
			Assert.Equal(0, root.transform.childCount);
		}

		[Fact]
		public void FlagTestsCompareBits()
		{
			Power.Flags flags = Power.Flags.Tick | Power.Flags.Reflect;
			Assert.True(flags.Has(Power.Flags.Tick));
			// HasNot is true here because Attack is not set, even though Tick is.
			Assert.True(flags.HasNot(Power.Flags.Tick | Power.Flags.Attack));
			Assert.True(flags.HasAnyone(Power.Flags.Attack, Power.Flags.Reflect));
			Assert.False(flags.HasAnyone(Power.Flags.Attack, Power.Flags.Skill));
			Assert.Equal(Power.Flags.Tick, ((int)Power.Flags.Tick).ToEnum<Power.Flags>());
		}
	}
}
