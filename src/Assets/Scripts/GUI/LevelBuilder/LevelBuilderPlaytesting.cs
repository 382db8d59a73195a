/*
 * Immediately redirects to the level select scene when this object wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelBuilderPlaytesting : MonoBehaviour
{
    void Awake()
    {
        SceneManager.LoadScene("levelselect");
    }
}
