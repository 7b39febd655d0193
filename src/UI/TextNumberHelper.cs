using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Counts the number shown on its Text to a target over a short time.
	/// </summary>
	public class TextNumberHelper : MonoBehaviour
	{
		public float duration = 0.5f;

		int shown;
		int target;

		public void StartIncreaseTo(int number)
		{
			target = number;
			StopAllCoroutines();
			StartCoroutine(IEIncrease());
		}

		public void SetToTarget()
		{
			StopAllCoroutines();
			Show(target);
		}

		IEnumerator IEIncrease()
		{
			int from = shown;
			for (float time = 0; time < duration; time += Time.deltaTime)
			{
				Show(from + (int)((target - from) * time / duration));
				yield return null;
			}
			Show(target);
		}

		void Show(int number)
		{
			shown = number;
			GetComponent<Text>().text = number.ToString();
		}
	}
}
