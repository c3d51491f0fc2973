/*
 * Records itself as the shared instance on Awake; updateHeart copies the stored Heart count into
 * txtHeart.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarMap : MonoBehaviour
{
    public static TopBarMap instance;
    public Text txtHeart;

    void Awake()
    {
        instance = this;
    }

    public void updateHeart()
    {
        txtHeart.text = PlayerPrefs.GetInt("Heart").ToString();
    }
}
