using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Character prefabs: one ragdoll rig shared by humans, animals and squad babies. The rig's limb
// order is the scripts' slot order: 0 head, 1 left leg, 2 right leg, 3 left arm, 4 right arm.
public static class Rigs
{
    public static GameObject Dummy;

    class Rig
    {
        public GameObject root;
        public Rigidbody main, mid, neck, head;
        public Rigidbody[] arms = new Rigidbody[2], forearms = new Rigidbody[2], hands = new Rigidbody[2];
        public Rigidbody[] hips = new Rigidbody[2], feet = new Rigidbody[2];
        public GameObject[] limbCols;
        public SkinnedMeshRenderer[] meshes = new SkinnedMeshRenderer[5], stumps = new SkinnedMeshRenderer[5];
        public MeshRenderer eye, eye2;
        public Transform animations, rotationPoint, cameraPoint;
        public Camera cam;
    }

    static readonly string[] limbNames = { "Head", "LeftLeg", "RightLeg", "LeftArm", "RightArm" };

    internal static void RegisterAll()
    {
        GameObject[] limbs = Limbs();
        EngineHost.BuildPrefab("Humans/Human", () => Human(limbs));
        EngineHost.BuildPrefab("Animals/Gorilla", () =>
        {
            Gorilla g = Alpha<Gorilla, LegMovement>("Gorilla", 15, limbs, Prefabs.Fist, "Animals/SquadGorilla");
            g.jumpTrigger = Prefabs.Smash;
            g.jumpEffect = Armature(g).gameObject.AddComponent<ParticleSystem>();
            g.backSpot = Prefabs.Node("BackSpot", Armature(g), 0, 0.8f, 1.2f).transform;
            g.bbLeftHand = Prefabs.Node("BabyLeftHand", g.backSpot, -0.5f, 0, 0).transform;
            g.bbRightHand = Prefabs.Node("BabyRightHand", g.backSpot, 0.5f, 0, 0).transform;
            return g.gameObject;
        });
        // a brawl's practice dummy: a human nobody controls, so what hits it finds a Character and it
        // never counts as an animal left standing
        Dummy = EngineHost.BuildPrefab("Dummies/Dummy", () => Human(limbs, "Dummy"));
        EngineHost.BuildPrefab("Animals/Kangaroo", () =>
        {
            Kangaroo k = Alpha<Kangaroo, KangarooLegMovement>("Kangaroo", 7, limbs, Prefabs.Fist, "Animals/Squadaroo");
            k.pouch = Prefabs.Node("Pouch", Armature(k), 0, -0.6f, 0.5f).transform;
            k.strongManTrigger = Prefabs.BigPunch;
            k.abTwoTrigger = Prefabs.Kick;
            // the backflip kick rides on the tail
            GameObject tail = Part("Tail", Armature(k), 0, 0.8f, 0.3f, Armature(k).GetComponent<Rigidbody>()).gameObject;
            Prefabs.Node("TailTip", tail.transform, 0, 0.5f, 0);
            k.body.limbCols = new List<GameObject>(k.body.limbCols) { tail }.ToArray();
            return k.gameObject;
        });
        EngineHost.BuildPrefab("Animals/Ostrich", () =>
        {
            Ostrich o = Alpha<Ostrich, LegMovement>("Ostrich", 5, limbs, Prefabs.Peck, null);
            o.oHead = o.bodyParts.neck.transform.GetChild(0).GetComponent<Rigidbody>();
            o.eggBomb = Prefabs.EggBomb;
            o.springTrigger = Prefabs.Dive;
            o.buttShootPos = Prefabs.Node("ButtShootPos", Armature(o), 0, 1, 0.5f).transform;
            return o.gameObject;
        });
        EngineHost.BuildPrefab("Animals/SquadGorilla", () => Baby<SquadGorilla>("SquadGorilla", 15, limbs).gameObject);
        EngineHost.BuildPrefab("Animals/Squadaroo", () => Baby<Squadaroo>("Squadaroo", 1, limbs).gameObject);
    }

