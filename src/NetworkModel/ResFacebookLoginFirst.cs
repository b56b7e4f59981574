/*
 * Response for facebook/login_first: JsonField properties carry a result flag plus the eud and ivs
 * strings.
 */
using UnityEngine;

namespace NetworkModel {
  public class ResFacebookLoginFirst : Donuts.Network.BaseResponse {
    public static string ApiName = "facebook/login_first";
    [Donuts.Datas.JsonField]
    public bool result { get; private set; }
    [Donuts.Datas.JsonField]
    public string eud { get; private set; }
    [Donuts.Datas.JsonField]
    public string ivs { get; private set; }
  }
}
