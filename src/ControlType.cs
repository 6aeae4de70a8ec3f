// Input slots; each value is the index of that control in OurInputManager's arrays
public enum ControlType {
	ABILITYONE = 0,
	ABILITYTWO = 1,
	POWERBUTTON = 2,
	JUMPBUTTON = 3,
	MOUSELEFT = 4,
	MOUSERIGHT = 5,
	LEFTHAND = 6,
	RIGHTHAND = 7,
	LEFTFOOT = 8,
	RIGHTFOOT = 9,
	START = 10
}
