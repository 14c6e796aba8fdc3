/*
 * Removes its object once its ParticleSystem has finished. It deactivates the object when
 * OnlyDeactivate is set and destroys it otherwise, and the polling coroutine restarts on each
 * enable.
 */
using System.Collections;

using UnityEngine;

namespace H.Games.BendyRoad.Effects
{
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticleDestructor : MonoBehaviour
	{
		[SerializeField]
		private bool OnlyDeactivate;

		private ParticleSystem particle;

		#region Unity Methods

		private void Awake()
		{
			particle = GetComponent<ParticleSystem>();
		}

		private void OnEnable()
		{
			StartCoroutine(CheckIfAlive());
		}

		#endregion

		#region Private Methods

		private IEnumerator CheckIfAlive()
		{
			while(true)
			{
				yield return new WaitForSeconds(0.5f);
				// Passing true also counts child particle systems, so removal waits until all of
				// them are done.
				if(!particle.IsAlive(true))
				{
					if (OnlyDeactivate)
					{
						gameObject.SetActive(false);
					}
					else
					{
						Destroy(gameObject);
					}

					break;
				}
			}
		}
		#endregion
	}
}
