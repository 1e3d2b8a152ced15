/*
 * Runs a raid stage. During play, losing every allied master ends the stage as a loss, and a
 * boss-grade death that leaves no bosses on the field ends it as a win. Intro start and end events
 * add and remove the iTween camera fade, and destroying the stage removes it too. The fade and
 * boss-animator helpers are public for other scripts to call.
 */
using UnityEngine;
using Coma.Game.Event;

namespace Coma.Game {
public class RaidStage : Stage
{
	public Animator bossAnimator;
	public override Type type{
		get{ return Type.Raid; }
	}

	/// <summary>
	/// True when there is no field, no boss list or no boss left, so a missing field or list also
	/// counts as cleared.
	/// </summary>
	bool CheckClearConditions(){
		return field == null
				|| field.bosses == null
				|| field.bosses.Count == 0
				;
	}

	protected override void OnActorDeadEvent(ActorDead data){
		// A wipe is checked first. If both conditions hold in one event, only the loss is reported.
		if(field.masters.Count==0 && fsm != null && fsm.IsState(State.Play)){
			DoFinish(Data.UIStageResult.Lose, new Actor[]{(Character)data.target});
			return;
		}

		if( fsm != null
				&& fsm.IsState(State.Play) 
				&& data.target.instance != null
				&& data.target.instance.grade == Actor.Grade.Boss
				&& CheckClearConditions()
			){
			DoFinish(Data.UIStageResult.Win, new Actor[]{(Character)data.target});
		}
	}


	protected override void Awake(){
		base.Awake();
		EventManager.Add<IntroStart>(OnIntroStart);
		EventManager.Add<IntroEnd>(OnIntroEnd);
	}

	void OnIntroStart(IntroStart data){
		iTween.CameraFadeAdd();
	}
	
	void OnIntroEnd(IntroEnd data){
		iTween.CameraFadeDestroy();
	}

	protected override void OnDestroy(){
		base.OnDestroy();
		iTween.CameraFadeDestroy();
	}

	/// <summary>
	/// Fades from full black (opacity 1) to clear over time seconds; SetFadeOutBlack runs the other
	/// way.
	/// </summary>
	public void SetFadeInBlack(float time){
		iTween.CameraFadeFrom(1, time);
	}

	public void SetFadeOutBlack(float time){
		iTween.CameraFadeTo(1, time);
	}

	public void PlayBossAnimation(string key){
		if(bossAnimator != null) bossAnimator.SetBool(key, true);
	}

	public void StopBossAnimation(string key){
		if(bossAnimator != null) bossAnimator.SetBool(key, false);
	}

}

}//namespace
