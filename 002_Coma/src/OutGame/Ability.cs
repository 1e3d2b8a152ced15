/*
 * Fills one bonus panel of the relationship popup, either the current bonus or the next one.
 * `init` sets the title and the text shown when there is no bonus. Each `setData` call then shows
 * either the star header or the level header. It swaps between the "yes" and "no" containers
 * depending on whether the `AbilityInfo` holds an ability object. When it does, it writes the
 * threshold value and hands the ability object to the grid.
 */
using CommonDataClass;
using Coma.Game;
using Coma.Data;
using Coma.Game.Event;
using Coma.OutGame.Event;
using Coma.OutGame.Popup;
using Coma.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Resources;
using UnityEngine;

namespace Coma.OutGame
{
  public class Ability : ZENMETORContainerBase
  {
    [Tooltip("UI 요소들")]
    public UIElements uiElements;

    /// <summary>
    /// Called once per panel with localization keys, before any `setData` call.
    /// </summary>
    public void init(string titleKey, string infoKey)
    {
      uiElements.title.localize(titleKey);
      uiElements.noText.localize(infoKey);
    }

    void setType(RelationshipPopup.Type type)
    {
      if (type == RelationshipPopup.Type.Star)
      {
        uiElements.star.SetActive(true);
        uiElements.level.SetActive(false);
      }
      else if (RelationshipPopup.Type.Level == type)
      {
        uiElements.star.SetActive(false);
        uiElements.level.SetActive(true);
      }
    }

    public void setData(RelationshipPopup.Type type, RelationshipPopup.AbilityInfo abilityInfo)
    {
      setType(type);

      // A null ability means no tier applies, for example no tier reached yet or none left to
      // reach. Both value labels are blanked so text from the other mode does not linger.
      if (abilityInfo.ability == null)
      {
        uiElements.no.SetActive(true);
        uiElements.yes.SetActive(false);
        uiElements.starValue.text = string.Empty;
        uiElements.levelValue.localize(null);
      }
      else
      {
        uiElements.no.SetActive(false);
        uiElements.yes.SetActive(true);

        if (type == RelationshipPopup.Type.Star)
        {
          // In star mode the level label is cleared so it does not keep a value from an earlier
          // level-mode call.
          uiElements.starValue.text = ZENMETORTextUtil.currencyFormat(abilityInfo.value);
          uiElements.levelValue.localize(null);
        }
        else if (RelationshipPopup.Type.Level == type)
        {
          uiElements.starValue.text = string.Empty;
          // The threshold is passed as the argument to the shared level format key, so a value of
          // 20 is shown as level 20.
          uiElements.levelValue.localize("Glossary.Common.Level", ZENMETORTextUtil.currencyFormat(abilityInfo.value));
        }

        uiElements.grid.UpdateAbilities(abilityInfo.ability);
      }
    }

    /// <summary>
    /// UI 요소를 정리하는 구조체
    /// </summary>
    [Serializable]
    public struct UIElements
    {
      [Tooltip("텍스트 : 제목")]
      public UILabel title;

      [Tooltip("AbilityGrid")]
      public AbilityGrid grid;

      [Tooltip("값이 있을때 표시할 객체")]
      public GameObject yes;

      [Tooltip("값이 없을때 표시할 객체")]
      public GameObject no;

      [Tooltip("값이 없을때 표시할 텍스트")]
      public UILabel noText;

      [Tooltip("별 등급")]
      public GameObject star;

      [Tooltip("별 등급 값")]
      public UILabel starValue;

      [Tooltip("레벨")]
      public GameObject level;

      [Tooltip("레벨 값")]
      public UILabel levelValue;
    }
  }
}
