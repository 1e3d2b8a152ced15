using System;
using System.Globalization;
using Coma.UI.Component;
using UnityEngine;

namespace Coma.Utility
{
	/// <summary>
	/// Text helpers for NGUI labels. A localized label keeps its key, arguments or text function in
	/// an SBBUILocalize beside it, so it is written again when the language changes; plain text set
	/// through setText drops them.
	/// </summary>
	public static partial class ZENMETORTextUtil
	{
		public enum TimeFormat
		{
			None,
			Before,
		}

		/// <summary>
		/// Shows the key's text with the arguments formatted in. A null or empty key clears the label.
		/// </summary>
		public static void localize(UILabel label, string key = null, params object[] args)
		{
			if (label == null)
			{
				return;
			}

			getLocalize(label).Set(key, args, null);
		}

		public static void localize(Transform t, string childPath, string key = null, params object[] args)
		{
			localize(t.FindComponent<UILabel>(childPath), key, args);
		}

		/// <summary>
		/// Same as localize on a child, for children that a layout may leave out.
		/// </summary>
		public static void localizeChildNoError(Transform t, string childPath, string key, params object[] args)
		{
			localize(t.FindComponent<UILabel>(childPath, false), key, args);
		}

		/// <summary>
		/// The label is written from the function now and whenever the language changes.
		/// </summary>
		public static void localizeFunc(UILabel label, Func<string> func)
		{
			if (label == null)
			{
				return;
			}

			getLocalize(label).Set(null, null, func);
		}

		public static void localizeFunc(Transform t, string childPath, Func<string> func)
		{
			localizeFunc(t.FindComponent<UILabel>(childPath), func);
		}

		/// <summary>
		/// Localizes the button's label.
		/// </summary>
		public static void localizeButton(UIButton button, string key = null, params object[] args)
		{
			if (button != null)
			{
				localize(button.GetComponentInChildren<UILabel>(), key, args);
			}
		}

		public static void localizeButtonFunc(UIButton button, Func<string> func)
		{
			if (button != null)
			{
				localizeFunc(button.GetComponentInChildren<UILabel>(), func);
			}
		}

		/// <summary>
		/// The text an empty input shows.
		/// </summary>
		public static void localizeDefaultText(UIInput input, string key, params object[] args)
		{
			if (input != null)
			{
				input.defaultText = getText(key, args);
			}
		}

		/// <summary>
		/// Shows the text as it is; the label stops following the language.
		/// </summary>
		public static void setText(UILabel label, string text)
		{
			if (label == null)
			{
				return;
			}

			SBBUILocalize localizer = label.GetComponent<SBBUILocalize>();
			if (localizer != null)
			{
				localizer.Set(null, null, null);
			}
			label.text = text ?? string.Empty;
		}

		public static void setText(Transform t, string childPath, string text)
		{
			setText(t.FindComponent<UILabel>(childPath), text);
		}

		/// <summary>
		/// Digits grouped by thousands, e.g. 1234567 gives "1,234,567".
		/// </summary>
		public static string currencyFormat(long value)
		{
			return value.ToString("#,0", CultureInfo.InvariantCulture);
		}

		public static string currencyFormat(int value)
		{
			return currencyFormat((long)value);
		}

		public static string currencyFormat(float value)
		{
			return currencyFormat((long)value);
		}

		public static string dateFormat(DateTime time)
		{
			return time.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
		}

		public static void setDateFormat(UILabel label, DateTime time)
		{
			setText(label, dateFormat(time));
		}

		public static void setDateTimeFormat(UILabel label, DateTime time)
		{
			setText(label, time.ToString("yyyy.MM.dd HH:mm", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Seconds as hours, minutes and seconds, e.g. 3725 gives "01:02:05"; below zero counts as zero.
		/// </summary>
		public static string timeFormat(int seconds)
		{
			seconds = Math.Max(seconds, 0);
			return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		}

		public static void setTimeFormat(UILabel label, TimeSpan time)
		{
			setText(label, timeFormat((int)time.TotalSeconds));
		}

		/// <summary>
		/// The longest whole unit of the span: days, hours or minutes, e.g. 1 day 5 hours gives the
		/// day text with 1; with TimeFormat.Before it reads as that long ago.
		/// </summary>
		static string spanFormat(TimeSpan span, TimeFormat format)
		{
			string text;
			if (span.TotalDays >= 1)
			{
				text = Localization.Format("UI.Common.Time.Day", (int)span.TotalDays);
			}
			else if (span.TotalHours >= 1)
			{
				text = Localization.Format("UI.Common.Time.Hour", (int)span.TotalHours);
			}
			else
			{
				text = Localization.Format("UI.Common.Time.Minute", Math.Max((int)span.TotalMinutes, 0));
			}

			return format == TimeFormat.Before ? Localization.Format("UI.Common.Time.Before", text) : text;
		}

		public static void setTranscendenceLevel(UILabel label, int level)
		{
			setText(label, level > 0 ? string.Format("+{0}", level) : string.Empty);
		}

		public static string EscapeURL(string text)
		{
			return Uri.EscapeDataString(text ?? string.Empty);
		}

		public static string getText(string key, object[] args)
		{
			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}

			return args == null || args.Length == 0 ? Localization.Get(key) : Localization.Format(key, args);
		}

		static SBBUILocalize getLocalize(UILabel label)
		{
			SBBUILocalize localizer = label.GetComponent<SBBUILocalize>();
			if (localizer == null)
			{
				localizer = label.gameObject.AddComponent<SBBUILocalize>();
			}
			return localizer;
		}
	}
}
