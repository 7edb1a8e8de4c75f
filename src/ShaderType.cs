/*
 * Shader choices, with Invalid as the default 0 and no Length member.
 */
using UnityEngine;

public enum ShaderType
{
	Invalid,
	Normal,
	Additive,
	PartialBlend,
	Multiplicative,
	InverseAdditive,
	InverseAdditiveWithAlpha,
	AdditiveAffectsLighting,
	Experimental,
	ExperimentalCutoff,
	NormalAffectsLighting,
	HSV,
	HSVAdditive,
	NormalImmuneToDiffuseOffsets,
	InvisibleAffectsLighting,
	InverseSubtractive,
	/// <summary>
	/// The hue-shifting shader (NextHueShift): the HSV one.
	/// </summary>
	HueShift = HSV,
	/// <summary>
	/// Like HueShift, these two share HSV's value 11, so a value cast back from 11 gives no way to
	/// tell which of the three names was meant.
	/// </summary>
	TintPainter2_HalfInteresting = HSV,
	TintPainter2_ThreeQuarterMono = HSV
}
