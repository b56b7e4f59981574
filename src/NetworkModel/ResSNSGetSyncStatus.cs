/*
 * Response model for the sns/get_status call: whether the account is synced, plus the social
 * username and provider number, all marked as JSON fields.
 */
using Donuts.Datas;

namespace NetworkModel
{
    public class ResSNSGetSyncStatus : Donuts.Network.BaseResponse
    {
        public static string ApiName = "sns/get_status";

        [JsonField]
        public bool isSynced { get; private set; }

        [JsonField]
        public string social_username { get; private set; }        

        [JsonField]
        public int social_provider { get; private set; }
        
    }
}
