/*
 * Orders the children of a sibling UIGrid by ascending SpaceShip rating.
 */
using UnityEngine;

public class SortByRating : MonoBehaviour
{
	public static int SortByRate(Transform a, Transform b) {
		int aRating = a.GetComponent<SpaceShip>().GetRating();
		int bRating = b.GetComponent<SpaceShip>().GetRating();
		// Negative puts a first; every sorted child must have a SpaceShip component.
		return (aRating - bRating);
	}

	/// <summary>
	/// ContextMenu lets this be run from the component's inspector menu.
	/// </summary>
	[ContextMenu("Execute")]
	public void Reposition() {
		var grid = GetComponent<UIGrid>();

		if (grid) {
			grid.onCustomSort = SortByRate;
			grid.sorting = UIGrid.Sorting.Custom;
			grid.Reposition();
		}
	}
}
