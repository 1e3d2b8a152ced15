/*
 * A placeholder test whose constructor and `Run` do nothing.
 */
using Unity;
using UnityEngine;

namespace Coma.Test
{
	public class SerializeTest
	{
		public SerializeTest ()
		{
		}
		
		public void Run ()
		{
		}
	}
}
