/*
 * Says whether the main menu's button for the studio's other apps works: only when the build's
 * market has a page that lists them (GameURL.urlMoreApps), which iOS builds lack.
 */
public class OtherAppManager
{
	private static OtherAppManager _instance;
	public static OtherAppManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OtherAppManager();
			}
			return _instance;
		}
	}

	public bool enable
	{
		get
		{
			return !string.IsNullOrEmpty(GameURL.urlMoreApps(false));
		}
	}
}
