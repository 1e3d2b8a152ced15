using Coma.Utility;
using UnityEngine;
using Xunit;

namespace Coma.Tests
{
	public class ToolTests
	{
		// What the project logs through its Debug wrapper and its Console reaches the engine's log, and a
		// scene's SBLogCallback lists it on screen in the colour of its kind; the compiled-out Log shows nothing.
		[Fact]
		public void TheProjectsLogsAreListedOnScreenInTheirColours()
		{
			StageTests.Reset();
			UITextList list = new GameObject("LogcallbackTextList").AddComponent<UITextList>();
			list.textLabel = list.gameObject.AddComponent<UILabel>();
			new GameObject("log").AddComponent<SBLogCallback>();
			Host.RunFrames(1);

			global::Debug.Log("hidden");
			global::Debug.LogError("boom");
			Console.Warning("{0} left", 2);
			Application.RegisterLogCallback(null);
			Assert.Equal("[a00000]boom[-]\n[ffff66]2 left[-]", list.textLabel.text);
		}
	}
}
