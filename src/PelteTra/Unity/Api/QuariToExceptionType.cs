/*
 * The kinds of error that the banner canvas's error panel can be shown for; the panel shows the
 * same for every kind, and no kind is raised yet.
 */
namespace PelteTra.Unity.Api {
	public enum QuariToExceptionType {
	}
}
