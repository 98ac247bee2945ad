using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    public static string SceneToLoad;

	// Use this for initialization
	void Start ()
	{
		// FadeIn is false because PreFadeIn has already faded the panel in before this scene
		// loaded.
		Loading.instance.LoadLevel(SceneToLoad,false);
		Resources.UnloadUnusedAssets();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Stores the target in a static field so it survives the scene change into "loading".
    /// </summary>
    public static void Load(string _scene)
    {
        SceneToLoad = _scene;
        SceneManager.LoadScene("loading");
    }
}
