/*
 * Keeps player one's keyboard, mouse and gamepad bindings in PlayerPrefs and shows them on two
 * copies of each settings widget. It also turns those bindings into button states for the
 * OurInputManager base. Awake keeps one instance, writes defaults when a custom marker string is
 * empty, then loads both schemes; each Load method parses the stored names into pcCodes,
 * controllerCodes or controllerAxis. GetControls reads those arrays, treating a bound gamepad axis
 * as a button by its sign and using axisReadyForDown so a held axis reports a press once until it
 * is re-armed. Rebinding goes through ChangeControl, which arms a capture that Update completes by
 * saving the first pressed key or deflected axis and reloading both schemes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

/// <summary>
/// Player one's input source; only one instance is kept, and the Load methods set both of its
/// widget sets from the same stored preferences.
/// </summary>
public class Player1Input : OurInputManager {

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject, so this keeps pointing
    /// at the first one.
    /// </summary>
    public static Player1Input instance = null;

    /// <summary>
    /// Two mouse sensitivity sliders, both set to the same stored value by LoadControlScheme; the
    /// gamepad pair below is handled the same way by LoadGamepadControlScheme.
    /// </summary>
    public Slider sensitivity;
    public Slider sensitivity2;
    public Slider gamepadSensitivity;
    public Slider gamepadSensitivity2;
    /// <summary>
    /// Look multipliers used by GetControls; the starting 2 is replaced in Awake by the stored
    /// value (20 when none is stored), and the Y value is negated when invert is on.
    /// </summary>
    private float XSensitivity = 2f;
    private float YSensitivity = 2f;
    private float gamepadXSensitivity = 2f;
    private float gamepadYSensitivity = 2f;
    /// <summary>
    /// Invert toggles, paired like the sliders; the plain pair follows InvertY and the gamepad pair
    /// follows GamepadInvertY.
    /// </summary>
    public Toggle invertYToggle;
    public Toggle invertYToggle2;
    public Toggle gamepadInvertYToggle;
    public Toggle gamepadInvertYToggle2;

    /// <summary>
    /// Labels for each keyboard binding; every control also has a second label (suffix 2) and
    /// gamepad twins, all filled from PlayerPrefs by the Load methods.
    /// </summary>
    public Text jumpControl;
    public Text shiftControl;
    public Text AbilityOne;
    public Text AbilityTwo;
    public Text BasicLeft;
    public Text BasicRight;
    public Text LeftHand;
    public Text RightHand;
    public Text LeftFoot;
    public Text RightFoot;
    public Text jumpControl2;
    public Text shiftControl2;
    public Text AbilityOne2;
    public Text AbilityTwo2;
    public Text BasicLeft2;
    public Text BasicRight2;
    public Text LeftHand2;
    public Text RightHand2;
    public Text LeftFoot2;
    public Text RightFoot2;
    /// <summary>
    /// Gamepad labels show the cleaned key name for a button binding, or the raw signed axis
    /// string, such as + Axis 3, for an axis binding.
    /// </summary>
    public Text gamepadJumpControl;
    public Text gamepadShiftControl;
    public Text gamepadAbilityOne;
    public Text gamepadAbilityTwo;
    public Text gamepadBasicLeft;
    public Text gamepadBasicRight;
    public Text gamepadLeftHand;
    public Text gamepadRightHand;
    public Text gamepadLeftFoot;
    public Text gamepadRightFoot;
    public Text gamepadJumpControl2;
    public Text gamepadShiftControl2;
    public Text gamepadAbilityOne2;
    public Text gamepadAbilityTwo2;
    public Text gamepadBasicLeft2;
    public Text gamepadBasicRight2;
    public Text gamepadLeftHand2;
    public Text gamepadRightHand2;
    public Text gamepadLeftFoot2;
    public Text gamepadRightFoot2;

    /// <summary>
    /// While true, GetControls updates only startButton and leaves the cursor alone; PauseInput and
    /// UnpauseInput switch it.
    /// </summary>
    public bool lockInput = false;

    /// <summary>
    /// True only while a Load method writes slider and toggle values; the Save methods do nothing
    /// while it is set.
    /// </summary>
    public bool changable = false;
    /// <summary>
    /// When true, the next Save call stores nothing and clears the flag instead.
    /// </summary>
    private bool reset = false;

    /// <summary>
    /// Rebind capture state: waiting turns on one frame end after ChangeControl, and waitingFor
    /// holds the PlayerPrefs key that the captured input will be written to.
    /// </summary>
    private bool waiting = false;
    private string waitingFor = string.Empty;

    /// <summary>
    /// Keeps the first instance. Defaults are written only when the matching custom marker string
    /// is empty. Both Load calls must follow, because they fill the code arrays and widgets that
    /// GetControls relies on.
    /// </summary>
    void Awake() {
        if(instance == null) {
            instance = this;

            // Writing defaults before loading matters: LoadControlScheme parses every key name
            // with Enum.Parse, which throws on an empty name.
            if(PlayerPrefs.GetString("UsingCustom") == string.Empty) {
                ResetDefaults();
            }
            if(PlayerPrefs.GetString("GamepadUsingCustom") == string.Empty) {
                ResetGamepadDefaults();
            }
            LoadControlScheme();
            LoadGamepadControlScheme();

        } else if(instance != null) {
            // A second instance removes its whole GameObject, not just this component.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Fills the base class's input fields from the bound keys and axes. An axis binding is stored
    /// as a sign, a space and an axis name, so Substring(0,1) picks the sign and Substring(2) the
    /// name. For example, - Axis 3 counts as pressed when Axis 3 reads below 0, and + Axis 3 when
    /// it reads above 0.
    /// </summary>
    protected override void GetControls() {
        // Read before the lock check, so the start button still works while input is paused.
        startButton = Input.GetKeyDown(pcCodes[(int)ControlType.START]) || Input.GetKeyDown(controllerCodes[(int)ControlType.START]);

        if(!lockInput) {
            if(GameManager.instance) {
                // Only when a GameManager exists does this re-hide and lock the cursor, on any
                // call that finds it visible or unlocked.
                if(Cursor.visible || Cursor.lockState == CursorLockMode.None) {
                    Cursor.visible = false;
                    Cursor.lockState = CursorLockMode.Locked;
                }
            }

            //The Movement Keys
            forwardButton = (Input.GetAxisRaw("Vertical"));
            // Movement reads Unity's Vertical and Horizontal axes directly, with no sensitivity
            // scaling and no rebinding.
            rightButton = (Input.GetAxisRaw("Horizontal"));

            //Get Mouse Input
            if(MenuController.instance.autoSelect) {
                // Raw axis times sensitivity times 0.05: at the default 20 the scale is 1, so an
                // axis reading of 0.5 gives 0.5, and with invert on the Y value becomes -0.5.
                mouseX = (Input.GetAxisRaw("Xbox X")) * gamepadXSensitivity * 0.05f;
                mouseY = (Input.GetAxisRaw("Xbox Y")) * gamepadYSensitivity * 0.05f;
            } else {
                // The mouse path uses the keyboard-side sensitivity; the menu's autoSelect flag,
                // not which device moved, picks between the two paths.
                mouseX = (Input.GetAxisRaw("Mouse X")) * XSensitivity * 0.05f;
                mouseY = (Input.GetAxisRaw("Mouse Y")) * YSensitivity * 0.05f;
            }

            string substring;

            //ability one
            if(controllerAxis[(int)ControlType.ABILITYONE] != null && axisReadyForDown[(int)ControlType.ABILITYONE]) {
                // An axis counts as a press only while axisReadyForDown is true. Once it fires the
                // flag is cleared, so holding the axis gives one press until ResetAxis sees it
                // back at 0.
                substring = controllerAxis[(int)ControlType.ABILITYONE].Substring(0,1);
                if(substring == "-") { 
                    eButton = Input.GetAxis(controllerAxis[(int)ControlType.ABILITYONE].Substring(2)) < 0;
                } else { 
                    eButton = Input.GetAxis(controllerAxis[(int)ControlType.ABILITYONE].Substring(2)) > 0;
                }
                if(eButton) {
                    axisReadyForDown[(int)ControlType.ABILITYONE] = false;
                } else {
                    // If the axis is idle, a keyboard key-down can still trigger the ability; the
                    // controller button code is not checked on this path.
                    eButton = Input.GetKeyDown(pcCodes[(int)ControlType.ABILITYONE]);
                }
            } else {
                // Used when no axis is bound or the bound axis is still held. On the held path
                // controllerCodes still holds whatever the last successful button parse stored for
                // this control.
                eButton = Input.GetKeyDown(pcCodes[(int)ControlType.ABILITYONE]) || Input.GetKeyDown(controllerCodes[(int)ControlType.ABILITYONE]);
            }

            //ability two
            if(controllerAxis[(int)ControlType.ABILITYTWO] != null && axisReadyForDown[(int)ControlType.ABILITYTWO]) {
                // Same one-shot axis handling as ability one, writing rButton.
                substring = controllerAxis[(int)ControlType.ABILITYTWO].Substring(0,1);
                if(substring == "-") { 
                    rButton = Input.GetAxis(controllerAxis[(int)ControlType.ABILITYTWO].Substring(2)) < 0;
                } else { 
                    rButton = Input.GetAxis(controllerAxis[(int)ControlType.ABILITYTWO].Substring(2)) > 0;
                }
                if(rButton) {
                    axisReadyForDown[(int)ControlType.ABILITYTWO] = false;
                } else {
                    rButton = Input.GetKeyDown(pcCodes[(int)ControlType.ABILITYTWO]);
                }
            } else {
                rButton = Input.GetKeyDown(pcCodes[(int)ControlType.ABILITYTWO]) || Input.GetKeyDown(controllerCodes[(int)ControlType.ABILITYTWO]);
            }

            //power button
            if(controllerAxis[(int)ControlType.POWERBUTTON] != null) {
                // Shift is a held state, so it ignores axisReadyForDown and stays true for as long
                // as the key or the axis is held.
                substring = controllerAxis[(int)ControlType.POWERBUTTON].Substring(0,1);
                if(substring == "-") { 
                    shiftButton = Input.GetKey(pcCodes[(int)ControlType.POWERBUTTON]) || Input.GetAxis(controllerAxis[(int)ControlType.POWERBUTTON].Substring(2)) < 0;
                } else { 
                    shiftButton = Input.GetKey(pcCodes[(int)ControlType.POWERBUTTON]) || Input.GetAxis(controllerAxis[(int)ControlType.POWERBUTTON].Substring(2)) > 0;
                }
            } else {
                // Without an axis binding, shift is true while either the keyboard key or the
                // controller button is held.
                shiftButton = Input.GetKey(pcCodes[(int)ControlType.POWERBUTTON]) || Input.GetKey(controllerCodes[(int)ControlType.POWERBUTTON]);
            }

            //jump button
            if(controllerAxis[(int)ControlType.JUMPBUTTON] != null && axisReadyForDown[(int)ControlType.JUMPBUTTON]) {
                // Jump press uses the same one-shot axis pattern; clearing axisReadyForDown here
                // is what lets the jump-up check below run.
                substring = controllerAxis[(int)ControlType.JUMPBUTTON].Substring(0,1);
                if(substring == "-") { 
                    jumpButton = Input.GetAxis(controllerAxis[(int)ControlType.JUMPBUTTON].Substring(2)) < 0;
                } else { 
                    jumpButton = Input.GetAxis(controllerAxis[(int)ControlType.JUMPBUTTON].Substring(2)) > 0;
                }
                if(jumpButton) {
                    axisReadyForDown[(int)ControlType.JUMPBUTTON] = false;
                } else {
                    jumpButton = Input.GetKeyDown(pcCodes[(int)ControlType.JUMPBUTTON]);
                }
            } else {
                jumpButton = Input.GetKeyDown(pcCodes[(int)ControlType.JUMPBUTTON]) || Input.GetKeyDown(controllerCodes[(int)ControlType.JUMPBUTTON]);
            }

            //jump button held
            if(controllerAxis[(int)ControlType.JUMPBUTTON] != null) {
                // Held jump is level-based like shift: true while either the key or the axis is
                // active, whatever axisReadyForDown says.
                substring = controllerAxis[(int)ControlType.JUMPBUTTON].Substring(0,1);
                if(substring == "-") { 
                    jumpButtonHeld = Input.GetKey(pcCodes[(int)ControlType.JUMPBUTTON]) || Input.GetAxis(controllerAxis[(int)ControlType.JUMPBUTTON].Substring(2)) < 0;
                } else { 
                    jumpButtonHeld = Input.GetKey(pcCodes[(int)ControlType.JUMPBUTTON]) || Input.GetAxis(controllerAxis[(int)ControlType.JUMPBUTTON].Substring(2)) > 0;
                }
            } else {
                jumpButtonHeld = Input.GetKey(pcCodes[(int)ControlType.JUMPBUTTON]) || Input.GetKey(controllerCodes[(int)ControlType.JUMPBUTTON]);
            }

            //jump button up
            if(controllerAxis[(int)ControlType.JUMPBUTTON] != null && !axisReadyForDown[(int)ControlType.JUMPBUTTON]) {
                // Runs only after an axis press has cleared axisReadyForDown, so the call in which
                // the axis returns to exactly 0 reports jumpButtonUp; ResetAxis then re-arms the
                // axis at the end of the same call.
                substring = controllerAxis[(int)ControlType.JUMPBUTTON].Substring(0,1);
                if(substring == "-") { 
                    jumpButtonUp = Input.GetKeyUp(pcCodes[(int)ControlType.JUMPBUTTON]) || Input.GetAxis(controllerAxis[(int)ControlType.JUMPBUTTON].Substring(2)) == 0;
                } else { 
                    jumpButtonUp = Input.GetKeyUp(pcCodes[(int)ControlType.JUMPBUTTON]) || Input.GetAxis(controllerAxis[(int)ControlType.JUMPBUTTON].Substring(2)) == 0;
                }
            } else {
                // With no axis bound, or an axis that has not fired, only key releases count.
                jumpButtonUp = Input.GetKeyUp(pcCodes[(int)ControlType.JUMPBUTTON]) || Input.GetKeyUp(controllerCodes[(int)ControlType.JUMPBUTTON]);
            }

            //mouse left
            if(controllerAxis[(int)ControlType.MOUSELEFT] != null) {
                // Held-style like shift, but a pressed axis also clears axisReadyForDown so the up
                // check below can report its release.
                substring = controllerAxis[(int)ControlType.MOUSELEFT].Substring(0,1);
                if(substring == "-") { 
                    mouseLeft = Input.GetAxis(controllerAxis[(int)ControlType.MOUSELEFT].Substring(2)) < 0;
                } else { 
                    mouseLeft = Input.GetAxis(controllerAxis[(int)ControlType.MOUSELEFT].Substring(2)) > 0;
                }
                if(mouseLeft) {
                    axisReadyForDown[(int)ControlType.MOUSELEFT] = false;
                } else {
                    // When the axis is idle, this falls back to the keyboard key only.
                    mouseLeft = Input.GetKey(pcCodes[(int)ControlType.MOUSELEFT]);
                }
            } else {
                // Without an axis binding, either the keyboard key or the controller button held
                // counts.
                mouseLeft = Input.GetKey(pcCodes[(int)ControlType.MOUSELEFT]) || Input.GetKey(controllerCodes[(int)ControlType.MOUSELEFT]);
            }

            //mouse right
            if(controllerAxis[(int)ControlType.MOUSERIGHT] != null) {
                substring = controllerAxis[(int)ControlType.MOUSERIGHT].Substring(0,1);
                if(substring == "-") { 
                    mouseRight = Input.GetAxis(controllerAxis[(int)ControlType.MOUSERIGHT].Substring(2)) < 0;
                } else { 
                    mouseRight = Input.GetAxis(controllerAxis[(int)ControlType.MOUSERIGHT].Substring(2)) > 0;
                }
                if(mouseRight) {
                    axisReadyForDown[(int)ControlType.MOUSERIGHT] = false;
                } else {
                    mouseRight = Input.GetKey(pcCodes[(int)ControlType.MOUSERIGHT]);
                }
            } else {
                mouseRight = Input.GetKey(pcCodes[(int)ControlType.MOUSERIGHT]) || Input.GetKey(controllerCodes[(int)ControlType.MOUSERIGHT]);
            }

            //mouse left up
            if(controllerAxis[(int)ControlType.MOUSELEFT] != null && !axisReadyForDown[(int)ControlType.MOUSELEFT]) {
                // Reports release when the axis reads 0 and re-arms it here, because ResetAxis
                // does not cover the basic left and right controls.
                substring = controllerAxis[(int)ControlType.MOUSELEFT].Substring(0,1);
                if(substring == "-") { 
                    mouseLeftUp = Input.GetAxis(controllerAxis[(int)ControlType.MOUSELEFT].Substring(2)) == 0;
                } else { 
                    mouseLeftUp = Input.GetAxis(controllerAxis[(int)ControlType.MOUSELEFT].Substring(2)) == 0;
                }
                if(mouseLeftUp) {
                    axisReadyForDown[(int)ControlType.MOUSELEFT] = true;
                } else {
                    // While the axis is still held, only a keyboard key release counts.
                    mouseLeftUp = Input.GetKeyUp(pcCodes[(int)ControlType.MOUSELEFT]);
                }
            } else {
                mouseLeftUp = Input.GetKeyUp(pcCodes[(int)ControlType.MOUSELEFT]) || Input.GetKeyUp(controllerCodes[(int)ControlType.MOUSELEFT]);
            }

            //mouse right up
            if(controllerAxis[(int)ControlType.MOUSERIGHT] != null && !axisReadyForDown[(int)ControlType.MOUSERIGHT]) {
                // Same release handling and re-arming as basic left, for basic right.
                substring = controllerAxis[(int)ControlType.MOUSERIGHT].Substring(0,1);
                if(substring == "-") { 
                    mouseRightUp = Input.GetAxis(controllerAxis[(int)ControlType.MOUSERIGHT].Substring(2)) == 0;
                } else { 
                    mouseRightUp = Input.GetAxis(controllerAxis[(int)ControlType.MOUSERIGHT].Substring(2)) == 0;
                }
                if(mouseRightUp) {
                    axisReadyForDown[(int)ControlType.MOUSERIGHT] = true;
                } else {
                    mouseRightUp = Input.GetKeyUp(pcCodes[(int)ControlType.MOUSERIGHT]);
                }
            } else {
                mouseRightUp = Input.GetKeyUp(pcCodes[(int)ControlType.MOUSERIGHT]) || Input.GetKeyUp(controllerCodes[(int)ControlType.MOUSERIGHT]);
            }

            //left hand
            if(controllerAxis[(int)ControlType.LEFTHAND] != null && axisReadyForDown[(int)ControlType.LEFTHAND]) {
                // The hand and foot controls repeat the one-shot pattern of the abilities, writing
                // button1 to button4.
                substring = controllerAxis[(int)ControlType.LEFTHAND].Substring(0,1);
                if(substring == "-") { 
                    button1 = Input.GetAxis(controllerAxis[(int)ControlType.LEFTHAND].Substring(2)) < 0;
                } else { 
                    button1 = Input.GetAxis(controllerAxis[(int)ControlType.LEFTHAND].Substring(2)) > 0;
                }
                if(button1) {
                    axisReadyForDown[(int)ControlType.LEFTHAND] = false;
                } else {
                    button1 = Input.GetKeyDown(pcCodes[(int)ControlType.LEFTHAND]);
                }
            } else {
                button1 = Input.GetKeyDown(pcCodes[(int)ControlType.LEFTHAND]) || Input.GetKeyDown(controllerCodes[(int)ControlType.LEFTHAND]);
            }

            //right hand
            if(controllerAxis[(int)ControlType.RIGHTHAND] != null && axisReadyForDown[(int)ControlType.RIGHTHAND]) {
                substring = controllerAxis[(int)ControlType.RIGHTHAND].Substring(0,1);
                if(substring == "-") { 
                    button2 = Input.GetAxis(controllerAxis[(int)ControlType.RIGHTHAND].Substring(2)) < 0;
                } else { 
                    button2 = Input.GetAxis(controllerAxis[(int)ControlType.RIGHTHAND].Substring(2)) > 0;
                }
                if(button2) {
                    axisReadyForDown[(int)ControlType.RIGHTHAND] = false;
                } else {
                    button2 = Input.GetKeyDown(pcCodes[(int)ControlType.RIGHTHAND]);
                }
            } else {
                button2 = Input.GetKeyDown(pcCodes[(int)ControlType.RIGHTHAND]) || Input.GetKeyDown(controllerCodes[(int)ControlType.RIGHTHAND]);
            }

            //left foot
            if(controllerAxis[(int)ControlType.LEFTFOOT] != null && axisReadyForDown[(int)ControlType.LEFTFOOT]) {
                substring = controllerAxis[(int)ControlType.LEFTFOOT].Substring(0,1);
                if(substring == "-") { 
                    button3 = Input.GetAxis(controllerAxis[(int)ControlType.LEFTFOOT].Substring(2)) < 0;
                } else { 
                    button3 = Input.GetAxis(controllerAxis[(int)ControlType.LEFTFOOT].Substring(2)) > 0;
                }
                if(button3) {
                    axisReadyForDown[(int)ControlType.LEFTFOOT] = false;
                } else {
                    button3 = Input.GetKeyDown(pcCodes[(int)ControlType.LEFTFOOT]);
                }
            } else {
                button3 = Input.GetKeyDown(pcCodes[(int)ControlType.LEFTFOOT]) || Input.GetKeyDown(controllerCodes[(int)ControlType.LEFTFOOT]);
            }

            //right foot
            if(controllerAxis[(int)ControlType.RIGHTFOOT] != null && axisReadyForDown[(int)ControlType.RIGHTFOOT]) {
                substring = controllerAxis[(int)ControlType.RIGHTFOOT].Substring(0,1);
                if(substring == "-") { 
                    button4 = Input.GetAxis(controllerAxis[(int)ControlType.RIGHTFOOT].Substring(2)) < 0;
                } else { 
                    button4 = Input.GetAxis(controllerAxis[(int)ControlType.RIGHTFOOT].Substring(2)) > 0;
                }
                if(button4) {
                    axisReadyForDown[(int)ControlType.RIGHTFOOT] = false;
                } else {
                    button4 = Input.GetKeyDown(pcCodes[(int)ControlType.RIGHTFOOT]);
                }
            } else {
                button4 = Input.GetKeyDown(pcCodes[(int)ControlType.RIGHTFOOT]) || Input.GetKeyDown(controllerCodes[(int)ControlType.RIGHTFOOT]);
            }

            // Must run after all checks above; re-arming earlier would hide the held state that
            // the jump-up check needs in order to see the axis release.
            ResetAxis();
        }
    }

    /// <summary>
    /// Frees and shows the cursor and stops every gameplay input except start.
    /// </summary>
    public void PauseInput() {
        lockInput = true;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }
    /// <summary>
    /// Hides and locks the cursor right away; GetControls would also relock it on each call while a
    /// GameManager exists.
    /// </summary>
    public void UnpauseInput() {
        lockInput = false;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Stores one mouse sensitivity for both axes, marks the scheme custom, saves, then reloads so
    /// the fields, both sliders and both toggles agree; any Save call made during that reload is
    /// dropped by the changable check.
    /// </summary>
    public void SaveSensitivity(float input) {
        if(!changable) {
            if(!reset) {
                PlayerPrefs.SetString("UsingCustom", "true");
                PlayerPrefs.SetFloat("Sensitivity", input);
                PlayerPrefs.Save();

                LoadControlScheme();
            } else {
                reset = false;
            }
        }
    }

    /// <summary>
    /// Stores invert as 1 or 0, which LoadControlScheme turns into a negative YSensitivity.
    /// </summary>
    public void SaveInvert(bool input) {
        if(!changable) {
            if(!reset) {
                PlayerPrefs.SetString("UsingCustom", "true");
                PlayerPrefs.SetInt("InvertY", input ? 1 : 0);
                PlayerPrefs.Save();

                LoadControlScheme();
            } else {
                reset = false;
            }
        }
    }

    /// <summary>
    /// Gamepad counterpart of SaveSensitivity, writing GamepadUsingCustom and GamepadSensitivity
    /// and reloading the gamepad side only.
    /// </summary>
    public void SaveGamepadSensitivity(float input) {
        if(!changable) {
            if(!reset) {
                PlayerPrefs.SetString("GamepadUsingCustom", "true");
                PlayerPrefs.SetFloat("GamepadSensitivity", input);
                PlayerPrefs.Save();

                LoadGamepadControlScheme();
            } else {
                reset = false;
            }
        }
    }

    /// <summary>
    /// Gamepad counterpart of SaveInvert, read back as GamepadInvertY.
    /// </summary>
    public void SaveGamepadInvert(bool input) {
        if(!changable) {
            if(!reset) {
                PlayerPrefs.SetString("GamepadUsingCustom", "true");
                PlayerPrefs.SetInt("GamepadInvertY", input ? 1 : 0);
                PlayerPrefs.Save();

                LoadGamepadControlScheme();
            } else {
                reset = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds the keyboard and mouse side from PlayerPrefs. Sensitivity and invert are applied
    /// first under the changable guard. Every key name is then parsed with Enum.Parse, which throws
    /// if a stored string is empty or not a KeyCode name, and that stops the remaining keys from
    /// loading.
    /// </summary>
    public void LoadControlScheme() {
        changable = true;
        //setting the sensitivity
        float s = PlayerPrefs.GetFloat("Sensitivity", 20f);
        XSensitivity = s;
        YSensitivity = s;
        sensitivity.value = s;
        sensitivity2.value = s;
        //setting the invert boolean
        int i = PlayerPrefs.GetInt("InvertY", 0);
        if(i == 1) {
            // Inversion lives in the sign: a stored 20 with invert on gives YSensitivity -20, so
            // mouse Y is scaled by -1 in GetControls.
            YSensitivity *= -1;
            invertYToggle.isOn = true;
            invertYToggle2.isOn = true;
        } else {
            invertYToggle.isOn = false;
            invertYToggle2.isOn = false;
        }
        // Cleared before the key bindings, so only the slider and toggle writes above are guarded.
        changable = false;

        //setting the jump key
        pcCodes[(int)ControlType.JUMPBUTTON] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("JumpControl"));
        // Labels go through RemoveExcess, so LeftShift shows as Left Shift and Alpha1 as 1.
        jumpControl.text = RemoveExcess(PlayerPrefs.GetString("JumpControl"));
        jumpControl2.text = RemoveExcess(PlayerPrefs.GetString("JumpControl"));

        //setting the shift key
        pcCodes[(int)ControlType.POWERBUTTON] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("ShiftControl"));
        shiftControl.text = RemoveExcess(PlayerPrefs.GetString("ShiftControl"));
        shiftControl2.text = RemoveExcess(PlayerPrefs.GetString("ShiftControl"));

        //setting the ability one key
        pcCodes[(int)ControlType.ABILITYONE] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("AbilityOne"));
        AbilityOne.text = RemoveExcess(PlayerPrefs.GetString("AbilityOne"));
        AbilityOne2.text = RemoveExcess(PlayerPrefs.GetString("AbilityOne"));

        //setting the ability two key
        pcCodes[(int)ControlType.ABILITYTWO] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("AbilityTwo"));
        AbilityTwo.text = RemoveExcess(PlayerPrefs.GetString("AbilityTwo"));
        AbilityTwo2.text = RemoveExcess(PlayerPrefs.GetString("AbilityTwo"));

        //setting the basic left key
        pcCodes[(int)ControlType.MOUSELEFT] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("BasicLeft"));
        BasicLeft.text = RemoveExcess(PlayerPrefs.GetString("BasicLeft"));
        BasicLeft2.text = RemoveExcess(PlayerPrefs.GetString("BasicLeft"));

        //setting the basic right key
        pcCodes[(int)ControlType.MOUSERIGHT] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("BasicRight"));
        BasicRight.text = RemoveExcess(PlayerPrefs.GetString("BasicRight"));
        BasicRight2.text = RemoveExcess(PlayerPrefs.GetString("BasicRight"));

        //setting the left hand key
        pcCodes[(int)ControlType.LEFTHAND] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("LeftHand"));
        LeftHand.text = RemoveExcess(PlayerPrefs.GetString("LeftHand"));
        LeftHand2.text = RemoveExcess(PlayerPrefs.GetString("LeftHand"));

        //setting the right hand key
        pcCodes[(int)ControlType.RIGHTHAND] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("RightHand"));
        RightHand.text = RemoveExcess(PlayerPrefs.GetString("RightHand"));
        RightHand2.text = RemoveExcess(PlayerPrefs.GetString("RightHand"));

        //setting the left foot key
        pcCodes[(int)ControlType.LEFTFOOT] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("LeftFoot"));
        LeftFoot.text = RemoveExcess(PlayerPrefs.GetString("LeftFoot"));
        LeftFoot2.text = RemoveExcess(PlayerPrefs.GetString("LeftFoot"));

        //setting the right foot key
        pcCodes[(int)ControlType.RIGHTFOOT] = (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("RightFoot"));
        RightFoot.text = RemoveExcess(PlayerPrefs.GetString("RightFoot"));
        RightFoot2.text = RemoveExcess(PlayerPrefs.GetString("RightFoot"));
    }

    /// <summary>
    /// Stops any rebind capture first so a pending capture cannot overwrite a default, then writes
    /// the keyboard defaults, saves and reloads.
    /// </summary>
    public void ResetDefaults() {
        StopWaiting();
        // Writes null over the custom marker that SaveSensitivity, SaveInvert and Update set to
        // true.
        PlayerPrefs.SetString("UsingCustom", null);
        PlayerPrefs.SetFloat("Sensitivity", 20f);
        PlayerPrefs.SetInt("InvertY", 0);
        PlayerPrefs.SetString("JumpControl", "Space");
        PlayerPrefs.SetString("ShiftControl", "LeftShift");
        PlayerPrefs.SetString("AbilityOne", "E");
        PlayerPrefs.SetString("AbilityTwo", "R");
        PlayerPrefs.SetString("BasicLeft", "Mouse0");
        PlayerPrefs.SetString("BasicRight", "Mouse1");
        PlayerPrefs.SetString("LeftHand", "Alpha1");
        PlayerPrefs.SetString("RightHand", "Alpha2");
        PlayerPrefs.SetString("LeftFoot", "Alpha3");
        PlayerPrefs.SetString("RightFoot", "Alpha4");

        PlayerPrefs.Save();

        LoadControlScheme();
    }

    /// <summary>
    /// Writes gamepad defaults as pairs: each control gets either a button name or an axis string,
    /// with the other written as null, so LoadGamepadControlScheme fails the button parse for axis
    /// controls and falls back to the axis entry.
    /// </summary>
    public void ResetGamepadDefaults() {
        StopWaiting();
        PlayerPrefs.SetString("GamepadUsingCustom", null);
        PlayerPrefs.SetFloat("GamepadSensitivity", 20f);
        PlayerPrefs.SetInt("GamepadInvertY", 0);
        PlayerPrefs.SetString("GamepadJumpControl", "JoystickButton0");
        PlayerPrefs.SetString("GamepadJumpControlAxis", null);
        PlayerPrefs.SetString("GamepadShiftControl", "JoystickButton8");
        PlayerPrefs.SetString("GamepadShiftControlAxis", null);
        PlayerPrefs.SetString("GamepadAbilityOne", null);
        PlayerPrefs.SetString("GamepadAbilityOneAxis", "+ Axis 3");
        PlayerPrefs.SetString("GamepadAbilityTwo", null);
        PlayerPrefs.SetString("GamepadAbilityTwoAxis", "- Axis 3");
        PlayerPrefs.SetString("GamepadBasicLeft", "JoystickButton4");
        PlayerPrefs.SetString("GamepadBasicLeftAxis", null);
        PlayerPrefs.SetString("GamepadBasicRight", "JoystickButton5");
        PlayerPrefs.SetString("GamepadBasicRightAxis", null);
        PlayerPrefs.SetString("GamepadLeftHand", null);
        PlayerPrefs.SetString("GamepadLeftHandAxis", "- Axis 6");
        PlayerPrefs.SetString("GamepadRightHand", null);
        PlayerPrefs.SetString("GamepadRightHandAxis", "+ Axis 7");
        PlayerPrefs.SetString("GamepadLeftFoot", null);
        PlayerPrefs.SetString("GamepadLeftFootAxis", "- Axis 7");
        PlayerPrefs.SetString("GamepadRightFoot", null);
        PlayerPrefs.SetString("GamepadRightFootAxis", "+ Axis 6");

        PlayerPrefs.Save();

        LoadGamepadControlScheme();
    }

    /// <summary>
    /// Rebuilds the gamepad side. For each control, a parsable button name sets controllerCodes and
    /// clears controllerAxis. Any exception, such as from an empty name, sends it to the catch,
    /// which loads the signed axis string instead and shows it unchanged on both labels;
    /// controllerCodes is not touched on that path.
    /// </summary>
    public void LoadGamepadControlScheme() {
        changable = true;
        //setting the gamepad sensitivity
        float s = PlayerPrefs.GetFloat("GamepadSensitivity", 20f);
        gamepadXSensitivity = s;
        gamepadYSensitivity = s;
        gamepadSensitivity.value = s;
        gamepadSensitivity2.value = s;
        //setting the gamepad invert boolean
        int i = PlayerPrefs.GetInt("GamepadInvertY", 0);
        if(i == 1) {
            // Same sign-based inversion as the mouse side, applied to the gamepad Y multiplier.
            gamepadYSensitivity *= -1;
            gamepadInvertYToggle.isOn = true;
            gamepadInvertYToggle2.isOn = true;
        } else {
            gamepadInvertYToggle.isOn = false;
            gamepadInvertYToggle2.isOn = false;
        }
        changable = false;

        string bindingName;

        try {
            //setting the gamepad jump key
            bindingName = PlayerPrefs.GetString("GamepadJumpControl");
            // Success means a button binding, so the axis entry is nulled and GetControls uses the
            // button code.
            controllerCodes[(int)ControlType.JUMPBUTTON] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.JUMPBUTTON] = null;
            gamepadJumpControl.text = RemoveExcess(bindingName);
            gamepadJumpControl2.text = RemoveExcess(bindingName);
        } catch {
            // The button name is written as null by ResetGamepadDefaults and by an axis capture in
            // Update, so the parse fails and the binding comes from the Axis entry.
            controllerAxis[(int)ControlType.JUMPBUTTON] = PlayerPrefs.GetString("GamepadJumpControlAxis");
            gamepadJumpControl.text = controllerAxis[(int)ControlType.JUMPBUTTON];
            gamepadJumpControl2.text = gamepadJumpControl.text;
        }

        try {
            //setting the gamepad shift key
            bindingName = PlayerPrefs.GetString("GamepadShiftControl"); 
            controllerCodes[(int)ControlType.POWERBUTTON] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.POWERBUTTON] = null;
            gamepadShiftControl.text = RemoveExcess(bindingName);
            gamepadShiftControl2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.POWERBUTTON] = PlayerPrefs.GetString("GamepadShiftControlAxis");
            gamepadShiftControl.text = controllerAxis[(int)ControlType.POWERBUTTON];
            gamepadShiftControl2.text = gamepadShiftControl.text;
        }

        try {
            //setting the ability one key
            bindingName = PlayerPrefs.GetString("GamepadAbilityOne");
            controllerCodes[(int)ControlType.ABILITYONE] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.ABILITYONE] = null;
            gamepadAbilityOne.text = RemoveExcess(bindingName);
            gamepadAbilityOne2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.ABILITYONE] = PlayerPrefs.GetString("GamepadAbilityOneAxis");
            gamepadAbilityOne.text = controllerAxis[(int)ControlType.ABILITYONE];
            gamepadAbilityOne2.text = gamepadAbilityOne.text;
        }

        try {
            //setting the ability two key
            bindingName = PlayerPrefs.GetString("GamepadAbilityTwo");
            controllerCodes[(int)ControlType.ABILITYTWO] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.ABILITYTWO] = null;
            gamepadAbilityTwo.text = RemoveExcess(bindingName);
            gamepadAbilityTwo2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.ABILITYTWO] = PlayerPrefs.GetString("GamepadAbilityTwoAxis");
            gamepadAbilityTwo.text = controllerAxis[(int)ControlType.ABILITYTWO];
            gamepadAbilityTwo2.text = gamepadAbilityTwo.text;
        }

        try {
            //setting the basic left key
            bindingName = PlayerPrefs.GetString("GamepadBasicLeft");
            controllerCodes[(int)ControlType.MOUSELEFT] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.MOUSELEFT] = null;
            gamepadBasicLeft.text = RemoveExcess(bindingName);
            gamepadBasicLeft2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.MOUSELEFT] = PlayerPrefs.GetString("GamepadBasicLeftAxis");
            gamepadBasicLeft.text = controllerAxis[(int)ControlType.MOUSELEFT];
            gamepadBasicLeft2.text = gamepadBasicLeft.text;
        }

        try {
            //setting the basic right key
            bindingName = PlayerPrefs.GetString("GamepadBasicRight");
            controllerCodes[(int)ControlType.MOUSERIGHT] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.MOUSERIGHT] = null;
            gamepadBasicRight.text = RemoveExcess(bindingName);
            gamepadBasicRight2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.MOUSERIGHT] = PlayerPrefs.GetString("GamepadBasicRightAxis");
            gamepadBasicRight.text = controllerAxis[(int)ControlType.MOUSERIGHT];
            gamepadBasicRight2.text = gamepadBasicRight.text;
        }

        try {
            //setting the left hand key
            bindingName = PlayerPrefs.GetString("GamepadLeftHand");
            controllerCodes[(int)ControlType.LEFTHAND] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.LEFTHAND] = null;
            gamepadLeftHand.text = RemoveExcess(bindingName);
            // The second label copies the first rather than calling RemoveExcess again; the text
            // is the same.
            gamepadLeftHand2.text = gamepadLeftHand.text;
        } catch {
            controllerAxis[(int)ControlType.LEFTHAND] = PlayerPrefs.GetString("GamepadLeftHandAxis");
            gamepadLeftHand.text = controllerAxis[(int)ControlType.LEFTHAND];
            gamepadLeftHand2.text = gamepadLeftHand.text;
        }

        try {
            //setting the right hand key
            bindingName = PlayerPrefs.GetString("GamepadRightHand");
            controllerCodes[(int)ControlType.RIGHTHAND] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.RIGHTHAND] = null;
            gamepadRightHand.text = RemoveExcess(bindingName);
            gamepadRightHand2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.RIGHTHAND] = PlayerPrefs.GetString("GamepadRightHandAxis");
            gamepadRightHand.text = controllerAxis[(int)ControlType.RIGHTHAND];
            gamepadRightHand2.text = gamepadRightHand.text;
        }

        try {
            //setting the left foot key
            bindingName = PlayerPrefs.GetString("GamepadLeftFoot");
            controllerCodes[(int)ControlType.LEFTFOOT] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.LEFTFOOT] = null;
            gamepadLeftFoot.text = RemoveExcess(bindingName);
            gamepadLeftFoot2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.LEFTFOOT] = PlayerPrefs.GetString("GamepadLeftFootAxis");
            gamepadLeftFoot.text = controllerAxis[(int)ControlType.LEFTFOOT];
            gamepadLeftFoot2.text = gamepadLeftFoot.text;
        }

        try {
            //setting the right foot key
            bindingName = PlayerPrefs.GetString("GamepadRightFoot");
            controllerCodes[(int)ControlType.RIGHTFOOT] = (KeyCode)Enum.Parse(typeof(KeyCode), bindingName);
            controllerAxis[(int)ControlType.RIGHTFOOT] = null;
            gamepadRightFoot.text = RemoveExcess(bindingName);
            gamepadRightFoot2.text = RemoveExcess(bindingName);
        } catch {
            controllerAxis[(int)ControlType.RIGHTFOOT] = PlayerPrefs.GetString("GamepadRightFootAxis");
            gamepadRightFoot.text = controllerAxis[(int)ControlType.RIGHTFOOT];
            gamepadRightFoot2.text = gamepadRightFoot.text;
        }
    }

    /// <summary>
    /// name must be the PlayerPrefs key to rebind, such as JumpControl or GamepadJumpControl;
    /// Update reads its first seven letters, so it needs at least seven characters.
    /// </summary>
    public void ChangeControl(string name) {
        StartCoroutine(WaitThenDoIt(name)); //This is so that the key press that clicked the button doesnt go through
    }

    /// <summary>
    /// Arms the capture only after the current frame ends; Update handles it on later frames.
    /// </summary>
    IEnumerator WaitThenDoIt(string name) {
        yield return new WaitForEndOfFrame();
        waiting = true;
        waitingFor = name;
    }

    /// <summary>
    /// While waiting, the first key down in this frame becomes the binding. If there is none, a
    /// gamepad control takes the first deflected gamepad axis.
    /// </summary>
    protected override void Update() {
        base.Update();

        if(waiting) {
            Debug.Log("WAITING FOR NEW CONTROL");
            // Scans every KeyCode value in enum order; the first one pressed this frame wins and
            // the loop stops.
            foreach(KeyCode kcode in Enum.GetValues(typeof(KeyCode))) {
                if(Input.GetKeyDown(kcode)) {
                    // Both custom markers are set, whichever side is being rebound.
                    PlayerPrefs.SetString("UsingCustom", "true");
                    PlayerPrefs.SetString("GamepadUsingCustom", "true");
                    string result = kcode.ToString();
                    Debug.Log(result);
                    // Stores the enum name, such as Space or JoystickButton0, which the Load
                    // methods parse back.
                    PlayerPrefs.SetString(waitingFor, result);
                    // For a gamepad key, the matching Axis entry is nulled so the stored button
                    // name is used instead of an old axis.
                    if(waitingFor.Substring(0,7) == "Gamepad") {
                        PlayerPrefs.SetString(waitingFor + "Axis", null);
                        Debug.Log("made " + waitingFor + "Axis null");
                    }
                    PlayerPrefs.Save();
                    waiting = false;

                    //refresh
                    LoadControlScheme();
                    // Reloads both schemes so the arrays and every label pick up the new binding.
                    LoadGamepadControlScheme();
                    break;
                }
            }
            // Runs only if no key was caught this frame; a keyboard control keeps waiting until a
            // key is pressed.
            if(waiting && waitingFor.Substring(0,7) == "Gamepad") {
                string result = GetAxisInput();
                if(result != string.Empty) {
                    PlayerPrefs.SetString("GamepadUsingCustom", "true");
                    // Nulls the button name so the next gamepad load fails its parse and takes the
                    // Axis entry.
                    PlayerPrefs.SetString(waitingFor, null);
                    // The stored axis string keeps the sign-space-name form that GetControls
                    // splits.
                    PlayerPrefs.SetString(waitingFor + "Axis", result);
                    PlayerPrefs.Save();
                    waiting = false;

                    //refresh
                    LoadControlScheme();
                    LoadGamepadControlScheme();
                }
            }
        }
    }

    /// <summary>
    /// Cancels a pending capture; a ChangeControl coroutine that has not yet reached the end of its
    /// frame will still set waiting again afterwards.
    /// </summary>
    public void StopWaiting() {
        waiting = false;
    }

    /// <summary>
    /// Turns a key name into label text; checks run in order and the first match wins. For example,
    /// Alpha3 gives 3, Mouse1 gives Right Click, LeftControl gives Left Control, and
    /// JoystickButton0 comes back unchanged. input must not be null.
    /// </summary>
    public string RemoveExcess(string input) {
        if(input.Contains("Alpha")) { return input.Replace("Alpha", string.Empty); }
        if(input.Equals("Mouse0")) { return "Left Click"; }
        if(input.Equals("Mouse1")) { return "Right Click"; }
        if(input.Contains("Left")) { return input.Replace("Left", "Left "); }
        return input;
    }

    /// <summary>
    /// Returns the first deflected axis from Axis 3 up to Axis 12, negative before positive. It is
    /// formatted as sign, space, name so GetControls can split it at index 0 and 2. For example,
    /// Axis 5 at -0.4 with Axis 3 and 4 at rest gives - Axis 5. Axis 1 and Axis 2 are never
    /// checked.
    /// </summary>
    public string GetAxisInput() {
        if(Input.GetAxis("Axis 3") < 0) {
            return "- Axis 3";
        } else if(Input.GetAxis("Axis 3") > 0) {
            return "+ Axis 3";
        } else if(Input.GetAxis("Axis 4") < 0) {
            return "- Axis 4";
        } else if(Input.GetAxis("Axis 4") > 0) {
            return "+ Axis 4";
        } else if(Input.GetAxis("Axis 5") < 0) {
            return "- Axis 5";
        } else if(Input.GetAxis("Axis 5") > 0) {
            return "+ Axis 5";
        } else if(Input.GetAxis("Axis 6") < 0) {
            return "- Axis 6";
        } else if(Input.GetAxis("Axis 6") > 0) {
            return "+ Axis 6";
        } else if(Input.GetAxis("Axis 7") < 0) {
            return "- Axis 7";
        } else if(Input.GetAxis("Axis 7") > 0) {
            return "+ Axis 7";
        } else if(Input.GetAxis("Axis 8") < 0) {
            return "- Axis 8";
        } else if(Input.GetAxis("Axis 8") > 0) {
            return "+ Axis 8";
        } else if(Input.GetAxis("Axis 9") < 0) {
            return "- Axis 9";
        } else if(Input.GetAxis("Axis 9") > 0) {
            return "+ Axis 9";
        } else if(Input.GetAxis("Axis 10") < 0) {
            return "- Axis 10";
        } else if(Input.GetAxis("Axis 10") > 0) {
            return "+ Axis 10";
        } else if(Input.GetAxis("Axis 11") < 0) {
            return "- Axis 11";
        } else if(Input.GetAxis("Axis 11") > 0) {
            return "+ Axis 11";
        } else if(Input.GetAxis("Axis 12") < 0) {
            return "- Axis 12";
        } else if(Input.GetAxis("Axis 12") > 0) {
            return "+ Axis 12";
        }
        // Empty when every scanned axis reads exactly 0, which Update takes as no axis input.
        return string.Empty;
    }

    /// <summary>
    /// Re-arms one-shot axis controls whose axis reads exactly 0. Shift is level-based and needs no
    /// re-arm, and basic left and right re-arm in their own up checks in GetControls.
    /// </summary>
    private void ResetAxis() {
        if(controllerAxis[(int)ControlType.ABILITYONE] != null && Input.GetAxis(controllerAxis[(int)ControlType.ABILITYONE].Substring(2)) == 0) {
            axisReadyForDown[(int)ControlType.ABILITYONE] = true;
        }
        if(controllerAxis[(int)ControlType.ABILITYTWO] != null && Input.GetAxis(controllerAxis[(int)ControlType.ABILITYTWO].Substring(2)) == 0) {
            axisReadyForDown[(int)ControlType.ABILITYTWO] = true;
        }
        if(controllerAxis[(int)ControlType.JUMPBUTTON] != null && Input.GetAxis(controllerAxis[(int)ControlType.JUMPBUTTON].Substring(2)) == 0) {
            axisReadyForDown[(int)ControlType.JUMPBUTTON] = true;
        }
        if(controllerAxis[(int)ControlType.LEFTHAND] != null && Input.GetAxis(controllerAxis[(int)ControlType.LEFTHAND].Substring(2)) == 0) {
            axisReadyForDown[(int)ControlType.LEFTHAND] = true;
        }
        if(controllerAxis[(int)ControlType.RIGHTHAND] != null && Input.GetAxis(controllerAxis[(int)ControlType.RIGHTHAND].Substring(2)) == 0) {
            axisReadyForDown[(int)ControlType.RIGHTHAND] = true;
        }
        if(controllerAxis[(int)ControlType.LEFTFOOT] != null && Input.GetAxis(controllerAxis[(int)ControlType.LEFTFOOT].Substring(2)) == 0) {
            axisReadyForDown[(int)ControlType.LEFTFOOT] = true;
        }
        if(controllerAxis[(int)ControlType.RIGHTFOOT] != null && Input.GetAxis(controllerAxis[(int)ControlType.RIGHTFOOT].Substring(2)) == 0) {
            axisReadyForDown[(int)ControlType.RIGHTFOOT] = true;
        }
    }
}
