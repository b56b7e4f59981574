/*
 * Enumerations and two small interfaces that describe animation and scene data: blend operations,
 * play direction, interpolation, key value types, part and source kinds, file format versions and
 * shader flag bits. Most of the plain enums end with a Num member one past their last real value,
 * usable as a count.
 */
using System;

public enum SsAlphaBlendOperation : int
{
	Non = 0,
	Mix = 1,
	Mul = 2,
	Add = 3,
	Sub = 4,
	Num = 5,
}

public enum SsAnimeFormatVersion : int
{
	/// <summary>
	/// The values rise with the version named, so a numeric comparison orders the formats.
	/// </summary>
	V100 = 65648,
	V199 = 104704,
	V200 = 131072,
	V300 = 196608,
	V315 = 201984,
	V320 = 204800,
	V332 = 209408,
	V400 = 262144,
}

public enum SsAnimePlayDirection : int
{
	Forward = 0,
	Reverse = 1,
	RoundTrip = 2,
	ReverseRoundTrip = 3,
}

public interface SsAttrValue
{
	bool HasValue { get; }
	int RefKeyIndex { get; set; }
	void SetValue(object v);
}

public interface SsAttrValueInterface
{
	SsAttrValueInterface Clone();
}

public enum SsColorBlendOperation : int
{
	Non = 0,
	Mix = 1,
	Mul = 2,
	Add = 3,
	Sub = 4,
	Num = 5,
}

public enum SsColorBlendTarget : int
{
	None = 0,
	Overall = 1,
	Vertex = 2,
	Num = 3,
}

public enum SsInheritanceType : int
{
	Parent = 0,
	Self = 1,
	Num = 2,
}

public enum SsInterpolationType : int
{
	None = 0,
	Linear = 1,
	Hermite = 2,
	Bezier = 3,
	Num = 4,
}

public enum SsKeyCastType : int
{
	Int = 0,
	Float = 1,
	Bool = 2,
	Hex = 3,
	Degree = 4,
	Other = 5,
	Num = 6,
}

public enum SsMaterialColorBlendOperation : int
{
	Non = 0,
	Mul = 1,
	Num = 2,
}

public enum SsPartType : int
{
	Normal = 0,
	Root = 1,
	Null = 2,
	Bound = 3,
	Sound = 4,
	Num = 5,
}

public enum SsSceneFormatVersion : int
{
	V300 = 196608,
	V315 = 201984,
	V320 = 204800,
	V332 = 209408,
}

/// <summary>
/// Packs three fields into one int. Colour blend uses bits 0-3 (ColorMask 15). Alpha blend uses
/// bits 4-7, with values shifted by AlphaShift 4 under AlphaMask 240. Material colour sits at bit 8
/// (MatColShift). For example, MixColor|MulAlpha = 1 + 32 = 33, and Mask 511 covers all nine bits.
/// </summary>
[Flags]
public enum SsShaderType : int
{
	NonColor = 0,
	MixColor = 1,
	MulColor = 2,
	AddColor = 3,
	SubColor = 4,
	ColorMask = 15,
	AlphaShift = 4,
	NonAlpha = 0,
	MixAlpha = 16,
	MulAlpha = 32,
	AddAlpha = 48,
	SubAlpha = 64,
	AlphaMask = 240,
	MatColShift = 8,
	NonMatColor = 0,
	MulMatColor = 256,
	Mask = 511,
	Num = 50,
}

/// <summary>
/// Each flag has its own bit, so one sound key can carry note, volume and user data together, which
/// gives 7.
/// </summary>
[Flags]
public enum SsSoundKeyFlags : int
{
	Note = 1,
	Volume = 2,
	UserData = 4,
}

public enum SsSourceObjectType : int
{
	Anim = 0,
	Root = 1,
	Null = 2,
	Num = 3,
}

public enum UseUnifiedShaderEnum : int
{
	Default = 0,
	Yes = 1,
	No = 2,
}
