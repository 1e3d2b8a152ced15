/*
 * Holds one opponent's OAD account, map and visit-account data for a match. The data comes either
 * from a game-start server response or, in test mode, from the player's own data. Both paths
 * funnel through setOpponentData, which stores the three objects and parses the card JSON into a
 * lookup cache. Test mode rebuilds a visit-account JSON from the DataManager singleton: masters
 * placed on the current map, their relationship masters, the equipped core and runes, and those
 * masters' equipped items. Getters and finders return null, or 0 for the AUID, while nothing is
 * loaded.
 */
using System.Collections.Generic;
using CommonDataClass;
using Coma.Utility;
using Newtonsoft.Json.Linq;


namespace Coma.Data.OAD
{
public class OpponentInfo
{
    private DC_ACCOUNT_OAD dcAccountOAD;
    private AccountOadMap accountOADMap;
    private DC_VISIT_ACCOUNT visitAccount;
    /// <summary>
    /// Parsed once in setOpponentData and read only by findCard; getCardList parses the JSON again
    /// instead of returning this list.
    /// </summary>
    private List<AccountOadCard> cardListCache;

    public OpponentInfo()
    {
        clear();
    }

    public bool hasData { get; private set; }

    public void clear()
    {
        hasData = false;
        dcAccountOAD = null;
        accountOADMap = null;
        visitAccount = null;
        cardListCache = null;
    }

    /// <summary>
    /// Returns false without touching any field if any argument is null. On success it assigns all
    /// three fields before parsing oadCard, so a parse exception leaves them set but the cache
    /// unchanged.
    /// </summary>
    private bool setOpponentData(DC_ACCOUNT_OAD dcAccountOAD, AccountOadMap accountOADMap, DC_VISIT_ACCOUNT visitAccount)
    {
        if (null == dcAccountOAD || null == accountOADMap || null == visitAccount)
        {
            return false;
        }

        this.dcAccountOAD = dcAccountOAD;
        this.accountOADMap = accountOADMap;
        this.visitAccount = visitAccount;
        cardListCache = JArray.Parse(dcAccountOAD.oadCard).ToObject<List<AccountOadCard>>();

        return true;
    }
    
    public long getTargetUserAUID()
    {
        if (null == dcAccountOAD)
        {
            return 0;
        }
        return dcAccountOAD.auid;
    }
    
    public void setGameStartResult(JObject result)
    {
        // After one successful load, later results are ignored until clear() resets hasData, so
        // the first valid response wins.
        if (hasData)
        {
            return;
        }

        if (null == result["dc_account_oad_target"] || null == result["accountoadmap"] || null == result["visit_info"])
        {
            return;
        }

        // hasData takes setOpponentData's return value, so it stays false if any deserialized
        // object comes back null.
        hasData = setOpponentData(result["dc_account_oad_target"].ToObject<DC_ACCOUNT_OAD>(), result["accountoadmap"].ToObject<AccountOadMap>(), new DC_VISIT_ACCOUNT((JObject)result["visit_info"]));
    }

    public AccountOadMap getMap()
    {
        return accountOADMap;
    }

    public List<AccountOadCard> getCardList()
    {
        if (null == dcAccountOAD)
        {
            return null;
        }

        // Builds a new list on every call, so a caller may modify it without affecting
        // cardListCache.
        return JArray.Parse(dcAccountOAD.oadCard).ToObject<List<AccountOadCard>>();
    }

    public DC_VISIT_ACCOUNT getVisitAccount()
    {
        return visitAccount;
    }

    public DC_CHAR findMaster(int id)
    {
        if (null == visitAccount)
        {
            return null;
        }
        // Matches on sid and returns the first hit, or null when no master matches.
        return visitAccount.masters.Find(x => x.sid == id);
    }

    public AccountOadCard findCard(int id)
    {
        if (null == cardListCache)
        {
            return null;
        }
        return cardListCache.Find(x => x.id == id);
    }

