/// <summary>
/// 都市の状態
/// </summary>
public enum CityType
{
	Clear,
	/// <summary>
	/// Unnamed slots hold places so the later members keep their numbers.
	/// </summary>
	_,
	New,//クリア解放してない&未プレイ
	NewWithAnime,//開放して欲しい演出
	Next,//クリア解放時
	__,//クリア解放時半分
	Daily,//デイリー
	Disabled,//未開放
	Abled,//開放中
}
