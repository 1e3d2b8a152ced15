/*
 * Event data with no fields: each class is only a signal that a step of the stage flow or of the
 * result screen has happened. A listener learns everything from the type alone.
 */
namespace Coma.Game.Event
{
	#region StageEvent
	// Stage flow: Ready, Intro and Outro starts, the result screen start.
	public class ReadyStart : EventData
	{
	}

	public class IntroStart : EventData
	{
	}

	public class OutroStart : EventData
	{
	}

	public class GameResultStartWin : EventData
	{
	}

	public class GameResultStartLose : EventData
	{
	}

	public class UIWasLoaded : EventData
	{
	}

	/// <summary>
	/// These carry no actors; a listener that needs them looks them up itself.
	/// </summary>
	public class AllSpawned : EventData
	{
	}

	public class AllMasterRevive : EventData
	{
	}

	public class AllMasterRevived : EventData
	{
	}

	public class DialogFinished : EventData
	{
	}

	public class BossWarningFinished : EventData
	{
	}

	public class CloseCoreSplash : EventData
	{
	}

	public class StopCoreSplash : EventData
	{
	}

	public class DebugResetActorSkills : EventData
	{
	}

	public class ChestItemTakenCompleteEvent : EventData
	{
	}

	public class TreasureHunter_ExitCountdown : EventData
	{
	}

	public class RoadOfTest_UpdateUI : EventData
	{
	}

	public class AbyssNest_WaveEndRewardReceived : EventData
	{
	}
	#endregion

	#region ResultEvent
	/// <summary>
	/// Signals of the result screen, kept apart from the stage ones.
	/// </summary>
	public class InGameResult_BookClearEffectClosed : EventData
	{
	}

	public class InGameResult_StartUnexceptedMission : EventData
	{
	}
	#endregion
}
