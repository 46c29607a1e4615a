/// <summary>
/// The languages' unlock check.
/// </summary>
public static class AuthCheck {
	// Nothing in this project writes the unlock record, so the languages stay locked.
	public static bool IsLanguageUnlocked() {
		return false;
	}
}
