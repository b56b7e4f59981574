/*
 * Declares a plain class that has no members.
 */
using UnityEngine;
using Donuts.Common;

public class PrivateLessonGame04MarkData
{
}
