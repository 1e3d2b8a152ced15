/*
 * Copies values between a record's public fields and a dictionary keyed by field name, using
 * reflection, so derived record classes can be filled from loose key/value data or dumped back to
 * it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Coma.Data
{
    public class CMMRecord
    {
        public CMMRecord()
        {
        }

        public void MappingFromDictionary(Dictionary<string, object> dict)
        {
            // GetType returns the runtime subclass, so fields declared on derived records are
            // found.
            Type type = GetType();
            foreach (var item in dict)
            {
                // Keys with no matching public field are skipped rather than rejected.
                FieldInfo field = type.GetField(item.Key);
                if (field == null)
                    continue;

                if (field.FieldType == typeof(DateTime))
                    field.SetValue(this, item.Value.ConvertToUTC());
                else
                    field.SetValue(this, Convert.ChangeType(item.Value, field.FieldType));
            }
        }

        public Dictionary<string, object> ToDictionary()
        {
            FieldInfo[] fields = GetType().GetFields();

            Dictionary<string, object> dict = new Dictionary<string, object>();
            for (int i = 0; i < fields.Length; i++)
                dict.Add(fields[i].Name, fields[i].GetValue(this));

            return dict;
        }
    }
}
