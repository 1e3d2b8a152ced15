/*
 * Wraps the JSON payload of a visited account and exposes its sections as typed views. Each
 * property reads the stored JObject again on every access and converts the relevant token with
 * ToObject, so every call returns new objects and repeats the conversion. List properties return
 * an empty list when their array key is absent, while core returns null.
 */
using Coma.Utility;
using CommonDataClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Data
{
    #region Visit

    //DC_VISIT_ACCOUNT
    public sealed class DC_VISIT_ACCOUNT
    {
        public JObject jo;
        public DC_VISIT_ACCOUNT(JObject jo)
        {
            this.jo = jo;
        }

        public JObject accountInfo
        {
            // auid and getCurrentBuffList both read through this property, so they fail if
            // account_info is missing.
            get { return (JObject)jo["account_info"]; }
        }
        public long auid
        {
            get { return (long)accountInfo["uid"]; }
        }
        public List<BuffTable> getCurrentBuffList()
        {
            // The buff token is passed as its JSON text for SBBUIUtil to parse.
            return SBBUIUtil.getCurrentBuffList(accountInfo["buff"].ToString());
        }

        public DC_RANKING_WAR_INFO rankingWarInfo
        {
            get { return jo["ranking_war_info"].ToObject<DC_RANKING_WAR_INFO>(); }
        }
        public List<DC_CHAR> masters
        {
            get
            {
                var list = new List<DC_CHAR>();
                // A char_list that is present but not an array makes this cast throw.
                var array = (JArray)jo["char_list"];
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                        list.Add(array[i].ToObject<DC_CHAR>());
                }
                return list;
            }
        }
        public List<DC_ITEM> items
        {
            get
            {
                var list = new List<DC_ITEM>();
                var array = (JArray)jo["equip_item_list"];
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                        list.Add(array[i].ToObject<DC_ITEM>());
                }
                return list;
            }
        }
        public DC_CORE core
        {
            get
            {
                // Only the first entry of core_list is used; an absent or empty array yields null.
                var array = (JArray)jo["core_list"];
                if (array != null && array.Count > 0)
                    return array[0].ToObject<DC_CORE>();
                else
                    return null;
            }
        }
        public List<DC_RUNE> runes
        {
            get
            {
                var list = new List<DC_RUNE>();
                var array = (JArray)jo["rune_list"];
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                    {
                        DC_RUNE rune = array[i].ToObject<DC_RUNE>();
                        // Entries that convert to null are dropped, so the list holds no nulls.
                        if (rune == null)
                            continue;
                        list.Add(rune);
                    }
                }
                return list;
            }
        }
        public List<DC_CHAR> relations
        {
            get
            {
                var list = new List<DC_CHAR>();
                var array = (JArray)jo["rs_char_list"];
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                    {
                        // Relations are built by hand from sid, lv and star_grade only, and other
                        // DC_CHAR fields keep their defaults.
                        var obj = (JObject)array[i];
                        if (obj != null)
                        {
                            list.Add(new DC_CHAR()
                            {
                                sid = (int)obj["sid"],
                                lv = (int)obj["lv"],
                                star_grade = (int)obj["star_grade"]
                            });
                        }
                    }
                }
                return list;
            }
        }

    }

    #endregion
}
