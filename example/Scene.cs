using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code, in place of a Unity scene file, the objects and components that the scripts look
/// up, with placeholder names and texts, and walks the player in and out of their triggers. Objects
/// are made in the order in which their behaviours should update: the spots before the musicians
/// that they place, and both before the managers that read them.
/// </summary>
public class Scene
{
    public readonly GameObject player;
    public readonly GameManager manager;
    public readonly SfxManager sfx;
    public readonly Microphone mic;
    public readonly CrowdManager crowd;

    /// <summary>The triggers the player can walk into, by the name typed after "walk".</summary>
    public readonly Dictionary<string, GameObject> places = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
    GameObject standingIn;

    public Scene()
    {
        Engine.Clear();
        player = Make("Player", null, 0, 0, -5);
        player.tag = "Player";
        player.AddComponent<Player>();
        player.AddComponent<CapsuleCollider>();

        AddSpot("drums", -3);
        AddSpot("bass", 0);
        AddSpot("guitar", 3);
        AddMusician("Ann", 2, 0, 1, -4);
        AddMusician("Ben", 1, 2, 0, 0);
        AddMusician("Cat", 0, 1, 2, 4);

        var microphone = Make("Microphone", null, 0, 0, 8);
        microphone.AddComponent<BoxCollider>();
        mic = microphone.AddComponent<Microphone>();
        mic.singUI = Make("singUI", microphone, 0, 1, 0);
        mic.txt = Label("txt", mic.singUI, "SING");
        places["mic"] = microphone;

        var skull = Make("Skull", null, 10, 0, 0);
        Label("prompt", skull, "fire1: pick up the skull");
        skull.AddComponent<BoxCollider>();
        var skullScript = skull.AddComponent<Skull>();
        skullScript.msg = Label("SkullMessage", null, "The skull is yours: fire2 switches between the beach and Egypt").gameObject;
        skullScript.msg.SetActive(false);
        places["skull"] = skull;

        manager = Make("GameManager", null).AddComponent<GameManager>();
        manager.wBeach = Make("Beach", null);
        manager.wEgypt = Make("Egypt", null);
        manager.wEgypt.SetActive(false);
        manager.playerUI = Make("PlayerUI", null);
        Label("title", manager.playerUI, "Carrying");
        Label("name", manager.playerUI, "");
        Rows("skills", manager.playerUI);

        sfx = Make("SfxManager", null).AddComponent<SfxManager>();
        sfx.world = Sound("World");
        sfx.button = Sound("Button");
        sfx.place = Sound("Place");
        sfx.hire = Sound("Hire");
        sfx.wrong = Sound("Wrong");
        Make("SingManager", null).AddComponent<SingManager>();

        var stage = Make("Crowd", null, 0, 0, 14);
        stage.AddComponent<BoxCollider>().size = new Vector3(12, 0, 4);
        crowd = stage.AddComponent<CrowdManager>();
        var prefab = Make("Member", null);
        var member = prefab.AddComponent<Member>();
        member.person = Make("person", prefab);
        member.ps = prefab.AddComponent<ParticleSystem>();
        member.thrustRange = new Vector2(1, 3);
        Engine.KeepOutOfScene(prefab);
        crowd.AudienceMembers = new[] { prefab };
    }

    /// <summary>
    /// Leaves the trigger the player stands in and walks into the named one; "away" only leaves. A
    /// trigger hears of it only while it is in the scene with its collider on. An unknown or gone
    /// name does nothing and gives false.
    /// </summary>
    public bool Walk(string name)
    {
        GameObject target = null;
        if (!name.Equals("away", StringComparison.OrdinalIgnoreCase) && (!places.TryGetValue(name, out target) || target == null)) return false;
        Trigger(standingIn, "OnTriggerExit");
        standingIn = target;
        if (target != null)
        {
            player.transform.position = target.transform.position;
            Trigger(target, "OnTriggerEnter");
        }
        return true;
    }

    void Trigger(GameObject target, string message)
    {
        if (target != null && target.GetComponent<Collider>().enabled) target.SendMessage(message, player.GetComponent<Collider>());
    }

    void AddMusician(string firstName, int drums, int bass, int guitar, float x)
    {
        var body = Make(firstName, null, x, 0, 0);
        body.AddComponent<MeshRenderer>();
        body.AddComponent<CapsuleCollider>();
        body.AddComponent<BoxCollider>();
        var musician = body.AddComponent<Musician>();
        musician.firstName = firstName;
        musician.drums = drums;
        musician.bass = bass;
        musician.guitar = guitar;
        var panel = Make("Panel", body, 0, 2, 0);
        Label("name", panel, "");
        musician.InstrumentPanel = Rows("InstrumentPanel", panel);
        Label("key", panel, "fire1: hire");
        musician.alreadyMovingTextAnim = Label("warning", panel, "You are already carrying a musician").gameObject.AddComponent<Animator>();
        places[firstName] = body;
    }

    void AddSpot(string instrument, float x)
    {
        var spot = Make(instrument, null, x, 0, 6);
        spot.AddComponent<Outline>();
        spot.AddComponent<BoxCollider>();
        spot.AddComponent<Instrument>().instrument = instrument;
        var prompt = Make("canvas", Make("prompt", spot, 0, 1, 0));
        Label("title", prompt, instrument);
        Label("place", prompt, "fire1: place the musician");
        Label("remove", prompt, "fire1: take the musician back");
        places[instrument] = spot;
    }

    /// <summary>Rows named "drums", "bass" and "guitar", each a Slider with a Text under it.</summary>
    static GameObject Rows(string name, GameObject parent)
    {
        var rows = Make(name, parent);
        foreach (var instrument in new[] { "drums", "bass", "guitar" })
        {
            var row = Make(instrument, rows);
            row.AddComponent<Slider>();
            Label("label", row, "");
        }
        return rows;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static EventReference Sound(string name) => new EventReference { Path = "event:/" + name };

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name);
        if (parent != null) made.transform.SetParent(parent.transform);
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }
}
