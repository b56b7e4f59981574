using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.API;
using Donuts.Common;
using Logic.EnumHelper;
/// <summary>
/// プレゼント画面のリストマネージャークラス
/// </summary>
public class PresentListManager : PresentListManagerBase { }
