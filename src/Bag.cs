/*
 * Bag capacity starts at 25; the next cell costs 100 per cell above 25, or 50 when none are bought
 * (size 27 costs 200).
 */
using UnityEngine;

public class Bag
{
	const int MIN_SIZE = 25;
	const int COST = 100;
	
	public int size = MIN_SIZE;
	public int cost
	{
		get
		{
			int value = (size - MIN_SIZE) * COST;
			return value > 0 ? value : 50;
		}
	}
	
	
	public void AddNewCell()
	{
		size ++;
	}
}
