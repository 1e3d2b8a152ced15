/*
 * Holds what a reward slot displays, with dataExist marking whether the slot has data. It writes
 * the name and description through ZENMETORTextUtil, passing a formatted count for currency or
 * when countVisible is set. equals compares every field by value.
 */
namespace Coma.Utility
{
	using CommonDataClass;
	using Coma.Data;
	using UnityEngine;

	public struct UIRewardData
	{
		public bool					dataExist;

		public GameResourceType		type;
		public int					itemID;
		public string				icon;
		public string				bg;
		public string				name;
		public string				desc;
		public int					count;
		public bool					countVisible;
		public int					starCurrent;
		public int					starMax;

		/// <summary>
		/// new UIRewardData() with no arguments uses the struct's default initialization instead of
		/// this constructor, which leaves bg null and type at its zero value.
		/// </summary>
		public UIRewardData( GameResourceType type = GameResourceType.NONE )
		{
			dataExist					= false;

			this.type					= type;
			this.itemID					= 0;
			this.icon					= null;
			bg							= "UI/Common/ItemIcon/item_Frame_7";
			name						= null;
			desc						= null;
			this.count					= 0;
			this.countVisible			= false;
			this.starCurrent			= 0;
			this.starMax				= 0;
		}

		public bool equals( UIRewardData data )
		{
			// String fields compare by content under !=, so two separately built records with
			// equal text count as equal.
			if ( dataExist			!= data.dataExist || 
				 type				!= data.type ||
				 itemID				!= data.itemID ||
				 icon				!= data.icon ||
				 bg					!= data.bg ||
				 name				!= data.name ||
				 desc				!= data.desc ||
				 count				!= data.count ||
				 countVisible		!= data.countVisible ||
				 starCurrent		!= data.starCurrent ||
				 starMax			!= data.starMax )
				return false;

			return true;
		}

		public void setName( Transform t, string childPath )
		{
			// A currency name always gets the formatted count as an argument.
			if( type == CommonDataClass.GameResourceType.CURRENCY )
			{
				ZENMETORTextUtil.localize( t, "name", name, ZENMETORTextUtil.currencyFormat(count) );
			}
			else
			{
				ZENMETORTextUtil.localize( t, "name", name );
			}
		}

		public void setDescription( Transform t, string childPath )
		{
			if( type == CommonDataClass.GameResourceType.CURRENCY )
			{
				ZENMETORTextUtil.localize( t, childPath, desc, ZENMETORTextUtil.currencyFormat(count) );
			}
			else
			{
				// Non-currency descriptions include the count only when countVisible is set.
				if( countVisible )
				{
					ZENMETORTextUtil.localize( t, childPath, desc, ZENMETORTextUtil.currencyFormat(count) );
				}
				else
				{
					ZENMETORTextUtil.localize( t, childPath, desc );
				}
			}
		}
	}
}
