/*
 * Springs a scroll panel back into range after an item is removed from its grid, using the grid's
 * cell height and the panel's clip height to count the rows that fit. If all items fit, it returns
 * to the start height; otherwise it moves only when the view has scrolled past the last row.
 */
using UnityEngine;

public class NGUIExpansion
{
	public static void DeleteUpdateScrowview(GameObject deleted, GameObject parent, GameObject grid, float startHeight, float strength)
	{
		int count = grid.transform.childCount;
		int index = 0;
		
		for(int i=0; i<count; i++)
		{
			if(deleted == grid.transform.GetChild(i).gameObject)
			{
				index = i;
				break;
			}
		}
		Vector4 clip = parent.GetComponent<UIPanel>().baseClipRegion;
		
		float gridHeight = grid.GetComponent<UIGrid>().cellHeight;
		float MyYPos = (startHeight-parent.transform.localPosition.y) / gridHeight;
		float maxItemNumber = clip.w / gridHeight;
		
		
		float toPosition = count-maxItemNumber;
		
		if(maxItemNumber < count)
		{
			if((count-maxItemNumber-MyYPos) <= 0)
			{
				// The target is the start height plus the rows that do not fit, times the cell
				// height.
				SpringPanel.Begin(parent, new Vector3(0, startHeight+toPosition*gridHeight, 0), strength);
			}
		}
		else
		{
			SpringPanel.Begin(parent, new Vector3(0, startHeight, 0), strength);
		}
	}
}
