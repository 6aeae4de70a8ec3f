using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using static Arena;

// Controls and the graphics, audio and name settings, from the menus
public class SettingsTests
{
    // What a rebind button shows
    static string Shown(string binding)
    {
        return Game.Find<Text>(binding + "Key").text;
    }

    [Fact]
    public void Controls_Rebind_Sensitivity_Invert_Reset_GamepadAxes()
    {
        Connect(1);
        Player1Input input = Player1Input.instance;
        // the first run wrote the defaults
        Assert.Equal("Space", PlayerPrefs.GetString("JumpControl"));
        Game.Click("Controls");
        Assert.Equal("Left Click", Shown("BasicLeft"));
        Assert.Equal("+ Axis 3", Shown("GamepadAbilityOne"));

        // rebinding waits for a key, then saves and shows it, and the key jumps
        Game.Click("JumpControl");
        Assert.Equal("-", Shown("JumpControl"));
        Press(KeyCode.J);
        Assert.Equal("J", Shown("JumpControl"));
        Assert.Equal("J", PlayerPrefs.GetString("JumpControl"));
        Game.Key(KeyCode.J, true);
        Assert.True(input.jumpButton);
        Game.Key(KeyCode.J, false);
        // a keyboard control waits for a key while a gamepad axis is pushed
        Game.Click("AbilityTwo");
        Game.Axis("Axis 4", 1);
        Game.Axis("Axis 4", 0);
        Press(KeyCode.T);
        Assert.Equal("T", PlayerPrefs.GetString("AbilityTwo"));

        // mouse sensitivity and invert are saved and applied, the first change after the defaults too
        Game.Slide("MouseSensitivity", 40);
        Game.Toggle("InvertY", true);
        Game.Axis("Mouse X", 0.5f);
        Game.Axis("Mouse Y", 0.5f);
        Assert.Equal(40f, PlayerPrefs.GetFloat("Sensitivity"));
        Assert.Equal(1f, input.mouseX, 3);
        Assert.Equal(-1f, input.mouseY, 3);

        // in gamepad mode the sticks look, with their own sensitivity and invert
        Game.Toggle("GamepadMode", true);
        Game.Slide("GamepadSensitivity", 60);
        Game.Toggle("GamepadInvertY", true);
        Game.Axis("Xbox X", 0.5f);
        Game.Axis("Xbox Y", 0.5f);
        Assert.Equal(1.5f, input.mouseX, 3);
        Assert.Equal(-1.5f, input.mouseY, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("GamepadInvertY"));

        // a gamepad axis acts as a button: down once per push
        Game.Axis("Axis 3", 1);
        Assert.True(input.eButton);
        EngineHost.Step();
        Assert.False(input.eButton);
        Game.Axis("Axis 3", 0);
        Game.Axis("Axis 3", 1);
        Assert.True(input.eButton);
        Game.Axis("Axis 3", 0);

        // reset restores the keyboard and mouse defaults
        Game.Click("ResetControls");
        Assert.Equal("Space", Shown("JumpControl"));
        Assert.Equal(20f, Game.Find<Slider>("MouseSensitivity").value);
        Assert.False(Game.Find<Toggle>("InvertY").isOn);
    }

    // A custom binding survives a restart (defaults are written once), an axis rebind as the only
    // change too; a gamepad button replaces an axis binding and an axis replaces a button
    [Fact]
    public void Controls_RebindsReloadAfterRestart_ButtonAndAxisReplaceEachOther()
    {
        Connect(1);
        Game.Click("Controls");
        Game.Click("GamepadJumpControl");
        Game.Axis("Axis 5", -1);
        Game.Axis("Axis 5", 0);
        Game.Click("Back");
        Game.Click("Restart");
        Game.Wait(1.5f);
        Assert.Equal("- Axis 5", Shown("GamepadJumpControl"));
        Game.Click("Play");
        Game.Wait(1);
        Game.Click("Controls");
        Game.Click("GamepadAbilityOne");
        Press(KeyCode.JoystickButton2);
        Assert.Equal("JoystickButton2", Shown("GamepadAbilityOne"));
        Player1Input input = Player1Input.instance;
        Game.Axis("Axis 3", 1);
        Assert.False(input.eButton);
        Game.Key(KeyCode.JoystickButton2, true);
        Assert.True(input.eButton);
        Game.Key(KeyCode.JoystickButton0, true);
        Assert.False(input.jumpButton);
        Game.Axis("Axis 5", -1);
        Assert.True(input.jumpButton);
    }

