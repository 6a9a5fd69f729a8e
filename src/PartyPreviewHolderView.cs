/*
 * Shows or hides every child of a preview except the one named like EssentialChild, and remembers
 * the last choice in HasMore.
 */
using UnityEngine;

public class PartyPreviewHolderView : MonoBehaviour
{
	public GameObject EssentialChild;

	/// <summary>
	/// True until the first Show call.
	/// </summary>
	private bool _hasMore = true;

	public bool HasMore
	{
		get
		{
			return _hasMore;
		}
	}

	public void Show(bool showMore)
	{
		_hasMore = showMore;

		for (int i = 0; i < transform.childCount; i++)
		{
			// Matching is by name, so any child sharing EssentialChild's name is also left
			// untouched.
			if (transform.GetChild(i).name == EssentialChild.name)
			{
				continue;
			}

			transform.GetChild(i).gameObject.SetActive(showMore);
		}
	}
}
