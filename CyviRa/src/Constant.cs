/// <summary>
/// Shared default volume and resource folder prefixes for effect and sound assets.
/// </summary>
public class Constant
{
	public const float DEFAULT_VOLUME = 0.8f;

	public const string PATH_EFFECT = "_Sounds/";

	public const string PATH_SOUND = "_Sounds/";
}
