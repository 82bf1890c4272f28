/*
 * Checks that a click on the sound button's collider flips its label to "sound off" and clears
 * SoundCheck.Enabled, while a click elsewhere leaves both unchanged.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
	[Fact]
	public void ClickOnSoundButtonTurnsSoundOff()
	{
		MainCamera();
		GameObject button = Box("sound", new Vector3(2, 1, 0), new Vector3(2, 1, 0.2f), "Untagged", typeof(TextMesh), typeof(ButtonSound));
		Host.Frame();
		Assert.Equal("sound on", button.GetComponent<TextMesh>().text);

		// The box spans x 1 to 3 and y 0.5 to 1.5, so the mirrored point (-2, -1) misses it.
		ClickAt(new Vector3(-2, -1, 0));
		Host.Frames(3);
		Assert.Equal("sound on", button.GetComponent<TextMesh>().text);
		Assert.True(SoundCheck.Enabled);

		ClickAt(new Vector3(2, 1, 0));
		Host.Frames(3);
		Assert.Equal("sound off", button.GetComponent<TextMesh>().text);
		Assert.False(SoundCheck.Enabled);
	}
}
