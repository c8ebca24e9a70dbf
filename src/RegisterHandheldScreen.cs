/*
 * Register screen. Open stores the register handler, and the staff button passes that handler to
 * OpenRegisterAssignment and then closes the handheld without moving the player.
 */
using UnityEngine;
using TMPro;

public class RegisterHandheldScreen : HandheldScreen
{
	#region Fields

	[SerializeField] private TextMeshProUGUI buttonText;

	private RegisterHandler registerHandler;

	#endregion
	#region Properties

	public const string HandheldName = "register";
	public override string ScreenName
	{
		get { return HandheldName; }
	}

	#endregion
	#region Functions - Public

	public void Open(RegisterHandler registerHandler)
	{
		this.registerHandler = registerHandler;
		buttonText.text = gameProperties.registerButtonText;
		handheldUI.Open(this);
	}

	public void OnStaffRegister()
	{
		gameSceneManager.OpenRegisterAssignment(registerHandler);
		Close();
	}
	#endregion
}
