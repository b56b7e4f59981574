/*
 * Response for facebook/get_status: JsonField properties carry a result flag and an integer
 * status.
 */
using UnityEngine;

namespace NetworkModel {
  public class ResFacebookGetStatus : Donuts.Network.BaseResponse {
    public static string ApiName = "facebook/get_status";
    [Donuts.Datas.JsonField]
    public bool result { get; private set; }
    [Donuts.Datas.JsonField]
    public int status { get; private set; }
  }
}
