/*
 * Declares out-game events sent through EventManager, grouped by source. Most are empty structs
 * whose type alone is the signal, so a handler registered for that type learns only that the event
 * happened.
 */
namespace Coma.OutGame.Event
{
	#region Publisher SDK
	public struct PublisherSDKInitialized : EventData
	{
	}

	public struct PublisherSDKInitFailed : EventData
	{
		public string errorDesc;
	}

	/// <summary>
	/// The SDK sets userid after construction.
	/// </summary>
	public struct PublisherAuthenticated : EventData
	{
		public string userid;
	}

	public struct PublisherGoodsListReceived : EventData
	{
	}

	public struct PublisherPaymentSuccess : EventData
	{
		public string payID;
	}
	#endregion

	#region Scene and tutorial
	public struct StartChangeGameScene : EventData
	{
	}

	public struct BeforeSceneChangeByTopBar : EventData
	{
	}

	public struct UIHistoryManagerBeforeGoBack : EventData
	{
	}

	public struct SetTutorialEnd : EventData
	{
	}

	public struct TutorialTitleFinished : EventData
	{
	}

	public struct TutorialGuideFinished : EventData
	{
	}
	#endregion

	#region Lobby data
	public struct RefreshMasterList : EventData
	{
	}

	/// <summary>
	/// Equipment sends this after each item reply it handles, and on receiving it redraws the
	/// equipment slots and the inventory.
	/// </summary>
	public struct RefreshEquipItem : EventData
	{
	}

	public struct RefreshEquipSlot : EventData
	{
	}

	/// <summary>
	/// Synthesis sends this after adding, removing or clearing material slots; addItem sends
	/// nothing when it rejects an item.
	/// </summary>
	public struct Equipment_SynethsisSlotChanged : EventData
	{
	}

	public struct UpdateMineJewelInfo : EventData
	{
	}

	public struct UpdateRankingWarInfo : EventData
	{
	}

	public struct UpdateHistoryInfo : EventData
	{
	}

	public struct UIHistoryManagerDataChanged : EventData
	{
	}
	#endregion

	#region Room and Wi-Fi invitation
	public struct RoomConnectedToServer : EventData
	{
	}

	public struct RoomFailedToConnect : EventData
	{
	}

	public struct RoomDisconnectedFromServer : EventData
	{
	}

	public struct StartMasterSelect : EventData
	{
	}

	public struct WifiInviteStatusUpdate : EventData
	{
	}

	public struct WifiInviteAllRefused : EventData
	{
	}

	public struct WifiInviteTimeout : EventData
	{
	}

	public struct WifiInviteClosed : EventData
	{
	}
	#endregion
}
