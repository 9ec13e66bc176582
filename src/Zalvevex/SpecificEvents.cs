/*
 * Holds lowercase string identifiers for game events as public static fields grouped in one class.
 */
using UnityEngine;

namespace Zalvevex
{
    public class SpecificEvents
    {
        /// <summary>
        /// These fields are static but not readonly, so any code can reassign an identifier at
        /// runtime and every later reader sees the new value.
        /// </summary>
        public static string NONE = "none";
        public static string SCORE = "score";
        public static string LEVEL_UP = "level_up";

        // Item, Dolphin or Skin
        public static string ITEM_BOUGHT = "item_bought";

        public static string ITEM_EQUIPED = "item_equiped";
        public static string CONSUMABLE_USED = "consumable_used";
        public static string CURRENCY_SPENT = "currency_spent";

        public static string CURRENCY_GAIN = "currency_gain";
        public static string IN_APP_CURRENCY_GAIN = "in_app_currency_gain";
        public static string GAME_PLAYED = "game_played";
        public static string DOUBLE_REWARD_VIDEO = "double_reward_video";
        public static string DOLPHIN_SHOP = "dolphin_shop";
        public static string BOOSTER_GAINED = "booster_gained";
        public static string FINAL_SCORE = "final_score";
        public static string SHOULD_SHOW_AD = "should_show_ad";
    }
}
