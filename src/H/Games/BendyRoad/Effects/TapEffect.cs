/*
 * Plays a pooled tap ripple that grows and fades over one second, then returns itself to
 * ObjectPool.
 */
using DG.Tweening;

using H.Games.BendyRoad.Pool;
using H.Games.BendyRoad.Utilities;

using UnityEngine;
using UnityEngine.UI;

namespace H.Games.BendyRoad.Effects
{
	public class TapEffect : MonoBehaviour, IPoolObject
	{
		[SerializeField]
		private Image wave;

		#region Public Methods

		public void Refresh()
		{
			transform.localScale = Vector3.zero;

			// Adding black raises alpha by 1 and leaves RGB unchanged, which undoes the previous
			// run's fade to 0.
			wave.color += Color.black;

			var sequence = DOTween.Sequence();
			sequence.Append(transform.DOScale(Vector3.one * 5, 1).SetEase(Ease.OutBack));
			sequence.Join(wave.DOFade(0f, 1).SetEase(Ease.Flash, 3, 1));

			sequence.OnComplete(Hide);

			// Uses unscaled time, so the ripple still plays while Time.timeScale is 0.
			sequence.SetUpdate(true);
		}

		#endregion

		#region Private Methods

		private void Hide()
		{
			ObjectPool.Instance.Despawn(gameObject);
		}
		#endregion
	}
}
