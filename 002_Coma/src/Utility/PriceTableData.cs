/*
 * Holds a resource type and amount, together with the icon and color that UISetting looks up for
 * that type at construction.
 */
using CommonDataClass;
using Coma.Data;
using UnityEngine;

namespace Coma.Utility {
	public class PriceTableData {
		public GameResourceType	type;
		public long				value;
		public string			icon;
		public Color			color;

		public PriceTableData( GameResourceType type, long value ) {
			this.type		= type;
			this.value		= value;
			this.icon		= UISetting.GetResourceIcon( type );
			this.color		= UISetting.GetResourceColor( type );
		}
	}
}
