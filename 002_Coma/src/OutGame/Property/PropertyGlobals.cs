/*
 * Holds the property screen's shared static state and helpers. `selectSlot` stores the chosen
 * index and broadcasts `Property_SelectSlot`. `getSelectedGainLevel` looks up that slot's required
 * level. `checkSlotUnlock` requests unlocks, one at a time, for every slot the account level
 * allows.
 */
using System;
using System.Collections.Generic;
using Coma.Data;
using Coma.OutGame.UILogicEvent;

namespace Coma.OutGame.Property
{
  using Action = System.Action;
  public class PropertyGlobals
  {
    public const int SLOT_COUNT = 7;
    public const int PROPERTY_COUNT_IN_GROUP = 3;

    /// <summary>
    /// Writable only through `selectSlot`, so every change is broadcast.
    /// </summary>
    public static int selectedSlotIndex
    {
      get;
      private set;
    }

    public static void selectSlot(int slotIndex)
    {
      selectedSlotIndex = slotIndex;

      EventManager.Send<Property_SelectSlot>(new Property_SelectSlot(), false);
    }

    public static int getSelectedGainLevel()
    {
      PropertyTable propertyTable = PropertyTable.Get(selectedSlotIndex + 1);

      if (propertyTable == null)
      {
        // Returns -1 when no table row exists for the selected slot.
        return -1;
      }

      return propertyTable.gainLevel;
    }

    public static void checkSlotUnlock(Action callback = null)
    {
      // Rows are filtered by account level and sorted by ID. The first eligible slot still marked
      // '0' gets a server request, and the scan restarts after that request succeeds. The callback
      // runs only when a pass finds no such slot. For example, at level 10 with rows needing
      // levels 1, 5 and 20, only slots 1 and 2 are checked.
      List<PropertyTable> propertyTables = PropertyTable.FindAll(x => { return x.gainLevel <= DataManager.Instance.accountInfo.lv; });

      propertyTables.Sort((x, y) => { return x.ID.CompareTo(y.ID); });

      for (int i = 0, length = propertyTables.Count; i < length; ++i)
      {
        if (DataManager.Instance.accountInfo.property[propertyTables[i].ID - 1] == '0')
        {
          PropertyUILogic.Request_UnlockPropertySlot(propertyTables[i].gainLevel, () =>
          {
            checkSlotUnlock(callback);
          });

          return;
        }
      }

      if (callback != null)
      {
        callback();
      }
    }
  }
}
