/// <summary>
/// Environment particle choices: None or Snow, two values in all.
/// </summary>
public enum EnvironmentParticlesType
{
    None,
    Snow
}
