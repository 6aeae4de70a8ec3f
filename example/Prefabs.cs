/*
 * Builds the shared prefabs once through EngineHost.BuildPrefab, each from a factory lambda, and
 * keeps the results in static fields that the scene builders and Rigs read. RegisterAll must run
 * before those readers. Inside it, hit zones and effects are built before the items, the egg bomb,
 * the blaster and the rigs that take them as references, and the managers object is built last.
 * Node, Solid and Zone are small builders shared with MapScene and Rigs. Hit and Item wrap Zone
 * and Solid in a prefab factory and take an optional setup callback for per-prefab values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The prefabs the scripts instantiate or hold in fields: items, hit zones, effects, the spectate
// camera, and (through Rigs) humans, animals and squad babies. Blank placeholder art: only the
// objects, components and references the scripts read.
public static class Prefabs
{
    // Prefab fields for the scene builders (ZooicideNetworkManager.spectateCam, ItemManager, ...)
    public static GameObject SpectateCam;
    // The "Menu" managers SpawnManagerObject makes when a scene is opened without them
    public static GameObject Managers;
    /// <summary>
    /// Kept apart from the three tier lists; MapScene hands it to ItemManager as its own key field.
    /// </summary>
    public static GameObject Key;
    public static GameObject[] Tier1Items, Tier2Items, Tier3Items;
    // Hit zones and effects the rigs hold
    public static GameObject Fist, Peck, Smash, Shove, BigPunch, Kick, Dive, EggBomb, Lunge;

    public static void RegisterAll()
    {
        // Built before the gun, which takes it as its hit effect; false leaves out the light.
        GameObject sparks = Effect("HitEffect", false);
        // One explosion zone shared by the egg bomb and the blaster, so it is built before both;
        // it lives 0.5 s with a 4 m radius.
        GameObject explosion = EngineHost.BuildPrefab(null, () =>
        {
            KnockTrigger t = Zone<KnockTrigger>("Explosion", 4f, 0.5f);
            t.type = 3;
            t.force = 60;
            t.time = 1;
            t.hasHitNonChar = true;
            t.gameObject.AddComponent<Light>();
            t.gameObject.AddComponent<ExplosionsLightCurves>();
            return t.gameObject;
        });

        // Fist and Peck pass no setup, so their triggers keep the component's own defaults; every
        // Hit zone lives 0.3 s.
        Fist = Hit<Trigger>("FistTrigger", 0.6f, null);
        Peck = Hit<StealTrigger>("PeckTrigger", 0.6f, null);
        Smash = Hit<KnockTrigger>("SmashTrigger", 4f, t => { t.type = 2; t.force = 80; t.time = 1.5f; });
        Shove = Hit<KnockTrigger>("ShoveTrigger", 1f, t => { t.type = 1; t.force = 40; t.time = 0.5f; });
        BigPunch = Hit<KnockTrigger>("StrongPunchTrigger", 1f, t => { t.type = 1; t.force = 80; t.time = 1; t.damage = 2; });
        Kick = Hit<KnockTrigger>("KickTrigger", 1.5f, t => { t.type = 0; t.force = 60; t.time = 1; });
        Dive = Hit<StunTrigger>("DiveTrigger", 2f, t => t.time = 1.5f);
        Lunge = Hit<KnockTrigger>("LungeTrigger", 3f, t => { t.type = 3; t.force = 80; t.time = 1.5f; });
        // The bomb's trigger is the shared explosion above, while its effect is a separate flash
        // built with a light.
        EggBomb = EngineHost.BuildPrefab(null, () =>
        {
            GameObject go = Solid("EggBomb", new Vector3(0.5f, 0.6f, 0.5f));
            OstrichBomb b = go.AddComponent<OstrichBomb>();
            b.trigger = explosion;
            b.effect = Effect("EggExplosionEffect", true);
            b.red = new Material(Shader.Find("Standard"));
            go.AddComponent<MeshRenderer>();
            return go;
        });

        // The items ItemManager spawns by name under Items/
        Key = Item<Staff>("Key", "HAND", Fist, null);
        // Each weapon builds its swing zone inline with Hit; the hotdog passes null, so its item
        // trigger stays empty.
        GameObject bat = Item<Bat>("Bat", "HAND", Hit<KnockTrigger>("BatTrigger", 1.2f, t => { t.type = 1; t.force = 50; t.time = 0.5f; }), null);
        GameObject boots = Item<Bat>("Boots", "FOOT", Hit<KnockTrigger>("BootTrigger", 1f, t => { t.type = 0; t.force = 30; t.time = 0.5f; }), null);
        GameObject hotdog = Item<Hotdog>("Hotdog", "HAND", null, null);
        GameObject gloves = Item<BoxingGloves>("BoxingGloves", "HAND", Hit<KnockTrigger>("GloveTrigger", 0.8f, t => { t.type = 0; t.force = 40; t.time = 0.5f; }), null);
        GameObject staff = Item<Staff>("Staff", "HAND", Hit<StunTrigger>("StaffTrigger", 1.2f, t => t.time = 1f), null);
        GameObject spray = EngineHost.BuildPrefab(null, () =>
        {
            SlowTrigger t = Zone<SlowTrigger>("Spray", 0.3f, 3f);
            t.gameObject.AddComponent<Rigidbody>();
            Sticky s = t.gameObject.AddComponent<Sticky>();
            ShrinkAndDestroy shrink = t.gameObject.AddComponent<ShrinkAndDestroy>();
            // Starts disabled and is listed in the Sticky's enables, so switching it on is left to
            // Sticky; colsToDis holds this zone's own sphere.
            shrink.enabled = false;
            s.colsToDis = new Collider[] { t.GetComponent<Collider>() };
            s.otherDisables = new MonoBehaviour[0];
            s.enables = new MonoBehaviour[] { shrink };
            return t.gameObject;
        });
        // The setup runs after Item's defaults, so this AudioSource is a second one beside
        // onUseSound.
        GameObject sprayer = Item<Sprayer>("Sprayer", "HAND", null, (go, s) =>
        {
            s.sprayObj = spray;
            s.shootPos = Node("ShootPos", go.transform, 0, 0, 1).transform;
            s.sprayAud = go.AddComponent<AudioSource>();
        });
        // Unlike the other inner prefabs it is given a path, Items/BearTrapSet; the BearTrap item
        // below also holds it directly.
        GameObject trapSet = EngineHost.BuildPrefab("Items/BearTrapSet", () =>
        {
            GameObject go = Solid("BearTrapSet", new Vector3(1, 0.3f, 1));
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.isTrigger = true;
            BearTrap trap = go.AddComponent<BearTrap>();
            trap.phoView = go.AddComponent<PhotonView>();
            trap.leftClamp = Node("LeftClamp", go.transform, -0.5f, 0, 0).transform;
            trap.rightClamp = Node("RightClamp", go.transform, 0.5f, 0, 0).transform;
            return go;
        });
        GameObject trap = Item<BearTrap_Item>("BearTrap", "HAND", null, (go, b) => b.bearTrapSet = trapSet);
        GameObject gun = Item<Gun>("Gun", "HAND", null, (go, g) =>
        {
            // Six shots here and three for the blaster; Guns builds the shoot point, empty-clip
            // sound and muzzle flash for both.
            Guns(go, g, 6);
            g.hitEffect = sparks;
            g.bulletPath = EngineHost.BuildPrefab(null, () =>
            {
                GameObject p = new GameObject("BulletPath");
                p.AddComponent<LineRenderer>();
                p.AddComponent<ShrinkAndDestroy>().slowLifeTime = 0.5f;
                return p;
            });
        });
        GameObject blaster = Item<Gun>("Blaster", "HAND", null, (go, g) =>
        {
            Guns(go, g, 3);
            g.explosion = explosion;
            g.bullet = EngineHost.BuildPrefab(null, () =>
            {
                Trigger t = Zone<Trigger>("Bullet", 0.2f, 3f);
                // Zone sets lifeTime to 3 s, but hasLifeTime is switched off, so that timer is not
                // the limit on the bullet.
                t.hasLifeTime = false;
                // kinematic, so the flying trigger meets static walls and the ground too
                t.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                t.gameObject.AddComponent<Bullet>();
                return t.gameObject;
            });
        });
        // Four, three and two items; MapScene's tier spawn rows hold 30, 16 and 9 points for
        // ItemManager.
        Tier1Items = new GameObject[] { bat, boots, hotdog, gloves };
        Tier2Items = new GameObject[] { staff, sprayer, trap };
        Tier3Items = new GameObject[] { gun, blaster };

        // Returns the parent rig rather than the camera node, so SpawnSpot and SpectateCam sit as
        // siblings at the rig's origin.
        SpectateCam = EngineHost.BuildPrefab(null, () =>
        {
            GameObject rig = new GameObject("Spectator");
            GameObject go = Node("SpectateCam", rig.transform, 0, 0, 0);
            go.AddComponent<Camera>();
            go.AddComponent<AudioListener>();
            SpectateCam s = go.AddComponent<SpectateCam>();
            s.spawnSpot = Node("SpawnSpot", rig.transform, 0, 0, 0).transform;
            s.rb = go.AddComponent<Rigidbody>();
            // Gravity off, so the spectator body does not fall; the script reaches it through rb.
            s.rb.useGravity = false;
            s.c = go.AddComponent<SphereCollider>();
            s.canvas = Node("Canvas", go.transform, 0, 0, 0).AddComponent<Canvas>();
            s.playerText = Node("PlayerText", s.canvas.transform, 0, 0, 0).AddComponent<Text>();
            s.debugText = Node("DebugText", s.canvas.transform, 0, 0, 0).AddComponent<Text>();
            return rig;
        });

        // After the hit zones, since the rigs read Fist, Peck, Smash, BigPunch, Kick, Dive, Lunge
        // and EggBomb.
        Rigs.RegisterAll();
        // Built last, once every prefab field above is set.
        Managers = EngineHost.BuildPrefab(null, MainScene.Menu);
    }

    // An empty child at a local position
    internal static GameObject Node(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so x, y and z are relative to it; with a null
        // parent they are world coordinates.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // A body with a rigidbody and a solid box
    internal static GameObject Solid(string name, Vector3 size)
    {
        GameObject go = new GameObject(name);
        // Not kinematic, so the body falls and collides under physics.
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    // A hit zone: a trigger sphere that lives lifeTime seconds
    internal static T Zone<T>(string name, float radius, float lifeTime) where T : Trigger
    {
        GameObject go = new GameObject(name);
        // on the layer hit zones share: no ground for casts, no wall for the camera, no hit for each other
        go.layer = LayerMask.NameToLayer("IgnoreSelf");
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.isTrigger = true;
        c.radius = radius;
        T t = go.AddComponent<T>();
        // In seconds: Hit passes 0.3, the explosion 0.5, the spray and the bullet 3.
        t.lifeTime = lifeTime;
        return t;
    }

    // A hit zone prefab for a swing, punch or ability
    internal static GameObject Hit<T>(string name, float radius, Action<T> setup) where T : Trigger
    {
        return EngineHost.BuildPrefab(null, () =>
        {
            T t = Zone<T>(name, radius, 0.3f);
            // The setup runs inside the factory, so its values are applied to every build of the
            // prefab.
            if (setup != null)
                setup(t);
            return t.gameObject;
        });
    }

    // A flash that lights up, hides its mesh and shrinks away
    static GameObject Effect(string name, bool light)
    {
        return EngineHost.BuildPrefab(null, () =>
        {
            GameObject go = new GameObject(name);
            // Only the egg explosion asks for the light; the hit sparks are built without one.
            if (light)
            {
                go.AddComponent<Light>();
                go.AddComponent<ExplosionsLightCurves>();
            }
            go.AddComponent<MeshRenderer>();
            go.AddComponent<ExplosionsDeactivateRendererByTime>().TimeDelay = 0.5f;
            go.AddComponent<ShrinkAndDestroy>().slowLifeTime = 1;
            return go;
        });
    }

    // A pickable item under Items/NAME: solid box, pickup sphere, synced view, thrown-hit zone
    static GameObject Item<T>(string name, string type, GameObject trigger, Action<GameObject, T> setup) where T : Item
    {
        return EngineHost.BuildPrefab("Items/" + name, () =>
        {
            GameObject go = Solid(name, new Vector3(0.4f, 0.4f, 1.2f));
            // the pickup sphere on a child of a layer no ground check casts against
            GameObject reachNode = Node("Reach", go.transform, 0, 0, 0);
            reachNode.layer = LayerMask.NameToLayer("Ignore Raycast");
            SphereCollider reach = reachNode.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 1.5f;
            PhotonView view = go.AddComponent<PhotonView>();
            // The PositionSync added here is the one component the view observes.
            view.ObservedComponents = new List<Component> { go.AddComponent<PositionSync>() };
            T item = go.AddComponent<T>();
            item.TYPE = type;
            item.trigger = trigger;
            item.onUseSound = go.AddComponent<AudioSource>();
            // A second, lifetime-free Trigger on the item itself, flagged isItem; the item's
            // trigger field instead holds the swing zone prefab or null.
            Trigger hit = go.AddComponent<Trigger>();
            hit.hasLifeTime = false;
            hit.isItem = true;
            if (setup != null)
                setup(go, item);
            return go;
        });
    }

    internal static AudioClip Clip(string name, float seconds)
    {
        // 44100 samples a second, one channel, not streamed: 0.5 s gives 22050 samples, and the
        // int cast drops any fraction.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    static void Guns(GameObject go, Gun g, int ammo)
    {
        g.ammoCount = ammo;
        g.shootPos = Node("ShootPos", go.transform, 0, 0, 0.8f).transform;
        // The trail starts at the same point as the shot.
        g.trailStart = g.shootPos;
        g.emptyClip = go.AddComponent<AudioSource>();
        g.emptyClip.clip = Clip("EmptyClip", 0.5f);
        g.ammoCosmetic = Node("Ammo", go.transform, 0, 0, 0);
        g.gunEffects = go.AddComponent<GunScript>();
        g.gunEffects.muzzleFlash = Node("MuzzleFlash", g.shootPos, 0, 0, 0);
        // The flash node rides on the shoot point and starts hidden.
        g.gunEffects.muzzleFlash.SetActive(false);
    }
}
