/*
 * Applies a lobby scene's lighting and music when the component starts. A non-empty lightmap name
 * loads "<name>.exr" and installs it as the scene's only lightmap. Fog is then set, and the theme
 * BGM plays after the configured delay.
 */
namespace Coma.OutGame
{
	using System;

	public class LobbyTheme : UnityEngine.MonoBehaviour
	{
		[Serializable]
		public class LightAttributes
		{
			public bool fog;
			public string lightmap = string.Empty;
		}
		public UnityEngine.AudioClip bgm;
		public float bgmDelay;
		public LobbyTheme.LightAttributes lightAttributes;
		private void Start()
		{
			// An empty name or a failed load (null texture) leaves the scene's current lightmaps
			// as they are.
			if (this.lightAttributes.lightmap.Length > 0)
			{
				UnityEngine.Texture2D lightmapTexture = ResourceManager.Load<UnityEngine.Texture2D>(string.Format("{0}.exr", this.lightAttributes.lightmap));
				if (lightmapTexture != null)
				{
					UnityEngine.LightmapData[] lightmaps = new UnityEngine.LightmapData[1];
					for (int i = 0; i < 1; i++)
					{
						lightmaps[i] = new UnityEngine.LightmapData();
					}
					lightmaps[0].lightmapFar = lightmapTexture;
					UnityEngine.LightmapSettings.lightmaps = lightmaps;
				}
			}
			UnityEngine.RenderSettings.fog = this.lightAttributes.fog;
			if (this.bgm != null)
			{
				Singleton<SoundManager>.Instance.PlayThemeBGM(this.bgm, this.bgmDelay);
			}
		}
	}
}
