/*
 * Drives a guild settings panel: a sortable, searchable member list, the pending join-request
 * list, a free-join toggle and a disband button. Awake wires up the buttons and the input and
 * subscribes to Guild_UpdateDataGuild. updateScreen does work only once Start has run, the object
 * is active and the dirty flag is set. Each guild update sets the flag and redraws, which also
 * resets the sort to score descending and clears the search. The scroll views read members by
 * index from visibleGuildMemberList, a filtered and sorted list built from DataManager's guild
 * members.
 */
using System.Collections.Generic;
using CommonDataClass;
using Coma.Data;
using Coma.OutGame.UILogicEvent;
using Coma.UI;
using Coma.UI.Component;
using Coma.Utility;
using UnityEngine;
using Coma.OutGame.Friend;

namespace Coma.OutGame.Guild
{
  public class ContentConfig : ZENMETORContainerBase
  {
    [Tooltip("UI 요소들")]
    public UIElements uiElements;

    /// <summary>
    /// Set in Start. OnEnable runs before Start on first activation, so its updateScreen call does
    /// nothing then.
    /// </summary>
    private bool started;
    /// <summary>
    /// Starts true so that the first Start draws. updateScreen clears it and each guild update sets
    /// it again, so re-enabling alone does not redraw.
    /// </summary>
    private bool needUpdateScreen = true;

    private enum SortType
    {
      ScoreAsc = 1,
      ScoreDesc,
      TimeAsc,
      TimeDesc
    };
    private SortType sortType = SortType.ScoreDesc;
    private string searchText;
    private List<DC_GUILD_MEMBER> visibleGuildMemberList = new List<DC_GUILD_MEMBER>();

    private void Awake()
    {
      // 길드원
      ZENMETORTextUtil.localize(uiElements.UILabel_GuildMember, "UI.Guild.Guild.Member");
      // 정렬 버튼: 기여도
      ZENMETORTextUtil.localizeButton(uiElements.UIButton_SortByScore, "UI.Guild.Config.Button.SortByScore");
      EventDelegate.Set(uiElements.UIButton_SortByScore.onClick, () =>
      {
        // Toggles between the two score orders; from either time order the first press gives
        // ScoreDesc.
        if (sortType == SortType.ScoreDesc)
          sortType = SortType.ScoreAsc;
        else
          sortType = SortType.ScoreDesc;

        updateMemberList();
      });
      // 정렬 버튼: 접속 시각
      ZENMETORTextUtil.localizeButton(uiElements.UIButton_SortByTime, "UI.Guild.Config.Button.SortByTime");
      EventDelegate.Set(uiElements.UIButton_SortByTime.onClick, () =>
      {
        // Same toggle for time; from either score order the first press gives TimeDesc.
        if (sortType == SortType.TimeDesc)
          sortType = SortType.TimeAsc;
        else
          sortType = SortType.TimeDesc;

        updateMemberList();
      });
      // 검색어
      uiElements.UIInput_SearchText.value = string.Empty;
      uiElements.UIInput_SearchText.characterLimit = 20;
      uiElements.UIInput_SearchText.GetComponent<UILabel>().multiLine = false;
      ZENMETORTextUtil.localizeDefaultText(uiElements.UIInput_SearchText, "UI.Guild.Config.Input.DefaultText");
      EventDelegate.Add(uiElements.UIInput_SearchText.onChange, () =>
      {
        // Filters each edit through UnicodeRange.Check and writes the result back into the input.
        uiElements.UIInput_SearchText.value = UnicodeRange.Check(uiElements.UIInput_SearchText.value);
      });
      // 검색 버튼
      ZENMETORTextUtil.localizeButton(uiElements.UIButton_Search, "UI.Common.Search");
      EventDelegate.Set(uiElements.UIButton_Search.onClick, () =>
      {
        // The search takes effect only when the button is pressed, not while typing; an empty box
        // shows every member.
        searchText = uiElements.UIInput_SearchText.value;

        updateMemberList();
      });
      // 길드원 목록
      uiElements.SBBUIScrollView_GuildMember.onInitializeItem = guildMember_onInitializeItem;
      // 텍스트 : 가입 요청
      ZENMETORTextUtil.localize(uiElements.UILabel_GuildJoin, "UI.Guild.Search.JoinList");
      // 가입 요청 목록
      uiElements.SBBUIScrollView_GuildJoin.onInitializeItem = guildJoin_onInitializeItem;
      // 자유 가입 on/off 버튼
      EventDelegate.Set(uiElements.UIButton_OpenGuild.onClick, () =>
      {
        // Flips the stored joinpermit: None becomes AfterConfirm and any other value becomes None.
        // The button label is set only in updateScreen, not here.
        var newJoinpermit = (Singleton<DataManager>.Instance.guild.guild.joinpermit == (int)GuildJoinPermit.None) ? GuildJoinPermit.AfterConfirm : GuildJoinPermit.None;
        GuildGlobals.changeGuildPropertyJoinPermit(newJoinpermit);
      });
      // 길드 해체
      ZENMETORTextUtil.localizeButton(uiElements.UIButton_GuildRemove, "UI.Guild.Config.Button.GuildRemove");
      EventDelegate.Set(uiElements.UIButton_GuildRemove.onClick, () =>
      {
        GuildGlobals.quitGuild();
      });

      EventManager.Add<Guild_UpdateDataGuild>(OnUpdateDataGuild);
    }