    [Fact]
    public void Settings_ToggleSaveAndApply()
    {
        Connect(1);
        Game.Click("Settings");
        PostProcessingProfile profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
        Assert.True(profile.bloom.enabled && Game.Find<Toggle>("Bloom").isOn);
        Game.Toggle("AmbientOcclusion", false);
        Game.Toggle("AntiAliasing", false);
        Game.Toggle("Bloom", false);
        Game.Toggle("MotionBlur", false);
        Game.Toggle("Shadows", false);
        Game.Toggle("VSync", true);
        Assert.False(profile.ambientOcclusion.enabled || profile.antialiasing.enabled || profile.bloom.enabled || profile.motionBlur.enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("PPFX_AmbientOcclusion") + PlayerPrefs.GetInt("PPFX_AntiAliasing") + PlayerPrefs.GetInt("PPFX_Bloom") + PlayerPrefs.GetInt("PPFX_MotionBlur") + PlayerPrefs.GetInt("PPFX_Shadows"));
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(1, PlayerPrefs.GetInt("PPFX_Vsync"));

        // low-quality lighting puts the sun out (and the shadows setting with it), back and out again
        Light sun = Game.Find<Light>("Sun");
        Game.Toggle("LowQualityLighting", true);
        Assert.False(sun.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("UseLowQualityLighting"));
        Assert.False(Game.Find<Toggle>("Shadows").interactable);
        Game.Toggle("LowQualityLighting", false);
        Assert.True(sun.enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("UseLowQualityLighting"));
        Game.Toggle("LowQualityLighting", true);
        Assert.False(sun.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("UseLowQualityLighting"));

        // resolution and fullscreen change on Apply only
        Game.Click("ResolutionDown");
        Game.Toggle("Fullscreen", false);
        Assert.Contains("Resolution: 1600x900", Game.Show());
        Assert.Equal(1920, Screen.width);
        Game.Click("Apply");
        Game.Wait(0.3f);
        Assert.Equal(1600, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.False(Game.Find<Button>("Apply").interactable);
        // a fullscreen change left unapplied is dropped when the panel opens again
        Game.Toggle("Fullscreen", true);
        Game.Click("Back");
        Game.Click("Settings");
        Assert.False(Game.Find<Toggle>("Fullscreen").isOn);
        Game.Click("Apply");
        Game.Wait(0.3f);
        Assert.False(Screen.fullScreen);

        // volumes are saved and applied: master to the listener, music to the song, voice to VoiceFX
        Game.Slide("MasterVolume", 50);
        Game.Slide("MusicVolume", 50);
        Game.Slide("VoiceVolume", 50);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(0.1f, ZooicideNetworkManager.instance.aud.volume, 3);
        Assert.Equal(0.5f, Game.Find<AudioSource>("VoiceSample").volume, 3);
        Assert.Equal(50f, PlayerPrefs.GetFloat("VoiceVolume"));
        Assert.Contains("MusicVolumePercent: 50%", Game.Show());
        // the name is saved
        Assert.Equal("bob", PlayerPrefs.GetString("UserName"));
    }

    // The restarted game applies the saved settings as it loads, before the panel is opened
    [Fact]
    public void Settings_SavedSettingsAppliedOnLoad()
    {
        Connect(1);
        Game.Click("Settings");
        Game.Toggle("Bloom", false);
        Game.Slide("MusicVolume", 40);
        Game.Slide("VoiceVolume", 20);
        Game.Click("Back");
        Game.Click("Restart");
        Game.Wait(1.5f);
        Assert.Equal("menus: Title", Game.Show()[0]);
        Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().profile.bloom.enabled);
        Assert.True(Camera.main.GetComponent<PostProcessingBehaviour>().profile.motionBlur.enabled);
        Assert.False(Game.Find<Toggle>("Bloom").isOn);
        Assert.Equal(0.08f, ZooicideNetworkManager.instance.aud.volume, 3);
        Assert.Equal(0.2f, Game.Find<AudioSource>("VoiceSample").volume, 3);
        Assert.Equal("bob", Game.Find<InputField>("NameInput").text);
        Assert.Contains("NameText: bob", Game.Show());
    }
}
