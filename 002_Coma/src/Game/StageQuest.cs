/*
 * Tracks up to three stage quests read from the stage and quest tables and reports whether each is
 * cleared. Start registers each check function under its command name, then loads the stage row
 * and adds each quest row it finds, subscribing a handler for that quest's event name. When such
 * an event arrives, its handler stores the event and, where relevant, the actor, then CheckQuest
 * re-evaluates the quests bound to that event name and broadcasts UpdateStageQuest. Start must run
 * before events arrive, and OnDestroy drops the quests and unsubscribes this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Coma.Game.Event;

namespace Coma.Game {


public class StageQuest
{
	
	/// <summary>
	/// Cast from the table's integer achieveOperator in declaration order, Equal 1 up to LessEqual
	/// 6; None or any other value leaves the quest uncleared.
	/// </summary>
	public enum Compare {
		None,
		Equal,
		NotEqual,
		Greater,
		Less,
		GreaterEqual,
		LessEqual
	}

	public class QuestData{
		/// <summary>
		/// Starts at the table's startValue and is overwritten on every check of its event, so a
		/// cleared quest can become uncleared again.
		/// </summary>
		public bool cleared;
		public Coma.Data.StageQuestTable table;
	}

	/// <summary>
	/// Follows stageQuestID01 to 03, but missing rows are skipped, so a later quest moves into a
	/// lower slot.
	/// </summary>
	List< QuestData > quests = new List< QuestData >();

	/// <summary>
	/// Maps a table command name to a check that takes the row's achieveParameter and returns a
	/// number compared with the row's value.
	/// </summary>
	Dictionary<string, System.Func<int, int> > functions = new Dictionary<string, System.Func<int, int>>();

	SceneManager scene;
	Stage mode;
	Field field;

	/// <summary>
	/// Set by a handler and reset after each CheckQuest, so checks reading eventData or lastActor
	/// return 0 outside their own event.
	/// </summary>
	EventData eventData;
	Actor lastActor;

	public StageQuest(){
    }

	public  List< QuestData > QuestList{
		get{ 
			return quests;
		}
	}

	/// <summary>
	/// Start the specified stage.
	/// </summary>
	/// <param name="stage_sid">Stage.</param>
	public void Start(int stage_sid, Stage mode){
		field = Field.instance;
		this.mode = mode;
		if(this.mode != null) scene = this.mode.transform.parent.GetComponent<SceneManager>();
		functions["GetPlayersCount"] = GetPlayersCount;
		functions["IsWin"] = IsWin;
		functions["GetActorCount"] = GetActorCount;
		functions["GetActorFieldID"] = GetActorFieldID;
		functions["GetPlayTime"] = GetPlayTime;
		functions["GetMasterTypeCount"] = GetMasterTypeCount;
		functions["FindMaster"] = FindMaster;
		functions["IsSoloMaster"] = IsSoloMaster;
		functions["GetSkillType"] = GetSkillType;
		functions["GetCamp"] = GetCamp;
		functions["GetCreepKillCount"] = GetCreepKillCount;
		functions["GetMaxKillCombo"] = GetMaxKillCombo;
		functions["GetKillCount"] = GetKillCount;
		functions["GetDeathCount"] = GetDeathCount;
		functions["GetChestTaken"] = GetChestTaken;
		functions["GetTowerHealth"] = GetTowerHealth;
		functions["GetTowerCount"] = GetTowerCount;
		functions["GetObjectiveCount"] = GetObjectiveCount;

		var stage_table = Coma.Data.StageTable.Get(stage_sid);

		// With no stage row no quests are added, so no event listener is set and CheckQuest never
		// runs.
		if(stage_table == null)return;

		SetQuest(stage_table.stageQuestID01);
		SetQuest(stage_table.stageQuestID02);
		SetQuest(stage_table.stageQuestID03);
		
	}

	public void OnDestroy() {
		quests.Clear();
		EventManager.Remove(this);
	}

	/// <summary>
	/// Sets the quest.
	/// </summary>
	/// <param name="quest_sid">Quest_sid.</param>
	void SetQuest(int quest_sid){

		var table = Coma.Data.StageQuestTable.Get(quest_sid);



		if(table==null)return;

		SetEventListner(table);
		var data = new QuestData();
		data.cleared = table.startValue;
		data.table = table;
		quests.Add(data);
	}

	/// <summary>
	/// Sets the event listner.
	/// </summary>
	/// <param name="quest">Quest.</param>
	void SetEventListner(Coma.Data.StageQuestTable quest){
		// An unknown event name gets no listener, so that quest keeps its startValue. ActorDead
		// and PlayerDead rows both listen to ActorDead through different handlers.
		switch(quest.eventName){
			case "IntroStart":
				EventManager.Add<IntroStart>(OnIntroStart);
				break;
			case "Outro":
				EventManager.Add<OutroStart>(OnOutroStart);
				break;
			case "ActorSkillChanged":
				EventManager.Add<ActorSkillActivated>(ActorSkillActivated);
				break;
			case "ActorDead":
				EventManager.Add<ActorDead>(OnActorDead);
				break;
			case "PlayerDead":
				EventManager.Add<ActorDead>(OnPlayerDead);
				break;
			case "ItemTakenEvent":
				EventManager.Add<ItemTakenEvent>(OnItemTakenEvent);
				break;
			case "DefenseUI":
				EventManager.Add<DefenseUI>(OnDefenseUI);
				break;
		}
	}

	/// <summary>
	/// Gets the players count.
	/// </summary>
	/// <returns>The players count.</returns>
	/// <param name="param">Parameter.</param>
	public int GetPlayersCount(int param){
		return Data.GameManager.Instance.GetMyMasters().Count;
	}

	/// <summary>
	/// Determines whether this instance is win.
	/// </summary>
	/// <returns><c>true</c> if this instance is win; otherwise, <c>false</c>.</returns>
	/// <param name="param">Parameter.</param>
	int IsWin(int param){
		if(mode != null && mode.stageResult==Coma.Data.UIStageResult.Win) return 1;
		return 0;
	}

	int GetActorCount(int param){
		// param 1 counts enemies and 3 counts neutrals, both without props; 2 counts players; any
		// other value gives 0.
		if( param == 1 && field.enemies != null ) {
			return field.enemies.FindAll(e => e.grade != Actor.Grade.Prop).Count;
		}
		else if(param == 2 && field.players != null) {
			return field.players.Count;
		}
		else if(param == 3 && field.neutrals != null) {
			return field.neutrals.FindAll(e => e.grade != Actor.Grade.Prop).Count;
		}
		return 0;
	}

	int GetActorFieldID(int param){
		// Compares the field id string with param's decimal text, so param 12 matches fieldID
		// "12".
		if(lastActor != null) return lastActor.fieldID.Equals( param.ToString() ) ? 1 : 0;
		return 0;
	}

	int GetPlayTime(int param){
		if(mode==null)return 0;
		// Each operand is truncated to int separately: playTime 180.0 and gameTime 45.7 give 180 -
		// 45 = 135.
		return (int)mode.modeAttributes.play.playTime-(int)GUI.GameScene.Instance.gameTime;
	}

	int GetMasterTypeCount(int param){
		int count = 0;
		var masters = Data.GameManager.Instance.GetMyMasters();
		for(int i=0;i<masters.Count;i++){
			var master = masters[i];
			if(((Data.GameManager.Master)master).GetData().type == param) count++;
		}
		return count;
	}

	int FindMaster(int param){
		var find = Data.GameManager.Instance.GetMyMasters().Find(e => e.master_sid == param);
		return find==null ? 0 : 1;
	}

	int IsSoloMaster(int param){
		// GetPlayersCount ignores param, so this is 1 only when the player has exactly one master
		// and its sid equals param.
		if( FindMaster(param) == 1 && GetPlayersCount(param)==1 ) return 1;
		return 0;
	}

	int GetSkillType(int param){
		if(eventData != null && eventData is Coma.Game.Event.ActorSkillActivated
				&& param == ((ActorSkillActivated) eventData).index
			) return 1;
		return 0;
	}

	int GetCamp(int param){
		if(lastActor != null) {
			// Camp codes here are 1 enemies, 2 allies and 3 neutral.
			switch(lastActor.camp){
				case Actor.Camp.Allies:
					if(param == 2) return 1;
					break;
				case Actor.Camp.Enemies:
					if(param == 1) return 1;
					break;
				case Actor.Camp.Neutral:
					if(param == 3) return 1;
					break;
			}
		}
		return 0;
	}

	int GetCreepKillCount(int param){
		if(mode != null && mode is PvpStage){
			PvpStage stage = mode as PvpStage;
			return stage.creepKillCount;
		}
		return 0;
	}

	int GetMaxKillCombo(int param){
		if(mode != null && mode is PvpStage){
			PvpStage stage = mode as PvpStage;
			return stage.maxKillCombo;
		}
		return 0;
	}

	int GetKillCount(int param){
		if(mode != null && mode is PvpStage){
			PvpStage stage = mode as PvpStage;
			// param 2 reads teamInfo[0] and param 1 reads teamInfo[1]; other values and non-PvP
			// stages give 0. GetDeathCount uses the same mapping.
			if(param==2) {
				return stage.result.teamInfo[ 0 ].totalKill;
			}else if(param==1) {
				return stage.result.teamInfo[ 1 ].totalKill;
			}
		}
		return 0;
	}

	int GetDeathCount(int param){
		if(mode != null && mode is PvpStage){
			PvpStage stage = mode as PvpStage;
			if(param==2) {
				return stage.result.teamInfo[ 0 ].totalDeath;
			}else if(param==1) {
				return stage.result.teamInfo[ 1 ].totalDeath;
			}
		}
		return 0;
	}

	int GetChestTaken(int param){
		if(mode != null && mode is NormalStage){
			NormalStage stage = mode as NormalStage;
			return stage.chestTaken;
		}
		return 0;
	}

	int GetTowerHealth(int param){
		if(eventData != null && eventData is DefenseUI) return ((DefenseUI)eventData).towerHP ;
		return 0;
	}

	int GetTowerCount(int param){
		if(mode != null && mode is PvpStage){
			var pvpStage = mode as PvpStage;
			Stage.Objective[] objs = null;
			// Here param 1 selects allied objectives and 2 enemy ones; any other value leaves objs
			// null and returns 0.
			if(param==1){
				objs = pvpStage.GetObjectives(Actor.Camp.Allies);
			}else if(param==2){
				objs = pvpStage.GetObjectives(Actor.Camp.Enemies);
			}

			if(objs == null) return 0; 
			
			int c = 0;
			for(int i=0;i<objs.Length;i++){
				for(int j=0;j<objs[i].towers.Length;j++){
					var t = objs[i].towers[j];
					// Counts only living towers of type Tower, while GetObjectiveCount counts
					// living towers of any type.
					if(t != null && t.towerAttributes.type == Tower.Type.Tower && t.alive) c++;
				}
			}
			return c;
		}
		return 0;
	}

	int GetObjectiveCount(int param){
		if(mode != null && mode is PvpStage){
			var pvpStage = mode as PvpStage;
			Stage.Objective[] objs = null;
			if(param==1){
				objs = pvpStage.GetObjectives(Actor.Camp.Allies);
			}else if(param==2){
				objs = pvpStage.GetObjectives(Actor.Camp.Enemies);
			}
			if(objs == null) return 0; 
			
			int c = 0;
			for(int i=0;i<objs.Length;i++){
				for(int j=0;j<objs[i].towers.Length;j++){
					var t = objs[i].towers[j];
					if(t != null && t.alive) c++;
				}
			}
			return c;
		}
		return 0;
	}

	/// <summary>
	/// Checks the quest.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	void CheckQuest(string eventName){
		for(int i=0;i<quests.Count;i++){

			var table = quests[i].table;
			int checking = -1;
			bool cleared = false;
			// Quests bound to other events keep their previous cleared value.
			if(table.eventName.Equals(eventName)){
				// An unknown command logs an error but is still compared with checking at -1, so a
				// Less operator with value 0 would clear it.
				if(functions.ContainsKey(table.command)){
					checking = functions[table.command](table.achieveParameter);
				}else{
					Debug.LogError(string.Format("[{0}] StageQuest function Not found!!", table.command));
				}
				// Example: command GetActorCount, parameter 1, operator 1 (Equal) and value 0
				// clears once no non-prop enemies remain, since 0 == 0.
				switch((Compare)table.achieveOperator){
					case Compare.Equal:
						cleared = checking == table.value;
						break;
					case Compare.Greater:
						cleared = checking > table.value;
						break;
					case Compare.GreaterEqual:
						cleared = checking >= table.value;
						break;
					case Compare.Less:
						cleared = checking < table.value;
						break;
					case Compare.LessEqual:
						cleared = checking <= table.value;
						break;
					case Compare.NotEqual:
						cleared = checking != table.value;
						break;
				}
				quests[i].cleared = cleared;
			}
		}
		lastActor = null;
		eventData = null;
		// Reports three quest slots. A slot with no valid quest row is sent as uncleared.
		EventManager.Send(new UpdateStageQuest(quests.Count > 0 && quests[0].cleared,quests.Count > 1 && quests[1].cleared,quests.Count > 2 && quests[2].cleared));
	}

	
	void OnIntroStart(IntroStart data){
		eventData = data;
		CheckQuest("IntroStart");
	}

	void OnOutroStart(OutroStart data){
		eventData = data;
		CheckQuest("Outro");
	}

	void ActorSkillActivated(ActorSkillActivated data){
		for(int i=0;i<quests.Count;i++){

			var q = quests[i];
			// Checks run only when some ActorSkillChanged quest waits for this skill index, and
			// break makes CheckQuest run at most once per event.
			if(q.table.eventName.Equals("ActorSkillChanged") 
					&& q.table.achieveParameter==data.index){
				eventData = data;
				CheckQuest("ActorSkillChanged");
				break;
			}
		}
	}

	void OnActorDead(ActorDead data){
		lastActor = (Character) data.target;
		eventData = data;
		CheckQuest("ActorDead");
	}

	/// <summary>
	/// Only allied Master deaths are checked; other deaths leave PlayerDead quests untouched.
	/// </summary>
	void OnPlayerDead(ActorDead data){if(data.target != null
			&& data.target.instance != null
			&& data.target.instance.camp == Actor.Camp.Allies
			&& data.target.instance is Master) {
		lastActor = (Character) data.target;
		eventData = data;
		CheckQuest("PlayerDead");
		}
	}

	void OnItemTakenEvent(ItemTakenEvent data) {
		// The taken item becomes lastActor, so GetCamp and GetActorFieldID read the item for these
		// quests.
		lastActor = (Item) data.item;
		eventData = data;
		CheckQuest("ItemTakenEvent");
	}

	void OnDefenseUI(DefenseUI data) {
		eventData = data;
		CheckQuest("DefenseUI");
	}

}

}//namespace
