/*
 * Removes its object once the required Animation has stopped playing. It deactivates the object
 * when OnlyDeactivate is set and destroys it otherwise, and the check restarts on every enable.
 */
using System.Collections;

using UnityEngine;

namespace H.Games.BendyRoad.Effects
{
	[RequireComponent(typeof(Animation))]
	public class AnimationDestructor : MonoBehaviour
	{
		private Animation anim;

		[SerializeField]
		private bool OnlyDeactivate;

		#region Unity Methods

		private void Awake()
		{
			anim = GetComponent<Animation>();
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
				// Polled every half second, so removal can lag the clip's end by up to 0.5 s.
				yield return new WaitForSeconds(0.5f);
				if(!anim.isPlaying)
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