    /// <summary>
    /// Fills the opponent slot with clones of the player's own account and current map, so a match
    /// can be played against oneself. It does not set hasData, so a later setGameStartResult can
    /// still replace this data.
    /// </summary>
    public bool setMyDataForOADTestMode()
    {
        DC_ACCOUNT_OAD accountOADMy = Singleton<DataManager>.Instance.oad.myInfo.cloneAccountOAD();
        AccountOadMap accountOADMapMy = Singleton<DataManager>.Instance.oad.mapManager.cloneCurrentMap();
        JObject visitAccountSourceData = createVisitAccountSourceData(accountOADMapMy);
        DC_VISIT_ACCOUNT visitAccountMy = new DC_VISIT_ACCOUNT(visitAccountSourceData);

        return setOpponentData(accountOADMy, accountOADMapMy, visitAccountMy);
    }

	private JObject createVisitAccountSourceData(AccountOadMap accountOADMap)
    {
        // 各アカウント情報と、所持マスターからキャラを抽出
        List<int> placedMasterIDList = new List<int>();
        // Collects the objectID of every map position whose type is Master; a master placed twice
        // is listed twice.
        if (null != accountOADMap && null != accountOADMap.areaList && 0 < accountOADMap.areaList.Count)
        {
            accountOADMap.areaList.ForEach(
                x =>
                {
                    if (null != x.positionInfoList && 0 < x.positionInfoList.Count)
                    {
                        x.positionInfoList.ForEach(
                            y =>
                            {
                                if (y.objectType == (int)OadMapObjectType.Master)
                                {
                                    placedMasterIDList.Add(y.objectID);
                                }
                            });
                    }
                });
        }
        List<int> relationshopMasterIDList = new List<int>();
        // Each Relationship row whose ID is a placed master adds all three of its relationship
        // slots, whatever their values.
        Relationship.table.ForEach(
            x =>
            {
                if (placedMasterIDList.Contains(x.ID))
                {
                    // この時点で各キャラの関係者キャラは未定
                    relationshopMasterIDList.Add(x.relationshipMaster01);
                    relationshopMasterIDList.Add(x.relationshipMaster02);
                    relationshopMasterIDList.Add(x.relationshipMaster03);
                }
            });

        DC_ACCOUNT_INFO accountInfo = Singleton<DataManager>.Instance.accountInfo;

        DC_RANKING_WAR_INFO rankingWarInfo = Singleton<DataManager>.Instance.rankingWarInfo;

        // Keeps only the core whose sid equals the account's equip_core, so the list holds zero or
        // more matches.
        List<DC_CORE> coreList = Singleton<DataManager>.Instance.cores.FindAll(
            x => x.sid == Singleton<DataManager>.Instance.accountInfo.equip_core);

        List<DC_RUNE> runeList = accountInfo.FindEquipedRunes(Singleton<DataManager>.Instance.runes);
        
        List<DC_CHAR> masterList = Singleton<DataManager>.Instance.masters.FindAll(
            x => placedMasterIDList.Contains(x.sid));
        // A master that is both placed and a relationship master appears in both lists, so its
        // equipped items are added to equipItemList twice.
        List<DC_CHAR> relationshipMasterList = Singleton<DataManager>.Instance.masters.FindAll(
            x => relationshopMasterIDList.Contains(x.sid));

        List<DC_ITEM> equipItemList = new List<DC_ITEM>();
        masterList.ForEach(x => equipItemList.AddRange(x.FindEquipedItems(Singleton<DataManager>.Instance.items)));
        relationshipMasterList.ForEach(x => equipItemList.AddRange(x.FindEquipedItems(Singleton<DataManager>.Instance.items)));

        // The JObject goes to the same DC_VISIT_ACCOUNT constructor that the server's visit_info
        // object is given in setGameStartResult.
        JObject rawSourceData = new JObject();
        rawSourceData["account_info"] = JsonUtil.ToJObject(accountInfo);
        rawSourceData["ranking_war_info"] = JsonUtil.ToJObject(rankingWarInfo);
        rawSourceData["core_list"] = JsonUtil.ToJArray(coreList);
        rawSourceData["rune_list"] = JsonUtil.ToJArray(runeList);
        rawSourceData["char_list"] = JsonUtil.ToJArray(masterList);
        rawSourceData["rs_char_list"] = JsonUtil.ToJArray(relationshipMasterList);
        rawSourceData["equip_item_list"] = JsonUtil.ToJArray(equipItemList);

        return rawSourceData;
    }
}
}
