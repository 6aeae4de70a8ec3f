using UnityEngine;

/// <summary>
/// Base for input sources; subclasses fill the public fields in GetControls once per frame.
/// </summary>
public abstract class OurInputManager : MonoBehaviour {

	[HideInInspector]
	public float forwardButton;
	[HideInInspector]
	public float rightButton;

	[HideInInspector]
	public float mouseX;
	[HideInInspector]
	public float mouseY;

	//these are all the constants for the index of each control
	[HideInInspector]	
	public const int E = 0;
	[HideInInspector]
	public const int R = 1;
	[HideInInspector]
	public const int SHIFT = 2;
	[HideInInspector]
	public const int SPACE = 3;
	[HideInInspector]
	public const int LCLICK = 4;
	[HideInInspector]
	public const int RCLICK = 5;
	[HideInInspector]
	public const int ONE = 6;
	[HideInInspector]
	public const int TWO = 7;
	[HideInInspector]
	public const int THREE = 8;
	[HideInInspector]
	public const int FOUR = 9;
	[HideInInspector]
	public const int START = 10;

	//the index of this is the same as each control
	//0 E
	//1 R
	//2 Shift
	//3 Jump
	//4 mouseleft
	//5 mouseright
	//6 1
	//7 2
	//8 3
	//9 4
	//10 start
	protected KeyCode[] pcCodes = { KeyCode.E, KeyCode.R, KeyCode.LeftShift, KeyCode.Space, KeyCode.Mouse0, KeyCode.Mouse1
		, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Escape};
	/// <summary>
	/// pcCodes, controllerCodes, controllerAxis and axisReadyForDown all use the index constants
	/// above and must keep 11 entries each.
	/// </summary>
	protected KeyCode[] controllerCodes = { KeyCode.None, KeyCode.None, KeyCode.JoystickButton8, KeyCode.JoystickButton0, KeyCode.JoystickButton4, KeyCode.JoystickButton5
		, KeyCode.JoystickButton3, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.JoystickButton7 };
	/// <summary>
	/// A null entry means the control is not read from an axis; KeyCode.None above means it has no
	/// controller button.
	/// </summary>
	protected string[] controllerAxis = { "+ Axis 9", "+ Axis 10", null, null, null, null, "- Axis 6", "+ Axis 7", "- Axis 7", "+ Axis 6", null };
	//an array of boolean values to keep track of if we are ready for a controller button down -- becomes false when we recieve a down, becomes true when we start a release check
	protected bool[] axisReadyForDown = new bool[] {true, true, true, true, true, true, 
		true, true, true, true, true};

	public bool eButton;
	public bool rButton;
	public bool shiftButton;
	public bool jumpButton;
	public bool mouseLeft;
	public bool mouseRight;

	public bool button1;
	public bool button2;
	public bool button3;
	public bool button4;

	public bool startButton;

	public bool jumpButtonUp;
	public bool mouseLeftUp;
	public bool mouseRightUp;
	public bool jumpButtonHeld;

	protected abstract void GetControls ();


	/// <summary>
	/// A subclass that overrides Update must still call this or GetControls, or no input is read.
	/// </summary>
	protected virtual void Update () {
		//each child class overrides update - call the get controls method to get the controls
		GetControls();
	}

}
