/*
 * Holds one click-sound component found in the scene and plays five fixed clicks or a random one
 * from clickAll.
 */
using UnityEngine;
using Survival.Interface;

public class ClickSound: MonoBehaviour 
{

	private static ClickSound _instance;
	public static ClickSound instance
	{
		get
		{
			if (_instance == null)
			{
				// Returns null if none exists, and then searches again on each access until one is
				// found.
				_instance = FindObjectOfType<ClickSound>();
			}
			return _instance;
		}
	}

	public MySound click1;
	public MySound click2;
	public MySound click3;
	public MySound click4;
	public MySound click5;

	public MySound clickAll;
	
	
	public void PlayClick1()
	{
		click1.play();
	}
	public void PlayClick2()
	{
		click2.play();
	}
	public void PlayClick3()
	{
		click3.play();
	}
	public void PlayClick4()
	{
		click4.play();
	}
	public void PlayClick5()
	{
		click5.play();
	}
	public void PlayClickAll()
	{
		clickAll.playRandom();
	}
}
