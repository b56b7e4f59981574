/*
 * Carries the server result and the card's master from the item screen into the result scene.
 */
using NetworkModel;

public class ItemProduceResultLoadParameter : ISceneLoadParameter
{
    public ItemProduceResultLoadParameter(ResItemProduceResult res,CardMaster master)
    {
        Response = res;
        Master = master;
    }

    public ResItemProduceResult Response { get; private set; }

    public CardMaster Master { get; private set; }
}
