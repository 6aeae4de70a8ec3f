/*
 * Turns mouse deltas from Player1Input into camera and body rotation for a human ragdoll or a
 * non-human character, and handles pause-menu toggling and cursor lock. Each LateUpdate first
 * places the camera: a human's camera sits on the chest and its pitch drives the neck hinge, with
 * bobbleAmount blending the view toward the chest while ragdolled, while a non-human camera aims
 * partly toward animalShakeTarget. LookRotation then accumulates yaw and pitch into target
 * rotations and eases the body toward them. A non-human camera is finally pulled in front of
 * obstacles. The signed pitch is streamed over Photon so remote copies turn their neck to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MouseLook : MonoBehaviour
{

    public bool canClimb = true;
    public Camera cam;
    public Rigidbody character;
    private Transform torso;
    public LegMovement charLegs;
    public Transform cameraPoint;
    public Transform rotationPoint;
    /// <summary>
    /// Target rotations keep accumulating input; the transforms are set or eased toward them in
    /// LookRotation.
    /// </summary>
    private Quaternion m_CharacterTargetRot;
    private Quaternion m_CameraPointTargetRot;
    public Quaternion m_RotationPointTargetRot;
    public Vector3 offset;
    private bool setBackwards;
    private bool setForwards;
    private bool deathLook;

    private Quaternion characterStartRot;
    private LayerMask layerMask;
    private LayerMask stairsMask;
    public bool isHuman;
    public bool clampVerticalRotation = true;
    public float MinimumX = -90F;
    public float MaximumX = 90F;
    public float slerpTime = 5f;
    public bool lockCursor = true;

    private bool m_cursorIsLocked = true;
    [HideInInspector]
    public bool climbing;
    private bool quickrotating;

    public Human human;
    public Transform head;
    public Transform chest;
    public HingeJoint chestHinge;
    public HingeJoint neck;
    public HingeJoint leftArm;
    public HingeJoint rightArm;
    private float angle;
    public Rigidbody animalShakeTarget;

    public SkinnedMeshRenderer headModel;
    public SkinnedMeshRenderer shirtModel;
    public MeshRenderer eye;
    public MeshRenderer eye2;
    public float shakeAmount = 0.25f;
    public float bobbleAmount = 0.9f;
    /// <summary>
    /// Cap for bobbleAmount; it is recovered toward this value after ragdolling.
    /// </summary>
    private float startBobbleAmount = 0.9f;
    public float turnLerp = 1;
    void Start()
    {
        startBobbleAmount = bobbleAmount;
        human = GetComponent<Human>();
        // Kept so ResetRotations can return the body target to its starting facing.
        characterStartRot = character.transform.rotation;

        m_CharacterTargetRot = character.transform.rotation;
        m_CameraPointTargetRot = cameraPoint.localRotation;
        m_RotationPointTargetRot = rotationPoint.localRotation;

        torso = character.transform.GetChild(0);
        // These layers are excluded (the mask is inverted) from the ray that keeps a non-human
        // camera out of walls.
        layerMask = LayerMask.GetMask(new string[] { "GroundOnly", "IgnoreSelf", "Character" });
        stairsMask = LayerMask.GetMask(new string[] { "Stairs" });

        if (isHuman)
        {
            chestHinge = chest.transform.parent.GetComponent<HingeJoint>();
            // Parenting to the chest makes the camera follow the ragdoll; LateUpdate re-zeroes its
            // local position each frame.
            cam.transform.parent = chest.transform;
            cam.transform.localPosition = Vector3.zero;
            DisableHead();
            if (human.phoView.isMine)
            {
                human.cam.GetComponent<AudioListener>().enabled = true;
            }
        }
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        lockCursor = true;
    }
    public void DisableHead()
    {
        headModel.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
        shirtModel.enabled = true;
        eye.enabled = false;
        eye2.enabled = false;
    }
    public void EnableHead()
    {
        headModel.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        shirtModel.enabled = false;
        eye.enabled = true;
        eye2.enabled = true;
    }
    void Update()
    {
        if (Player1Input.instance.startButton)
        {
            TogglePauseMenu();
        }
        else if (InGameMenuController.instance.resume)
        {
            TogglePauseMenu();
            InGameMenuController.instance.resume = false;
        }
    }
    void TogglePauseMenu()
    {
        InGameMenuController menu = InGameMenuController.instance;
        // Closing the menu restores input and locks the cursor; opening it pauses input and frees
        // the cursor so the menu can be clicked.
        if (menu.pauseMenuOpen)
        {
            menu.ChangeMenu(0);
            menu.pauseMenuOpen = false;
            Player1Input.instance.UnpauseInput();
            SetCursorLock(true);
        }
        else
        {
            menu.ChangeMenu(1);
            menu.pauseMenuOpen = true;
            Player1Input.instance.PauseInput();
            SetCursorLock(false);
        }
    }
    void LateUpdate()
    {
        if (isHuman)
        {
            JointSpring neckSpring = neck.spring;
            cameraPoint.position = head.transform.position;
            angle = cameraPoint.transform.localEulerAngles.x;
            // localEulerAngles.x runs 0 to 360, so 350 becomes -10, giving a signed pitch usable
            // as a hinge target.
            angle = angle > 180f ? angle - 360f : angle;

            // The head mesh is hidden once pitched past 60 degrees.
            if (angle > 60f)
                headModel.enabled = false;
            else
                headModel.enabled = true;

            neckSpring.targetPosition = angle;
            cameraPoint.transform.localPosition = Vector3.zero;
            cam.transform.localPosition = Vector3.zero;

            if (!human.ragdolled)
            {
                neck.spring = neckSpring;
                // Recovers at 1 per second up to the cap, so from 0 with a 0.9 cap the view takes
                // 0.9 s to follow cameraPoint fully again.
                bobbleAmount += Time.deltaTime;
                bobbleAmount = Mathf.Clamp(bobbleAmount, 0, startBobbleAmount);
                cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, cameraPoint.rotation, bobbleAmount);
            }
            else
            {
                // Resetting turnLerp makes the body turn ease back in after recovery.
                turnLerp = 0;
                // Falls at 5 per second, so 0.9 reaches 0 in 0.18 s and the camera then follows
                // the chest rotation.
                bobbleAmount -= Time.deltaTime * 5;
                bobbleAmount = Mathf.Clamp(bobbleAmount, 0, startBobbleAmount);
                // The target is the camera point tilted by a quarter of the chest hinge angle.
                cam.transform.rotation = Quaternion.Lerp(chest.transform.rotation, cameraPoint.rotation * Quaternion.Euler(chestHinge.angle * 0.25f, 0,0 ), bobbleAmount);
                // Returning here skips LookRotation, so mouse input is not accumulated while
                // ragdolled.
                return;
            }
        }
        else
        {
            if (!deathLook)
            {
                cam.transform.localPosition = Vector3.zero;
                Vector3 targetPos = animalShakeTarget.position;
                Vector3 lookForward = targetPos - cam.transform.position;
                Quaternion lookRot = Quaternion.LookRotation(lookForward);
                
                // With shakeAmount 0.25 the camera aims a quarter of the way from cameraPoint
                // toward the target, approached at bobbleAmount times deltaTime per frame.
                cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, Quaternion.Lerp(cameraPoint.rotation, lookRot, shakeAmount), bobbleAmount * Time.deltaTime);


            }
        }
        if (!deathLook)
        {
            // The pivot follows the character body, shifted by offset.
            rotationPoint.position = character.transform.position + offset;
            LookRotation();
        }
        else
        {
            DeathLookRotation();
        }

        if (!isHuman)
        {
            RaycastHit hit;
            // Casts backward from cameraPoint toward the camera over the distance between them; on
            // a hit the camera moves 0.1 units in front of the hit point.
            if (Physics.Raycast(cameraPoint.transform.position, -cam.transform.forward, out hit, (cameraPoint.transform.position - cam.transform.position).magnitude, ~layerMask))
            {
                cam.transform.position = hit.point + cam.transform.forward * 0.1f;
            }
        }
    }
    public void InstantRotate()
    {
        StartCoroutine(QuickRotate(0.2f));
    }
    /// <summary>
    /// slerpTime is raised tenfold for the given time and then restored. quickrotating is set
    /// meanwhile, so an overlapping call does nothing.
    /// </summary>
    IEnumerator QuickRotate(float time)
    {
        if (!quickrotating)
        {
            quickrotating = true;
            float startSlerp = slerpTime;
            slerpTime *= 10f;
            yield return new WaitForSeconds(time);
            slerpTime = startSlerp;
            quickrotating = false;
        }
        else
        {
            yield return null;
        }
    }
    /// <summary>
    /// Once set, LateUpdate calls DeathLookRotation instead of LookRotation; nothing here clears
    /// the flag.
    /// </summary>
    public void DeathLook()
    {
        if (!deathLook)
        {
            deathLook = true;
        }
    }
    public void DeathLookRotation()
    {

    }

    /// <summary>
    /// Clears accumulated yaw and pitch and returns the body target to its Start rotation.
    /// </summary>
    public void ResetRotations()
    {
        m_CameraPointTargetRot = Quaternion.identity;
        m_RotationPointTargetRot = Quaternion.identity;
        m_CharacterTargetRot = characterStartRot * Quaternion.identity;
        rotationPoint.rotation = Quaternion.identity;
        cameraPoint.localRotation = Quaternion.identity;
    }
    public void ResetAnimalRotation()
    {
        rotationPoint.localRotation = character.transform.localRotation;
    }
    /// <summary>
    /// Adds this frame's yaw plus a half turn to the pivot target.
    /// </summary>
    public void FlippityFlop()
    {
        float yRot = Player1Input.instance.mouseX;
        m_RotationPointTargetRot *= Quaternion.Euler(0f, yRot + 180, 0f);
    }
    public void LookRotation()
    {
        // Input is read only while the cursor is locked, so turning stops while the pause menu is
        // open.
        if (m_cursorIsLocked)
        {
            float yRot = Player1Input.instance.mouseX;
            float xRot = Player1Input.instance.mouseY;
            GetControls();
            // Pressing or releasing Tab adds a half turn to the pivot yaw.
            if (setBackwards)
            {
                m_RotationPointTargetRot *= Quaternion.Euler(0f, yRot + 180, 0f);
            }
            else if (setForwards)
            {
                m_RotationPointTargetRot *= Quaternion.Euler(0f, yRot + 180, 0f);
            }
            else
            {
                m_RotationPointTargetRot *= Quaternion.Euler(0f, yRot, 0f);
            }
            // Yaw turns the body about its local Z axis; pitch is negated so upward mouse motion
            // gives a negative X rotation.
            m_CharacterTargetRot *= Quaternion.Euler(0f, 0f, yRot);
            m_CameraPointTargetRot *= Quaternion.Euler(-xRot, 0f, 0f);

        }
        if (clampVerticalRotation)
            m_CameraPointTargetRot = ClampRotationAroundXAxis(m_CameraPointTargetRot);

        rotationPoint.localRotation = m_RotationPointTargetRot;
        if (isHuman)
        {
            // A human body turns only when not ragdolled and bobbleAmount has fully recovered;
            // turnLerp grows 0.25 per second, so after a reset it needs 4 s to reach 1.
            if (!human.ragdolled && bobbleAmount == startBobbleAmount)
            {
                turnLerp += Time.deltaTime * 0.25f;
                turnLerp = Mathf.Clamp(turnLerp, 0f, 1f);
                character.transform.rotation = Quaternion.Slerp(character.transform.rotation, m_CharacterTargetRot, turnLerp);
            }
        }
        else
        {
            if (canClimb)
            {
                // Ray starts 2 units above the body, aimed down and half backward; a Stairs hit
                // within 10 units tilts the target by -25 degrees around X and sets climbing.
                Ray ray = new Ray(character.transform.position + (Vector3.up * 2), (-character.transform.up + (-character.transform.forward * 0.5f)));
                RaycastHit hitinfo;
                if (Physics.Raycast(ray, out hitinfo, 10, stairsMask))
                {
                    climbing = true;
                    // The factor is slerpTime times deltaTime: 5 at 60 fps gives about 0.083, and
                    // QuickRotate's tenfold slerpTime gives about 0.83.
                    character.transform.rotation = Quaternion.Slerp(character.transform.rotation, m_CharacterTargetRot * Quaternion.Euler(-25, 0, 0), slerpTime * Time.deltaTime);
                }
                else
                {
                    climbing = false;
                    character.transform.rotation = Quaternion.Slerp(character.transform.rotation, m_CharacterTargetRot, slerpTime * Time.deltaTime);
                }
            }
            else
            {
                climbing = false;
                character.transform.rotation = Quaternion.Slerp(character.transform.rotation, m_CharacterTargetRot, slerpTime * Time.deltaTime);

            }
        }
        if (isHuman)
        {
            cameraPoint.localRotation = m_CameraPointTargetRot;
        }
        else
        {
            cameraPoint.localRotation = m_CameraPointTargetRot;
        }
    }

    /// <summary>
    /// GetKeyUp and GetKeyDown are true only on the frame of the event, so each press and each
    /// release flips once.
    /// </summary>
    void GetControls()
    {
        setBackwards = Input.GetKeyUp(KeyCode.Tab);
        setForwards = Input.GetKeyDown(KeyCode.Tab);
    }

    public void SetCursorLock(bool value)
    {
        // m_cursorIsLocked also gates mouse input in LookRotation.
        lockCursor = value;
        if (!lockCursor)
        {//we force unlock the cursor if the user disable the cursor locking helper
            m_cursorIsLocked = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            m_cursorIsLocked = true;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    /// <summary>
    /// Scaling by 1/w leaves x as tan(angle/2). A pure 120 degree X rotation (0.866, 0, 0, 0.5)
    /// gives x = 1.732, atan gives 60, doubled to 120, clamped to 90, so x becomes tan 45 = 1 with
    /// w = 1; the result is not renormalized.
    /// </summary>
    Quaternion ClampRotationAroundXAxis(Quaternion q)
    {
        q.x /= q.w;
        q.y /= q.w;
        q.z /= q.w;
        q.w = 1.0f;

        float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);

        angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);

        q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

        return q;
    }

    /// <summary>
    /// The owner writes the signed pitch; readers apply it as the neck spring target, so one float
    /// is sent and received in the same order.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(angle);
        }
        if (stream.isReading)
        {
            angle = (float)stream.ReceiveNext();
            JointSpring joint = neck.spring;
            joint.targetPosition = angle;
            neck.spring = joint;
        }
    }
}
