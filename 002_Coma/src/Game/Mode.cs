using System;
using UnityEngine;

namespace Coma.Game
{
	/// <summary>
	/// A mode of a battle scene (a child of its SceneManager, named "&lt;StageID&gt;:..."): how the
	/// scene looks and sounds, and which UI scene it loads over itself.
	/// </summary>
	public abstract class Mode : MonoBehaviour
	{
		[Serializable]
		public class SceneAttributes
		{
			[Serializable]
			public class Skybox
			{
				public Material skybox;
			}

			[Serializable]
			public class Light
			{
				public bool use;
				public string lightmap;
				public float fogDensity;
				public float fogStartDistance;
				public float fogEndDistance;
				public Color fog;
				public Color ambient;
			}

			public Skybox skybox = new Skybox();
			public Light light = new Light();
			public string UI = string.Empty;
			public AudioClip bgm;
			public float bgmDelay;
		}

		public SceneAttributes sceneAttributes = new SceneAttributes();
	}
}
