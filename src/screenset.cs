/*
 * Applies a full-screen image effect to the camera, giving the material's shader a second texture,
 * the screen size and elapsed time each frame.
 */
using UnityEngine;

public class screenset : MonoBehaviour {

	public Material EffectMaterial;

    public RenderTexture A;

	// Use this for initialization
	void Start () {
	    if (EffectMaterial == null) {
	        EffectMaterial = new Material(Shader.Find("Standard"));
	    }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
 
	void OnRenderImage (RenderTexture src, RenderTexture dst) {
	    // The camera image reaches the shader through Blit's source instead, so iChannel0 holds A.
	    EffectMaterial.SetTexture("iChannel0", A);
	
	    // For example, a 1920x1080 source with a 24-bit depth buffer gives (1920, 1080, 24, 0).
	    EffectMaterial.SetVector("iResolution", new Vector4(src.width, src.height, src.depth, 0.0f));
	    EffectMaterial.SetFloat("iGlobalTime", Time.time);
	    Graphics.Blit(src, dst, EffectMaterial);
	
	}
}
