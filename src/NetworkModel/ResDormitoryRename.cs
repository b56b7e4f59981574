/*
 * Response for renaming a dormitory; it adds only its API path to BaseResponse.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Network;

    public class ResDormitoryRename : BaseResponse
    {
        public static string ApiName = "dormitory/rename";
    }
}
