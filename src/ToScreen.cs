/*
 * Post-processes the camera image through a shader material. For each rendered frame it binds four
 * render textures and one texture, the source size, the time and two audio values. It then draws
 * the source through the material into the dummy texture and copies that to the output. The audio
 * values come from RocketSync, so its Start must run first.
 */
using UnityEngine;

public class ToScreen : MonoBehaviour {
	
	[SerializeField]
    public Material EffectMaterial;
    [SerializeField]
    public RenderTexture A;
    [SerializeField]
    public RenderTexture B;
    [SerializeField]
    public RenderTexture C;
    [SerializeField] 
    public RenderTexture D;
    [SerializeField]
    public RenderTexture dummy;
    [SerializeField]
    public Texture viritys;

    void Start () 
    {
        // Falls back to the Standard shader so OnRenderImage always has a material to set values
        // on.
        if (EffectMaterial == null)
        {
            EffectMaterial = new Material(Shader.Find("Standard"));
        }
    }

    void Update () 
    {
        
    }
    /**
     *  Blits rendertexture to the material scripted in the engine.
     *
     */
    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        //textures
        EffectMaterial.SetTexture("iChannel0", A);
        EffectMaterial.SetTexture("iChannel1", B);
        EffectMaterial.SetTexture("iChannel2", C);
        EffectMaterial.SetTexture("iChannel3", D);
        EffectMaterial.SetTexture("viritys", viritys);

        //resolution + dpi screen
        EffectMaterial.SetVector("iResolution", new Vector4(src.width, src.height, src.depth, 0.0f));
        EffectMaterial.SetVector("aResolution", new Vector4(src.width, src.height, src.depth, 0.0f));

        EffectMaterial.SetFloat("iGlobalTime", Time.time);
        float fft_freq = RocketSync.getVal("fft_freq");
        float fft_pwr = RocketSync.getVal("fft_pwr");
        // fft_freq is truncated to a bin index into the 512 samples: 10.7 reads bin 10.
        EffectMaterial.SetFloat("FFT_val", RocketSync._samples[(int)fft_freq]);
        EffectMaterial.SetFloat("FFT_pwr",fft_pwr );
        Graphics.Blit(src, dummy, EffectMaterial);
        Graphics.Blit(dummy, dst);
    }

}
