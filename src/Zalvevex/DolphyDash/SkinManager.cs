/*
 * Tracks which skins the player owns and which one is equipped, and saves both through
 * PersistentStorage: one boolean key per skin and a single string key for the equipped skin.
 * Initialize loads the saved state and hooks store purchases. It also re-runs Load whenever
 * storage reports a fresh load, then grants the default skin on first run. Ownership lives in an
 * array indexed by the Skin enum's integer value, so enum members must map to 0..SkinsCount-1.
 * Purchases, unlocks and equips raise the static events, and SkinPicked carries the model from the
 * game config.
 */
using DG.Tweening;
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common;
using UnityEngine;

# region Modell
namespace Zalvevex.DolphyDash
{
    /// <summary>
    /// Manager that handles skin data, including saving, loading, unlocking and refreshing them.
    /// </summary>
    public class SkinManager : Manager<SkinManager>
    {
        /// <summary>
        /// Raised with the model of the skin that became current, both from Load and from every
        /// EquipSkin call.
        /// </summary>
        public static BetterEvent<GameObject> SkinPicked = new BetterEvent<GameObject>(10);
        public static BetterEvent SkinPurchased = new BetterEvent(10);
        public static BetterEvent NewSkinGained = new BetterEvent(10);
        /// <summary>
        /// Checked after each MarkAsBought, so once every skin is owned it fires again on each
        /// later mark too.
        /// </summary>
        public static BetterEvent AllSkinsGained = new BetterEvent(10);

        /// <summary>
        /// Each ownership key is this prefix plus the enum member name, e.g. the prefix followed by
        /// "Default" for the default skin.
        /// </summary>
        private const string SKIN_POSSESED_STORAGE_KEY = "tbs.delfinek.skinPossesed";
        private const string SKIN_EQUIPPED_STORAGE_KEY = "tbs.delfinek.skinEquiped";
        /// <summary>
        /// Number of Skin members; it sizes the ownership array and bounds the load loop.
        /// </summary>
        public static readonly int SkinsCount = Enum.GetValues(typeof(Skin)).Length;

        public Skin EquippedSkin { get; private set; }

        /// <summary>
        /// Ownership flags indexed by (int)Skin; Load overwrites all of them and MarkAsBought sets
        /// one to true.
        /// </summary>
        private bool[] _isBought = new bool[SkinsCount];

