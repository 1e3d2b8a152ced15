/*
 * Covers the screen with a solid color drawn through GL until the scene is ready, then fades the
 * cover out. SetCover restarts the Cover coroutine. Readiness comes either from its argument or
 * from a UIWasLoaded event.
 */
using UnityEngine;
using System.Collections;
using Coma.Game.Event;

namespace Coma.Game.GUI
{
	public class SceneFade : Singleton<SceneFade> {
		static Material coverMaterial = null;
		bool sceneReady = false;
		Color color = Color.black;

		protected override bool Awake()
		{
			// All instances share one material, built from inline shader text that blends by alpha
			// with no depth writes and no culling.
			if(coverMaterial == null)
				coverMaterial = new Material( "Shader \"Plane/No zTest\" { SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Fog { Mode Off } BindChannels { Bind \"Color\", color } } } }" );

			EventManager.Add<UIWasLoaded>(OnUIWasLoaded);

			return base.Awake();
		}

		protected override void OnDestroy()
		{
			EventManager.Remove(this);
			base.OnDestroy();
		}

		void DrawQuad(Color color, float alpha) {
			color.a = alpha;
			coverMaterial.SetPass( 0 );
			GL.PushMatrix();
			GL.LoadOrtho(); // 2D rendering
			GL.Begin( GL.QUADS );
			GL.Color( color );
			GL.Vertex3(0,0,-1);
			GL.Vertex3(0,1,-1);
			GL.Vertex3(1,1,-1);
			GL.Vertex3(1,0,-1);
			GL.End();
			GL.PopMatrix();
		}

		IEnumerator Cover(float time, Color color)
		{
			while(!sceneReady)
			{
				yield return new WaitForEndOfFrame();
				DrawQuad(color, 1.0f);
			}

			float t = 1.0f;
			while(t > 0.0f)
			{
				yield return new WaitForEndOfFrame();
				// Alpha drops by deltaTime / time each frame: with a time of 0.5 at 60 fps that is
				// about 0.033 per frame, so the fade takes about 30 frames.
				t = Mathf.Clamp01( t - Time.deltaTime / time );
				DrawQuad(color, t);
			}
		}

		void OnUIWasLoaded(UIWasLoaded data)
		{
			sceneReady = true;
		}

		public void SetCover(float time, Color color, bool sceneReady = false )
		{
			StopAllCoroutines();
			this.color = color;
			this.sceneReady = sceneReady;
			StartCoroutine(Cover(time, this.color));
		}
	}
}
