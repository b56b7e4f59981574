/*
 * Response for the collection screen, nested three levels deep. The response lists collection
 * sets, each set holds a completion count and its items, and each item holds the number held and a
 * trap count.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    public class ResCollection : BaseResponse
    {
        public static string ApiName = "collection/main";
        [JsonField]
        public UserCollectionSet[] userCollectionSetList { get; private set; }
    }
    public class UserCollectionSet
    {
        [JsonField]
        public long collectionSetId { get; private set; }
        [JsonField]
        public long completeCount { get; private set; }
        [JsonField]
        public UserCollectionItem[] userCollectionItemList { get; private set; }
    }
    public class UserCollectionItem
    {
        [JsonField]
        public long collectionItemId { get; private set; }
        [JsonField]
        public long retentionNum { get; private set; }
        [JsonField]
        public long trapNum { get; private set; }
    }
}
