/*
 * Passes the source card master and the resulting user card into the special lesson result scene.
 */
using NetworkModel;

public class SpecialLessonResultLoadParameter : ISceneLoadParameter
{
    public SpecialLessonResultLoadParameter(CardMaster baseCard, UserCard resultCard)
    {
        BaseCard = baseCard;
        ResultCard = resultCard;
    }
    public CardMaster BaseCard { get; private set; }
    public UserCard ResultCard { get; private set; }
}
