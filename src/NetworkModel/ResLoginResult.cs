/*
 * Response for facebook/login: JsonField properties carry the result flag, a long pid and
 * requestId, and the eud and ivs strings, all with private setters.
 */
using UnityEngine;

namespace NetworkModel {
  public class ResLoginResult : Donuts.Network.BaseResponse {
    public static string ApiName = "facebook/login";
    [Donuts.Datas.JsonField]
    public long pid { get; private set; }
    [Donuts.Datas.JsonField]
    public bool result { get; private set; }
    [Donuts.Datas.JsonField]
    public string ivs { get; private set; }
    [Donuts.Datas.JsonField]
    public string eud { get; private set; }
    [Donuts.Datas.JsonField]
    public long requestId { get; private set; }
  }
}
