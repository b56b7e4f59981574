/*
 * Response for facebook/login_comp, carrying a result flag and a long pid in JsonField properties.
 */
using UnityEngine;

namespace NetworkModel {
  public class ResFacebookLoginComp : Donuts.Network.BaseResponse {
    public static string ApiName = "facebook/login_comp";
    [Donuts.Datas.JsonField]
    public bool result { get; private set; }
    [Donuts.Datas.JsonField]
    public long pid { get; private set; }
  }
}
