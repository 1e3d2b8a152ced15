/*
 * Derives game values from table lookups and owned account data: costume assets, ability stat
 * blocks, combat power, item sale prices and equip state. Stats travel as AbilityValues objects
 * indexed by a lower-camel field name. Percentage bonuses from the core, runes, property skills,
 * relationships and guild buffs are summed in one JObject keyed by the same names, and
 * GetRatioAbility applies that sum to a master's base stats. GetEvaluateAbility combines base,
 * ratio, skin and item stats and clamps the result with ClampMinMax. The account-level
 * CalcCombatPower keeps its last result in a static field so it can notify when the value changes.
 */
namespace Coma.Data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Globalization;

	using UnityEngine;

	using CommonDataClass;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	using Coma.OutGame;
	using Coma.OutGame.Guild;
	using Coma.OutGame.Event;

	public static class DataExtensions
	{
		/// <summary>
		/// Picks the lobby prefab when lobby is true and the actor prefab otherwise; an unknown
		/// costume ID gives an empty string rather than null.
		/// </summary>
		public static string GetCostumePrefab(this Master value,bool lobby = false)
		{
			CostumeTable ct = CostumeTable.Get(value.costumeID);
			return ct != null ? (lobby ? ct.lobbyMasterprefab : ct.actorprefab) : string.Empty;
		}

		/// <summary>
		/// Same lookup as GetCostumePrefab; an unknown costume ID gives an empty string.
		/// </summary>
		public static string GetIllust(this Master value)
		{
			CostumeTable ct = CostumeTable.Get(value.costumeID);
			return ct != null ? ct.illust : string.Empty;
		}

		/// <summary>
		/// Works on a deep copy, so the caller's block is left unchanged. Each MinmaxAbilityValues
		/// row names a stat whose first letter is lowercased to form the indexer key. For example,
		/// "PhysicalDamage" becomes "physicalDamage".
		/// </summary>
		public static AbilityValues ClampMinMax(this AbilityValues value)
		{
			AbilityValues result = value.DeepCopy();

			List<MinmaxAbilityValues> mavList = MinmaxAbilityValues.table;
			for (int i = 0; i < mavList.Count; ++i) 
			{
				MinmaxAbilityValues mav = mavList[i];
				string abilityType = char.ToLower(mav.abilityType[0]) + mav.abilityType.Substring(1);
				// Values are read from the original and written to the copy; a null result means
				// the row names no field, and that row is skipped.
				var targetVal = value[abilityType];

				if (targetVal != null) 
				{
					// Int fields are clamped against bounds truncated to int, so min 0.5 and max
					// 10.9 turn 12 into 10. Float fields use the bounds unchanged.
					if (targetVal.GetType() == typeof(Int32)) 
					{
						float clamp = Mathf.Clamp((int)targetVal,(int)mav.minvalues,(int)mav.maxvalues);
						result[abilityType] = (int)clamp;
					}
					else
					{
						float clamp = Mathf.Clamp((float)targetVal,mav.minvalues,mav.maxvalues);
						result[abilityType] = clamp;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Starts from a deep copy of v1, so neither input is modified. Every public instance field
		/// of the result type is summed by name through reflection. A field that is neither int nor
		/// float is only logged and keeps v1's value.
		/// </summary>
		public static AbilityValues Plus(this AbilityValues v1, AbilityValues v2)
		{
			AbilityValues result = v1.DeepCopy();

			FieldInfo[] fia = result.GetType().GetFields();
			for(int i = 0;i < fia.Length;++i)
			{
				string abilityType = fia[i].Name;
				if(fia[i].IsStatic == false)
				{
					if(fia[i].FieldType == typeof(int))
					{
						result[abilityType] = Convert.ToInt32(v1[abilityType]) + Convert.ToInt32(v2[abilityType]);
					}
					else if(fia[i].FieldType == typeof(float))
					{
						result[abilityType] = Convert.ToSingle(v1[abilityType]) + Convert.ToSingle(v2[abilityType]);
					}
					else
					{
						Debug.LogError("can not find ability value type : "+abilityType);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// RoundtripKind keeps the kind the text states: a trailing "Z" yields a Utc value, and
		/// text with no zone stays Unspecified. A failed parse is ignored and returns
		/// default(DateTime), i.e. DateTime.MinValue.
		/// </summary>
		public static DateTime ConvertToUTC(this object obj) {
			DateTime utcTime;
			DateTime.TryParse(obj.ToString(), null, DateTimeStyles.RoundtripKind, out utcTime);
			return utcTime;
		}
		
		/// <summary>
		/// Copies each dictionary entry onto the public property with the same name; keys that
		/// match no property are skipped.
		/// </summary>
		public static void MappingFromDictionary(this DataClassRoot dc, object obj) {
			
			Dictionary<string, object> req = obj as Dictionary<string, object>;
			var enu = req.GetEnumerator();
			
			while (enu.MoveNext()) {
				var keyValuePair = enu.Current;
				
				PropertyInfo pi = dc.GetType().GetProperty(keyValuePair.Key);
				if (pi == null) continue;
				if (pi.PropertyType == typeof(DateTime)) {
					dc.SetPropertyValue(keyValuePair.Key, keyValuePair.Value.ConvertToUTC());
				} else {
					// Non-DateTime values are converted from their string form. For example, "12"
					// becomes 12 for an int property, and text that cannot parse as the property
					// type makes ChangeType throw.
					dc.SetPropertyValue(keyValuePair.Key, Convert.ChangeType(keyValuePair.Value.ToString(), pi.PropertyType));
				}
				
			}
		}
		
		/// <summary>
		/// Produces one entry per public property, read through GetPropertyValue. Its keys are the
		/// property names that MappingFromDictionary accepts.
		/// </summary>
		public static Dictionary<string, object> ToDictionary(this DataClassRoot dc) {
			PropertyInfo[] pias = dc.GetType().GetProperties();
			Dictionary<string, object> req = new Dictionary<string, object>();
			for (int i=0; i < pias.Length; i++) {
				req.Add(pias[i].Name, dc.GetPropertyValue(pias[i].Name));
			}
			return req;
		}

		/// <summary>
		/// Checks the seven slots in this order: slot1 to slot5, then the p slot, then the v slot.
		/// A slot whose sid matches nothing in runeList is left out, so the list can hold fewer
		/// than seven runes. Two slots holding the same sid add that rune twice.
		/// </summary>
		public static List<DC_RUNE> FindEquipedRunes(this DC_ACCOUNT_INFO accountInfo,List<DC_RUNE> runeList)
		{
			List<DC_RUNE> equipedList = new List<DC_RUNE>();

			Action<int> exec = delegate( int sid ){
				int index = runeList.FindIndex(x=>x.sid == sid);
				if( index != -1 )
					equipedList.Add(runeList[index]);
			};

			exec(accountInfo.rune_slot1);
			exec(accountInfo.rune_slot2);
			exec(accountInfo.rune_slot3);
			exec(accountInfo.rune_slot4);
			exec(accountInfo.rune_slot5);
			exec(accountInfo.rune_p_slot);
			exec(accountInfo.rune_v_slot);

			return equipedList;
		}
		
		public static List<DC_CHAR> GetSlotMasters(this DC_ACCOUNT_INFO accountInfo)
		{
			// Returns the masters in DataManager order, not in slot order, and lists each matching
			// entry once even if two slots hold the same sid.
			return DataManager.Instance.masters.FindAll(x=>x.sid == accountInfo.team_slot1 || x.sid == accountInfo.team_slot2 || x.sid == accountInfo.team_slot3);
		}
		
		public static List<ItemSkillTable> GetPropertySkills(this DC_ACCOUNT_INFO accountInfo)
		{
			// Reads the property string one digit per character, so "3102" gives [3,1,0,2]. A
			// non-digit character gives its code minus '0'; for example, 'a' gives 49.
			int[] property = Array.ConvertAll(accountInfo.property.ToCharArray(),x=>Convert.ToInt32(x-'0') );
			return DataManager.GetAccountPropertySkills(property);
		}

		/// <summary>
		/// Holds the last account combat power and is shared by all calls. Zero means nothing has
		/// been computed yet, so the first calculation never raises a notification.
		/// </summary>
		static int prevCBP = 0;

		public static int CalcCombatPower(this DC_ACCOUNT_INFO accountInfo)
		{
			int runeTotalCBP = 0;

			List<DC_RUNE> runes = accountInfo.FindEquipedRunes(DataManager.Instance.runes);
			foreach(DC_RUNE rune in runes)
			{
				// Each equipped rune contributes its ItemTable combat power once.
				runeTotalCBP += ItemTable.Get(rune.sid).combatPower;
			}

			int coreCBP = 0;
			DC_CORE core = DataManager.Instance.cores.Find(x=>x.sid == accountInfo.equip_core);
			// A missing or unmatched core contributes zero.
			if(core != null)
				coreCBP = core.CalcCombatPower();

			int propertyTotalCBP = 0;
			List<ItemSkillTable> property_skills = accountInfo.GetPropertySkills();
			foreach(ItemSkillTable its in property_skills)
			{
				propertyTotalCBP += its.combatPower;
			}
			
			int masterTotalCBP = 0;
			List<DC_CHAR> masters = accountInfo.GetSlotMasters();
			foreach(DC_CHAR cmInfo in masters)
			{
				// Passing null makes the master calculation use DataManager's own items and
				// masters.
				masterTotalCBP += cmInfo.CalcCombatPower(null, null);
			}

			// Rune, core and property power count once per slotted master. For example, masters
			// totalling 1000 plus rune 50, core 30 and property 20 with three masters gives 1000 +
			// 100 × 3 = 1300. With no slotted masters, those parts count zero times.
			int combinedCBP = masterTotalCBP + (runeTotalCBP + coreCBP + propertyTotalCBP) * masters.Count;

			// Notifies and updates GameCenter only when a previous nonzero value differs. Going
			// from 0 to 1300 is silent; going from 1300 to 1350 sends previous 1300 and current
			// 1350.
			if (prevCBP != 0 && prevCBP != combinedCBP) {

				int flag = (int)Notification.Flag.CombatPower;

				JObject wind = new JObject();
				wind.Add("previous", prevCBP);
				wind.Add("current", combinedCBP);

				EventManager.Send(new Notification((Notification.Flag)flag, wind), false);

                GameCenter.Instance.SetCombatPower(combinedCBP);
            }

			prevCBP = combinedCBP;

			return combinedCBP;
		}

		// DC_CHAR
		//---------------------------------------------------------------------------

		public static Master GetMaster(this DC_CHAR masterInfo)
		{
			return Master.Get(masterInfo.sid);
		}
		
		/// <summary>
		/// When transcend is true, adds each stat's per-point transcend gain times the points
		/// invested. For example, tCHealth 20 with 5 points adds 100 hP. These additions come after
		/// the clamp applied by the three-argument overload.
		/// </summary>
		public static AbilityValues GetBasisAbility(this DC_CHAR masterInfo, bool transcend)
		{
			AbilityValues result = GetBasisAbility(masterInfo.sid,masterInfo.lv, masterInfo.star_grade);
			
			if(transcend)
			{
				Master masterTb = Master.Get(masterInfo.sid);
				result.physicalDamage += masterTb.tCPhysicalPwr * masterInfo.tc_physical_pwr_point;
				result.magicalDamage += masterTb.tCMagicalPwr * masterInfo.tc_magical_pwr_point;
				result.physicalArmor += masterTb.tCPhysicalDef * masterInfo.tc_physical_def_point;
				result.magicalArmor += masterTb.tCMagicalDef * masterInfo.tc_magical_def_point;
				result.hP += masterTb.tCHealth * masterInfo.tc_health_point;
				result.hPRegeneration += masterTb.tCRecovery * masterInfo.tc_recovery_point;
			}
			
			return result;
		}

		public static AbilityValues GetBasisAbility(int masterSID, int masterLevel, int masterGrade)
		{
			Master master = Master.Get(masterSID);
			
			// The base row is matched by master group and exact level. Grade rows say which stats
			// to scale and by how much.
			AbilityValues av = AbilityValues.Find(e=>e.groupID == master.groupID && e.level == masterLevel);
			List<GradebyStar> gradebyStars = GradebyStar.FindAll(e=>e.groupID == master.groupID && e.grade == masterGrade);

			AbilityValues result = av.DeepCopy();
			for(int i=0;i<gradebyStars.Count;++i)
			{
				string abilityType = gradebyStars[i].abilityType;
				// Unlike ClampMinMax, this key drops the first character and lowercases the
				// second.
				abilityType = char.ToLower(abilityType[1]) + abilityType.Substring(2);
				if(av[abilityType] != null)
				{
					// Each row restarts from the unscaled base value, so when two rows name one
					// stat, the last row's coefficient wins and the two do not compound.
					result[abilityType] = av[abilityType];
					// The value passes through Convert.ToInt32 even for float fields, so 2.7
					// becomes 3 before scaling. Int 100 with coefficient 1.15 gives 115.0, which
					// is converted back to int 115.
					float val = Convert.ToInt32(result[abilityType]);
					val *= gradebyStars[i].coefficient;
					result[abilityType] = Convert.ChangeType(val,result[abilityType].GetType());
				}
			}
			
			return result.ClampMinMax();
		}

		/// <summary>
		/// Returns only bonus amounts, not base stats. Percentage sources come from
		/// gameMaster.owner when it is present and from the local account in DataManager otherwise.
		/// Every source adds into one JObject, so bonuses from different sources sum before being
		/// applied once.
		/// </summary>
		public static AbilityValues GetRatioAbility(this DC_CHAR masterInfo, GameManager.Master gameMaster = null)
		{
			AbilityValues basisAbility = masterInfo.GetBasisAbility(true);
			
			AbilityValues result = new AbilityValues();

			JObject plusPerecentRatio = new JObject();

			DC_CORE masterCore = null;
			List<DC_RUNE> masterRunes = null;
			List<int> masterProperty = null;
			List<DC_CHAR> masters = null;
			List<BuffTable> guildBuff = null;
			if (gameMaster != null && gameMaster.owner != null) 
			{
				masterCore = gameMaster.owner.core;
				masterRunes = gameMaster.owner.runes;
				masterProperty = gameMaster.owner.properties;
				masters = gameMaster.owner.relations;
				guildBuff = gameMaster.owner.guildBuff;
			}
			else
			{
				DC_ACCOUNT_INFO accountInfo = DataManager.Instance.accountInfo;
				masterCore = DataManager.Instance.cores.Find(e=>e.sid == accountInfo.equip_core);
				masterRunes = new List<DC_RUNE>();
				// Always adds seven entries; an empty or unmatched slot adds null, and null
				// entries are skipped when the bonuses are applied.
				for(int i = 0;i < 7;i++)
				{
					DC_RUNE runeInfo = null;
					switch(i)
					{
					case 0:
						runeInfo = DataManager.Instance.runes.Find(e=>e.sid == accountInfo.rune_slot1);
						break;
					case 1:
						runeInfo = DataManager.Instance.runes.Find(e=>e.sid == accountInfo.rune_slot2);
						break;
					case 2:
						runeInfo = DataManager.Instance.runes.Find(e=>e.sid == accountInfo.rune_slot3);
						break;
					case 3:
						runeInfo = DataManager.Instance.runes.Find(e=>e.sid == accountInfo.rune_slot4);
						break;
					case 4:
						runeInfo = DataManager.Instance.runes.Find(e=>e.sid == accountInfo.rune_slot5);
						break;
					case 5:
						runeInfo = DataManager.Instance.runes.Find(e=>e.sid == accountInfo.rune_v_slot);
						break;
					case 6:
						runeInfo = DataManager.Instance.runes.Find(e=>e.sid == accountInfo.rune_p_slot);
						break;
					}
					masterRunes.Add(runeInfo);
				}

				// Decodes the account property string one digit per character, the same way
				// GetPropertySkills does.
				int[] property = Array.ConvertAll(DataManager.Instance.accountInfo.property.ToCharArray(),input=>Convert.ToInt32(input-'0'));
				masterProperty = new List<int>(property);
				masters = DataManager.Instance.masters;
				guildBuff = DataManager.Instance.guild.getCurrentBuffList();
			}

			if (masterCore != null)
				masterCore.GetItemAbility(masterInfo, ref plusPerecentRatio);
			
			if (masterRunes != null)
			{
				for(int i = 0; i < masterRunes.Count; ++i)
				{
					if (masterRunes[i] != null)
						masterRunes[i].GetItemAbility(ref plusPerecentRatio);
				}
			}

			if (masterProperty != null)
			{
				List<ItemSkillTable> property_skills = DataManager.GetAccountPropertySkills(masterProperty);
				for(int i=0; i<property_skills.Count;++i)
				{
					ItemSkillTable it = property_skills[i];
					if( it == null )
						continue;
					
					// Only property skills of the Ability kind contribute stat ratios; other kinds
					// are skipped.
					if(it.itemSkillType == (int)ItemSkillTable.Kind.Ability)
					{
						ItemAbility itemAbility = ItemAbility.Get(it.abilityID);
						GetRatioAbilityValues(itemAbility,1.0f,ref plusPerecentRatio);
					}
				}
			}
			
			masterInfo.GetRelationRatioAbility(masters, ref plusPerecentRatio);

			masterInfo.GetGuildBuffAbility(guildBuff, ref plusPerecentRatio);
		
			var enu = plusPerecentRatio.GetEnumerator();
			while(enu.MoveNext())
			{
				var keyValue = enu.Current;

				// For int stats, floor(base × summed ratio) is stored; base 1000 with 0.15 gives
				// 150. For float stats, the summed ratio itself is stored. Fields never named in
				// the JObject keep their default values.
				float numeric = Convert.ToSingle(basisAbility[keyValue.Key]);
				float percent = Convert.ToSingle(plusPerecentRatio[keyValue.Key]);

				if(basisAbility[keyValue.Key].GetType() == typeof(int))
					result[keyValue.Key] = Mathf.FloorToInt(numeric * percent);
				else
					result[keyValue.Key] = percent;
			}

			return result;
		}

		/// <summary>
		/// Returns the flat stats of the equipped skin's ability; a missing costume or ability
		/// gives an empty block.
		/// </summary>
		public static AbilityValues GetSkinAbility(this DC_CHAR masterInfo)
		{
			CostumeTable costumeTb = CostumeTable.Get(masterInfo.c_skin);
			if( costumeTb != null )
			{
				ItemAbility ab = ItemAbility.Get(costumeTb.abilityID);
				if( ab != null )
					return ab.GetAbilityValues();
			}

			return new AbilityValues();
		}

		/// <summary>
		/// With a gameMaster, its item list is used as given. Otherwise the six item_slt properties
		/// are read by name, and uids that FindItem does not resolve are skipped.
		/// </summary>
		public static AbilityValues GetItemTotalAbility(this DC_CHAR masterInfo, GameManager.Master gameMaster = null)
		{
			AbilityValues lsToque = new AbilityValues();

			if (gameMaster != null)
			{
				List<DC_ITEM> items = gameMaster.items;
				if(items != null)
				{
					for(int i = 0;i < items.Count;++i)
					{
						lsToque = lsToque.Plus(items[i].GetBasisAbility());
					}
				}
			}
			else
			{
				for(int i = 0;i < 6;++i)
				{
					long itemSid = Convert.ToInt64(masterInfo.GetPropertyValue(string.Format("item_slt{0}",(i+1))));
					DC_ITEM itemInfo = DataManager.Instance.FindItem(itemSid);
					if(itemInfo == null )
						continue;

					lsToque = lsToque.Plus(itemInfo.GetBasisAbility());
				}
			}

			return lsToque;
		}

		/// <summary>
		/// Sums the level and star grade of up to three related masters listed in the Relationship
		/// row, whose keys are relationshipMaster01 to 03. A null list falls back to DataManager's
		/// masters. Related masters not in the list add nothing, so levels 30 and 40 with the third
		/// missing give totalLevel 70.
		/// </summary>
		public static void GetRelationParameter(this DC_CHAR masterInfo, List<DC_CHAR> relation_masters, out int totalLevel, out int totalStar)
		{
			Relationship relationshipSlot = Relationship.Get(masterInfo.sid);
			totalLevel = 0;
			totalStar = 0;

			if (relation_masters == null)
				relation_masters = DataManager.Instance.masters;

			for(int i=0;i<3;++i)
			{
				int masterID = (int)relationshipSlot[string.Format("relationshipMaster{0}",(i+1).ToString("00"))];
				DC_CHAR relationMasterInfo = relation_masters.Find(e=>e.sid == masterID);
				if(relationMasterInfo != null)
				{
					totalLevel += relationMasterInfo.lv;
					totalStar += relationMasterInfo.star_grade;
				}
			}
		}

		/// <summary>
		/// The level tier and the star tier are looked up separately and their combat powers are
		/// added.
		/// </summary>
		public static int GetRelationCombatPower(this DC_CHAR masterInfo, List<DC_CHAR> relation_masters = null)
		{
			Relationship relationshipSlot = Relationship.Get(masterInfo.sid);

			int totalLevel = 0;
			int totalStar = 0;
			int conditionCombatPower = 0;

			masterInfo.GetRelationParameter(relation_masters, out totalLevel, out totalStar);

			conditionCombatPower += GetRelationLevelCombatPower(relationshipSlot.levelCondition,totalLevel);
			conditionCombatPower += GetRelationStarCombatPower(relationshipSlot.gradeCondition,totalStar);

			return conditionCombatPower;
		}

		/// <summary>
		/// Uses the same tier thresholds as GetRelationCombatPower, but adds the tier's ability
		/// ratios to jo. Below the first tier, nothing is added.
		/// </summary>
		public static void GetRelationRatioAbility(this DC_CHAR masterInfo, List<DC_CHAR> relation_masters, ref JObject jo)
		{
			Relationship relationshipSlot = Relationship.Get(masterInfo.sid);

			int totalLevel = 0;
			int totalStar = 0;

			masterInfo.GetRelationParameter(relation_masters, out totalLevel, out totalStar);
			
			ItemAbility itemAbility = GetRelationLevelAbility(relationshipSlot.levelCondition,totalLevel);
			if(itemAbility != null )
				itemAbility.GetRatioAbilityValues(1.0f, ref jo);

			itemAbility = GetRelationStarAbility(relationshipSlot.gradeCondition,totalStar);
			if(itemAbility != null )
				itemAbility.GetRatioAbilityValues(1.0f, ref jo);
		}

		/// <summary>
		/// Checks the highest tier first, so the largest threshold reached wins. With conditions
		/// 10/20/30, a level total of 25 returns combatPower02, and anything below condition01
		/// returns 0.
		/// </summary>
		public static int GetRelationLevelCombatPower(int conditionID,int levels)
		{
			RelationshipCondition relationshipCondition = RelationshipCondition.Get(conditionID);

			if(levels >= relationshipCondition.condition03)
				return relationshipCondition.combatPower03;
			else if(levels >= relationshipCondition.condition02)
				return relationshipCondition.combatPower02;
			else if(levels >= relationshipCondition.condition01)
				return relationshipCondition.combatPower01;

			return 0;
		}

		/// <summary>
		/// Applies the same highest-first tier rule to the star total.
		/// </summary>
		public static int GetRelationStarCombatPower(int sid,int stars)
		{
			RelationshipCondition relationshipCondition = RelationshipCondition.Get(sid);

			if(stars >= relationshipCondition.condition03)
				return relationshipCondition.combatPower03;
			else if(stars >= relationshipCondition.condition02)
				return relationshipCondition.combatPower02;
			else if(stars >= relationshipCondition.condition01)
				return relationshipCondition.combatPower01;
			
			return 0;
		}

		/// <summary>
		/// Returns the ability of the highest tier reached, or null below the first tier; callers
		/// skip a null result.
		/// </summary>
		public static ItemAbility GetRelationLevelAbility(int conditionID,int levels)
		{
			RelationshipCondition relationshipCondition = RelationshipCondition.Get(conditionID);
			
			if(levels >= relationshipCondition.condition03)
				return  ItemAbility.Get(relationshipCondition.itemAbilityID03);
			else if(levels >= relationshipCondition.condition02)
				return ItemAbility.Get(relationshipCondition.itemAbilityID02);
			else if(levels >= relationshipCondition.condition01)
				return ItemAbility.Get(relationshipCondition.itemAbilityID01);
			
			return null;
		}

		public static ItemAbility GetRelationStarAbility(int sid,int stars)
		{
			RelationshipCondition relationshipCondition =  RelationshipCondition.Get(sid);

			if( stars >= relationshipCondition.condition03)
				return ItemAbility.Get(relationshipCondition.itemAbilityID03);
			else if(stars >= relationshipCondition.condition02)
				return ItemAbility.Get(relationshipCondition.itemAbilityID02);
			else if(stars >= relationshipCondition.condition01)
				return ItemAbility.Get(relationshipCondition.itemAbilityID01);
			
			return null;
		}

		/// <summary>
		/// Adds each buff's value to the matching JObject entry; a missing entry reads as 0 through
		/// Convert.ToSingle. A stat name of "0" marks an unused buff.
		/// </summary>
		public static void GetGuildBuffAbility(this DC_CHAR masterInfo, List<BuffTable> buff, ref JObject jo)
		{
			if (buff == null) return;
			for (int i = 0; i < buff.Count; ++i) {
				string abilityType = buff[i].buffAbility;
				abilityType = char.ToLower(abilityType[0]) + abilityType.Substring(1);
				if (abilityType != null && !abilityType.Equals("0")) 
				{
					float ab = Convert.ToSingle(buff[i].buffAbilityValue);
					float jabil = Convert.ToSingle(jo[abilityType]);
					jo[abilityType] = jabil + ab;
				}
			}
		}

		/// <summary>
		/// Adds the ratio, skin and item bonuses without the base stats, so the result is what a
		/// master gains on top of its base.
		/// </summary>
		public static AbilityValues GetAddedAbility(this DC_CHAR masterInfo, GameManager.Master gameMaster = null)
		{
			AbilityValues addAbility = new AbilityValues();
			addAbility = addAbility.Plus(masterInfo.GetRatioAbility(gameMaster));
			addAbility = addAbility.Plus(masterInfo.GetSkinAbility());
			addAbility = addAbility.Plus(masterInfo.GetItemTotalAbility(gameMaster));

			return addAbility;
		}

		/// <summary>
		/// Adds the base with transcend to the added bonuses, then clamps the total to the table's
		/// min and max.
		/// </summary>
		public static AbilityValues GetEvaluateAbility(this DC_CHAR masterInfo, GameManager.Master gameMaster = null)
		{
			AbilityValues basisAbility = masterInfo.GetBasisAbility(true);
			
			AbilityValues totalAbility = basisAbility.Plus(masterInfo.GetAddedAbility( gameMaster ));
			
			return totalAbility.ClampMinMax();
		}

		public static List<DC_ITEM> FindEquipedItems(this DC_CHAR masterInfo,List<DC_ITEM> itemList)
		{
			// Matches items by uid against the six equipment slots; each matching item appears
			// once.
			return itemList.FindAll(x=>x.uid == masterInfo.item_slt1 ||
			                        x.uid == masterInfo.item_slt2 ||
			                        x.uid == masterInfo.item_slt3 ||
			                        x.uid == masterInfo.item_slt4 ||
			                        x.uid == masterInfo.item_slt5 ||
			                        x.uid == masterInfo.item_slt6);
		}
		
		public static int CalcCombatPower(this DC_CHAR masterInfo,List<DC_ITEM> visit_items = null,List<DC_CHAR> relations = null)
		{
			//레벨에 따른 전투력 
			int levelCombatPower = GradeExp.Get(masterInfo.star_grade).combatPower * masterInfo.lv;
			
			//장착한 아이템의 전투력
			int equipItemCombatPower = 0;
			// The visit_items list replaces DataManager's items when it is given.
			List<DC_ITEM> equipedItems = masterInfo.FindEquipedItems(visit_items == null ? DataManager.Instance.items : visit_items);
			
			foreach(DC_ITEM item in equipedItems)
			{
				float upgradeCoefficient = 1.0f;
				// When no upgrade row matches this grade and upgrade level, the coefficient stays
				// at 1.
				ItemUpgrade iUpgrade = ItemUpgrade.Find(e=>e.grade == item.GetItem().grade && e.upgradeLevel == item.u_lv);
				if( iUpgrade != null )
					upgradeCoefficient = iUpgrade.combatPower;

				// 장착한 아이템 * 레벨 * 업그레이드 수치
				int value = Convert.ToInt32(item.GetItem().combatPower * item.lv * upgradeCoefficient);
				equipItemCombatPower += value;
			}
			
			//스킨 전투력
			int skinCombatPower = 0;
			CostumeTable costiumeTb = CostumeTable.Get(masterInfo.c_skin);
			if( costiumeTb != null )
			{
				skinCombatPower = costiumeTb.combatPower;
			}
			
			//초월로 올라간 전투력 : 개별 초월포인트 * 초월 증가 전투력
			int totTransPoint = masterInfo.TotAmountTranscend_Point();
			// The table value is truncated before multiplying, so 7.8 counts as 7 per point; for
			// example, 12 points at 7 gives 84.
			int incPerTransPoint = (int)GlobalValueTable.Get(204).valueNum;
			int transPoint = totTransPoint * incPerTransPoint;

			// A null relations list falls back to DataManager's masters inside
			// GetRelationParameter.
			int relationPower = masterInfo.GetRelationCombatPower(relations);
			
			return levelCombatPower + transPoint + equipItemCombatPower + skinCombatPower + relationPower;
		}
		
		// DC_ITEM
		//---------------------------------------------------------------------------
		
		public static ItemTable GetItem(this DC_ITEM itemInfo)
		{
			return ItemTable.Get( itemInfo.sid );
		}
		
		/// <summary>
		/// Reads up to five ability and value column pairs; a type of "0" marks an unused pair.
		/// Columns naming the same stat add together. The sum is converted to the field's type, so
		/// int 10 × 1.25 = 12.5 becomes 12 under Convert's round-to-even.
		/// </summary>
		public static AbilityValues GetAbilityValues(this ItemAbility itemAbility, float coefficient = 1.0f)
		{
			AbilityValues result = new AbilityValues();
			
			for(int i=0; i<5; ++i)
			{
				string abilityType = itemAbility[string.Format("ability{0}",(i+1))].ToString();
				abilityType = char.ToLower(abilityType[0]) + abilityType.Substring(1);
				if(abilityType != null && !abilityType.Equals("0"))
				{
					float ab = Convert.ToSingle(itemAbility[string.Format("ability{0}Value",(i+1))]);
					float rab = Convert.ToSingle(result[abilityType]);
					result[abilityType] = Convert.ChangeType( rab + ab * coefficient,result[abilityType].GetType());
				}
			}

			return result;
		}
		
		/// <summary>
		/// Adds the same five columns into jo, scaled by coefficient, with no check of the NumType
		/// column; missing entries start at 0.
		/// </summary>
		public static void GetRatioAbilityValues(this ItemAbility itemAbility, float coefficient, ref JObject jo)
		{
			for(int i=0; i<5; ++i)
			{
				string abilityType = itemAbility[string.Format("ability{0}",(i+1))].ToString();
				abilityType = char.ToLower(abilityType[0]) + abilityType.Substring(1);
				if(abilityType != null && !abilityType.Equals("0"))
				{
					float ab = Convert.ToSingle(itemAbility[string.Format("ability{0}Value",(i+1))]);
					float jabil = Convert.ToSingle(jo[abilityType]);
					jo[abilityType] = jabil + ab * coefficient;
				}
			}
		}
		
		/// <summary>
		/// For each stat, multiplies the ability value by the ItemLevel coefficient for that stat
		/// and by the upgrade coefficient when an upgrade row exists. For example, 20 × 1.5 × 1.2 =
		/// 36. The coefficient is reassigned for each column, so nothing carries over between
		/// stats.
		/// </summary>
		public static AbilityValues GetBasisAbility(this DC_ITEM itemInfo)
		{
			ItemTable it = ItemTable.Get(itemInfo.sid);
			
			//능력치
			float levelCoefficient = 1.0f;
			ItemAbility itemAbility = ItemAbility.Get(it.abilityID);
			ItemLevel itemLevel     = ItemLevel.Find(e=>e.grade == it.grade && e.itemLevel == itemInfo.lv);
			ItemUpgrade itemUpgrade = ItemUpgrade.Find(e=>e.grade == it.grade && e.upgradeLevel == itemInfo.u_lv);
			
			AbilityValues abilityValues = new AbilityValues();
			for(int i=0; i<5; ++i)
			{	
				string abilityString = string.Format("ability{0}",(i+1));
				string abilityType = itemAbility[abilityString].ToString();
				abilityType = char.ToLower(abilityType[0]) + abilityType.Substring(1);
				if(abilityType != null && !abilityType.Equals("0"))
				{
					float ab = Convert.ToSingle(itemAbility[string.Format("ability{0}Value",(i+1))]);
					float rab = Convert.ToSingle(abilityValues[abilityType]);

					levelCoefficient = Convert.ToSingle(itemLevel[abilityType]);
					
					if(itemUpgrade != null)
						levelCoefficient *= itemUpgrade.coefficient;
					
					abilityValues[abilityType] = Convert.ChangeType( rab + ab * levelCoefficient,abilityValues[abilityType].GetType());
				}
			}

			return abilityValues;
		}
		
		//선택된 아이템이 장착된 영웅을 반환한다.
		public static DC_CHAR GetOwnedMaster(this DC_ITEM itemInfo)
		{
			DC_CHAR result = null;

			// A nonzero eq_sid marks the item as equipped; the owner is then found by matching its
			// uid against every master's six slots.
			if(itemInfo.eq_sid != 0)
			{
				result = DataManager.Instance.masters.Find(e=>
				                                           e.item_slt1 == itemInfo.uid ||
				                                           e.item_slt2 == itemInfo.uid ||
				                                           e.item_slt3 == itemInfo.uid ||
				                                           e.item_slt4 == itemInfo.uid ||
				                                           e.item_slt5 == itemInfo.uid ||
				                                           e.item_slt6 == itemInfo.uid ) ;
			}

			return result;
		}
		
		/// <summary>
		/// Level 0 or below takes neither branch and prices at 0. The level-1 half uses integer
		/// division, so 75 gives 37.
		/// </summary>
		public static int GetPrice(this DC_ITEM itemInfo)
		{
			int result = 0;
			
			ItemTable it = ItemTable.Get(itemInfo.sid);
			
			if(itemInfo.lv == 1)
			{//1레벨이면 장착비용의 50%리턴,,,공식
				ItemLevel itemLevel = ItemLevel.Find(e=>e.grade == it.grade && e.itemLevel == 1);
				if( itemLevel != null )
					result = itemLevel.needMoney / 2;
			}
			else if(itemInfo.lv > 1)
			{//1레벨부터 현재 변경되려는 레밸의 전 레벨까지의 합을 비용 으로 함
				//예 2레벨->3레벨 =1레벨의 비용+2레벨의 비용
				for(int i=1; i < itemInfo.lv;++i)
				{
					ItemLevel itemLevel = ItemLevel.Find(e=>e.grade == it.grade && e.itemLevel == i);
					if( itemLevel != null )
						result += itemLevel.needMoney;
				}
			}

			// The total is scaled by a global table value and floored; for example, 300 × 0.8
			// gives 240.
			result = Mathf.FloorToInt(result * GlobalValueTable.Get(101).valueNum);
			
			return result;
		}

		//장비 해제
		public static void UnEquip(this DC_ITEM itemInfo)
		{
			// Clears only the first slot holding this uid and resets eq_sid. If no master holds
			// the item, eq_sid is left unchanged. Only local data is changed.
			DC_CHAR masterInfo = itemInfo.GetOwnedMaster();
			if(masterInfo != null)
			{
				for(int i = 0;i < 6;++i)
				{
					string itemSltStr = string.Format("item_slt{0}",(i+1));
					var val = Convert.ToInt64(masterInfo.GetPropertyValue(itemSltStr));
					if(val == itemInfo.uid)
					{
						masterInfo.SetPropertyValue(itemSltStr,0);
						itemInfo.eq_sid = 0;
						break;
					}
				}
			}
		}


		// DC_CORE
		//---------------------------------------------------------------------------

		public static AbilityValues GetBasisAbility(this DC_CORE coreInfo)
		{
			Core coreTable = Core.Get(coreInfo.sid);

			ItemAbility itemAbility = ItemAbility.Get(coreTable.itemAbilityID);
			
			CoreGradebyStar coreGradebyStar = CoreGradebyStar.Find(e=>e.groupID == coreTable.groupID && e.grade == coreInfo.grade);
			float levelCoefficient = 1.0f;
			if(coreGradebyStar != null)
				levelCoefficient = coreGradebyStar.coefficient;

			if( itemAbility == null ) 
				return new AbilityValues();
			else
				return itemAbility.GetAbilityValues(levelCoefficient);
		}
		
		/// <summary>
		/// Adds the core's percentage columns into jo, scaled by GetCoefficient, which includes the
		/// master-type penalty. Columns whose NumType is not 2 are logged and skipped.
		/// </summary>
		public static void GetItemAbility(this DC_CORE coreInfo, DC_CHAR master, ref JObject jo)
		{
			Core coreTable = Core.Get(coreInfo.sid);

			ItemAbility itemAbility = ItemAbility.Get(coreTable.itemAbilityID);
			
			float coefficient = coreInfo.GetCoefficient(master);
			
			for(int i=0; i<5; ++i)
			{
				string tableAbility = itemAbility[string.Format("ability{0}",(i+1))].ToString();
				if(tableAbility.Equals("0") || string.IsNullOrEmpty(tableAbility))
					continue;
				
				tableAbility = char.ToLower(tableAbility[0]) + tableAbility.Substring(1);
				
				bool isPercentNumType = (int)itemAbility[string.Format("ability{0}NumType",(i+1))] == 2;
				if(isPercentNumType == false) 
				{
					Debug.LogError("Rune, Property, Core have only percentage value");
					continue;
				}
				
				if(jo[tableAbility] != null)
					jo[tableAbility] = (float)jo[tableAbility] + Convert.ToSingle(itemAbility[string.Format("ability{0}Value",(i+1))]) * coefficient;
				else
					jo[tableAbility] = Convert.ToSingle(itemAbility[string.Format("ability{0}Value",(i+1))]) * coefficient;
			}
		}
		
		/// <summary>
		/// A null core gives 1. With a master, an ALL-type core gives full strength to the three
		/// listed master sids, and any other core compares the master's type. A mismatch uses
		/// abilityPenalty. The grade coefficient then multiplies in, so penalty 0.5 with grade 1.2
		/// gives 0.6. A null master gets only the grade coefficient.
		/// </summary>
		public static float GetCoefficient(this DC_CORE coreInfo, DC_CHAR master = null)
		{
			if(coreInfo == null)
				return 1.0f;
			
			Core coreTable = Core.Get(coreInfo.sid);
			
			CoreGradebyStar coreGradebyStar = CoreGradebyStar.Find(e=>e.groupID == coreTable.groupID && e.grade == coreInfo.grade);
			float retVal = 1.0f;
			
			if(master != null && coreTable != null)
			{
				if(coreTable.type == (int)ItemSubType2.ALL)
				{
					if(master.sid == coreTable.use1Type || master.sid == coreTable.use2Type || master.sid == coreTable.use3Type)
					{
						retVal = 1.0f;
					}
					else
					{
						retVal = coreTable.abilityPenalty;
					}
				}
				else
				{
					if(master.GetMaster().type == coreTable.type)
					{
						retVal = 1.0f;
					}
					else
					{
						retVal = coreTable.abilityPenalty;
					}
				}
			}
			
			if (coreGradebyStar != null)
				retVal *= coreGradebyStar.coefficient;
			
			return retVal;
		}

		/// <summary>
		/// Names that resolve to no master become null and are ignored. Each of the three use/num
		/// pairs is a requirement, and failing any one returns false. Types outside the switch
		/// impose nothing.
		/// </summary>
		public static bool CheckUsability(this DC_CORE coreInfo, List<string> names)
		{
			Core core = Core.Get(coreInfo.sid);
			
			List<DC_CHAR> masters = new List<DC_CHAR>();
			for(int i=0; i < names.Count; ++i)
			{
				masters.Add(DataManager.Instance.FindMaster(names[i]));
			}

			if(core == null)
				return false;

			for(int i=0; i < 3; ++i)
			{
				CoreLimit type = (CoreLimit)Convert.ToInt32(core[string.Format("use{0}Type",(i+1))]);
				int value = Convert.ToInt32(core[string.Format("use{0}Num", (i+1))]);

				switch(type)
				{
				case CoreLimit.Grade:
					if(coreInfo.grade < value)
						return false;
					break;
				case CoreLimit.Attack:
				case CoreLimit.Magic:
				case CoreLimit.Support:
				case CoreLimit.Defense:
				case CoreLimit.Allround:
					// A role limit's enum value is one more than the master type it counts. The
					// check needs at least value masters of that type among those named.
					if(masters.FindAll( e => e != null && e.GetMaster().type == (int)type-1 ).Count < value)
						return false;
					break;
				case CoreLimit.MasterID:
					// A MasterID limit passes only if one of the named masters has that exact sid.
					if(masters.Find(e => e != null && e.sid==value) == null)
                        return false;
                    break;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Adds the core table's combat power to the grade's; if either row is missing, the result
		/// is 0.
		/// </summary>
		public static int CalcCombatPower(this DC_CORE coreInfo)
		{
			Core coreTable = Core.Get(coreInfo.sid);
			CoreGradeExp coreGradeExp = CoreGradeExp.Get(coreInfo.grade);
			if(coreTable == null || coreGradeExp == null)
				return 0;

			return coreTable.combatPower + coreGradeExp.combatPower;
		}
		
		// DC_RUNE
		//---------------------------------------------------------------------------
		
		public static void GetItemAbility(this DC_RUNE runeInfo, ref JObject jo)
		{
			ItemTable runeTable = ItemTable.Get(runeInfo.sid);
			ItemAbility itemAbility = ItemAbility.Get(runeTable.abilityID);
			
			for(int i=0; i<5; ++i)
			{
				string tableAbility = itemAbility[string.Format("ability{0}",(i+1))].ToString();
				if(tableAbility.Equals("0") || string.IsNullOrEmpty(tableAbility))
					continue;
				
				tableAbility = char.ToLower(tableAbility[0]) + tableAbility.Substring(1);
				
				bool isPercentNumType = (int)itemAbility[string.Format("ability{0}NumType",(i+1))] == 2;
				if(isPercentNumType == false) 
				{
					Debug.LogError("Rune, Property, Core have only percentage value");
					continue;
				}
				
				if(jo[tableAbility] != null)
					jo[tableAbility] = (float)jo[tableAbility] + Convert.ToSingle(itemAbility[string.Format("ability{0}Value",(i+1))]);
				else
					jo[tableAbility] = Convert.ToSingle(itemAbility[string.Format("ability{0}Value",(i+1))]);
			}
		}
		
		/// <summary>
		/// Returns the rune's flat stats unscaled; a missing ability gives an empty block.
		/// </summary>
		public static AbilityValues GetBasisAbility(this DC_RUNE runeInfo)
		{
			ItemTable runeTable = ItemTable.Get(runeInfo.sid);
			ItemAbility itemAbility = ItemAbility.Get(runeTable.abilityID);
			if(itemAbility != null)
				return itemAbility.GetAbilityValues();
			else
				return new AbilityValues();
		}
	}
}
