/*
 * LaunchLoading starts a coroutine that begins loading with activation held back. Update then
 * allows activation once progress reaches 0.9, the value Unity reports while activation is held.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene in the background, holding back its activation until it has loaded.
/// </summary>
public class LoadSceneAsync : MonoBehaviour
{
  [SerializeField]
  private MMFader _fader;

  [SerializeField] 
  private bool _fadeBeforeLoaded;
  
  private string _sceneName;
  private AsyncOperation async;
  private bool _isSceneReady;

  private void Start()
  {
    _isSceneReady = false;
  }

  public void LaunchLoading(string sceneName)
  {
    _sceneName = sceneName;

    StartCoroutine(_LoadYourAsyncScene());
  }

  private void Update()
  {
    if (!_isSceneReady && async != null && async.progress >= 0.9f)
    {
      _isSceneReady = true;

      // Only now can the load finish and the new scene replace the current one.
      async.allowSceneActivation = true;
    }
  }

  IEnumerator _LoadYourAsyncScene()
  {
    async = SceneManager.LoadSceneAsync(_sceneName);
    async.allowSceneActivation = false;
    
    yield return async;
  }

}
