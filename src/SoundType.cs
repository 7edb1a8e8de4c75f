/// <summary>
/// Five sound channels, with GeneralSound as the default 0.
/// </summary>
public enum SoundType
{
	GeneralSound,
	Interface,
	Ambience,
	VoiceNormal,
	VoiceLoud
}
