/*
 * Carries the card and its new flag to the special lesson scene when it is reopened, where a
 * detail popup is shown for the card.
 */
using UnityEngine;
using Donuts;
using Donuts.Common;
using NetworkModel;

public class SpecialLessonLoadParameter : ISceneLoadParameter
{
    public UserCard Card { get; private set; }
    public bool IsNew { get; private set; }

    public SpecialLessonLoadParameter(UserCard card, bool isNew)
    {
        Card = card;
        IsNew = isNew;
    }
}
