/*
 * Sends rune requests to the server and merges each reply into the local rune list before telling
 * the UI. Every public method builds an acknowledgement handler and passes it to
 * NetworkManager.Instance.Request together with the message type and arguments. When the reply
 * comes back, runes in it are matched to DataManager.Instance.runes by sid: a new sid is added,
 * and an existing one is overwritten in place. After that the optional callback runs, and most
 * handlers then send Rune_Refresh and any result-popup event, in that order.
 */
using CommonDataClass;
using Coma.Data;
using Coma.Network;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;

namespace Coma.OutGame.Rune
{
    using Action = System.Action;
    /// <summary>
    /// Stateless helper class; all members are static and share only DataManager.Instance.runes.
    /// </summary>
    public class RuneUILogic
    {
        //장착 요청.
        public static void Request_EquipRune(int equipRuneID, int unequipRuneID, int slotIndex, Action callback = null)
        {

            // The reply can carry two runes: the one now equipped under "rune" and the one it
            // displaced under "unequip_rune". Either may be absent, and each is merged on its own.
            Action<JObject> ack = (result) =>
            {
                JObject jobj = null;
                DC_RUNE dcRune = null;

                jobj = result["rune"] as JObject;
                if (jobj != null)
                {
                    dcRune = jobj.ToObject<DC_RUNE>();

                    if (dcRune != null)
                    {
                        // Merging by sid keeps a single entry per rune. Overwriting the existing
                        // object keeps any reference other UI code holds to it valid.
                        DC_RUNE runeInfo = DataManager.Instance.runes.Find(x => x.sid == dcRune.sid);

                        if (runeInfo == null)
                        {
                            DataManager.Instance.runes.Add(dcRune);
                        }
                        else
                        {
                            runeInfo.MappingFromDictionary(dcRune.ToDictionary());
                        }
                    }
                }

                // The same handler variables are reused for the displaced rune, so dcRune here
                // refers to the second entry.
                jobj = result["unequip_rune"] as JObject;
                if (jobj != null)
                {
                    dcRune = jobj.ToObject<DC_RUNE>();

                    if (dcRune != null)
                    {
                        DC_RUNE runeInfo = DataManager.Instance.runes.Find(x => x.sid == dcRune.sid);

                        if (runeInfo == null)
                        {
                            DataManager.Instance.runes.Add(dcRune);
                        }
                        else
                        {
                            runeInfo.MappingFromDictionary(dcRune.ToDictionary());
                        }
                    }
                }

                // The caller's callback runs before Rune_Refresh, so anything it changes is
                // already in place when listeners redraw.
                if (callback != null) { callback(); };
                EventManager.Send<UILogicEvent.Rune_Refresh>(new UILogicEvent.Rune_Refresh(), false);
            };
            
            NetworkManager.Instance.Request(CMMCMsgType.EquipRune, ack, null, equipRuneID, unequipRuneID, slotIndex);
        }

        public static void Request_UnequipRune(int slotIndex, Action callback = null)
        {
            // Only the "rune" entry is merged here. Unlike the other handlers, this one sends no
            // Rune_Refresh event and leaves redrawing to the callback.
            Action<JObject> ack = (result) =>
            {
                JObject jobj = (JObject)result["rune"];

                if (jobj != null)
                {
                    DC_RUNE dcRune = jobj.ToObject<DC_RUNE>();

                    if (dcRune != null)
                    {
                        DC_RUNE runeInfo = DataManager.Instance.runes.Find(x => x.sid == dcRune.sid);

                        if (runeInfo == null)
                        {
                            DataManager.Instance.runes.Add(dcRune);
                        }
                        else
                        {
                            runeInfo.MappingFromDictionary(dcRune.ToDictionary());
                        }
                    }
                }

                if (callback != null) { callback(); };
            };

            NetworkManager.Instance.Request(CMMCMsgType.UnequipRune, ack, null, slotIndex);
        }

