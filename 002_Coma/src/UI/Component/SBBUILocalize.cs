using System;
using Coma.Utility;
using UnityEngine;

namespace Coma.UI.Component
{
	/// <summary>
	/// Keeps the UILabel beside it localized: the key's text with its arguments, or the text of a
	/// function, written when it is set and again when it is enabled or the language changes
	/// (Localization sends OnLocalize), unless it is disabled.
	/// </summary>
	public class SBBUILocalize : MonoBehaviour
	{
		[SerializeField]
		private string key;
		private object[] args;
		private Func<string> func;

		public string Key
		{
			get { return key; }
			set { Set(value, null, null); }
		}

		/// <summary>
		/// Writes the label now; an empty key with no function clears it and leaves later text alone.
		/// </summary>
		public void Set(string key, object[] args, Func<string> func)
		{
			this.key = key;
			this.args = args;
			this.func = func;

			UILabel label = GetComponent<UILabel>();
			if (label != null)
			{
				label.text = func != null ? func() : ZENMETORTextUtil.getText(key, args);
			}
		}

		void OnEnable()
		{
			OnLocalize();
		}

		void OnLocalize()
		{
			if (enabled && (func != null || !string.IsNullOrEmpty(key)))
			{
				Set(key, args, func);
			}
		}
	}
}
