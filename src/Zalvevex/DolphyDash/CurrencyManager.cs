/*
 * Keeps the soft and hard currency balances, loading them from persistent storage on initialize
 * and again whenever storage reports a reload. Every balance change goes through the two property
 * setters. Each setter stores the value, raises the matching changed event and saves the new
 * amount. Purchases check both balances before deducting either, log spending to analytics only on
 * success, and open the shop on failure. The static console commands reach the balances through
 * the singleton instance.
 */
using Opencoding.CommandHandlerSystem;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class CurrencyManager : Manager<CurrencyManager>
    {
        private const string SOFT_CURRENCY_VALUE_KEY = "tbs.delfinek.softCurrencyValue";
        private const string HARD_CURRENCY_VALUE_KEY = "tbs.delfinek.hardCurrencyValue";

        private const string NO_MONEY_HEADER_LOCCODE = "no_money_header";
        private const string NO_MONEY_TEXT_LOCCODE = "no_money_text";

        public static BetterEvent<int> SoftCurrencyChanged = new BetterEvent<int>(10);
        public static BetterEvent<int> HardCurrencyChanged = new BetterEvent<int>(10);
        public static BetterEvent PurchaseMade = new BetterEvent(10);

        public int HardCurrencyValue
        {
            get { return _hardCurrencyValue.Value; }
            // Because every write both notifies and saves, a change to both currencies fires two
            // events and two saves.
            private set
            {
                _hardCurrencyValue.Value = value;
                HardCurrencyChanged.Invoke(value);

                PersistentStorage.SetInt(HARD_CURRENCY_VALUE_KEY, value);
            }
        }

        public int SoftCurrencyValue
        {
            get { return _softCurrencyValue.Value; }
            private set
            {
                _softCurrencyValue.Value = value;
                SoftCurrencyChanged.Invoke(value);

                PersistentStorage.SetInt(SOFT_CURRENCY_VALUE_KEY, value);
            }
        }

        private SecureInt _hardCurrencyValue;
        private SecureInt _softCurrencyValue;

        public int StartingCoinsValue = 100;
        public int StartingGemsValue = 8;

        protected override void Initialize()
        {
            base.Initialize();

            // The balances are read before the first-run grant, so the grant adds to the stored
            // amount (0 when the key is missing) and is saved through the setters.
            _softCurrencyValue = new SecureInt(PersistentStorage.GetInt(SOFT_CURRENCY_VALUE_KEY, 0));
            _hardCurrencyValue = new SecureInt(PersistentStorage.GetInt(HARD_CURRENCY_VALUE_KEY, 0));

            CommandHandlers.RegisterCommandHandlers(typeof(CurrencyManager));

            if (Manager<FirstRunManager>.Instance.IsFirstRun)
            {
                AddSoftCurrency(StartingCoinsValue);
                AddHardCurrency(StartingGemsValue);
            }
            
            PersistentStorage.Loaded.Add(Load);
        }

        /// <summary>
        /// Replaces the balances straight from storage without using the setters, so nothing is
        /// written back; the events are raised here so listeners see the restored totals.
        /// </summary>
        private void Load()
        {
            _softCurrencyValue = new SecureInt(PersistentStorage.GetInt(SOFT_CURRENCY_VALUE_KEY, 0));
            _hardCurrencyValue = new SecureInt(PersistentStorage.GetInt(HARD_CURRENCY_VALUE_KEY, 0));
            SoftCurrencyChanged.Invoke(_softCurrencyValue.Value);
            HardCurrencyChanged.Invoke(_hardCurrencyValue.Value);
        }

        public bool PurchaseWithHardCurrency(int price, CurrencySpentFor purpose)
        {
            bool result = Purchase(0, price);

            if (result)
            {
                AnalyticsHelper.LogHardCurrencySpent(purpose, price);
            }

            return result;
        }

        public bool PurchaseWithSoftCurrency(int price, CurrencySpentFor purpose)
        {
            bool result = Purchase(price, 0);

            if (result)
            {
                AnalyticsHelper.LogSoftCurrencySpent(purpose, price);
            }

            return result;
        }

        /// <summary>
        /// Both checks pass before any deduction, so a failed purchase leaves both balances
        /// unchanged. Example: with 100 coins and 8 gems, buying for 30 coins calls Purchase(30, 0)
        /// and leaves 70 coins and 8 gems.
        /// </summary>
        private bool Purchase(int softCurrency, int hardCurrency)
        {
            if (softCurrency <= SoftCurrencyValue && hardCurrency <= HardCurrencyValue)
            {
                SoftCurrencyValue -= softCurrency;
                HardCurrencyValue -= hardCurrency;
                PurchaseMade.Invoke();
                return true;
            }

            // The gems shop opens for any shortfall, whichever currency was short.
            InAppPanel.Instance.OpenShop(ShopType.FishGemsShop);
            return false;
        }

        public void AddSoftCurrency(int value)
        {
            SoftCurrencyValue += value;
        }

        public void AddHardCurrency(int value)
        {
            HardCurrencyValue += value;
        }

        /// <summary>
        /// This handler is registered in Initialize and works through Instance.
        /// </summary>
        [CommandHandler]
        public static void AddFishCoin(int count)
        {
            Instance.SoftCurrencyValue += count;
        }

        [CommandHandler]
        public static void AddFishGem(int count)
        {
            Instance.HardCurrencyValue += count;
        }
    }
}
