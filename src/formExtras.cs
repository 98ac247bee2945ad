/*
 * Handles the extras menu buttons: three open external web pages in the browser, and Credits saves
 * the game before loading the credits scene.
 */
using UnityEngine;

public class formExtras : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Privacy()
    {
        Application.OpenURL("http://www.examplestudio.example/policy/");
    }

    public void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio/");
    }

    public void MoreGames()
    {
        Application.OpenURL("http://tiny.cc/b-examplestudio");
    }

    public void Credits()
    {
        // Saving first keeps progress made so far across the scene load.
        Main.main.Save();
        Loading.instance.LoadLevel("credits", true);
    }
}
