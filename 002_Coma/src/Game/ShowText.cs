/*
 * Plays a text popup: Show sets the label's text and colors and the tween's duration, and the
 * object is destroyed once that tween finishes.
 */
using UnityEngine;

namespace Coma.Game {
	public class ShowText : MonoBehaviour
	{
		public UILabel label;
		public UITweener tween;

		void Awake()
		{
			transform.ReplayTweeners();
		}

		public void Show(string text, float duration, Color color)
		{
			// This single-color overload uses the same color for both gradient ends and for the
			// shadow.
			Show(text, duration, color, color, color);
		}
		public void Show(string text, float duration, Color gradientTop, Color gradientBottom, Color shadow)
		{
			label.localize(text);
			label.gradientTop = gradientTop;
			label.gradientBottom = gradientBottom;
			label.effectColor = shadow;
			tween.duration = duration;
			EventDelegate.Set(tween.onFinished, OnFinished);
			transform.ReplayTweeners();
		}

		void OnFinished()
		{
			DestroyImmediate(gameObject);
		}
	}
}
