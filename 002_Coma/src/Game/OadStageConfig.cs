/*
 * Per-area buff settings: each entry names an area and holds ItemAbility IDs for masters, the L, M
 * and S monster entries, and towers.
 */
using UnityEngine;
using System;
using CDC = CommonDataClass;

namespace Coma.Game
{
	public class OadStageConfig : StageConfig
	{
		// ---
		// Level
		// ---
		// OAD 레벨 버프
		[Serializable]
		public class AreaBuff
		{
			[Caption("지역")]		public string 	area;
			[Caption("마스터")]		public int masterBuffID;
			[Caption("몬스터L")]	public int monsterLBuffID;
			[Caption("몬스터M")]	public int monsterMBuffID;
			[Caption("몬스터S")]	public int monsterSBuffID;
			[Caption("타워")]		public int towerBuffID;
		}	
		[Caption("지역 별 버프 : ItemAbility ID")]	public AreaBuff[]	areaBuff;
	}
}