    private void Start()
    {
      started = true;
      updateScreen();
    }

    private void OnEnable()
    {
      updateScreen();
    }

    private void OnDisable()
    {
      // Closing the panel sends Guild_CloseGuildMemberMenu so an open member menu can close.
      EventManager.Send<Guild_CloseGuildMemberMenu>(new Guild_CloseGuildMemberMenu(), false);
    }

    private void updateScreen()
    {
      // All three conditions must hold; activeSelf checks only this object, not its parents.
      if (!started || !gameObject.activeSelf || !needUpdateScreen)
        return;

      needUpdateScreen = false;
      
      // 길드원
      sortType = SortType.ScoreDesc;
      searchText = string.Empty;
      updateMemberList();

      // 가입 요청
      uiElements.SBBUIScrollView_GuildJoin.SetDataCount(Singleton<DataManager>.Instance.guild.guildJoinReqList.Count);
      // The join count label pairs the request count with a maximum read from GlobalValueTable and
      // cast to int.
      setGuildJoinCount(Singleton<DataManager>.Instance.guild.guildJoinReqList.Count, (int)GlobalValueTable.Get(2009).valueNum);

      // 길드 해체
      uiElements.UIButton_GuildRemove.gameObject.SetActive(Singleton<DataManager>.Instance.guild.checkCommand(Data.Guild.GuildCommand.GuildRemove));
      // 자유 가입
      if (Singleton<DataManager>.Instance.guild.checkCommand(Data.Guild.GuildCommand.MemberFreeJoinOnOff))
      {
        uiElements.UIButton_OpenGuild.gameObject.SetActive(true);
        // With joinpermit None the button shows the OpenGuildYes key, otherwise OpenGuildNo.
        if (Singleton<DataManager>.Instance.guild.guild.joinpermit == (int)GuildJoinPermit.None)
          ZENMETORTextUtil.localizeButton(uiElements.UIButton_OpenGuild, "UI.Guild.Config.Button.OpenGuildYes");
        else
          ZENMETORTextUtil.localizeButton(uiElements.UIButton_OpenGuild, "UI.Guild.Config.Button.OpenGuildNo");
      }
      else
        uiElements.UIButton_OpenGuild.gameObject.SetActive(false);
    }

