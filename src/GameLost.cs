/*
 * Records itself as the shared instance on Awake; BackMap loads build scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour
{
    public static GameLost intance;

    void Awake()
    {
        intance = this;
    }

    // back to the map
    public void BackMap()
    {
        SceneManager.LoadScene(2);
    }
}
