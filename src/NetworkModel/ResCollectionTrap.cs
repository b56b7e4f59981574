/*
 * Response for the collection trap API; it adds only an API path to BaseResponse.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Network;

    public class ResCollectionTrap : BaseResponse
    {
        public static string ApiName = "collection/trap";
    }
}
