/*
 * Pushes scene-wide lighting, shadow and fog values into global shader properties. Light colours,
 * ambient, shadow colour and a shadow projection vector are set by InitLighting on Awake, on Reset
 * and every frame outside play mode. Fog parameters are set every frame. View-space light
 * directions and the shadow vector are pushed per camera from a Camera.onPreCull hook that is
 * registered while the component is enabled.
 */
using System;

using UnityEngine;

[ExecuteInEditMode]
public class LocationRenderSettings : SingletonMonoBehaviour<LocationRenderSettings>
{
    public bool fogEnabled;
    public Color fogColor;
    [Range(0, 500)]
    public float linearFogBegin;
    [Range(0, 500)]
    public float linearFogEnd;

    public Color verticalFogColor;
    

    public Light LightSource1;
    public Light LightSource2;

    public Light ShadowLightSource;

    public Color ShadowColor;

    public Color Ambient = new Color(0, 0, 0, 0);

    public float ShadowOffsetY;

    private Vector3 _shadowConst;

    private void Awake()
    {
        InitLighting();
    }

    private void Update()
    {
        if (!Application.isPlaying)
        {
            InitLighting();
        }
        InitFog();
    }

    public void Reset()
    {
        InitLighting();
        InitFog();
    }

    /// <summary>
    /// A null or non-directional light yields black, so an unset slot adds no light.
    /// </summary>
    private static Color GetLightColor(Light lightSource)
    {
        if (lightSource != null && lightSource.type == LightType.Directional)
        {
            return lightSource.color * lightSource.intensity;
        }
        else
        {
            return Color.black;
        }
    }

    /// <summary>
    /// Negating forward gives a vector pointing from the scene toward the light; other light types
    /// give a zero vector.
    /// </summary>
    private static Vector3 GetLightDirection(Light lightSource)
    {
        if (lightSource != null && lightSource.type == LightType.Directional)
        {
            return -lightSource.transform.forward;
        }
        else
        {
            return Vector3.zero;
        }
    }

    private static void SetupLightSource(Light lightSource, int index)
    {
        Shader.SetGlobalColor("global_LightColor" + index, GetLightColor(lightSource));
    }

    private void InitLighting()
    {
        SetupLightSource(LightSource1, 1);
        SetupLightSource(LightSource2, 2);

        Shader.SetGlobalColor("global_Ambient", Ambient);

        // The double negation leaves the shadow light's forward direction, the way its light
        // travels.
        var lightDir = -GetLightDirection(ShadowLightSource);

        // Dividing by y scales the direction so its y component is 1: forward (0.5, -0.5, 0)
        // becomes (-1, 1, 0), the horizontal shift per unit of height, which OnCameraPreCull later
        // rotates into view space.
        _shadowConst.x = lightDir.x / lightDir.y;
        _shadowConst.y = lightDir.y / lightDir.y;
        _shadowConst.z = lightDir.z / lightDir.y;

        Shader.SetGlobalColor("global_ShadowColor", ShadowColor);
    }

    private void InitFog()
    {
        Vector4 v = Vector4.zero;
        if (fogEnabled)
        {
            // Packs linear fog as x*d + y = (d - begin)/(end - begin): with begin 10 and end 110,
            // x is 0.01 and y is -0.1, so d = 60 gives 0.5, rising from 0 at begin to 1 at end.
            float range = 1.0f / (linearFogEnd - linearFogBegin);
            v.x = range;
            v.y = -linearFogBegin * range;
            v.z = -fogColor.a;
            v.w = 1;
        }
        else
        {
            // With fog off, x is 0 and y is 1, so the same linear term is the constant 1 at every
            // distance.
            v.x = 0.0f;
            v.y = 1.0f;
            v.z = 0.0f;
            v.w = 1;
        }

        var shaderIDs = Snid.inst;
        Shader.SetGlobalColor(shaderIDs.global_FogColor, fogColor);
        Shader.SetGlobalVector(shaderIDs.global_FogParams, v);
        Shader.SetGlobalColor(shaderIDs.global_VerticalFogColor, verticalFogColor);
    }

    private void OnCameraPreCull(Camera camera)
    {
        // Cameras that clear nothing are skipped. The others get the light directions rotated by
        // their own view matrix, because each camera's view space differs.
        if (camera == null || camera.clearFlags == CameraClearFlags.Nothing)
            return;

        var matView = camera.worldToCameraMatrix;
        var viewLightDir1 = matView.MultiplyVector(GetLightDirection(LightSource1));
        var viewLightDir2 = matView.MultiplyVector(GetLightDirection(LightSource2));

        var shaderIDs = Snid.inst;
        Shader.SetGlobalVector(shaderIDs.global_LightDirection1, viewLightDir1);
        Shader.SetGlobalVector(shaderIDs.global_LightDirection2, viewLightDir2);

        var viewShadowConst = matView.MultiplyVector(_shadowConst);
        Shader.SetGlobalVector(shaderIDs.global_ShadowConst, new Vector4(viewShadowConst.x, viewShadowConst.y, viewShadowConst.z, ShadowOffsetY));
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        Camera.onPreCull += OnCameraPreCull;
    }

    protected override void OnDisable()
    {
        Camera.onPreCull -= OnCameraPreCull;
        base.OnDisable();
    }
}
