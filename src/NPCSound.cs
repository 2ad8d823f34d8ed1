/*
 * Each method plays a random clip from its slot, and does nothing if that slot is unassigned.
 */
using UnityEngine;
using Survival.Interface;

public class NPCSound : MonoBehaviour 
{

	public MySound attack;
	public MySound stand;
	public MySound death;
	public MySound findTarget;

	public void Attack()
	{
		if (attack != null) 
		{
			attack.playRandom();
		}
	}
	
	public void Stand()
    {
		if (stand != null) 
		{
			stand.playRandom();
		}
	}
	
	public void Death()
    {
		if (death != null) 
		{
			death.playRandom();
		}
	}
	
	public void FindTarget()
	{
		if (findTarget != null) 
		{
			findTarget.playRandom();
		}
	}
}
