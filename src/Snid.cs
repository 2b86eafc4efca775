/*
 * Caches integer ids for shader property names, so code that sets material or global shader values
 * can pass ids instead of strings. The one shared instance, inst, fills every field through
 * Shader.PropertyToID, which gives the same id for a name throughout a run.
 */
using UnityEngine;

/// <summary>
/// Shader property ids, looked up once.
/// </summary>
public class Snid
{
    /// <summary>
    /// Built before inst is first read, so each name is looked up once per run.
    /// </summary>
    public static readonly Snid inst = new Snid();

    public readonly int Color = Shader.PropertyToID("_Color");
    public readonly int ColorTint = Shader.PropertyToID("_ColorTint");
    public readonly int WidthInWS = Shader.PropertyToID("_WidthInWS");

    public readonly int ColorBkg = Shader.PropertyToID("_ColorBkg");
    public readonly int ScaleOffset = Shader.PropertyToID("_ScaleOffset");
    public readonly int FadeScaleOffset = Shader.PropertyToID("_FadeScaleOffset");

    // Global properties are named without the leading underscore, like global_Ambient.
    public readonly int global_FogColor = Shader.PropertyToID("global_FogColor");
    public readonly int global_FogParams = Shader.PropertyToID("global_FogParams");
    public readonly int global_VerticalFogColor = Shader.PropertyToID("global_VerticalFogColor");
    public readonly int global_LightDirection1 = Shader.PropertyToID("global_LightDirection1");
    public readonly int global_LightDirection2 = Shader.PropertyToID("global_LightDirection2");
    public readonly int global_ShadowConst = Shader.PropertyToID("global_ShadowConst");
}
