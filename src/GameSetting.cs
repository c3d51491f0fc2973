using UnityEngine;

public class GameSetting
{
    // the store's prices as last cached, read by the shops at Start:
    // 5, 45, 100 gems; 2500, 4500, 10000 coins; kitchen, restaurant, megachef packs; beginner pack; life upgrade
    public static string IAP_Currency = "";
    public static string[] localPriceArray = { "", "", "", "", "", "", "", "", "", "", "" };

    // the level chosen on the map
    public static int Num_Levels = 1;

    // the kitchen tools' levels for the chosen level
    public static int Round_Pan_Num;
    public static int Dish_Bugger_Num;
    public static int Square_Pan_Num;
    public static int Dish_Hotdog_Num;

    public static void showNoInternetPopup()
    {
        GameObject.Instantiate(Resources.Load("NoInternetPopup") as GameObject);
    }
}