        public int SkinsBoughtCount
        {
            get
            {
                // Scans every flag, e.g. owning Default plus one bought skin gives 2.
                int count = 0;
                for (int i = 0; i < SkinsCount; i++)
                    if (_isBought[i])
                        count++;
                return count;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Loading comes first so equipped and owned state exist before any purchase callback
            // can mark a skin.
            Load();

            CommandHandlers.RegisterCommandHandlers(typeof(SkinManager));
            InAppManager.Instance.OnPurchase += HandlePurchase;

            // Re-reads equipped and owned state each time storage reloads, replacing the in-memory
            // flags.
            PersistentStorage.Loaded.Add(Load);
            // Grants the default skin only on first run; later runs get it from the stored flag
            // read by Load.
            UnlockDefaultSkin();
        }

        private void Load()
        {
            // Falls back to "Default" when nothing is stored; this Enum.Parse is case-sensitive
            // and throws for a name that matches no Skin member.
            string equippedSkin = PersistentStorage.GetString(SKIN_EQUIPPED_STORAGE_KEY, "Default");
            Skin skin = (Skin)Enum.Parse(typeof(Skin), equippedSkin);
            EquippedSkin = skin;
            GameObject skinModel = GetSkinModel(skin);

            // Missing keys read as false, so skins never saved count as not owned.
            for (int i = 0; i < SkinsCount; i++)
                _isBought[i] = PersistentStorage.GetBool(SKIN_POSSESED_STORAGE_KEY + Enum.GetName(typeof(Skin), (Skin)i), false);

            SkinPicked.Invoke(skinModel);
        }

        private void UnlockDefaultSkin()
        {
            if (FirstRunManager.Instance.IsFirstRun)
                MarkAsBought(Skin.Default);
        }

        private void HandlePurchase(string productId)
        {
            SkinData skinConfig = GetSkinConfigByProductId(productId);
            // GetSkinConfigByProductId returns default(SkinData) when nothing matches, so a Name
            // equal to the default's Name means the product is not treated as a skin.
            if (skinConfig.Name != default(SkinData).Name)
            {
                AnalyticsManager.Instance.ItemAcquired(skinConfig.Name.ToString(), AnalyticsManager.CurrencyType.Premium, AnalyticsManager.AcquisitionSource.Store, null, null);

                MarkAsBought(skinConfig.Name);

                // Store purchases raise both events, whereas UnlockSkin raises only NewSkinGained.
                SkinPurchased.Invoke();
                NewSkinGained.Invoke();
            }
        }

        #region Skin handling

        public void EquipSkin(Skin aSkinName)
        {
            // Sets the skin whether or not it is owned; the stored name lets Load restore it on
            // the next start.
            EquippedSkin = aSkinName;

            GameObject skinModel = GetSkinModel(aSkinName);

            PersistentStorage.SetString(SKIN_EQUIPPED_STORAGE_KEY, Enum.GetName(typeof(Skin), aSkinName));

            SkinPicked.Invoke(skinModel);
        }

        public bool IsSkinEquipped(Skin aSkinName)
        {
            // Compares against the persisted name rather than the EquippedSkin property.
            return PersistentStorage.GetString(SKIN_EQUIPPED_STORAGE_KEY, "Default") == aSkinName.ToString();
        }

        public SkinData CurrentlyEquippedSkin
        {
            // Unlike Load, this parse ignores case.
            get { return GetSkinConfig((Skin)Enum.Parse(typeof(Skin), PersistentStorage.GetString(SKIN_EQUIPPED_STORAGE_KEY, "Default"), true)); }
        }

        public bool BuySkin(Skin aSkinName, bool usingHardCurrency)
        {
            // The && short-circuits, so nothing is charged for an owned skin; only the purchase
            // call chosen by usingHardCurrency runs, and a false result leaves the skin locked.
            if (!IsSkinBought(aSkinName) &&
                (usingHardCurrency && CurrencyManager.Instance.PurchaseWithHardCurrency(GetSkinConfig(aSkinName).PriceHard, CurrencySpentFor.Skin) ||
                (!usingHardCurrency && CurrencyManager.Instance.PurchaseWithSoftCurrency(GetSkinConfig(aSkinName).PriceSoft, CurrencySpentFor.Skin))))
            {
                UnlockSkin(aSkinName);
                return true;
            }

            return false;
        }

        public void UnlockSkin(Skin aSkinName)
        {
            MarkAsBought(aSkinName);
            NewSkinGained.Invoke();
        }

        private void MarkAsBought(Skin aSkinName)
        {
            PersistentStorage.SetBool(SKIN_POSSESED_STORAGE_KEY + Enum.GetName(typeof(Skin), aSkinName), true);
            // The cast index must be below SkinsCount.
            _isBought[(int)aSkinName] = true;

            // Stops at the first unowned skin, e.g. flags true,false,true return at index 1
            // without raising the event.
            for (int i = 0; i < _isBought.Length; i++)
            {
                if (!_isBought[i])
                    return;
            }

            AllSkinsGained.Invoke();
        }

        public bool IsSkinBought(Skin aSkinName)
        {
            return _isBought[(int)aSkinName];
        }

        public SkinData GetSkinConfig(Skin aSkinName)
        {
            // Linear search where the first config entry with that Name wins; default(SkinData)
            // comes back when none matches.
            foreach (SkinData item in  Manager<GameConfigManager>.Instance.SkinsConfig.skins)
            {
                if (item.Name == aSkinName)
                    return item;
            }

            return default(SkinData);
        }

        public SkinData GetSkinConfigByProductId(string productId)
        {
            // A skin matches when its enum name equals the in-app definition's name as text.
            InAppDefinition inAppDefinition = DolphyInAppHandler.Instance.GetByProductId(productId);
            foreach (SkinData skinConfig in GameConfigManager.Instance.SkinsConfig.skins)
            {
                if (skinConfig.Name.ToString() == inAppDefinition.name.ToString())
                    return skinConfig;
            }
            return default(SkinData);
        }

        public int GetSkinPosition(Skin aSkinName)
        {
            // Index into the config array, which is the same order GetAllSkins returns; -1 when
            // absent.
            for (int i = 0; i < Manager<GameConfigManager>.Instance.SkinsConfig.skins.Length; i++)
            {
                if (Manager<GameConfigManager>.Instance.SkinsConfig.skins[i].Name == aSkinName)
                    return i;
            }

            return -1;
        }

        public List<GameObject> GetAllSkins()
        {
            return Manager<GameConfigManager>.Instance.SkinsConfig.skins.Select(x => x.Model).ToList();
        }

        #endregion Skin handling

        private GameObject GetSkinModel(Skin aSkinName)
        {
            return GetSkinConfig(aSkinName).Model;
        }

        /// <summary>
        /// Console command registered in Initialize; the name is parsed case-sensitively before
        /// equipping.
        /// </summary>
        [CommandHandler]
        public static void EquipSkin(string name)
        {
            SkinManager.Instance.EquipSkin((Skin)Enum.Parse(typeof(Skin), name));
        }
    }
}

# endregion Modell
