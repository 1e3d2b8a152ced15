/*
 * Holds one row per entry of section 16 of the GameTable data block, with seventeen columns read
 * in declaration order, and keeps all rows in a static list built on first access. The static
 * helpers share that list, so a row added through Add is visible to later Find, FindAll and Get
 * calls until Clear discards the cache.
 */
using System;

namespace Coma.Data
{
	public sealed class ExtraGameModeStage
	{
		public int ID;	// 인덱스
		public string modeStageTitle;	// 모드 스테이지명칭
		public string modeStageDescription;	// 모드 스테이지 설명
		public int modeType;	// 타입(종류)
		public int gameModeSubType;	// 타입(종류)
		public string selectStageImage;	// 스테이지 선택창 이미지
		public string bossImage;	// 보스 이미지
		public string bossName;	// 보스 이름
		public int bossPower;	// 보스 전투력
		public int recommendLevel;	// 권장 레벨
		public int pointType;	// 보상 타입
		public int pointNum;	// 보상 수량
		public int minLevel;	// 요구 레벨
		public int constraintType;	// 제한조건 타입
		public int constraintNum;	// 제한조건 수량
		public int param01;	// 챌린지 던전이라면 ExtraGameMode 테이블의 Index, 시간 결투장이라면 CraftGameStage 테이블의 Index
		public int param02;	// 도전과제 ID (사용안함 최신화)

		public ExtraGameModeStage ()
		{
		}

		static System.Collections.Generic.List<ExtraGameModeStage> _table = null;

		public static System.Collections.Generic.List<ExtraGameModeStage> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<ExtraGameModeStage> ();
					var info = GameTable.header.tables [16];
					var offset = info.offset;
					// With count 0 the loop is skipped and an empty list is cached, so later reads
					// do not retry the header until Clear.
					for (int i=0; i<info.count; i++) {
						var obj = new ExtraGameModeStage ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.modeStageTitle = GameTable.GetString (ref offset);
						obj.modeStageDescription = GameTable.GetString (ref offset);
						obj.modeType = GameTable.GetInt (ref offset);
						obj.gameModeSubType = GameTable.GetInt (ref offset);
						obj.selectStageImage = GameTable.GetString (ref offset);
						obj.bossImage = GameTable.GetString (ref offset);
						obj.bossName = GameTable.GetString (ref offset);
						obj.bossPower = GameTable.GetInt (ref offset);
						obj.recommendLevel = GameTable.GetInt (ref offset);
						obj.pointType = GameTable.GetInt (ref offset);
						obj.pointNum = GameTable.GetInt (ref offset);
						obj.minLevel = GameTable.GetInt (ref offset);
						obj.constraintType = GameTable.GetInt (ref offset);
						obj.constraintNum = GameTable.GetInt (ref offset);
						// param01 and param02 are stored as read; nothing here resolves them
						// against another table.
						obj.param01 = GameTable.GetInt (ref offset);
						obj.param02 = GameTable.GetInt (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(ExtraGameModeStage item) {
			table.Add (item);
		}

		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		/// <summary>
		/// Returns the first row the predicate accepts in list order, or null when none does. Rows
		/// added with Add come after all loaded rows.
		/// </summary>
		public static ExtraGameModeStage Find(System.Predicate<ExtraGameModeStage> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<ExtraGameModeStage> FindAll (System.Predicate<ExtraGameModeStage> match) {
			return table.FindAll (match);
		}

		public ExtraGameModeStage DeepCopy() {
			return (ExtraGameModeStage)this.MemberwiseClone();
		}

		/// <summary>
		/// Looks up a public instance field by its exact, case-sensitive name. An unknown name
		/// yields null on get and is silently ignored on set, while a value of the wrong type, such
		/// as a double for bossPower, makes SetValue throw ArgumentException.
		/// </summary>
		public object this[string name] {
			get {
				Type myType = typeof(ExtraGameModeStage);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(ExtraGameModeStage);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static ExtraGameModeStage Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
