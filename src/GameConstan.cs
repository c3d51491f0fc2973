/*
 * Adds a signed amount to the Coin, Gem or Heart count stored in PlayerPrefs, starting from 0 when
 * the key is missing.
 */
using UnityEngine;

public class GameConstan
{
    public static void AddCoin(int coin)
    {
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + coin);
    }

    public static void AddGem(int gem)
    {
        PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") + gem);
    }

    public static void AddHeart(int heart)
    {
        PlayerPrefs.SetInt("Heart", PlayerPrefs.GetInt("Heart") + heart);
    }
}
