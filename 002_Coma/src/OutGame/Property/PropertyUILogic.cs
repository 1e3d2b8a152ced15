/*
 * Wraps the two property server requests. On success each one broadcasts `Property_Refresh` before
 * running the optional callback, so listeners redraw first.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Coma.Data;
using Coma.Network;
using Coma.OutGame.Popup;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Property
{
  using Action = System.Action;
  public class PropertyUILogic
  {
    public static void Request_SelectProperty(int slotLevel, int propertyNum, Action callback = null)
    {
      Action<JObject> success = (JObject result) =>
      {
        EventManager.Send(new Property_Refresh(), false);

        if (callback != null)
        {
          callback();
        }
      };

      // Arguments follow the message type: the slot's gain level, then the chosen property number.
      NetworkManager.Instance.Request(CMMCMsgType.SelectProperty, success, null, slotLevel, propertyNum);
    }

    public static void Request_UnlockPropertySlot(int slotLevel, Action callback = null)
    {
      Action<JObject> success = (JObject result) =>
      {
        EventManager.Send(new Property_Refresh(), false);

        if (callback != null)
        {
          callback();
        }
      };

      NetworkManager.Instance.Request(CMMCMsgType.UnlockPropertySlot, success, null, slotLevel);
    }
  }
}
