/*
 * Response for facebook/regist, carrying only a JsonField result flag.
 */
using UnityEngine;

namespace NetworkModel {
  public class ResFacebookRegist : Donuts.Network.BaseResponse {
    public static string ApiName = "facebook/regist";
    [Donuts.Datas.JsonField]
    public bool result { get; private set; }
  }
}
