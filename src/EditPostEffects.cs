/*
 * Runs the settings menu. It loads saved choices from PlayerPrefs into the main camera's
 * post-processing profile, the quality settings, the audio and the UI controls, and each handler
 * writes its change back under its own key. InitialLoad runs from both Start and OnEnable and
 * raises doNotToggle while it sets the toggles, so the Toggle handlers ignore the change events
 * that those assignments fire. Resolution, display and fullscreen choices are only held in fields
 * until ApplyResolution commits them. Volume sliders use a 0 to 100 scale: master divides by 100
 * and music by 500.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class EditPostEffects : MonoBehaviour
{
    /// <summary>
    /// Taken from the main camera's PostProcessingBehaviour in InitialLoad; the Toggle handlers and
    /// InitialLoad change its models' enabled flags in place.
    /// </summary>
    PostProcessingProfile m_Profile;
    /// <summary>
    /// InitialLoad uses indexes 0 ambient occlusion, 1 antialiasing, 2 bloom, 4 motion blur, 5
    /// shadows, 6 vsync and 7 fullscreen.
    /// </summary>
    public Toggle[] buttons;
    /// <summary>
    /// True only while InitialLoad assigns isOn, because assigning isOn raises the toggle's change
    /// event and a handler wired to it would otherwise flip the value just loaded.
    /// </summary>
    bool doNotToggle;
    bool useFullScreen;
    /// <summary>
    /// Index into Screen.resolutions, moved by ChangeResolution and read only when ApplyWait
    /// applies it.
    /// </summary>
    int curResolution;
    int curMonitor;
    public Slider masterVolume;
    public Slider musicVolume;
    public Slider voiceVolume;
    public Text curResolutionText;
    public Text curMonitorText;
    public GameObject multiDisplayGroup;
    public Button applyResolutionButton;
    public AudioSource musicSource;
    public InputField nameField;

    void Start()
    {
        InitialLoad();
    }


    public void ToggleAmbientOcclusion()
    {
        if (!doNotToggle)
        {
            // The new state is saved as 1 or 0, and InitialLoad treats a missing key as 1, so
            // every effect starts enabled on a fresh install.
            AmbientOcclusionModel tempSetting = m_Profile.ambientOcclusion;
            tempSetting.enabled = !m_Profile.ambientOcclusion.enabled;
            PlayerPrefs.SetInt("PPFX_AmbientOcclusion", tempSetting.enabled == true ? 1 : 0);
            m_Profile.ambientOcclusion = tempSetting;
        }
    }

    public void ToggleAntiAliasing()
    {
        if (!doNotToggle)
        {
            AntialiasingModel tempSetting = m_Profile.antialiasing;
            tempSetting.enabled = !m_Profile.antialiasing.enabled;
            PlayerPrefs.SetInt("PPFX_AntiAliasing", tempSetting.enabled == true ? 1 : 0);
            m_Profile.antialiasing = tempSetting;


        }
    }

    public void ToggleBloom()
    {
        if (!doNotToggle)
        {
            BloomModel tempSetting = m_Profile.bloom;
            tempSetting.enabled = !m_Profile.bloom.enabled;
            PlayerPrefs.SetInt("PPFX_Bloom", tempSetting.enabled == true ? 1 : 0);
            m_Profile.bloom = tempSetting;

        }
    }

    public void ToggleMotionBlur()
    {
        if (!doNotToggle)
        {
            MotionBlurModel tempSetting = m_Profile.motionBlur;
            tempSetting.enabled = !m_Profile.motionBlur.enabled;
            PlayerPrefs.SetInt("PPFX_MotionBlur", tempSetting.enabled == true ? 1 : 0);
            m_Profile.motionBlur = tempSetting;

        }
    }

    public void ToggleShaddows()
    {
        if (!doNotToggle)
        {
            // Only two states are used: any level other than All, such as HardOnly, switches to
            // All.
            if (QualitySettings.shadows == ShadowQuality.All)
            {
                QualitySettings.shadows = ShadowQuality.Disable;
                PlayerPrefs.SetInt("PPFX_Shadows", 0);
            }
            else
            {
                QualitySettings.shadows = ShadowQuality.All;
                PlayerPrefs.SetInt("PPFX_Shadows", 1);
            }


        }
    }

    public void ToggleVSync()
    {
        if (!doNotToggle)
        {
            // Any count other than 0, for example 2, switches to 0 rather than to 1.
            if (QualitySettings.vSyncCount == 0)
            {
                QualitySettings.vSyncCount = 1;
                PlayerPrefs.SetInt("PPFX_Vsync", 1);
            }
            else
            {
                QualitySettings.vSyncCount = 0;
                PlayerPrefs.SetInt("PPFX_Vsync", 0);
            }

        }
    }

    public void ToggleLowQualityLighting()
    {
        if (!doNotToggle)
        {
            // Any ambient intensity but 5 (the scene's 2, or the 0.5 set below) switches to 5.
            if (RenderSettings.ambientIntensity != 5)
            {
                RenderSettings.ambientIntensity = 5;
                PlayerPrefs.SetInt("UseLowQualityLighting", 1);
                // Low-quality lighting makes buttons[5], the shadows toggle in InitialLoad,
                // non-interactable until it is switched back.
                buttons[5].interactable = false;

                // Both branches make the same call on every Sun found in the scene at that moment;
                // only the ambient intensity and saved flag differ.
                Sun[] tempSuns = FindObjectsOfType<Sun>();
                for(int i = 0; i < tempSuns.Length; i++)
                {
                    tempSuns[i].ToggleLight();
                }
            }
            else
            {
                RenderSettings.ambientIntensity = 0.5f;
                PlayerPrefs.SetInt("UseLowQualityLighting", 0);
                buttons[5].interactable = true;

                Sun[] tempSuns = FindObjectsOfType<Sun>();
                for (int i = 0; i < tempSuns.Length; i++)
                {
                    tempSuns[i].ToggleLight();
                }
            }


        }
    }

    public void ToggleFullscreen()
    {
        if (!doNotToggle)
        {
            // Only staged here; the apply button is enabled so ApplyResolution can commit it.
            useFullScreen = !useFullScreen;
            applyResolutionButton.interactable = true;
        }
    }

    public void ChangeResolution(bool increase)
    {
        if(increase)
        {
            // The index wraps both ways: with 4 resolutions, increasing from 3 gives 0 and
            // decreasing from 0 gives 3.
            if (curResolution < Screen.resolutions.Length - 1)
                curResolution++;
            else if (curResolution == Screen.resolutions.Length - 1)
                curResolution = 0;
        }
        else
        {
            if(curResolution == 0)
            {
                curResolution = Screen.resolutions.Length - 1;
            }
            else
            {
                curResolution--;
            }
        }

        // The label shows the staged choice, not the resolution in use.
        curResolutionText.text = Screen.resolutions[curResolution].width + "x" + Screen.resolutions[curResolution].height;
        applyResolutionButton.interactable = true;
    }

    public void ChangeDisplay(bool increase)
    {
        if (increase)
        {
            // Same wraparound as ChangeResolution over Display.displays; the label shows the
            // zero-based index.
            if (curMonitor < Display.displays.Length - 1)
                curMonitor++;
            else if (curMonitor == Display.displays.Length - 1)
                curMonitor = 0;
        }
        else
        {
            if (curMonitor == 0)
            {
                curMonitor = Display.displays.Length - 1;
            }
            else
            {
                curMonitor--;
            }
        }

        curMonitorText.text = curMonitor.ToString();
        applyResolutionButton.interactable = true;
    }

    public void ApplyResolution()
    {
        // The monitor index is only stored under UnitySelectMonitor; ApplyWait passes resolution
        // and fullscreen alone.
        PlayerPrefs.SetInt("UnitySelectMonitor", curMonitor);
        StartCoroutine(ApplyWait());
    }
    
    IEnumerator ApplyWait()
    {
        // Applies after a quarter-second delay and then disables the button until another change
        // is staged.
        yield return new WaitForSeconds(.25f);
        Screen.SetResolution(Screen.resolutions[curResolution].width, Screen.resolutions[curResolution].height, useFullScreen);
        applyResolutionButton.interactable = false;
    }

    public void ChangeMasterVolume(float input)
    {
        // The saved value keeps the slider scale, so 80 is stored as 80 and sets the listener to
        // 0.8.
        AudioListener.volume = input / 100;
        PlayerPrefs.SetFloat("MasterVolume", input);
    }

    public void ChangeMusicVolume(float input)
    {
        PlayerPrefs.SetFloat("MusicVolume", input);
        // Dividing by 500 caps music at 0.2: a slider of 100 gives 0.2 and 50 gives 0.1.
        musicSource.volume = input / 500;
    }

    public void ChangeVoiceVolume(float input)
    {
        PlayerPrefs.SetFloat("VoiceVolume", input);
        // The value is saved before the loop, and UpdateVolume receives no argument; only VoiceFX
        // objects present now are updated.
        VoiceFX[] tempVoices = FindObjectsOfType<VoiceFX>();
        for(int i = 0; i < tempVoices.Length; i++)
        {
            tempVoices[i].UpdateVolume();
        }
    }

    void OnEnable()
    {
        // On first activation OnEnable and Start both call InitialLoad, so it runs twice, then
        // again on every re-enable.
        InitialLoad();
    }

    void InitialLoad()
    {
        if (Camera.main != null)
        {
            // Without a main camera, m_Profile keeps whatever it held before.
            m_Profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
        }

        //Resolution
        curResolutionText.text = Screen.currentResolution.width + "x" + Screen.currentResolution.height;
        // Defaults to 0 when nothing is saved.
        curMonitor = PlayerPrefs.GetInt("UnitySelectMonitor");
        curMonitorText.text = curMonitor.ToString();
        // Picks the entry equal to the current resolution; if none matches, curResolution keeps
        // its previous value.
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            if (Screen.currentResolution.Equals(Screen.resolutions[i]))
            {
                curResolution = i;
                break;
            }
        }


        //Load Settings
        doNotToggle = true;

        //Name
        if(PlayerPrefs.GetString("UserName", string.Empty) != string.Empty)
        {
            // An empty saved name leaves the field's existing text alone.
            nameField.text = PlayerPrefs.GetString("UserName");
        }

        //Audio
        musicVolume.value = PlayerPrefs.GetFloat("MusicVolume", 100);
        // Same divisor as ChangeMusicVolume, so loading and live changes give the same music
        // volume.
        musicSource.volume = musicVolume.value / 500;
        masterVolume.value = PlayerPrefs.GetFloat("MasterVolume", 100);
        voiceVolume.value = PlayerPrefs.GetFloat("VoiceVolume", 100);
        AudioListener.volume = masterVolume.value / 100;

        //Post Effects
        m_Profile.ambientOcclusion.enabled = PlayerPrefs.GetInt("PPFX_AmbientOcclusion", 1) == 1  ? true : false;
        buttons[0].isOn = m_Profile.ambientOcclusion.enabled;
        m_Profile.antialiasing.enabled = PlayerPrefs.GetInt("PPFX_AntiAliasing", 1) == 1 ? true : false;
        buttons[1].isOn = m_Profile.antialiasing.enabled;
        m_Profile.bloom.enabled = PlayerPrefs.GetInt("PPFX_Bloom", 1) == 1 ? true : false;
        buttons[2].isOn = m_Profile.bloom.enabled;
        m_Profile.motionBlur.enabled = PlayerPrefs.GetInt("PPFX_MotionBlur", 1) == 1 ? true : false;
        buttons[4].isOn = m_Profile.motionBlur.enabled;
        // Shadows default to on and vsync to off when no key is saved.
        QualitySettings.shadows = PlayerPrefs.GetInt("PPFX_Shadows", 1) == 1 ? ShadowQuality.All : ShadowQuality.Disable;
        buttons[5].isOn = PlayerPrefs.GetInt("PPFX_Shadows", 1) == 1 ? true : false;
        QualitySettings.vSyncCount = PlayerPrefs.GetInt("PPFX_Vsync", 0) == 1 ? 1 : 0;
        buttons[6].isOn = PlayerPrefs.GetInt("PPFX_Vsync", 0) == 1 ? true : false;
        // Fullscreen is taken from the live screen state rather than PlayerPrefs.
        useFullScreen = Screen.fullScreen;
        buttons[7].isOn = Screen.fullScreen;

        doNotToggle = false;
    }

    public void SaveName(string input)
    {
        // Stored as typed, including empty text, which InitialLoad then ignores.
        PlayerPrefs.SetString("UserName", input);
    }
}
