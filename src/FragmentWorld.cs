/*
 * Feeds a full-screen shader: on each camera render, copies the RocketSync camera position,
 * rotation, field of view, time and one audio spectrum sample into EffectMaterial, binds A to D as
 * iChannel0 to iChannel3, and blits the camera image through it into RT.
 */
using UnityEngine;

public class FragmentWorld : MonoBehaviour {

    public Material EffectMaterial;
    public RenderTexture RT;
    public RenderTexture A;
    public RenderTexture B;
    public RenderTexture C;
    public RenderTexture D;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        EffectMaterial.SetVector("cam_pos", new Vector4(RocketSync.getVal("pos_x"), RocketSync.getVal("pos_y"), RocketSync.getVal("pos_z"), 0));
        EffectMaterial.SetVector("cam_rot", new Vector4(RocketSync.getVal("rot_x"), RocketSync.getVal("rot_y"), RocketSync.getVal("rot_z"), 0));
        // Resolution comes from RT, the blit target.
        EffectMaterial.SetVector("iResolution", new Vector4(RT.width, RT.height, RT.depth, 0));
        EffectMaterial.SetFloat("iGlobalTime", RocketSync.cur_time);
        EffectMaterial.SetTexture("iChannel0", A);
        EffectMaterial.SetTexture("iChannel1", B);
        EffectMaterial.SetTexture("iChannel2", C);
        EffectMaterial.SetTexture("iChannel3", D);

        var fft_freq = RocketSync.getVal("fft_freq");
        var fft_pwr = RocketSync.getVal("fft_pwr");
        // fft_freq is truncated to an index into _samples, so 3.7 selects 3; the value must stay
        // within the array.
        EffectMaterial.SetFloat("FFT_val", RocketSync._samples[(int)fft_freq]);
        EffectMaterial.SetFloat("FFT_pwr", fft_pwr);
        EffectMaterial.SetFloat("FOV", RocketSync.getVal("FOV"));

        Graphics.Blit(src, RT, EffectMaterial);
	}
}
