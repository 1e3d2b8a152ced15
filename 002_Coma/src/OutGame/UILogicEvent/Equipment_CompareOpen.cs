using UnityEngine;

namespace Coma.OutGame.UILogicEvent
{
										/// <summary>
										/// 장비 비교창을 열어라
										/// </summary>
										public struct Equipment_CompareOpen : EventData
										{
												/// <summary>
												/// 한쪽은 장비 슬롯의 장비, 다른쪽은 Inventory의 장비.
												/// 장비 슬롯 장비끼리, Inventory의 장비 끼리는 비교가 이뤄지지 않음.
												/// </summary>
												public enum Where
												{
																/// <summary>
																/// Only an Inventory item and an EquipmentSlot item
																/// are compared, never two of the same side.
																/// </summary>
																Inventory,

																EquipmentSlot,

				}

				/// <summary>
				/// 어디 비교?
				/// </summary>
				public Where where;

				/// <summary>
				/// 어떤 아이템?
				/// </summary>
				public long itemID;

				/// <summary>
				/// Defaults to 0 when the caller gives no recommendation.
				/// </summary>
				public long recommendedItemUID;

				/// <summary>
				/// Ctor
				/// </summary>
				public Equipment_CompareOpen(Where where, long ItemUID, long recommendedItemUID = 0)
				{
						this.where = where;
						// The ItemUID argument is stored in the field named itemID.
						this.itemID = ItemUID;
						this.recommendedItemUID = recommendedItemUID;
				}
		}

}
