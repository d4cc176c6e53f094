// Stand-in for the base class of screen post-processing effect scripts: it hands out a material for
// a shader. Nothing is rendered.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    /// <summary>The given material when it already uses the shader, else a new one for it; null without a shader.</summary>
    protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
    {
        if (shader == null) return null;
        if (material != null && material.shader == shader) return material;
        return new Material(shader);
    }
}
