/// <summary>
/// Web view identifiers numbered one apart from 100000, with None as the base.
/// </summary>
public enum WebViewID : int
{
	None = 100000,
	Inherit = 100001,
	InheritUse = 100002,
	Invite = 100003,
	News = 100004,
	NewInformation = 100005,
	Ranking = 100006,
	Help = 100007,
	TemporaryPresent = 100008,
}
