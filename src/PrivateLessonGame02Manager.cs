/*
 * Scene manager that adds nothing to its base class's behaviour.
 */
using UnityEngine;
using Donuts;

public class PrivateLessonGame02Manager : PrivateLessonGameSceneBaseManager
{
}
