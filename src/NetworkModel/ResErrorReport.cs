/*
 * Response to a client error report, returning the issue id given for the reported error.
 */
using UnityEngine;
using Donuts;
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
  public class ResErrorReport : BaseResponse
  {
    public static string ApiName = "client/error/report";
    [JsonField]
    public long issueID { get; private set; }
  }
}
