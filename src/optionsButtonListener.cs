/// <summary>
/// Simple button listener
/// </summary>
public class optionsButtonListener : ButtonListener {
	/// <summary>
	/// Initalize clicked button
	/// </summary>
	/// <param name='button'>
	/// button object
	/// </param>
	public override void ButtonInitialize(Button button) {
	}
	
	/// <summary>
	/// Fires on button click
	/// </summary>
	/// <param name='target'>
	/// Button target
	/// </param>
	/// <param name='value'>
	/// Button value
	/// </param>
	public override void ButtonSelected(string target, int value) {
		switch(target) {
		case "escape":
		case "main":
			FadeScene.LoadLevel("mainScene");
			break;
		}
	}
}
