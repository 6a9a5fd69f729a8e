/*
 * On Start, switches each listed object off and back on after its own random delay between
 * minDelay and maxDelay seconds, scaled by Time.timeScale; a null array does nothing.
 */
using UnityEngine;
using System.Collections;

namespace TabTale.CityGirl {
	public class DelayedActivator : MonoBehaviour {
		public float minDelay;
		public float maxDelay;
		public GameObject[] objects;

		IEnumerator Delay(GameObject obj, float delay) {
			obj.SetActive (false);
			yield return new WaitForSeconds(delay);
			obj.SetActive (true);
		}

		IEnumerator Delay(GameObject obj) {
			var delay = Random.Range(minDelay, maxDelay);
			return Delay (obj, delay);
		}

		void Start () {
			if (objects == null) 
				return;

			foreach (var obj in objects) {
				StartCoroutine (Delay(obj));
			}
		}
	}
}
