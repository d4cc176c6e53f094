/*
 * Pulses an Image's emission brightness through a material built from flashShader. StartFlash
 * builds or reuses the material, assigns it to the Image and starts the Flashing coroutine. That
 * coroutine moves the power between -0.2 and 0.2 each frame until StopFlash clears isFlashing.
 * StopFlash then zeroes the power, disables the keyword and removes the material from the Image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LLNumFlash : MonoBehaviour
{
    private readonly string _emissionColor = "_EMISSION";
    private readonly string _emissionPower = "_EMISSIONPOWER";

    private bool isFlashing = false;

    public Shader flashShader;
    public Color flashColor;

    private Material mat;
    public void StartFlash()
    {
        // The material is rebuilt when it is missing or when it lacks either emission property, so
        // an existing material is reused only if it has both.
        if (mat == null || mat != null && (!mat.HasProperty(_emissionColor) || !mat.HasProperty(_emissionPower)))
        {
            mat = new Material(flashShader);
            mat.EnableKeyword(_emissionColor);
            mat.SetColor(_emissionColor, flashColor);
            mat.DisableKeyword(_emissionColor);
        }

        transform.GetComponent<Image>().material = mat;
        mat.EnableKeyword(_emissionPower);
        StartCoroutine(Flashing(mat));
    }

    public void StopFlash()
    {
        isFlashing = false;
        if (mat != null && mat.HasProperty(_emissionPower) && mat.IsKeywordEnabled(_emissionPower))
        {
            mat.SetFloat(_emissionPower, 0);
            mat.DisableKeyword(_emissionPower);
            transform.GetComponent<Image>().material = null;
        }
    }

    private IEnumerator Flashing(Material mat)
    {
        float maxBrightness = 0.2f;
        float minBrightness = -0.2f;
        // step is the full range, 0.4. Each ramp moves step/2 per second, so one sweep from max to
        // min takes two seconds.
        float step = maxBrightness - minBrightness;

        float power = mat.GetFloat(_emissionPower);

        bool isAdd = true;

        isFlashing = true;
        // Power starts at 0.3, above the maximum. On the first frame it is clamped to 0.2 and the
        // ramp turns downward.
        power = maxBrightness + 0.25f * step;
        // The check comes right after each yield, so a StopFlash between frames ends the coroutine
        // without writing the power again, and the zero set by StopFlash stays.
        while (isFlashing)
        {
            if (isAdd)
            {
                if (power < maxBrightness)
                {
                    power += Time.deltaTime * step / 2;
                }
                else
                {
                    power = maxBrightness;
                    isAdd = false;
                }
            }
            else
            {
                if (power > minBrightness)
                {
                    power -= Time.deltaTime * step / 2;
                }
                else
                {
                    power = minBrightness;
                    isAdd = true;
                }
            }

            mat.SetFloat(_emissionPower, power);
            yield return null;
        }
    }
}
