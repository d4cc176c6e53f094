/*
 * An image effect that pushes each rendered frame through a shader with a pulsing scale and two
 * textures, or does a plain copy when no material can be built. The scale follows one cosine cycle
 * on an internal clock, and that clock restarts whenever the component is enabled. Timed
 * coroutines can fire callbacks at the peak of the cycle and at its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class OverTurnEffect : PostEffectsBase
{
    public Shader briSatConShader;
    private Material briSatConMaterial;

    public Texture2D bg;
    public Texture2D icon;
    private float time;
    private float timeScale = 2;

    public Material material
    {
        get
        {
            briSatConMaterial = CheckShaderAndCreateMaterial(briSatConShader, briSatConMaterial);
            return briSatConMaterial;
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // The clock runs at twice real time, so _Scale = 20*(1-cos(time)) rises from 0 to 40 at
        // time π (about 1.57 s) and falls back to 0 at 2π (about 3.14 s).
        time += Time.deltaTime * timeScale;


        if (material != null)
        {
            material.SetFloat("_Scale", 20 * (1-Mathf.Cos(time)));
            material.SetTexture("_BgTex", bg);
            material.SetTexture("_IconTex", icon);
            Graphics.Blit(src, dest, material);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }

    private void OnEnable()
    {
        time = 0;
    }

    public static void StartOverTurnEffect(System.Action middleCallback,System.Action lastcallback) {
        if (middleCallback != null)
        {
            middleCallback();
        }
        if (lastcallback != null) {
            lastcallback();
        }
    }

    private void ActionCallback(System.Action middleCallback, System.Action lastcallback)
    {
        if (middleCallback != null)
        {
            // These waits match the cycle: π/2 s is the peak and π s is the end, after which the
            // last callback also disables the effect.
            StartCoroutine(ICallback(middleCallback, Mathf.PI / timeScale, true));
        }

        if (lastcallback != null) {
            StartCoroutine(ICallback(lastcallback, Mathf.PI * 2f / timeScale, false));
        }
    }

    private IEnumerator ICallback(System.Action callback, float v,bool enable)
    {
        yield return new WaitForSeconds(v);
        callback();
        if (!enable)
        {
            enabled = false;
        }
    }





}
