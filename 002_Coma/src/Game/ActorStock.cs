/*
 * Holds an array of named orders on a GameObject and returns one by index or by name; an
 * out-of-range index, a null or empty name, or no match gives null, and the first matching name
 * wins.
 */
using UnityEngine;


namespace Coma.Game
{
	[System.Serializable]
	public abstract class ActorOrder
	{
		public string name;
	}
	
	public abstract class ActorStock<T> : MonoBehaviour where T : ActorOrder
	{
		public string id;
		public T[] orders;



		public virtual T Get(int index)
		{
			if ( orders != null && index >= 0 && index < orders.Length )
			{
				return orders[index];
			}

			return null;
		}

		public virtual T Get(string name)
		{
			if ( orders != null && name != null && name.Length > 0 )
			{
				for ( int i = 0; i < orders.Length; i++ )
				{
					T order = orders[i];

					if ( order != null && order.name == name )
					{
						return order;
					}
				}
			}

			return null;
		}
	}

}
