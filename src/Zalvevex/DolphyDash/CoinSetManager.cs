/*
 * Tracks groups of coins by integer id so the game can tell when a whole group was picked up.
 * CoinSetManager hands out ids, finds or creates the CoinSet for an id, and drops a set once its
 * last coin is removed. CoinSet raises the static Collected event at that point, but only if no
 * coin was missed. All sets and ids reset when ObjectManager reports that objects were removed.
 */
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
	internal class CoinSet
	{
	    public static BetterEvent Collected = new BetterEvent(10);

	    public int id;
	    private List<GameObject> _coins = new List<GameObject>();

	    private bool isMissed;

	    public CoinSet(int aId)
	    {
	        id = aId;
            _coins.Clear();
	        isMissed = false;
	    }

	    public void AddCoin(GameObject aObject)
	    {
	        _coins.Add(aObject);
        }

	    public bool DestroyCoin(GameObject aObject, bool bCollected)
	    {
	        // Once any coin leaves uncollected, the flag stays set. For example, three coins with
	        // two collected and one removed uncollected end without Collected firing.
	        isMissed |= !bCollected;
	        _coins.Remove(aObject);
            // Returning true tells the manager that the set is finished and can be dropped.
            if (_coins.Count == 0)
            {
                if (!isMissed)
                {
                    Collected.Invoke();
                }
                return true;
            }
	        return false;
	    }
	}

    public class CoinSetManager : Manager<CoinSetManager>
    {
        private int _currentSetId;

        /// <summary>
        /// Each read increments the counter, so ids start at 1 after a reset, and reading twice
        /// gives two different ids.
        /// </summary>
        public int CurrentSetId
        {
            get { return ++_currentSetId; }
        }

        private CoinSet _coinSetCached;
        private List<CoinSet> _coinSets = new List<CoinSet>();

        protected override void Awake()
        {
            base.Awake();
            ObjectManager.ObjectsRemoved.Add(OnObjectsRemoved);
        }

        /// <summary>
        /// Clears the sets, restarts ids from 1 on the next read, and drops the cache so no stale
        /// set is returned.
        /// </summary>
        private void OnObjectsRemoved()
        {
            _coinSets.Clear();
            _currentSetId = 0;
            _coinSetCached = null;
        }

        public void DeleteCoin(int setId, GameObject aObject, bool isCollected)
        {
            CoinSet set = GetSet(setId);
            if (set != null)
            {
                if (set.DestroyCoin(aObject, isCollected))
                {
                    RemoveSet(set);                    
                }
            }
        }

        public void AddToSet(int setId, GameObject aObject)
        {
            CoinSet set = GetSet(setId);
            if (set != null)
            {
                set.AddCoin(aObject);
            }
        }

        private void RemoveSet(CoinSet set)
        {
            _coinSets.Remove(set);
            if (_coinSetCached == set)
            {
                _coinSetCached = null;
            }
        }

        /// <summary>
        /// Checks the last used set first, then scans the list. An unknown id gets a new empty set,
        /// which is added to the list and cached.
        /// </summary>
        private CoinSet GetSet(int id)
        {
            if (_coinSetCached != null && _coinSetCached.id == id)
            {
                return _coinSetCached;
            }

            foreach (CoinSet set in _coinSets)
            {
                if (set.id == id)
                {
                    _coinSetCached = set;
                    return _coinSetCached;
                }
            }

            _coinSetCached = new CoinSet(id);
            _coinSets.Add(_coinSetCached);
            return _coinSetCached;
        }
    }
}