    static GameObject Human(GameObject[] limbs, string name = "Human")
    {
        Rig r = Body(name, 2, limbs);
        Human h = r.root.AddComponent<Human>();
        // the humans' side; hit zones take their attacker's team
        h.team = 1;
        // the armature carries the body's weight (its bones ride on it): a jump of 500 lifts it 2 m
        r.main.mass = 50;
        r.main.GetComponent<ExtraGravity>().gravity = 1250;
        LegMovement legs = Legs<LegMovement>(r, limbs, true);
        MouseLook look = Look(r, true);
        look.chest = r.neck.transform;
        h.body = legs;
        h.cam = r.cam;
        h.mouse = look;
        h.rightArm = r.arms[1];
        h.leftArm = r.arms[0];
        h.head = r.head;
        h.rightHandHolder = r.hands[1].transform;
        h.leftHandHolder = r.hands[0].transform;
        h.headPos = Prefabs.Node("HeadPos", r.head.transform, 0, 0, 0.3f).transform;
        h.rightShoe = r.feet[1].transform;
        h.leftShoe = r.feet[0].transform;
        h.animationParents = new Transform[] { r.animations.GetChild(0), r.animations.GetChild(1) };
        h.basicTrigger = Prefabs.Fist;
        return r.root;
    }

    // An animal alpha: rig, legs, mouse look, AI and abilities; babies under squad
    static T Alpha<T, L>(string name, int poses, GameObject[] limbs, GameObject basicTrigger, string squad) where T : Animal where L : LegMovement
    {
        Rig r = Body(name, poses, limbs);
        // the armature carries the body's weight; falling at 10 m/s² a jump lasts 2 s (past the 1 s
        // jump cooldown, so a kangaroo can double jump and an ostrich flap)
        r.main.mass = 50;
        r.main.GetComponent<ExtraGravity>().gravity = 500;
        T a = r.root.AddComponent<T>();
        // the animals' side (a brawl gives each alpha its own); babies take their alpha's
        a.team = 2;
        a.body = Legs<L>(r, limbs, false);
        a.mouseLook = Look(r, false);
        a.mouseLook.animalShakeTarget = r.head;
        a.mouseLook.offset = new Vector3(0, 2, 0);
        a.ai = r.root.AddComponent<AnimalAI>();
        a.cam = r.cam;
        a.aimer = Prefabs.Node("Aimer", r.root.transform, 0, 0, 0);
        a.aimer.SetActive(false);
        a.basicTrigger = basicTrigger;
        a.abOneTrigger = Prefabs.Smash;
        a.animationHolder = r.animations;
        a.bodyParts = Parts(r);
        a.squadPrefabs = squad == null ? new string[0] : new string[] { squad, squad };
        Fill(a);
        return a;
    }

    // A squad baby: rig and squad movement, following its alpha
    static T Baby<T>(string name, int poses, GameObject[] limbs) where T : Squad
    {
        Rig r = Body(name, poses, limbs);
        r.main.mass = 50;
        r.main.GetComponent<ExtraGravity>().gravity = 500;
        SquadMovement move = r.root.AddComponent<SquadMovement>();
        move.main = r.main;
        move.massCenter = Prefabs.Node("MassCenter", r.main.transform, 0, 0, 0.5f).transform;
        Wire(r, out move.legs, out move.calfs, out move.feets);
        move.limbCols = r.limbCols;
        move.limbMeshes = r.meshes;
        move.bodyMeatMeshes = r.stumps;
        move.limbs = limbs;
        move.eye = r.eye;
        move.eye2 = r.eye2;
        // the death lunge's hit zone: a trigger capsule on the armature, armed when launched
        CapsuleCollider hit = r.main.gameObject.AddComponent<CapsuleCollider>();
        hit.isTrigger = true;
        hit.enabled = false;
        OnWallDestoryTrigger lunge = r.main.gameObject.AddComponent<OnWallDestoryTrigger>();
        lunge.hasLifeTime = false;
        lunge.playHitSound = false;
        lunge.hasHitNonChar = true;
        T s = r.root.AddComponent<T>();
        s.body = move;
        s.rbMove = Sync(r, null, move);
        s.animationHolder = r.animations;
        s.bodyParts = Parts(r);
        s.abOneTrigger = Prefabs.Lunge;
        Fill(s);
        return s;
    }

