using System;
using System.Collections.Generic;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    /// <summary>
    /// The boosters the player owns (a count per type) and the ones equipped for the next run, both saved.
    /// Only an owned booster can be equipped; a run uses up one of each equipped booster.
    /// </summary>
    public class BoosterInventoryManager : Manager<BoosterInventoryManager>
    {
        private const string COUNT_STORAGE_KEY = "boosters.count.";
        private const string EQUIPPED_STORAGE_KEY = "boosters.equipped.";

        public int GetPossessedBoostersCount(Booster aBooster)
        {
            return PersistentStorage.GetInt(COUNT_STORAGE_KEY + aBooster.Type, 0);
        }

        public bool IsEquipped(Booster aBooster)
        {
            return PersistentStorage.GetBool(EQUIPPED_STORAGE_KEY + aBooster.Type, false);
        }

        public void Add(Booster aBooster)
        {
            PersistentStorage.SetInt(COUNT_STORAGE_KEY + aBooster.Type, GetPossessedBoostersCount(aBooster) + 1);
        }

        public void Equip(Booster aBooster)
        {
            if (GetPossessedBoostersCount(aBooster) > 0)
                PersistentStorage.SetBool(EQUIPPED_STORAGE_KEY + aBooster.Type, true);
        }

        public void Unequip(Booster aBooster)
        {
            PersistentStorage.SetBool(EQUIPPED_STORAGE_KEY + aBooster.Type, false);
        }

        /// <summary>
        /// Takes one of each equipped booster for a run: its count drops by one and it is unequipped when none is
        /// left. Returns the boosters taken, with their configured effects.
        /// </summary>
        public List<Booster> UseEquippedBoosters()
        {
            var used = new List<Booster>();
            foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
            {
                var booster = new Booster(type);
                int count = GetPossessedBoostersCount(booster);
                if (!IsEquipped(booster) || count <= 0)
                    continue;

                PersistentStorage.SetInt(COUNT_STORAGE_KEY + type, count - 1);
                if (count == 1)
                    Unequip(booster);
                used.Add(booster);
            }
            return used;
        }
    }
}
