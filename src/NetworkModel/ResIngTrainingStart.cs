/*
 * The ing/training/start response model returns the id of the training play it started.
 */
using Donuts.Datas;

namespace NetworkModel {
	public class ResIngTrainingStart : Donuts.Network.BaseResponse {
		public static new string ApiName = "ing/training/start";

		[Donuts.Datas.JsonField] public long trainingPlayId { get; private set; }
	}

}
