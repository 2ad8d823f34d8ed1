/*
 * Reports events to the analytics SDK (AppMetrica). A plain event is sent by name; an event with
 * an action and a label is sent under its category with the label nested under the action, so
 * the SDK's report groups labels by action within each category.
 */
using Io.AppMetrica;

/// <summary>
/// When an event is sent; every event the game reports is sent always.
/// </summary>
public enum EnumAppMetricaType
{
	Always
}

public static class MyAppMetrica
{
	public static void LogEvent (string message)
	{
		AppMetrica.ReportEvent (message);
	}

	public static void LogEvent (string category, string action, string label, EnumAppMetricaType type)
	{
		switch (type) {
		case EnumAppMetricaType.Always:
			AppMetrica.ReportEvent (category, "{\"" + Escape (action) + "\":\"" + Escape (label) + "\"}");
			break;
		}
	}

	/// <summary>
	/// Makes a text safe inside a JSON string; a null text becomes empty.
	/// </summary>
	static string Escape (string text)
	{
		if (text == null)
			return string.Empty;
		return text.Replace ("\\", "\\\\").Replace ("\"", "\\\"").Replace ("\n", "\\n").Replace ("\r", "\\r");
	}
}
