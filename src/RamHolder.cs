/*
 * Marks one child of each row as the correct ram, so that the correct index moves by at most one
 * between consecutive rows; DebugMode tints those children green.
 */
using UnityEngine;
using System.Collections.Generic;
public class RamHolder : MonoBehaviour
{
	public bool DebugMode;
	public List<Transform> ramList;

	private void Awake()
	{
		SetRandom();
	}
	private void Reset()
	{
		foreach (var ram  in GetComponentsInChildren<Transform>())
		{
			if (ram.parent == transform) ramList.Add(ram);
		}
		
	}
	public void SetRandom()
	{
		int lastIndex = 999;
		foreach (var ram in ramList)
		{
			int randomIndex = 1;
			// 999 marks the first row, which is seeded with index 1 so that any of 0 to 2 is
			// possible; e.g. the rows could get 2, 1, 0, 0.
			if (lastIndex != 999)
			{
				randomIndex = IndexFinder(lastIndex);
			}
			else
			{
				randomIndex = IndexFinder(randomIndex);
			}

			if (DebugMode)
			{
				ram.GetChild(randomIndex).GetComponent<Renderer>().material.color = Color.green;
			}
			ram.GetChild(randomIndex).GetComponent<Ram>().isTrue = true;
			lastIndex = randomIndex;
		}
	}
	public int IndexFinder(int lastIndex)
	{
		// Upper bounds are exclusive, so 0 leads to 0 or 1 and 2 leads to 1 or 2; each row needs
		// three children with Ram components.
		switch (lastIndex)
		{
			case 0: 
				return Random.Range(0, 2);
			case 1: 
				return Random.Range(0, 3);
			case 2: 
				return Random.Range(1, 3);
			default:
				return 0;
		}
	}
}
