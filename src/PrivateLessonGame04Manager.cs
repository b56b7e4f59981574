/*
 * Declares a scene manager that adds no members to its base class.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class PrivateLessonGame04Manager : PrivateLessonGameSceneBaseManager
{
}
