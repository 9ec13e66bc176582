/*
 * Turns a Reward, a type plus an amount or name stored as a string, into the matching grant, and
 * supplies the icon, text and localized name used to show it. AddReward reads value per type: an
 * integer for currencies and spins, and a Skin enum name for skins. Booster rewards ignore value
 * and add one booster. Currency grants are logged to analytics under a product id chosen by the
 * reward origin.
 */
using UnityEngine;
using System;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    [Serializable]
    public struct Reward
    {
        public RewardType type;
        public string value;

        public Reward(RewardType aType, string aValue)
        {
            type = aType;
            value = aValue;
        }

        /// <summary>
        /// Works only for integer values: "25" gives "50", while a skin name makes int.Parse throw.
        /// The type is kept and this struct is left unchanged. In an unchecked context, values
        /// above int.MaxValue / 2 wrap to negative.
        /// </summary>
        public Reward GetDoubled()
        {
            int val = int.Parse(this.value);
            val *= 2;
            return new Reward(this.type, val.ToString());
        }
    }

    public class RewardManager : Manager<RewardManager>
    {
        /// <summary>
        /// Level-up rewards are logged under LevelProductId, and every other origin under
        /// WheelProductId.
        /// </summary>
        private const string WheelProductId = "wheel_reward";
        private const string LevelProductId = "level_reward";

        public void AddReward(Reward aReward, RewardOrigin origin)
        {
            // For the currency and spin cases, value must parse as an int, or int.Parse throws
            // before anything is granted.
            switch (aReward.type)
            {
                case RewardType.HardCurrency:
                    int gems = int.Parse(aReward.value);
                    Manager<CurrencyManager>.Instance.AddHardCurrency(gems);
                    AnalyticsHelper.LogHardCurrency(gems, Zalvevex.Common.AnalyticsManager.AcquisitionSource.Promotion, origin != RewardOrigin.LevelUp ? WheelProductId : LevelProductId);
                    break;
                case RewardType.SoftCurrency:
                    int coins = int.Parse(aReward.value);
                    Manager<CurrencyManager>.Instance.AddSoftCurrency(coins);
                    AnalyticsHelper.LogSoftCurrency(coins, Zalvevex.Common.AnalyticsManager.AcquisitionSource.Promotion, origin != RewardOrigin.LevelUp ? WheelProductId : LevelProductId);
                    break;
                case RewardType.Skin:
                    // value must match a Skin member name exactly, case included, or Enum.Parse
                    // throws.
                    Manager<SkinManager>.Instance.UnlockSkin((Skin)Enum.Parse(typeof(Skin), aReward.value));
                    break;
                case RewardType.BoostersPack:
                    break;
                case RewardType.Booster1:
                    Manager<BoosterStore>.Instance.AddBooster(new Booster(BoosterType.BoosterDoubleDash));
                    AnalyticsHelper.LogBoosterGained(BoosterType.BoosterDoubleDash);
                    break;
                case RewardType.Booster2:
                    Manager<BoosterStore>.Instance.AddBooster(new Booster(BoosterType.BoosterFishMagnet));
                    AnalyticsHelper.LogBoosterGained(BoosterType.BoosterFishMagnet);
                    break;
                case RewardType.Booster3:
                    Manager<BoosterStore>.Instance.AddBooster(new Booster(BoosterType.BoosterHeadStart));
                    AnalyticsHelper.LogBoosterGained(BoosterType.BoosterHeadStart);
                    break;
                case RewardType.Spin:
                    int spins = int.Parse(aReward.value);
                    Manager<WheelOfFortuneManager>.Instance.AddSpin(spins);
                    break;
            }
        }

        /// <summary>
        /// Types without a case here, such as BoostersPack, get null.
        /// </summary>
        public Sprite GetRewardImage(RewardType aRewardType)
        {
            switch (aRewardType)
            {
                case RewardType.Booster1:
                    return SpriteDictionary.GetById("Icon_DoubleDash");
                case RewardType.Booster2:
                    return SpriteDictionary.GetById("Icon_Magnet");
                case RewardType.Booster3:
                    return SpriteDictionary.GetById("Icon_HeadStart");
                case RewardType.SoftCurrency:
                    return SpriteDictionary.GetById("Icon_Coin");
                case RewardType.HardCurrency:
                    return SpriteDictionary.GetById("Icon_Gem");
                case RewardType.Skin:
                    return SpriteDictionary.GetById("Icon_Skin");
                case RewardType.Spin:
                    return SpriteDictionary.GetById("Icon_Spin");
            }

            return null;
        }

        /// <summary>
        /// Boosters show value with an x suffix, e.g. "3" becomes "3x". Spin and BoostersPack
        /// return null.
        /// </summary>
        public string GetRewardText(Reward aReward)
        {
            switch (aReward.type)
            {
                case RewardType.Booster1:
                case RewardType.Booster2:
                case RewardType.Booster3:
                    return aReward.value + "x";
                case RewardType.SoftCurrency:
                case RewardType.HardCurrency:
                case RewardType.Skin:
                    return aReward.value;
            }

            return null;
        }

        /// <summary>
        /// Only boosters and spins have a name; other types get an empty string rather than null.
        /// </summary>
        public string GetRewardName(RewardType aRewardType)
        {
            switch (aRewardType)
            {
                case RewardType.Booster1:
                    return LocalizationManager.GetLocalizedText("BoosterDoubleDash_desc");
                case RewardType.Booster2:
                    return LocalizationManager.GetLocalizedText("BoosterFishMagnet_desc");
                case RewardType.Booster3:
                    return LocalizationManager.GetLocalizedText("BoosterHeadStart_desc");
                case RewardType.Spin:
                    return LocalizationManager.GetLocalizedText("SpinReward");
            }

            return string.Empty;
        }
    }
}
