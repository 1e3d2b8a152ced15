/*
 * Shows the relationship bonuses of one master. `Show` resets state and adds up the levels and
 * star grades of the related masters the player owns. It fills each related master card, then uses
 * the condition tables to work out the current and next bonus tiers for both totals. Switching to
 * the star tab or the level tab then sends the matching pair of `AbilityInfo` values to the two
 * `Ability` panels. The tab handlers and `Show` share the four `AbilityInfo` objects and the two
 * totals, so `SetMasterInformation` must run before `SetMode`.
 */
using Coma.Utility;
using System;
using Coma.Data;
using CommonDataClass;
using Coma.OutGame.Popup;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.OutGame
{
  /// <summary>
  /// 유대감
  /// </summary>
  public class RelationshipPopup : PopupBase
  {
    public enum Type
    {
      Star,
      Level
    }

    [Tooltip("UI 요소들")]
    public UIElements uiElements;

    /// <summary>
    /// Sums over the related masters; unowned masters add 0.
    /// </summary>
    private int totalLevel;
    private int totalStar;

    /// <summary>
    /// Reused across calls and cleared at the start of each one, so results from a previous master
    /// never carry over.
    /// </summary>
    private AbilityInfo currentLevel = new AbilityInfo();
    private AbilityInfo nextLevel = new AbilityInfo();
    private AbilityInfo currentStar = new AbilityInfo();
    private AbilityInfo nextStar = new AbilityInfo();

    public override void Initialize(bool isAdditiveUI)
    {
      base.Initialize(isAdditiveUI);
    }

    protected override void Awake()
    {
      base.Awake();

      // UI Locale
      uiElements.totalStar.infoText.localize("UI.Relationship.StarTotal");
      uiElements.totalLevel.infoText.localize("UI.Relationship.LevelTotal");
      uiElements.abilityCurrent.init("UI.Relationship.Current", "UI.Relationship.Current.None");
      uiElements.abilityNext.init("UI.Relationship.Next", "UI.Relationship.Next.None");
      uiElements.TabButton_Star.localizeButton("Glossary.Star");
      uiElements.TabButton_Level.localizeButton("Glossary.Level");

      // `EventDelegate.Set` replaces any existing handlers rather than adding to them.
      EventDelegate.Set(uiElements.TabButton_Star.onClick, () => { SetMode(Type.Star); });
      EventDelegate.Set(uiElements.TabButton_Level.onClick, () => { SetMode(Type.Level); });
    }

    public void Show(int sid, List<DC_CHAR> masters = null, Callback callback = null)
    {
      base.Show(callback);

      // 유대감
      SetMasterInformation(sid, masters);

      // 별 등급 탭 선택
      transform.FindComponent<UIToggle>("StarTabButton", true).value = true;

      SetMode(Type.Star);
    }

    private void SetMasterInformation(int sid, List<DC_CHAR> masters = null)
    {
      // Clearing leaves the ability null and the value at -1, so any tier that is not filled later
      // shows as "none".
      currentLevel.clear();
      nextLevel.clear();
      currentStar.clear();
      nextStar.clear();

      totalLevel = 0;
      totalStar = 0;

      // Without an explicit list, ownership is checked against the account's own masters.
      if (masters == null)
      {
        masters = DataManager.Instance.masters;
      }

      DC_CHAR character = masters.Find(e => e.sid == sid);

      Master master = Master.Get(sid);
      Relationship relationship = Relationship.Get(sid);

      // 마스터 유대감 정보가 있는지 확인
      if (relationship == null)
      {
        // Without a relationship row the totals show 0. All four infos stay cleared, so both tabs
        // show the empty state.
        uiElements.totalStar.value.text = ZENMETORTextUtil.currencyFormat(totalStar);
        uiElements.totalLevel.value.text = ZENMETORTextUtil.currencyFormat(totalLevel);
        return;
      }

      // The number of cards in the list sets how many numbered columns are read. Card 0 reads
      // "relationshipMaster01" and "relationshipDescription01", because (i + 1).ToString("00")
      // gives "01".
      for (int i = 0; i < uiElements.relatedMasters.Count; i++)
      {
        int masterID = (int)relationship["relationshipMaster" + (i + 1).ToString("00")];

        // 관련 마스터가 보유한 마스터 인지 찾는다
        DC_CHAR findMaster = masters.Find((e) => e.sid == masterID);

        int level = 0;
        int star = 0;

        if (findMaster != null)
        {
          level = findMaster.lv;
          star = findMaster.star_grade;
        }

        uiElements.relatedMasters[i].SetMaster(masterID, findMaster != null, level, star, (string)relationship["relationshipDescription" + (i + 1).ToString("00")]);

        totalLevel += level;
        totalStar += star;
      }

      uiElements.totalStar.value.text = ZENMETORTextUtil.currencyFormat(totalStar);
      uiElements.totalLevel.value.text = ZENMETORTextUtil.currencyFormat(totalLevel);

      // The level total is checked against the row's level condition, and the star total against
      // its grade condition.
      updateAbility(RelationshipCondition.Get(relationship.levelCondition), currentLevel, nextLevel, totalLevel);
      updateAbility(RelationshipCondition.Get(relationship.gradeCondition), currentStar, nextStar, totalStar);
    }

    /// <summary>
    /// "current" gets the highest threshold reached, and "next" the lowest threshold not yet
    /// reached. With ascending thresholds of 10, 20 and 30, a total of 25 gives current 20 and next
    /// 30. A total of 5 leaves current cleared with next at 10. A total of 30 or more leaves next
    /// cleared.
    /// </summary>
    private void updateAbility(RelationshipCondition condition, AbilityInfo current, AbilityInfo next, int totalValue)
    {
      if (totalValue >= condition.condition03)
      {
        setAbility(current, condition.condition03, condition.itemAbilityID03);
      }
      else if (totalValue >= condition.condition02)
      {
        setAbility(current, condition.condition02, condition.itemAbilityID02);
      }
      else if (totalValue >= condition.condition01)
      {
        setAbility(current, condition.condition01, condition.itemAbilityID01);
      }

      if (totalValue < condition.condition01)
      {
        setAbility(next, condition.condition01, condition.itemAbilityID01);
      }
      else if (totalValue < condition.condition02)
      {
        setAbility(next, condition.condition02, condition.itemAbilityID02);
      }
      else if (totalValue < condition.condition03)
      {
        setAbility(next, condition.condition03, condition.itemAbilityID03);
      }
    }

    /// <summary>
    /// A new `JObject` is filled through the `ref` parameter at a ratio of 1, so the ability values
    /// are used unscaled.
    /// </summary>
    private void setAbility(AbilityInfo abilityInfo, int value, int abilityID)
    {
      abilityInfo.value = value;
      abilityInfo.ability = new JObject();

      ItemAbility.Get(abilityID).GetRatioAbilityValues(1f, ref abilityInfo.ability);
    }

    private void SetMode(Type type)
    {
      if (type == Type.Star)
      {
        uiElements.abilityCurrent.setData(Type.Star, currentStar);
        uiElements.abilityNext.setData(Type.Star, nextStar);
        uiElements.totalStar.root.SetActive(true);
        uiElements.totalLevel.root.SetActive(false);
      }
      else if (Type.Level == type)
      {
        uiElements.abilityCurrent.setData(Type.Level, currentLevel);
        uiElements.abilityNext.setData(Type.Level, nextLevel);
        uiElements.totalStar.root.SetActive(false);
        uiElements.totalLevel.root.SetActive(true);
      }
    }

    /// <summary>
    /// One bonus tier: `value` is the threshold, and a null `ability` means no tier.
    /// </summary>
    public class AbilityInfo
    {
      public JObject ability;
      public int value;

      public void clear()
      {
        ability = null;
        value = -1;
      }
    }

    /// <summary>
    /// UI 요소를 정리하는 구조체
    /// </summary>
    [Serializable]
    public struct UIElements
    {
      [Tooltip("탭 버튼 : 별 등급")]
      public UIButton TabButton_Star;

      [Tooltip("탭 버튼 : 레벨")]
      public UIButton TabButton_Level;

      /// <summary>
      /// The Tooltip asks for three entries; the `SetMasterInformation` loop uses whatever count
      /// the list has.
      /// </summary>
      [Tooltip("마스터 3개")]
      public List<RelatedMaster> relatedMasters;

      [Tooltip("별 등급")]
      public UIElementsTotal totalStar;

      [Tooltip("레벨")]
      public UIElementsTotal totalLevel;

      [Tooltip("적용 효과 : 현재")]
      public Ability abilityCurrent;

      [Tooltip("적용 효과 : 다음")]
      public Ability abilityNext;
    }

    /// <summary>
    /// Holds the root, label and value for one total; only the root of the active mode is shown.
    /// </summary>
    [Serializable]
    public struct UIElementsTotal
    {
      [Tooltip("루트")]
      public GameObject root;

      [Tooltip("안내 문구")]
      public UILabel infoText;

      [Tooltip("값")]
      public UILabel value;
    }
  }
}
