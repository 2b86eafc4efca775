/*
 * Stores one environment's look as an asset and copies it to and from the scene's render
 * singletons. Read captures fog, ambient, two lights plus a shadow light, landscape colours, the
 * lamp post and the road texture from whichever singletons exist, and Write pushes the same fields
 * back. Each singleton and each light is null-checked, so a missing one leaves its fields
 * unchanged in that direction. EnvironmentManager calls Write when it applies settings.
 */
using UnityEngine;

public class EnvironmentSettings : ScriptableObject 
{ 
	/// <summary>
	/// EnvironmentManager appends an underscore to this and uses it as the segment filter.
	/// </summary>
	public string prefix;

    public bool fogEnabled;
    public Color fogColor;
    public Color verticalFogColor;
    public Color ambient;
    
    /// <summary>
    /// Only rotation, colour and intensity are kept for each light; the scene keeps all other light
    /// properties as they are.
    /// </summary>
    public Quaternion lightSource1_rotation;
    public Color lightSource1_color;
    public float lightSource1_intensity;

    public Quaternion lightSource2_rotation; 
    public Color lightSource2_color;
    public float lightSource2_intensity;

    /// <summary>
    /// Only the shadow light's rotation is stored; shadowColor comes from the settings singleton's
    /// ShadowColor, not from the light.
    /// </summary>
    public Quaternion shadowLightSource_rotation;
    public Color shadowColor;

    /// <summary>
    /// EnvironmentManager instantiates this when these settings become current; null means no
    /// background.
    /// </summary>
    public GameObject backgroundPrefab;

    public Color landscapeColor0;
    public Color landscapeColor1;
    public Color landscapeColor2;
    
    /// <summary>
    /// A Transform reference, copied as a reference to and from the lamp post generator.
    /// </summary>
    public Transform lamppost;
	
	public Texture2D roadTexture;

    public EnvironmentParticlesType environmentParticlesType;

    public void Read()
    {
        // Read location render settings.
        if (SingletonMonoBehaviour<LocationRenderSettings>.instance != null)
        {
            LocationRenderSettings lrs = SingletonMonoBehaviour<LocationRenderSettings>.instance;
            
            fogEnabled = lrs.fogEnabled;
            fogColor = lrs.fogColor;
            verticalFogColor = lrs.verticalFogColor;
            ambient = lrs.Ambient;

            // If this light is missing, the stored rotation, colour and intensity keep their old
            // values.
            if (lrs.LightSource1 != null)
            {
                lightSource1_rotation = lrs.LightSource1.transform.rotation;
                lightSource1_color = lrs.LightSource1.color;
                lightSource1_intensity = lrs.LightSource1.intensity;
            }

            if (lrs.LightSource2 != null)
            {
                lightSource2_rotation = lrs.LightSource2.transform.rotation;
                lightSource2_color = lrs.LightSource2.color;
                lightSource2_intensity = lrs.LightSource2.intensity;
            }

            // Shadow colour is read only when the shadow light exists, even though it is a
            // property of the settings singleton.
            if (lrs.ShadowLightSource != null)
            {
                shadowLightSource_rotation = lrs.ShadowLightSource.transform.rotation;
                shadowColor = lrs.ShadowColor;
            }
        }

        // Read landscape render settings.
        if (SingletonMonoBehaviour<LandscapeRenderer>.instance != null)
        {
            LandscapeRenderer lr = SingletonMonoBehaviour<LandscapeRenderer>.instance;

            landscapeColor0 = lr.color0;
            landscapeColor1 = lr.color1;
            landscapeColor2 = lr.color2;
        }

        // Read lamp post renderer settings.        
        if (SingletonMonoBehaviour<LampPostGenerator>.instance != null)
        {
            LampPostGenerator lpr = SingletonMonoBehaviour<LampPostGenerator>.instance;

            lamppost = lpr.lamppost;
        }
		
		// Read road renderer settings
		if (SingletonMonoBehaviour<RoadRenderer>.instance != null)
        {
            RoadRenderer rr = SingletonMonoBehaviour<RoadRenderer>.instance;

            roadTexture = rr.roadTexture;
        }
    }

    /// <summary>
    /// Mirrors Read field for field. The null checks let a settings asset be applied to a scene
    /// that lacks some of these objects.
    /// </summary>
    public void Write()
    {
        // Write location render settings.
        if (SingletonMonoBehaviour<LocationRenderSettings>.instance != null)
        {
            LocationRenderSettings lrs = SingletonMonoBehaviour<LocationRenderSettings>.instance;

            lrs.fogEnabled = fogEnabled;
            lrs.fogColor = fogColor;
            lrs.verticalFogColor = verticalFogColor;
            lrs.Ambient = ambient;

            if (lrs.LightSource1 != null)
            {
                lrs.LightSource1.transform.rotation = lightSource1_rotation;
                lrs.LightSource1.color = lightSource1_color;
                lrs.LightSource1.intensity = lightSource1_intensity;
            }

            if (lrs.LightSource2 != null)
            {
                lrs.LightSource2.transform.rotation = lightSource2_rotation;
                lrs.LightSource2.color = lightSource2_color;
                lrs.LightSource2.intensity = lightSource2_intensity;
            }

            // As in Read, shadow colour is written only when the shadow light exists.
            if (lrs.ShadowLightSource != null)
            {
                lrs.ShadowLightSource.transform.rotation = shadowLightSource_rotation;
                lrs.ShadowColor = shadowColor;
            }
        }

        // Write landscape render settings.
        if (SingletonMonoBehaviour<LandscapeRenderer>.instance != null)
        {
            LandscapeRenderer lr = SingletonMonoBehaviour<LandscapeRenderer>.instance;

            lr.color0 = landscapeColor0;
            lr.color1 = landscapeColor1;
            lr.color2 = landscapeColor2;
        }

        // Write lamp post renderer settings.        
        if (SingletonMonoBehaviour<LampPostGenerator>.instance != null)
        {
            LampPostGenerator lpr = SingletonMonoBehaviour<LampPostGenerator>.instance;

            lpr.lamppost = lamppost;
        }

		// Write road renderer settings
		if (SingletonMonoBehaviour<RoadRenderer>.instance != null)
        {
            RoadRenderer rr = SingletonMonoBehaviour<RoadRenderer>.instance;

            // This is the last singleton written. EnvironmentManager then resets the render
            // settings and the landscape renderer after this returns.
            rr.roadTexture = roadTexture;
        }
    }

}
