global using TableInfo = FileWriter.TableInfo;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Coma.Data.Definitions;

namespace Coma.Data
{
	/// <summary>
	/// The packed data tables (Table/table, written by FileWriter). Each table class reads its rows
	/// from header.tables[slot] with the Get* readers, which advance the offset by 4 bytes.
	/// </summary>
	public class GameTable
	{
		public static readonly GameTable Instance = new GameTable();

		public static FileWriter.TableHeader header = null;

		/// <summary>
		/// Drops the loaded file and every table's parsed rows, so the next Load is read afresh.
		/// </summary>
		public void Reset()
		{
			header = null;
			foreach (Type type in typeof(GameTable).Assembly.GetTypes())
			{
				if (type.Namespace == "Coma.Data" && type.GetField("_table", BindingFlags.NonPublic | BindingFlags.Static) != null)
				{
					type.GetMethod("Clear").Invoke(null, null);
				}
			}
		}

		/// <summary>
		/// Reads the header: one offset, count and record size per GameSettingType entry.
		/// </summary>
		public void Load()
		{
			FileWriter.TableHeader loaded = new FileWriter.TableHeader();
			loaded.data = ResourceManager.LoadBinary("Table/table");
			loaded.tables = new List<TableInfo>();

			for (int i = 0; i < (int)GameSettingType.MAX_VALUE - 1; i++)
			{
				TableInfo info = new TableInfo();
				info.offset = BitConverter.ToInt32(loaded.data, i * TableInfo.SIZE);
				info.count = BitConverter.ToInt32(loaded.data, i * TableInfo.SIZE + 4);
				info.recordSize = BitConverter.ToInt32(loaded.data, i * TableInfo.SIZE + 8);
				loaded.tables.Add(info);
			}

			TableInfo last = loaded.tables[loaded.tables.Count - 1];
			loaded.stringTableOffset = last.offset + last.recordSize * last.count;
			header = loaded;
		}

		public static int GetInt(ref int offset)
		{
			int value = BitConverter.ToInt32(header.data, offset);
			offset += 4;
			return value;
		}

		public static float GetFloat(ref int offset)
		{
			float value = BitConverter.ToSingle(header.data, offset);
			offset += 4;
			return value;
		}

		public static bool GetBool(ref int offset)
		{
			return GetInt(ref offset) != 0;
		}

		/// <summary>
		/// The column holds the string's absolute offset, where a length prefix precedes the UTF-8
		/// bytes.
		/// </summary>
		public static string GetString(ref int offset)
		{
			int stringOffset = GetInt(ref offset);
			int length = BitConverter.ToInt32(header.data, stringOffset);
			return Encoding.UTF8.GetString(header.data, stringOffset + 4, length);
		}
	}
}
