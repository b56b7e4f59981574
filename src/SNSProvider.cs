/// <summary>
/// Social network providers, numbered from zero in declaration order: Facebook, LINE, Twitter,
/// GooglePlus.
/// </summary>
public enum SNSProvider : int
{
	Facebook = 0,
	LINE = 1,
	Twitter = 2,
	GooglePlus = 3,
}
