/*
 * Creates no plugin: Create returns null for any component.
 */
using UnityEngine;

namespace Coma.OutGame.Wifi
{
	class PluginFactory
	{
		public static INativePlugin Create(MonoBehaviour component)
		{
			return null;
		}
	}
}
