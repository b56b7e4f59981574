using UnityEngine;
using Donuts;

/// <summary>
/// Marks what a scene is loaded with (SceneManager.LoadScene); each scene casts it to its own class.
/// </summary>
public interface ISceneLoadParameter
{
}
