using System;
using CommonDataClass;
using Coma.OutGame;

namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 길드 팝업에서 기부 CCU 선택이 바뀔 때
	/// </summary>
	public struct Guild_ItemSellDataChanged : EventData
	{
		/// <summary>
		/// 선택 타입
		/// </summary>
		public Type type;

		/// <summary>
		/// Ctor
		/// </summary>
		public Guild_ItemSellDataChanged(Type type)
		{
			// Only the kind of change is sent; receivers re-read the selection themselves.
			this.type = type;
		}

		/// <summary>
		/// 선택 타입
		/// </summary>
		public enum Type
		{
			Add,
			AddMany,
			Remove,
			RemoveAll,
			Reset,
		}
	}
}
