/*
 * Shows one pooled icon per player life, rebuilding them when a game starts and removing one for
 * each life lost. Icons are kept on a stack, so the most recently added icon is the first removed.
 * The pool is prewarmed with three icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash {

public class LifesPanel : Base {
	const int LifeIconsPrewarm = 3;

	[SerializeField]
	private GameObject _lifeIconPrefab;

	[SerializeField]
	private Transform _lifesPanel;

	private Button _buttonComponent;

	/// <summary>
	/// Starting capacity matches the three prewarmed icons.
	/// </summary>
	private Stack<GameObject> _spawnedIcons = new Stack<GameObject>(LifeIconsPrewarm);

	protected override void Awake() {
		base.Awake();
		PlayerHealthComponent.LifeLost.Add(LifeLostCallback);
		GameMaster.GameStarted.Add(SetUpLifesPanel);
		SetUpLifesPanel();
		Manager<ObjectPoolManager>.Instance.PrewarmPrefab(_lifeIconPrefab, LifeIconsPrewarm);
	}

	private void SetUpLifesPanel() {
		DetachAllIcons();
		for (int i = 0; i < Manager<PlayerHealthComponent>.Instance.LifesCount; i++) {
			AttachIcon();
		}
	}

	private void AttachIcon() {
		GameObject newIcon = ObjectPoolManager.CreatePooled(_lifeIconPrefab);
		newIcon.SetActive(true);
		_spawnedIcons.Push(newIcon);

		// A pooled icon may already sit under the panel; otherwise it is reparented with
		// worldPositionStays false, so it fits the panel's layout.
		if (newIcon.transform.parent != _lifesPanel) {
			newIcon.transform.SetParent(_lifesPanel, false);
		}
	}

	private void LifeLostCallback() {
		DetachIcon();
	}

	private void DetachAllIcons() {
		while (_spawnedIcons.Count > 0) {
			ObjectPoolManager.DestroyPooled(_spawnedIcons.Pop());
		}
	}

	private void DetachIcon() {
		// Extra LifeLost events after the last icon is gone do nothing.
		if (_spawnedIcons.Count > 0) {
			ObjectPoolManager.DestroyPooled(_spawnedIcons.Pop());
		}
	}
}
}
