/*
 * Loads an asset bundle asynchronously from the resource manager's path for the name plus ".and",
 * passes it to the callback, then unloads it.
 */
using System;
using System.Collections;
using UnityEngine;
using Donuts.Common;

public class BundleManager : SingletonMonoBehaviour<BundleManager> {
  public void Load(string fileName, Action<AssetBundle>callback) {
    fileName += ".and";

		var filePath = ResourceManager.Instance.GetFilePath(fileName);
    StartCoroutine(load( AssetBundle.LoadFromFileAsync(filePath),callback ) );
  }

  private IEnumerator load( AssetBundleCreateRequest req, Action<AssetBundle> callback ) {
    yield return req;
    var ab = req.assetBundle;
    // The callback runs before Unload(false) and also receives a null bundle.
    callback( ab );
    if (ab != null) {
      ab.Unload( false );
    }
  }
}
