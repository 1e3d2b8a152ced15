using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
										/// <summary>
										/// 아이템이 착용되거나 해제됨.
										/// </summary>
										public struct Equipment_ItemEquipOrUnequip : EventData
										{
												/// <summary>
												/// 착용 또는 해제된 아이템의 UID
												/// </summary>
												public long itemUID;

				/// <summary>
				/// True when the item was put on, false when it was taken off.
				/// </summary>
				public bool equip;

				/// <summary>
				/// Ctor
				/// </summary>
				public Equipment_ItemEquipOrUnequip(long itemUID, bool equip)
				{
						this.itemUID = itemUID;
						this.equip = equip;
				}
		}
}
