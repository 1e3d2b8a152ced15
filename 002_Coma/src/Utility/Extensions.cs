/*
 * Extension methods that let a helper be called on the value itself, whether a Transform, an int
 * id, a DateTime, a string or a UILabel. Most of them hand their arguments unchanged to one static
 * helper in ToolTipUtil, SBBUIUtil or ZENMETORTextUtil. The texture pair instead finds a UITexture
 * and loads a PNG into it.
 */
using System;
using System.Collections.Generic;
using Coma.Utility;
using UnityEngine;

namespace Coma
{
	/// <summary>
	/// Extension forms of the Utility helpers that read tables, resources or the server's clock.
	/// </summary>
	public static partial class Extensions
	{
		/// <summary>
		/// Works the same as SetChildNGUITexture called with a null child path.
		/// </summary>
		public static void SetNGUITexture(this Transform t, string path)
		{
			t.SetChildNGUITexture(null, path);
		}

		/// <summary>
		/// Shows the PNG resource at the path on the child's UITexture.
		/// </summary>
		public static void SetChildNGUITexture(this Transform t, string childPath, string path)
		{
			UITexture texture = t.FindComponent<UITexture>(childPath);
			// When no UITexture is found, the call does nothing rather than throw.
			if (texture != null)
			{
				texture.mainTexture = ResourceManager.LoadPNG(path);
			}
		}

		/// <summary>
		/// levelTo and gradeTo default to 0 and are passed through as they are.
		/// </summary>
		public static void SetItemInfo(this Transform t, long uid, int levelTo = 0, int gradeTo = 0)
		{
			ToolTipUtil.SetItemInfo(t, uid, levelTo, gradeTo);
		}

		/// <summary>
		/// The stage id is the receiver, so a call reads stageID.findBookIDByStage().
		/// </summary>
		public static int findBookIDByStage(this int stageID)
		{
			return SBBUIUtil.findBookIDByStage(stageID);
		}

		public static int findLastStageIDOfBook(this int bookID)
		{
			return SBBUIUtil.findLastStageIDOfBook(bookID);
		}

		/// <summary>
		/// The time is handed on unchanged, so it should already be in UTC, as the parameter name
		/// says.
		/// </summary>
		public static bool IsInToday(this DateTime utcTime)
		{
			return SBBUIUtil.IsInToday(utcTime);
		}

		public static List<Data.Server.RewardData> parseRewardString(this string rewardString)
		{
			return SBBUIUtil.parseRewardString(rewardString);
		}

		public static void setRemainTime(this UILabel label, DateTime utcEndTime, ZENMETORTextUtil.TimeFormat format = ZENMETORTextUtil.TimeFormat.None, string endText = null)
		{
			ZENMETORTextUtil.setRemainTime(label, utcEndTime, format, endText);
		}

		public static string calculateRemainTime(this DateTime utcEndTime, ZENMETORTextUtil.TimeFormat format = ZENMETORTextUtil.TimeFormat.None, string endText = null)
		{
			return ZENMETORTextUtil.calculateRemainTime(utcEndTime, format, endText);
		}
	}
}
