/*
 * Base component for camera image effects: it disables itself when image effects or its shader are
 * unsupported, creates a hidden material from the shader on first use, and destroys that material
 * when disabled.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
[AddComponentMenu ("")]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	private Material m_Material;

    protected virtual void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!shader || !shader.isSupported)
        {
            enabled = false;
        }
    }

	protected Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material (shader);
				// HideAndDontSave keeps the material out of the scene and out of saving, so it has
				// to be destroyed explicitly in OnDisable.
				m_Material.hideFlags = HideFlags.HideAndDontSave;				
			}
			return m_Material;
		}
	}
	
	protected virtual void OnDisable() {
		if( m_Material ) {
			// After destruction the field compares equal to null, so the material property builds
			// a new one on its next use.
			DestroyImmediate( m_Material );
		}
	}
}
