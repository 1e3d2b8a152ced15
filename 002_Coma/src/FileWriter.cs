/*
 * Packs the CSV game tables under Resources/Table into one binary file and then verifies it. Start
 * runs ExportTable, ImportTable and CheckTable in that order: export writes table.bytes, import
 * reads its header back into the header field, and check decodes every record from those bytes and
 * compares it with the source CSV line. All three walk the tables in GameSettingType order,
 * skipping NONE and MAX_VALUE, so the layout holds only while that enum stays the same between
 * writing and reading. The file holds a 12-byte entry per table (offset, count, recordSize), then
 * all records as 4-byte cells, then a string table of length-prefixed UTF-8 strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Coma.Data;
using UnityEngine;
using CommonDataClass;
using Newtonsoft.Json.Linq;

public class FileWriter : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        ExportTable();
	    ImportTable();
	    CheckTable();
	}

    void ExportTable()
    {
        // This local header hides the header field; only ImportTable fills the field.
        TableHeader header = new TableHeader();
        header.tables = new List<TableInfo>();

        List<Tuple<string[], string[]>> readers = new List<Tuple<string[], string[]>>();

        foreach (Coma.Data.Definitions.GameSettingType type in Enum.GetValues(typeof(Coma.Data.Definitions.GameSettingType)))
        {
            if (type == Coma.Data.Definitions.GameSettingType.NONE || type == Coma.Data.Definitions.GameSettingType.MAX_VALUE)
            {
                continue;
            }

            // Builds the asset name from the enum name: "AB_CD" becomes "ab cd", then "Ab Cd",
            // then "AbCd", loaded as Table/data_AbCd.
            var name = type.ToString().Replace("_", " ");
            var textInfo = new CultureInfo("en-US", false).TextInfo;
            name = textInfo.ToTitleCase(name.ToLower());
            name = name.Replace(" ", string.Empty);

            TextAsset temp = Resources.Load<TextAsset>( string.Format("Table/data_{0}", name) );

            // A missing table still gets an entry with count and recordSize 0, so header positions
            // stay matched to enum order.
            if (temp == null)
            {
                header.tables.Add(new TableInfo());
                readers.Add(new Tuple<string[], string[]>(new string[0], new string[0]));
                continue;
            }

            // Lines must end in "\r\n". The first line holds column headers written as name or
            // name:type, and the type defaults to int.
            string[] strArray = temp.text.Split(new string[] {"\r\n"}, StringSplitOptions.None);

            string[] column = strArray[0].Split(',');

            TableInfo info = new TableInfo();
            for (int i = 1; i < strArray.Length; i++)
            {
                string[] values = strArray[i].Split(',');
                // Lines with no comma, such as a trailing empty line, rows with a wrong column count
                // and rows with an empty first cell are not counted as records.
                if (values.Length > 1 && values.Length == column.Length && values[0].Length > 0)
                {
                    info.count++;
                }
            }

            // Every cell takes 4 bytes whatever its type: ints, floats, bools as ints, and strings
            // as a 4-byte offset.
            info.recordSize = column.Length * 4; 
            header.tables.Add(info);

            readers.Add(new Tuple<string[], string[]>(column, strArray));
        }

        List<string> strings = new List<string>();

        using (FileStream fs = new FileStream("Assets/Resources/Table/table.bytes", FileMode.Create, FileAccess.Write, FileShare.None))
        using (BinaryWriter bw = new BinaryWriter(fs))
        {
            // Records start right after the header. With two tables they begin at 24; if the first
            // has 3 rows of 5 columns (recordSize 20), the second starts at 24 + 60 = 84.
            int recordOffset = header.tables.Count*12;

            foreach (TableInfo table in header.tables)
            {
                table.offset = recordOffset;

                bw.Write(table.offset);
                bw.Write(table.count);
                bw.Write(table.recordSize);

                recordOffset += table.recordSize*table.count;
            }

            // recordOffset now marks the end of all records, which is where the string table
            // starts; the string offsets below are built from it.
            header.stringTableOffset = recordOffset;

            foreach (Tuple<string[], string[]> reader in readers)
            {
                var column = reader.Item1;
                for (int i = 1; i < reader.Item2.Length; i++)
                {
                    string[] values = reader.Item2[i].Split(',');
                    // Same row filter as the counting pass above, so the rows written per table
                    // match its count.
                    if (values.Length == 1)
                    {
                        continue;
                    }

                    if (column.Length != values.Length)
                    {
                        Debug.LogError("table has invalid columns!");
                        continue;
                    }

                    if (values[0].Length > 0)
                    {
                        for (int j = 0; j < values.Length; j++)
                        {
                            string type = "int";
                            string[] typeInfo = column[j].Split(':');
                            if (typeInfo.Length > 1)
                            {
                                type = typeInfo[1].ToLower();
                            }

                            switch (type)
                            {
                                case "int":
                                    bw.Write(Convert.ToInt32(values[j]));
                                    break;

                                case "string":
                                    // Each distinct string is stored once. The search adds 4 plus
                                    // the UTF-8 length of every earlier string to get an absolute
                                    // file offset. A match reuses that offset; otherwise the value
                                    // is appended and the offset points past the last string. With
                                    // "ab" and "c" stored, a new "xyz" gets start + 6 + 5.
                                    int offset = recordOffset;
                                    int stringIdx = 0;
                                    foreach (String s in strings)
                                    {
                                        byte[] sb = Encoding.UTF8.GetBytes(s);
                                        if (s.Equals(values[j]))
                                            break;
                                        offset += 4 + sb.Length;
                                        stringIdx++;
                                    }

                                    if (stringIdx >= strings.Count)
                                    {
                                        strings.Add(values[j]);
                                    }
                                    bw.Write(offset);
                                    break;

                                case "float":
                                    // Invariant culture, so the decimal separator in the CSV must
                                    // be '.'.
                                    bw.Write(Convert.ToSingle(values[j], CultureInfo.InvariantCulture));
                                    break;
                                case "bool":
                                    // Bool cells must be numeric text such as 0 or 1;
                                    // Convert.ToInt32 throws FormatException on "true".
                                    bw.Write(Convert.ToInt32(values[j]));
                                    break;
                                default:
                                    Debug.LogError(string.Format("table has Invalid type {0}", type));
                                    break;
                            }
                        }
                    }
                }
            }

            // Strings are written in the order their offsets were computed, each as a 4-byte
            // length and then its bytes, which is the layout those offsets assume.
            for (int i = 0; i < strings.Count; i++)
            {
                byte[] sb = Encoding.UTF8.GetBytes(strings[i]);
                bw.Write(sb.Length);
                bw.Write(sb);
            }
        }
    }

    void ImportTable()
    {
        // Fills the header field that CheckTable reads; the entries are read back in the same enum
        // order used when writing.
        header.data = File.ReadAllBytes("Assets/Resources/Table/table.bytes");

        int byteIdx = 0;
        header.tables = new List<TableInfo>();
        foreach (Coma.Data.Definitions.GameSettingType type in Enum.GetValues(typeof(Coma.Data.Definitions.GameSettingType)))
        {
            if (type == Coma.Data.Definitions.GameSettingType.NONE || type == Coma.Data.Definitions.GameSettingType.MAX_VALUE)
            {
                continue;
            }

            TableInfo info = new TableInfo();

            info.offset = BitConverter.ToInt32(header.data, byteIdx);
            byteIdx += 4;
            info.count = BitConverter.ToInt32(header.data, byteIdx);
            byteIdx += 4;
            info.recordSize = BitConverter.ToInt32(header.data, byteIdx);
            byteIdx += 4;

            header.tables.Add(info);
        }

        // The string table begins where the last table's records end. With no tables idx would be
        // -1 and the index would throw.
        int idx = header.tables.Count - 1;
        TableInfo lastInfo = header.tables[idx];
        header.stringTableOffset = lastInfo.offset + lastInfo.recordSize * lastInfo.count;
    }

    void CheckTable()
    {
        // type starts at 1 and grows by one per header entry, so names are rebuilt correctly only
        // if the enum values after NONE are 1, 2, 3 and so on, in the same order as the entries.
        int type = 1;
        foreach (TableInfo info in header.tables)
        {
            Coma.Data.Definitions.GameSettingType tableType = (Coma.Data.Definitions.GameSettingType)type++;
            var name = tableType.ToString().Replace("_", " ");
            var textInfo = new CultureInfo("en-US", false).TextInfo;
            name = textInfo.ToTitleCase(name.ToLower());
            name = name.Replace(" ", string.Empty);

            TextAsset temp = Resources.Load<TextAsset>(string.Format("Table/data_{0}", name)); 
            if (temp == null)
            {
                continue;
            }

            string[] strArray = temp.text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string[] column = strArray[0].Split(',');

            // offset moves 4 bytes per cell and is never reset between rows, which relies on a
            // table's records being contiguous from info.offset.
            int offset = info.offset;
            for (int i = 1; i < strArray.Length; i++)
            {
                string[] values = strArray[i].Split(',');

                // Rows that Export does not write are skipped here too.
                if (values.Length < 2 || values.Length != column.Length || values[0].Length == 0)
                {
                    continue;
                }

                string data = string.Empty;
                for (int j = 0; j < column.Length; j++)
                {
                    string valueType = "int";
                    string[] typeInfo = column[j].Split(':');
                    if (typeInfo.Length > 1)
                    {
                        valueType = typeInfo[1].ToLower();
                    }


                    switch (valueType)
                    {
                        case "int":
                            data += BitConverter.ToInt32(header.data, offset);
                            break;
                        case "string":
                            // The cell holds an absolute offset into the file. The int found there
                            // is the byte length, and the UTF-8 text follows it.
                            int stringOffset = BitConverter.ToInt32(header.data, offset);
                            int stringByteCount = BitConverter.ToInt32(header.data, stringOffset);

                            data += System.Text.Encoding.UTF8.GetString(header.data, stringOffset + 4, stringByteCount);
                            break;
                        case "float":
                            // When the stored float equals the parsed source text, the source text
                            // is used, so "1.50" against "1.5" is not reported as a mismatch.
                            if (Convert.ToSingle(values[j], CultureInfo.InvariantCulture) == BitConverter.ToSingle(header.data, offset))
                                data += values[j];
                            else
                                data += BitConverter.ToSingle(header.data, offset);
                            break;
                        case "bool":
                            data += BitConverter.ToInt32(header.data, offset);
                            break;
                        default:
                            Debug.LogError(string.Format("table has Invalid type {0}", valueType));
                            break;
                    }

                    offset += 4;

                    if (j < column.Length - 1)
                    {
                        data += ",";
                    }
                }

                if (!data.Equals(strArray[i]))
                {
                    Debug.LogError(i + " is wrong in " + name);
                }
            }
        }
    }

    /// <summary>
    /// In-memory view of table.bytes: the per-table entries, the raw file bytes, and where the
    /// string table begins.
    /// </summary>
    public class TableHeader
    {
        public List<TableInfo> tables;
        public byte[] data;
        public int stringTableOffset;
    }

    public class TableInfo
    {
        /// <summary>
        /// Byte size of one header entry: three 4-byte ints.
        /// </summary>
        public const int SIZE = 12;

        public int offset;
        public int count;
        public int recordSize;
    }

    /// <summary>
    /// Filled by ImportTable and read by CheckTable.
    /// </summary>
    public TableHeader header = new TableHeader(); 
}
