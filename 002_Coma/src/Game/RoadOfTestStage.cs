/*
 * Runs a Road of Test stage on top of the normal stage. Field master slots are filled from the
 * playing master list held in RoadOfTestGlobals. An allied master that dies is replaced by the
 * next candidate through a network spawn request. SpawnReserverMaster records the new master's
 * name, and OnCharacterCreated pairs the matching created master with the dead one. The stage ends
 * when every player is lost or when the last step is cleared, and roadoftest string events
 * complete a step or move to the next one.
 */
using UnityEngine;
using Coma.Data;
using Coma.Game.Event;
using Coma.Network;
using Coma.OutGame.RoadOfTest;

namespace Coma.Game {
public class RoadOfTestStage : NormalStage
{
	Master deadMaster;
	string spawnedMaster;

	public override Type type{
		get{ return Type.RoadOfTest; }
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		EventManager.Add<StringValue>(OnStringValue);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() {
		base.Start();
	}

	/// <summary>
	/// Prepares the masters.
	/// </summary>
	protected override void PrepareMasters(){
		var elem = GetComponent<FieldMasters>();
		if(elem == null)return;

		var masterList = RoadOfTestGlobals.gameData.getPlayingMaster();

		// Slot n takes the n-th playing master, and that master's entry in GameManager's list is
		// swapped to index n so both lists share order. Example: playing [A, B] with GameManager
		// [B, A]: at n=0, A is found at index 1 and swapped to 0; at n=1, B is already at index 1.
		for(int n=0;n<elem.elements.Length;n++){
			if(n<masterList.Count){

				Coma.Data.GameManager.Master master = Coma.Data.GameManager.Instance.masters.Find(x=>x.master_sid==masterList[n]);
				int fromIndex = Coma.Data.GameManager.Instance.masters.FindIndex(x=>x.master_sid==masterList[n]);

				if(master!=null){
					Coma.Data.Master m = Coma.Data.Master.Get(master.master_sid);

					elem.elements[n].ownerAUID = master.owner.uid;
					elem.elements[n].stars     = master.star_grade;
					elem.elements[n].level     = master.level;
					elem.elements[n].actor.uri = string.Format("Assets/Resources/{0}.prefab", m.GetCostumePrefab());

					if(fromIndex!=n){

						Coma.Data.GameManager.Instance.masters.Swap(fromIndex, n);
					}

					continue;
				}
			}
			// Reached when no playing master exists for this slot or it is missing from
			// GameManager's list; non-regular slots are then emptied and regular ones keep their
			// setup.
			if(!elem.elements[n].regular) elem.elements[n] = null;
		}
	}

	/// <summary>
	/// Response ActorDead Event
	/// </summary>
	protected override void OnActorDeadEvent(ActorDead data){

		var target = (Character)data.target;
		if(target is Master) {
			var t = (Master)target;
			// Only allied masters get a reserve; deadMaster is stored even when no replacement is
			// spawned.
			if(t.camp == Actor.Camp.Allies) {
				SpawnReserverMaster( t );
				deadMaster = t;
			}
		}

		// The step result is calculated before the result is shown, on both the loss and the win
		// path.
		if(field.players.Count==0){

			RoadOfTestGlobals.gameData.endStepForCalculate();

			DoFinish(Data.UIStageResult.Lose, new Actor[]{(Character)data.target});

		}else if( fsm != null && fsm.IsState(State.Play) && RoadOfTestGlobals.gameData.isLastStep() && CheckClearConditions()){

			// A win needs the play state, the last step and the clear check together.
			RoadOfTestGlobals.gameData.endStepForCalculate();

			DoFinish(Data.UIStageResult.Win, new Actor[]{(Character)data.sender, (Character)data.target});
		}
	}

	/// <summary>
	/// Raises the character created event.
	/// </summary>
	protected override void OnCharacterCreated(global::Coma.Game.Event.CharacterCreated created) {
		base.OnCharacterCreated(created);

		var master = created.character as Master;

		// Matches by substring: the created master's lowercased name must appear in the name saved
		// by SpawnReserverMaster. Both fields are then cleared, so only the first match is paired.
		if(master != null
				&& deadMaster != null
				&& !string.IsNullOrEmpty(spawnedMaster) 
				&& spawnedMaster.Contains(master.name.ToLower()) ) {

			EventManager.Send(new ReserveMasterSpawn(deadMaster, master) );

			deadMaster = null;
			spawnedMaster = null;
		}
	}

	/// <summary>
	/// Spawns the reserver master.
	/// </summary>
	/// <param name="deadMaster">Dead master.</param>
	void SpawnReserverMaster(Master deadMaster){
		// A candidate id of 0 means no reserve is left, and spawnedMaster is left unchanged.
		int masterSId = RoadOfTestGlobals.gameData.getNextCandidateMaster(deadMaster.name);
		if(masterSId == 0 )return;

		var dcChar = Data.DataManager.Instance.FindMaster(masterSId);
		if(dcChar == null)return;

		var data = dcChar.GetMaster();

		// The slot is reassigned in GameManager before the spawn request, and the new actor takes
		// the dead master's position, rotation, camp, field id, logic type and slot.
		Data.GameManager.Instance.SetMaster(deadMaster.slotIndex, dcChar, Data.DataManager.Instance.items, Data.DataManager.Instance.accountInfo.uid);

		LanManager.Instance.RequestSpawnActor(new SpawnMaster() { 
			prefabPath = data.GetCostumePrefab(),
			position = deadMaster.transform.position, rotation = deadMaster.transform.rotation,
			camp = deadMaster.camp, grade = Actor.Grade.Master,
			fieldID = deadMaster.fieldID,
			level = dcChar.lv,
			group = data.groupID,
			stars = dcChar.star_grade,
			logic = deadMaster.logic.GetType().Name,
			slotIndex = deadMaster.slotIndex,
			ownerAUID = (Data.DataManager.Instance.accountInfo.uid),
			immediatelyPlay = true, remainDeadbody = true
		});

		spawnedMaster = data.name.ToLower();
	}

	/// <summary>
	/// Stepcompleted.
	/// </summary>
	void stepCompleted(){
		RoadOfTestGlobals.gameData.endStepForCalculate();

		// EndRoadOfTest is sent as a ServerResponsed event only when stepComplete invokes this
		// callback.
		RoadOfTestGlobals.gameData.stepComplete(()=>{
			EventManager.Send(new ServerResponsed(CMMCMsgType.EndRoadOfTest));
		});
	}

	/// <summary>
	/// Gotos the next step.
	/// </summary>
	void gotoNextStep(){
		RoadOfTestGlobals.gameData.gotoNextStep();
	}

	void OnStringValue(StringValue e){
		// On the last step these events are ignored. Otherwise only id roadoftest with exactly one
		// value is handled.
		if(RoadOfTestGlobals.gameData.isLastStep()) return;
		if(e.id.Equals("roadoftest") && e.values.Length == 1) {
			if(e.values[0].Equals("round_complete")) {
	        	stepCompleted( );
			}else if(e.values[0].Equals("goto_next")) {
	        	gotoNextStep( );
			}
        }
	}
}

}//namespace
