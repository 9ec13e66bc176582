/*
 * Stops particle effects while the Panel on the same object is open. When the panel opens, it
 * stops every playing ParticleSystem under the topmost ancestor and keeps a list of them. When the
 * panel closes, it restarts only those.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common.GUI
{
	public class PauseAllParticles : MonoBehaviour
	{
		private List<ParticleSystem> paused;

		protected void Awake()
		{
			var panel = this.GetComponent<Panel>();
			if (panel != null)
			{
				panel.Opened += this.Pause;
				panel.Closed += this.Unpause;
			}
		}

		protected static List<ParticleSystem> StopAllParticleSystems(Transform parent)
		{
			var psArray = parent.GetComponentsInChildren<ParticleSystem>();
			var pausable = new List<ParticleSystem>();
			foreach (var ps in psArray)
			{
				// Only running systems are recorded, so Unpause will not start systems that were
				// already stopped.
				if (ps.isPlaying)
				{
					ps.Stop();
					pausable.Add(ps);
				}
			}

			return pausable;
		}

		protected Transform GetRootTransform()
		{
			var root = this.transform;
			// Going up to the root means systems outside the panel, elsewhere in that hierarchy,
			// are stopped too.
			while (root.parent != null)
			{
				root = root.parent;
			}

			return root;
		}

		public void Pause()
		{
			paused = StopAllParticleSystems(this.GetRootTransform());
		}

		public void Unpause()
		{
			if (paused != null)
			{
				for (int i = 0; i < paused.Count; ++i)
				{
					paused[i].Play();
				}
			}

			// Clearing the list makes a second Unpause do nothing.
			paused = null;
		}
	}
}
