/*
 * A lever whose hinge spring flips between on and off targets each time it is used, starting the
 * linked terminal's text routine on every flip.
 */
using UnityEngine;

public class HingeLever : Item
{
    public float offTargetPos;
    public float onTargetPos;
    bool turnedOn;
    bool locked;
    public HingeJoint leverHinge;
    public TerminalDisplay terminal;

    void Start()
    {
        if (!leverHinge)
        {
            leverHinge = GetComponent<HingeJoint>();
        }
    }

    public override void Equip()
    {
        turnedOn = !turnedOn;
        var spring = leverHinge.spring;
        if (turnedOn)
        {
            spring.targetPosition = onTargetPos;
        }
        else
        {
            spring.targetPosition = offTargetPos;
        }
        leverHinge.spring = spring;
        if (terminal)
        {
            // The coroutine runs on the terminal itself, so it is tied to the terminal's lifetime
            // rather than the lever's.
            terminal.StartCoroutine(terminal.StartText());
        }
    }

    public override void UseItemLeft(Vector3 dir)
    {
        return;
    }

    public override void UseItemRight(Vector3 dir)
    {
        return;
    }

}
