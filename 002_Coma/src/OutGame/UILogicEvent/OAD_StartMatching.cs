/*
 * Four small event payloads for matching and for the info and reward popups, each holding one
 * value set by its constructor.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Coma.OutGame.UILogicEvent
{
	/// <summary>
	/// 매칭 시작
	/// </summary>
	public struct OAD_StartMatching : EventData
	{
		public bool useCash;

		public OAD_StartMatching(bool useCash)
		{
			this.useCash = useCash;
		}
	}

	/// <summary>
	/// 정보팝업(주인공)
	/// </summary>
	public struct OAD_OpenInfoMaster : EventData
	{
		public int masterID;

		/// <summary>
		/// Omitting the argument leaves masterID at 0, the same value a default instance holds.
		/// </summary>
		public OAD_OpenInfoMaster(int masterID = 0)
		{
			this.masterID = masterID;
		}
	}

	/// <summary>
	/// 정보팝업(유닛)
	/// </summary>
	public struct OAD_OpenInfoUnit : EventData
	{
		public int cardID;

		public OAD_OpenInfoUnit(int cardID = 0)
		{
			this.cardID = cardID;
		}
	}

	/// <summary>
	/// 정보팝업(수령)
	/// </summary>
	public struct OAD_OpenRewardReceive : EventData
	{
		/// <summary>
		/// The reward list is stored by reference, not copied.
		/// </summary>
		public List<Data.OAD.RewardManager.RewardData> list;

		public OAD_OpenRewardReceive(List<Data.OAD.RewardManager.RewardData> list)
		{
			this.list = list;
		}
	}
}
