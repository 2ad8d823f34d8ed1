/*
 * Plays menu and state sounds from one component found in the scene. The instance methods drive
 * background, crackling, fanfare and prize sounds. The static helpers play the UI open and close
 * sounds through the instance.
 */
using UnityEngine;
using Survival.Interface;

public class MenuSound : MonoBehaviour 
{

	private static MenuSound _instance;
	/// <summary>
	/// Each static helper goes through this, so they throw NullReferenceException when no MenuSound
	/// exists in the scene.
	/// </summary>
	public static MenuSound instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<MenuSound>();
			}
			return _instance;
		}
	}

	public MySound sndTakeScreenshot;
	public MySound sndBagClose;
	public MySound sndBagOpen;
	public MySound sndBuildMode;
	public MySound sndCraftOpen;
	public MySound sndDinoShopOpen;
	public MySound sndMapOpen;
	public MySound sndNoteOpen;
	public MySound sndShopOpen;

	/// <summary>
	/// Background is the only one of these sounds that also has a stop method.
	/// </summary>
	public MySound Background;
	public MySound Crackling;
	public MySound FanfaraStart;    // проигрывается при старте квеста
	public MySound FanfaraEnd;
	public MySound Prize;           // проигрывается при открытии сундука

	//состояния
	public void BackgroundPlay()
	{
		Background.play();
	}

	public void BackgroundStop()
	{
		Background.stop();
	}

	public void CracklingPlay()
	{
		Crackling.play();
	}

	public void FanfaraStartPlay()// проигрывается при старте квеста
	{
		FanfaraStart.play();
	}

	public void FanfaraEndPlay()
	{
		FanfaraEnd.play();
	}
	public void PrizePlay()//Открытие сундука
	{
		// Unlike the other sounds here, the prize sound picks a random clip.
		Prize.playRandom();
	}

	public static void TakeScreenshot()
	{
		instance.sndTakeScreenshot.play();
	}

	public static void BagClose()
	{
		instance.sndBagClose.play();
	}

	public static void InventoryOpen()
	{
		instance.sndBagOpen.play();
	}
	public static void BuildMode()
	{
		instance.sndBuildMode.play();
	}
	public static void CraftOpen()
	{
		instance.sndCraftOpen.play();
	}
	public static void PetShopOpen()
	{
		instance.sndDinoShopOpen.play();
	}
	public static void MapOpen()
	{
		instance.sndMapOpen.play();
	}
	public static void QuestsOpen()
	{
		instance.sndNoteOpen.play();
	}
	public static void ShopOpen()
	{
		instance.sndShopOpen.play();
	}

}
