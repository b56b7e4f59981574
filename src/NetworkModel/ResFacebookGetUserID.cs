/*
 * Response for facebook/get_user_id: JsonField properties carry a result flag and a long pid.
 */
using UnityEngine;

namespace NetworkModel {
  public class ResFacebookGetUserID : Donuts.Network.BaseResponse {
    public static string ApiName = "facebook/get_user_id";
    [Donuts.Datas.JsonField]
    public bool result { get; private set; }
    [Donuts.Datas.JsonField]
    public long pid { get; private set; }
  }
}
