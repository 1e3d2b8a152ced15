/*
 * Shows one related master card in the relationship popup. `SetMaster` stores the master's sid and
 * fills the icon, level, stars and description. It also shows either the owned mark or the
 * not-owned mark. Clicking the card switches to the MasterInfo scene and passes the stored sid.
 */
using Coma.Utility;
using CommonDataClass;
using Coma.Data;
using Coma.OutGame;
using Coma.Game.Event;
using Coma.OutGame.Event;
using System;
using System.IO;
using UnityEngine;

namespace Coma.OutGame
{
  /// <summary>
  /// 관련 마스터
  /// </summary>
  public class RelatedMaster : MonoBehaviour
  {
    public Attributes attributes;

    private int level;

    private int sid;

    void Awake()
    {
      attributes.notOwnedText.localize("UI.MasterInfo.NotOwned");
    }

    public void SetMaster(int sid, bool owned, int level, int star, string desc)
    {
      // The sid is stored before the lookup, so a click still opens MasterInfo with this sid even
      // when no master row is found.
      this.sid = sid;
      this.level = level;

      Master master = Master.Get(sid);

      if (master == null)
      {
        return;
      }

      // Only the file name of the icon path is used as the sprite name; "ui/icon01" gives
      // "icon01".
      attributes.icon.spriteName = Path.GetFileName(master.icon);
      attributes.level.localize("Glossary.Common.Level", level);
      attributes.stars.Value = star;
      // The description is a localization key taken from the relationship row.
      attributes.description.localize(desc);

      if (owned == true)
      {
        attributes.owned.SetActive(true);
        attributes.notOwned.SetActive(false);
      }
      else
      {
        attributes.owned.SetActive(false);
        attributes.notOwned.SetActive(true);
      }
    }

    public void OnMasterClick()
    {
      EventManager.Send(new ChangeScene("MasterInfo", new SceneParam { { "MasterSID", sid} }), false);
    }

    [Serializable]
    public struct Attributes
    {
      public UISprite icon;

      public GradeStars stars;

      public UILabel level;

      public UILabel description;

      [Tooltip("보유 표시")]
      public GameObject owned;

      [Tooltip("미보유 텍스트")]
      public UILabel notOwnedText;

      [Tooltip("미보유 표시")]
      public GameObject notOwned;
    }
  }
}