        //룬 강화 요청.
        public static void Request_UpgradeRune(int runeID, int count, Action callback = null)
        {
            Action<JObject> ack = (result) =>
            {
                // Both IDs stay -1 when the matching entry is missing from the reply. That -1 is
                // what the success popup receives.
                int baseRuneID = -1;
                int upgradeRuneID = -1;
                int successAmount = -1;
                
                successAmount = Convert.ToInt32(result["success_amount"]);

                JObject jobj = result["rune"] as JObject;
                if (jobj != null)
                {
                    DC_RUNE dcRune = jobj.ToObject<DC_RUNE>();
                    // The base rune is expected to exist locally already. If it does not, an error
                    // is logged and baseRuneID keeps -1, but the upgraded rune is still handled
                    // below.
                    DC_RUNE runeInfo = DataManager.Instance.runes.Find(x => x.sid == dcRune.sid);

                    if (runeInfo == null)
                    {
                        Debug.LogError("룬 강화 에러 #1");
                    }
                    else
                    {
                        runeInfo.MappingFromDictionary(dcRune.ToDictionary());

                        baseRuneID = dcRune.sid;
                    }
                }

                // The upgrade result may be a rune the player did not own yet, so here a missing
                // sid is added instead of reported as an error.
                jobj = result["upgrade_rune"] as JObject;
                if (jobj != null)
                {
                    DC_RUNE dcRune = jobj.ToObject<DC_RUNE>();
                    DC_RUNE runeInfo = DataManager.Instance.runes.Find(x => x.sid == dcRune.sid);

                    if (runeInfo == null)
                    {
                        DataManager.Instance.runes.Add(dcRune);
                    }
                    else
                    {
                        runeInfo.MappingFromDictionary(dcRune.ToDictionary());
                    }

                    upgradeRuneID = dcRune.sid;
                }
                
                if (callback != null) { callback(); };
                EventManager.Send<UILogicEvent.Rune_Refresh>(new UILogicEvent.Rune_Refresh(), false);

                // Any positive success_amount opens the success popup with base ID, requested
                // count, result ID and amount, for example (101, 3, 205, 2). A value of zero or
                // below opens the fail popup instead.
                if(successAmount > 0)
                {
                    EventManager.Send<UILogicEvent.Rune_EnchantSuccessOpen>(new UILogicEvent.Rune_EnchantSuccessOpen(baseRuneID, count, upgradeRuneID, successAmount), false);
                }
                else
                {
                    EventManager.Send<UILogicEvent.Rune_EnchantFailOpen>(new UILogicEvent.Rune_EnchantFailOpen(), false);
                }
            };

            NetworkManager.Instance.Request(CMMCMsgType.UpgradeRune, ack, null, runeID, count);
        }

        //룬 분해 요청.
        public static void Request_DecomposeRune(int runeID, int count, Action callback = null)
        {
            Action<JObject> ack = (result) =>
            {
                // component stays -1 unless the decomposed rune is found locally. The result popup
                // then receives -1 as its rune ID.
                int component = -1;
                int powder = -1;

                // rune_powder is read before the rune entry, so the powder amount reaches the
                // popup even when the rune lookup fails.
                powder = Convert.ToInt32(result["rune_powder"]);

                JObject jobj = result["rune"] as JObject;
                if (jobj != null)
                {
                    DC_RUNE dcRune = jobj.ToObject<DC_RUNE>();

                    if (dcRune != null)
                    {
                        DC_RUNE runeInfo = DataManager.Instance.runes.Find(x => x.sid == dcRune.sid);

                        if (runeInfo == null)
                        {
                            Debug.LogError("DecomposeRune Error : No rune found");
                        }
                        else
                        {
                            runeInfo.MappingFromDictionary(dcRune.ToDictionary());

                            component = dcRune.sid;
                        }
                    }
                }
                
                if (callback != null) { callback(); };
                EventManager.Send<UILogicEvent.Rune_Refresh>(new UILogicEvent.Rune_Refresh(), false);

                // The result popup opens after Rune_Refresh has gone out, using the requested
                // count instead of a count from the reply.
                EventManager.Send<UILogicEvent.Rune_DisassembleResult_Open>(new UILogicEvent.Rune_DisassembleResult_Open(component, count, powder), false);
            };

            NetworkManager.Instance.Request(CMMCMsgType.DecomposeRune, ack, null, runeID, count);
        }

        public static void Request_UnlockRuneSlot(Action callback = null)
        {
            // The reply content is ignored. The handler only runs the callback and asks the rune
            // UI to redraw.
            Action<JObject> ack = (result) =>
            {
                if (callback != null) { callback(); };
                EventManager.Send<UILogicEvent.Rune_Refresh>(new UILogicEvent.Rune_Refresh(), false);
            };
            
            NetworkManager.Instance.Request(CMMCMsgType.UnlockRuneSlot, ack, null);
        }
    }
}