    // The shared ragdoll: armature (torso), chest, neck and head, arms, legs and feet
    static Rig Body(string name, int poses, GameObject[] limbs)
    {
        Rig r = new Rig();
        r.root = new GameObject(name);
        r.root.tag = "Character";
        r.root.AddComponent<PhotonView>();
        Transform root = r.root.transform;
        r.main = Part("Armature", root, 0, 0, 0, null);
        r.main.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        r.main.gameObject.AddComponent<ExtraGravity>().armature = true;
        r.main.gameObject.AddComponent<RigidbodyVelocityClamp>();
        r.main.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        CapsuleCollider torso = r.main.gameObject.AddComponent<CapsuleCollider>();
        torso.radius = 0.015f;
        torso.height = 0.041f;
        torso.center = new Vector3(0, 0, 0.021f);
        // what the body stands on, down to the feet
        r.main.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 2.6f);
        Transform body = r.main.transform;
        r.mid = Part("Mid", body, 0, 0, 1, r.main);
        r.neck = Part("Neck", r.mid.transform, 0, 0, 0.8f, r.mid);
        r.limbCols = new GameObject[5];
        r.head = Limb(r, 0, r.neck.transform, 0, 0, 0.4f);
        // the head's hinge is left unconnected: SetAnchorToParent connects it to the neck at wake
        r.head.GetComponent<HingeJoint>().connectedBody = null;
        r.head.gameObject.AddComponent<SetAnchorToParent>();
        r.eye = Prefabs.Node("Eye", r.head.transform, -0.1f, -0.2f, 0.1f).AddComponent<MeshRenderer>();
        r.eye2 = Prefabs.Node("Eye2", r.head.transform, 0.1f, -0.2f, 0.1f).AddComponent<MeshRenderer>();
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -1 : 1;
            r.hips[i] = Limb(r, 1 + i, body, 0.3f * side, 0, -0.2f);
            // no position lock on a foot: a bear trap holds it where it caught it
            r.feet[i] = Part(limbNames[1 + i] + "Foot", r.hips[i].transform, 0, 0, -1, r.hips[i], false);
            r.arms[i] = Limb(r, 3 + i, r.mid.transform, 0.6f * side, 0, 0.6f);
            r.forearms[i] = Part(limbNames[3 + i] + "Forearm", r.arms[i].transform, 0.4f * side, 0, 0, r.arms[i]);
            r.hands[i] = Part(limbNames[3 + i] + "Hand", r.forearms[i].transform, 0.4f * side, 0, 0, r.forearms[i]);
            r.hands[i].gameObject.AddComponent<AntiJointStick>().clampDistance = true;
        }
        r.main.gameObject.AddComponent<SkinnedMeshRenderer>();

        // each pose holds the targets a move drives a limb through
        r.animations = Prefabs.Node("Animations", body, 0, 0, 0).transform;
        for (int i = 0; i < poses; i++)
        {
            Transform pose = Prefabs.Node("Pose " + i, r.animations, 0, -0.5f, 1).transform;
            Prefabs.Node("Target", pose, 0, -0.5f, 0.5f);
            Prefabs.Node("Target", pose, 0, -1, 0);
        }

        // the view: rotation point, camera point and the camera behind it
        r.rotationPoint = Prefabs.Node("RotationPoint", root, 0, 2, 0).transform;
        r.cameraPoint = Prefabs.Node("CameraPoint", r.rotationPoint, 0, 0, 0).transform;
        r.cam = Prefabs.Node("Camera", Prefabs.Node("CameraSpot", r.cameraPoint, 0, 1, -6).transform, 0, 0, 0).AddComponent<Camera>();
        r.cam.gameObject.AddComponent<AudioListener>().enabled = false;
        return r;
    }

    // A bone: tagged body rigidbody on the character layer, hinged to its parent bone
    static Rigidbody Part(string name, Transform parent, float x, float y, float z, Rigidbody joint, bool posLock = true)
    {
        GameObject go = Prefabs.Node(name, parent, x, y, z);
        go.tag = "Character";
        go.layer = LayerMask.NameToLayer("Character");
        Rigidbody rb = go.AddComponent<Rigidbody>();
        if (joint)
        {
            // bones ride on the armature; the joints only hold their values
            rb.isKinematic = true;
            rb.useGravity = false;
            go.AddComponent<HingeJoint>().connectedBody = joint;
            if (posLock)
                go.AddComponent<JointPosLock>().useStart = true;
        }
        return rb;
    }

    // A bone that can come off: collider, mesh and a stump shown once it is gone
    static Rigidbody Limb(Rig r, int index, Transform parent, float x, float y, float z)
    {
        Rigidbody rb = Part(limbNames[index], parent, x, y, z, parent.GetComponent<Rigidbody>());
        Ball(rb.gameObject);
        r.limbCols[index] = rb.gameObject;
        r.meshes[index] = rb.gameObject.AddComponent<SkinnedMeshRenderer>();
        r.stumps[index] = Prefabs.Node(limbNames[index] + "Stump", parent, x, y, z).AddComponent<SkinnedMeshRenderer>();
        r.stumps[index].enabled = false;
        return rb;
    }

    static Transform Armature(Component c)
    {
        return c.transform.GetChild(0);
    }

    static void Ball(GameObject go)
    {
        CapsuleCollider c = go.AddComponent<CapsuleCollider>();
        c.radius = 0.3f;
        c.height = 0.6f;
    }

    // The detached limbs LegMovement and SquadMovement throw off: root > bone (the Limb item) > tip
    static GameObject[] Limbs()
    {
        GameObject[] limbs = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            int index = i;
            limbs[i] = EngineHost.BuildPrefab(null, () =>
            {
                GameObject go = new GameObject(limbNames[index] + "Limb");
                GameObject bone = Prefabs.Node("Bone", go.transform, 0, 0, 0);
                Prefabs.Node("Tip", bone.transform, 0, 0, 0.4f);
                bone.AddComponent<Rigidbody>();
                Ball(bone);
                BoxCollider reach = bone.AddComponent<BoxCollider>();
                reach.isTrigger = true;
                reach.size = new Vector3(1, 1, 1);
                bone.AddComponent<PhotonView>().ObservedComponents.Add(bone.AddComponent<PositionSync>());
                Limb limb = bone.AddComponent<Limb>();
                limb.limbNumber = index;
                limb.trigger = Prefabs.Fist;
                bone.AddComponent<Trigger>().hasLifeTime = false;
                return go;
            });
        }
        return limbs;
    }

    static L Legs<L>(Rig r, GameObject[] limbs, bool human) where L : LegMovement
    {
        L legs = r.root.AddComponent<L>();
        legs.isHuman = human;
        legs.massCenter = Prefabs.Node("MassCenter", r.main.transform, 0, 0, 0.5f).transform;
        Wire(r, out legs.legs, out legs.calfs, out legs.feets);
        legs.limbCols = r.limbCols;
        legs.limbMeshes = r.meshes;
        legs.bodyMeatMeshes = r.stumps;
        legs.limbs = limbs;
        Fill(legs);
        Sync(r, legs, null);
        return legs;
    }

    static void Wire(Rig r, out HingeJoint[] legs, out HingeJoint[] calfs, out Rigidbody[] feet)
    {
        legs = new HingeJoint[] { r.hips[0].GetComponent<HingeJoint>(), r.hips[1].GetComponent<HingeJoint>() };
        calfs = new HingeJoint[] { r.feet[0].GetComponent<HingeJoint>(), r.feet[1].GetComponent<HingeJoint>() };
        feet = r.feet;
    }

    static MouseLook Look(Rig r, bool human)
    {
        MouseLook look = r.root.AddComponent<MouseLook>();
        look.isHuman = human;
        look.cam = r.cam;
        look.character = r.main;
        look.rotationPoint = r.rotationPoint;
        look.cameraPoint = r.cameraPoint;
        look.head = r.head.transform;
        look.chest = r.mid.transform;
        look.neck = r.neck.GetComponent<HingeJoint>();
        look.headModel = r.meshes[0];
        look.shirtModel = r.main.GetComponent<SkinnedMeshRenderer>();
        look.eye = r.eye;
        look.eye2 = r.eye2;
        r.root.GetComponent<PhotonView>().ObservedComponents.Add(look);

        // the anchor a spectator's camera rides on
        SyncCameraRot view = Prefabs.Node("ViewSync", r.root.transform, 0, 0, 0).AddComponent<SyncCameraRot>();
        view.whereToChild = Prefabs.Node("ViewAnchor", r.cameraPoint, 0, 0, 0).transform;
        view.cam = r.cam.transform;
        r.root.GetComponent<PhotonView>().ObservedComponents.Add(view);
        return look;
    }

    // Position, rotation and velocity of the armature for remote copies
    static RigidbodyMovementSync Sync(Rig r, LegMovement legs, SquadMovement squad)
    {
        RigidbodyMovementSync sync = r.root.AddComponent<RigidbodyMovementSync>();
        sync.r = r.main;
        sync.player = legs;
        sync.squad = squad;
        r.root.GetComponent<PhotonView>().ObservedComponents.Add(sync);
        return sync;
    }

    static BodyParts Parts(Rig r)
    {
        BodyParts p = new BodyParts();
        p.chest = r.mid;
        p.neck = r.neck;
        p.lHand = r.hands[0];
        p.rHand = r.hands[1];
        p.lForearm = r.forearms[0];
        p.rForearm = r.forearms[1];
        p.lHip = r.hips[0];
        p.rHip = r.hips[1];
        p.lFoot = r.feet[0];
        p.rFoot = r.feet[1];
        return p;
    }

    // As the inspector leaves them: every sound a script plays gets a source, other lists are empty
    static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) != null)
                continue;
            if (f.FieldType == typeof(AudioSource))
                f.SetValue(c, c.gameObject.AddComponent<AudioSource>());
            else if (f.FieldType == typeof(AudioSource[]))
                f.SetValue(c, new AudioSource[] { c.gameObject.AddComponent<AudioSource>() });
            else if (f.FieldType.IsArray)
                f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
        }
    }
}
