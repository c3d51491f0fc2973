/*
 * Records itself as the shared instance on Awake; GameWin shows the win popup.
 */
using UnityEngine;

public class GameManage : MonoBehaviour
{
    public static GameManage instance;
    public GameObject _gameWin, _gameLose;

    void Awake()
    {
        instance = this;
    }

    public void GameWin()
    {
        _gameWin.SetActive(true);
    }
}
