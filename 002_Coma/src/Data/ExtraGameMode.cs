/*
 * Lazily decodes rows from section 15 of the GameTable data block into a static list and serves
 * lookups over it. The table getter builds the list once per Clear. Find and FindAll hand the
 * predicate to List<T>, Get filters by ID, and the string indexer reads or writes one public field
 * chosen by name through reflection.
 */
using System;

namespace Coma.Data
{
	public sealed class ExtraGameMode
	{
		public int ID;	// 인덱스
		public string modeTitle;	// 모드명칭
		public string description;	// 설명
		public string modeAtlas;	// 아틀라스
		public int modeType;	// 타입(종류)
		public int gameModeSubType;	// 서브타입(종류)
		public int minLevel;	// 마스터 요구 레벨
		public int clearStageID;	// 클리어조건 스테이지
		/// <summary>
		/// The two start and end pairs are plain integers read one after another; nothing in this
		/// class checks or converts them.
		/// </summary>
		public int startTime01;	// 시작일
		public int endTime01;	// 종료일
		public int startTime02;	// 시작일
		public int endTime02;	// 종료일
		public string clearDescription;	// 클리어 조건 설명

		public ExtraGameMode ()
		{
		}

		static System.Collections.Generic.List<ExtraGameMode> _table = null;

		public static System.Collections.Generic.List<ExtraGameMode> table {
			get {
				if (GameTable.header != null && _table == null) {
					_table = new System.Collections.Generic.List<ExtraGameMode> ();
					var info = GameTable.header.tables [15];
					var offset = info.offset;
					for (int i=0; i<info.count; i++) {
						var obj = new ExtraGameMode ();
						obj.ID = GameTable.GetInt (ref offset);
						obj.modeTitle = GameTable.GetString (ref offset);
						obj.description = GameTable.GetString (ref offset);
						obj.modeAtlas = GameTable.GetString (ref offset);
						obj.modeType = GameTable.GetInt (ref offset);
						obj.gameModeSubType = GameTable.GetInt (ref offset);
						obj.minLevel = GameTable.GetInt (ref offset);
						obj.clearStageID = GameTable.GetInt (ref offset);
						obj.startTime01 = GameTable.GetInt (ref offset);
						obj.endTime01 = GameTable.GetInt (ref offset);
						obj.startTime02 = GameTable.GetInt (ref offset);
						obj.endTime02 = GameTable.GetInt (ref offset);
						obj.clearDescription = GameTable.GetString (ref offset);
						_table.Add (obj);
					}
				}
				return _table;
			}
		}

		public static void Add(ExtraGameMode item) {
			table.Add (item);
		}

		/// <summary>
		/// Only drops the cached list, and the next read of table rebuilds it from the header. Rows
		/// added with Add are lost, and any list a caller still holds is no longer the one Add
		/// changes.
		/// </summary>
		public static void Clear(){
			if(_table != null)
				_table = null;
		}

		public static ExtraGameMode Find(System.Predicate<ExtraGameMode> match) {
			return table.Find (match);
		}

		public static System.Collections.Generic.List<ExtraGameMode> FindAll (System.Predicate<ExtraGameMode> match) {
			return table.FindAll (match);
		}

		/// <summary>
		/// MemberwiseClone copies each field. All fields are ints or strings, so assigning a field
		/// on the copy leaves the original row unchanged.
		/// </summary>
		public ExtraGameMode DeepCopy() {
			return (ExtraGameMode)this.MemberwiseClone();
		}

		public object this[string name] {
			get {
				Type myType = typeof(ExtraGameMode);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					return myFieldInfo.GetValue(this);
				return null;
			}

			set {
				Type myType = typeof(ExtraGameMode);
				System.Reflection.FieldInfo myFieldInfo = myType.GetField(name);
				if(myFieldInfo != null)
					myFieldInfo.SetValue(this, value);
			}
		}

		public static ExtraGameMode Get(int index) {
			return table.Find (e=>(e.ID == index));
		}
	}
}
