using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A star along a progress bar: it sits at its share of the bar and lights up once the bar's
	/// value reaches it.
	/// </summary>
	public class ProgressBarStar : MonoBehaviour
	{
		public GameObject onGo;
		public GameObject offGo;

		private float _threshold;

		/// <summary>
		/// threshold is a share of the bar (0..1); width is the bar's width.
		/// </summary>
		public void SetPosition(float threshold, float width)
		{
			_threshold = threshold;
			var rect = transform as RectTransform;
			if (rect != null)
			{
				var pos = rect.anchoredPosition;
				pos.x = threshold * width;
				rect.anchoredPosition = pos;
				return;
			}
			var local = transform.localPosition;
			local.x = threshold * width;
			transform.localPosition = local;
		}

		/// <summary>
		/// value is the bar's filled share (0..1).
		/// </summary>
		public void OnProgressBarValueUpdated(float value)
		{
			bool on = value >= _threshold;
			onGo.SetActiveSafe(on);
			offGo.SetActiveSafe(!on);
		}
	}
}