    private void updateMemberList()
    {
      // Names come from FriendGlobals.getUserName and are matched with an ordinal, case-sensitive
      // substring test: "ab" matches "Cabin" but not "AB".
      if (string.IsNullOrEmpty(searchText))
        visibleGuildMemberList = Singleton<DataManager>.Instance.guild.guildMemberList.Clone();
      else
        visibleGuildMemberList = Singleton<DataManager>.Instance.guild.guildMemberList.FindAll(x => FriendGlobals.getUserName(x.auid).Contains(searchText));

      if (sortType == SortType.ScoreAsc || sortType == SortType.ScoreDesc)
      {
        var sortValue = sortType == SortType.ScoreAsc ? 1 : -1;
        // Multiplying by -1 reverses the order: contributions 5 and 9 compare as -1, which becomes
        // 1 in ScoreDesc, so 9 sorts first.
        visibleGuildMemberList.Sort((x, y) => x.contribute.CompareTo(y.contribute) * sortValue);
      }
      else if (sortType == SortType.TimeAsc || sortType == SortType.TimeDesc)
      {
        var sortValue = sortType == SortType.TimeAsc ? 1 : -1;

        visibleGuildMemberList.Sort((x, y) =>
        {
          DC_SIMPLE_ACCOUNT accountX = FriendGlobals.getSimpleAccount(x.auid);
          DC_SIMPLE_ACCOUNT accountY = FriendGlobals.getSimpleAccount(y.auid);

          // The null cases are scaled by sortValue too, so members without an account sort to the
          // end in TimeAsc and to the front in TimeDesc.
          if (accountX == null && accountY == null)
            return 0;

          if (accountX == null)
            return 1 * sortValue;

          if (accountY == null)
            return -1 * sortValue;

          return accountX.utime.CompareTo(accountY.utime) * sortValue;
        });
      }

      // The count label uses the full guild list, not the filtered one, so a search leaves it
      // unchanged.
      uiElements.SBBUIScrollView_GuildMember.SetDataCount(visibleGuildMemberList.Count);
      setGuildMemberCount(Singleton<DataManager>.Instance.guild.guildMemberList.Count, Singleton<DataManager>.Instance.guild.getGuildMaxMemberCount());
    }

    // 길드원 - SBBUIScrollView
    public void guildMember_onInitializeItem(GameObject go, int index)
    {
      // An index of -1 passes a null member to SetData; any other index reads from
      // visibleGuildMemberList.
      go.GetComponent<ContentConfigMemberListItem>().SetData(index == -1 ? null : visibleGuildMemberList[index]);
    }

    // 길드 가입 요청 - SBBUIScrollView
    public void guildJoin_onInitializeItem(GameObject go, int index)
    {
      // The conditional yields index unchanged, so the item receives a position rather than a
      // request object.
      go.GetComponent<ContentConfigJoinListItem>().SetData(index == -1 ? -1 : index);
    }

    private void setGuildMemberCount(int current, int max)
    {
      // Shows current/max, so 12 members out of 30 gives "12/30".
      uiElements.UILabel_GuildMemberCount.text = $"{current}/{max}";
    }

    private void setGuildJoinCount(int current, int max)
    {
      uiElements.UILabel_GuildJoinCount.text = $"{current}/{max}";
    }

    private void OnUpdateDataGuild(Guild_UpdateDataGuild e)
    {
      // Forces a redraw, though it still waits for Start and an active object; while the panel is
      // inactive the flag stays set until the next OnEnable.
      needUpdateScreen = true;
      updateScreen();
    }

    /// <summary>
    /// Serializable so the Unity inspector can show and assign these references under uiElements.
    /// </summary>
    [System.Serializable]
    public struct UIElements
    {
      [Tooltip("텍스트 : 길드원")]
      public UILabel UILabel_GuildMember;
      [Tooltip("텍스트 : 길드원 수")]
      public UILabel UILabel_GuildMemberCount;
      [Tooltip("정렬 버튼 : 기여도")]
      public UIButton UIButton_SortByScore;
      [Tooltip("정렬 버튼 : 접속 시각")]
      public UIButton UIButton_SortByTime;
      [Tooltip("검색어")]
      public UIInput UIInput_SearchText;
      [Tooltip("검색 버튼")]
      public UIButton UIButton_Search;
      [Tooltip("길드원 목록")]
      public SBBUIScrollView SBBUIScrollView_GuildMember;
      [Tooltip("텍스트 : 가입 요청")]
      public UILabel UILabel_GuildJoin;
      [Tooltip("텍스트 : 가입 요청 수")]
      public UILabel UILabel_GuildJoinCount;
      [Tooltip("가입 요청 목록")]
      public SBBUIScrollView SBBUIScrollView_GuildJoin;
      [Tooltip("자유 가입 on/off 버튼")]
      public UIButton UIButton_OpenGuild;
      [Tooltip("길드 해체 버튼")]
      public UIButton UIButton_GuildRemove;
    }
  }
}
