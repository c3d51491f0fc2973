using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FBManager : MonoBehaviour
{
    // the player's score is the level reached
    public void PostScore()
    {
        var scoreData = new Dictionary<string, string>();
        scoreData["score"] = GameSetting.Num_Levels.ToString();
        FB.API("/me/scores", HttpMethod.POST, scoreData);
    }
}
