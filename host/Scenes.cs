// The scenes and the level prefab, built in code as the engine's scene files would hold them: scene 0
// the menu, scene 1 the game, and one placeholder layout registered as Level1 ... Level30 with every piece
// kind of src/. Private serialized fields are set by reflection, as Unity's loader does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Touch = TouchItem.ItemType;
using Passive = PassiveItem.ItemType;

public static class Scenes
{
    /// <summary>
    /// Builders are only stored here; Engine.Load runs a scene's builder each time that scene
    /// loads, so every load builds fresh objects.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = Game;
        for (int i = 1; i <= 30; i++)
        {
            // name is declared inside the loop so that each lambda captures its own value; a
            // lambda capturing i would see 31 after the loop ends. All thirty keys build the same
            // layout, which differs only in its root's name.
            string name = "Level" + i;
            Engine.Prefabs[name] = () => Level(name);
        }
    }

    static void Menu()
    {
        // Clips are bare named objects, and the AudioSource prints a clip's name when it plays, so
        // the tests identify sounds by these names.
        var audioObject = Make("Audio");
        var audio = audioObject.AddComponent<Audio>();
        audio.source = audioObject.AddComponent<AudioSource>();
        // The fields below take clips by index, so the order of this array must match them.
        var clips = new[] { "menu-music", "zombie-dead-1", "zombie-dead-2", "arrow-hit", "level-up", "ice-crash" }.Select(n => new AudioClip { name = n }).ToArray();
        audio.bgMenuClup = clips[0];
        audio.zbDead = new[] { clips[1], clips[2] };
        audio.arrowHit = clips[3];
        audio.levelUp = clips[4];
        audio.iceCrash = clips[5];

        var menu = Make("Menu").AddComponent<Menu>();
        menu.mainMenu = Make("MainMenu");
        // Each menu button passes its own code to MainMenu: 1 for Play, 2 for Levels, 3 for Rate,
        // and 4 for Back further down.
        Button("Play", menu.mainMenu, () => menu.MainMenu(1));
        Button("Levels", menu.mainMenu, () => menu.MainMenu(2));
        Button("Rate", menu.mainMenu, () => menu.MainMenu(3));
        // The Sound button gets an Image whose sprite the menu swaps between audioOn and audioOff.
        menu.sound = Button("Sound", menu.mainMenu, menu.SetAudio).gameObject.AddComponent<Image>();
        menu.audioOn = Sprite("sound-on");
        menu.audioOff = Sprite("sound-off");

        menu.levelSelector = Make("LevelSelector");
        var images = new Image[30];
        var labels = new Text[30];
        for (int i = 0; i < 30; i++)
        {
            // Button i + 1 owns images[i] and labels[i]. Every level button calls PlayGame with no
            // argument, so the listener itself carries no level number; each label is a child
            // named Label.
            var button = Button("Level" + (i + 1), menu.levelSelector, menu.PlayGame).gameObject;
            images[i] = button.AddComponent<Image>();
            button.AddComponent<LevelButton>();
            labels[i] = Make("Label", button).AddComponent<Text>();
        }
        Button("Back", menu.levelSelector, () => menu.MainMenu(4));
        // The selector starts hidden so the menu opens on MainMenu.
        menu.levelSelector.SetActive(false);
        // These four fields are private and set by reflection. Each name must match a private
        // instance field of Menu, or Set throws.
        Set(menu, "levelNumber", labels);
        Set(menu, "levelImg", images);
        Set(menu, "lockSpr", Sprite("lock"));
        Set(menu, "unlockSpr", Sprite("unlock"));
    }

    static void Game()
    {
        // Camera.main finds the camera by this tag.
        Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();
        Make("Mediate").AddComponent<Mediate>();
        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.enemyList = new List<GameObject>();
        // Score, Level, Sound and Menu have no parent, so each is a root of the game scene.
        manager.scoreText = Text("Score", null, "");
        manager.levelText = Text("Level", null, "");
        manager.sound = Button("Sound", null, manager.SetAudio).gameObject.AddComponent<Image>();
        manager.audioOn = Sprite("sound-on");
        manager.audioOff = Sprite("sound-off");
        Button("Menu", null, manager.ToMenu);

        // The panel holds the result text, both scores and the Retry and Next buttons, and it
        // starts hidden. WinGameBtn gets 0 from Retry and 1 from Next.
        var panel = manager.completePanel = Make("CompletePanel");
        // The result text starts as YOU WIN; the loss test expects YOU LOSE here, so a loss must
        // overwrite it.
        manager.loswWin = Text("Result", panel, "YOU WIN");
        manager.levelSCore = Text("LevelScore", panel, "");
        manager.totalScore = Text("TotalScore", panel, "");
        manager.retryBtn = Button("Retry", panel, () => manager.WinGameBtn(0)).gameObject;
        manager.nextLevelBtn = Button("Next", panel, () => manager.WinGameBtn(1)).gameObject;
        panel.SetActive(false);
    }

    /// <summary>Pieces stand 3 apart in a row at y 0, their children below or above them, each with a box collider.</summary>
    static GameObject Level(string name)
    {
        // The root takes the prefab key as its name, so the level built for Level3 shows as
        // Level3.
        var root = new GameObject(name);
        // The local functions share x. Each Piece call adds 3 before placing, so the first piece
        // stands at x 3 and the next at x 6; reordering or inserting pieces moves every later one.
        float x = 0;
        // px and py are offsets from the parent because Make sets localPosition after parenting.
        // Every part gets a box collider, which tap and the raycast need.
        GameObject Part(string part, GameObject parent, float px, float py, string tag = "Untagged")
        {
            var go = Make(part, parent, px, py, tag);
            go.AddComponent<BoxCollider2D>();
            return go;
        }
        GameObject Piece(string piece, string tag = "Untagged") => Part(piece, root, x += 3, 0, tag);
        GameObject Touched(string piece, Touch type)
        {
            var go = Piece(piece);
            go.AddComponent<TouchItem>()._ItemType = type;
            return go;
        }

        // Each zombie's private bodyPart array holds a kinematic head 2 above it and a kinematic
        // body 4 above it; the kill tests expect both to become dynamic.
        foreach (var zombie in new[] { "Zombie1", "Zombie2" })
        {
            var enemy = Piece(zombie);
            Set(enemy.AddComponent<Enemy>(), "bodyPart", new[] { Body(Part(zombie + "Head", enemy, 0, 2), true), Body(Part(zombie + "Body", enemy, 0, 4), true) });
        }

        // Two of each, as a level may hold several.
        foreach (var n in new[] { "", "2" })
        {
            // The rope's ball hangs 2 below it, tagged ball, with gravity scale 0; the tap test
            // expects gravity 1 after the rope is tapped.
            var rope = Touched("Rope" + n, Touch.robe);
            Body(Act(Part("RopeBall" + n, rope, 0, -2, "ball"), Passive.ball).gameObject, false).gravityScale = 0;
            // The arrow hangs under its bow with private speed -5. It starts with both its
            // behaviour and its collider disabled, and the tap test expects a bow tap to enable
            // both.
            var arrow = Act(Part("Arrow" + n, Touched("Bow" + n, Touch.achery), 0, -2), Passive.arrow);
            Set(arrow, "speed", -5f);
            arrow.enabled = false;
            arrow.GetComponent<BoxCollider2D>().enabled = false;
        }
        // The blade renders axe and holds axe-blood as a second sprite; the collision test expects
        // axe-blood after the blade hits a zombie.
        var blade = Act(Part("AxeBlade", Touched("Axe", Touch.poleaxe), 0, -2), Passive.polaxe);
        blade.polaxeSpr = blade.gameObject.AddComponent<SpriteRenderer>();
        blade.polaxeSpr.sprite = Sprite("axe");
        blade.polaxeSprite = Sprite("axe-blood");
        Body(Touched("Bridge", Touch.bridge), false);
        // The pendulum carries both a hinge and a kinematic body; the tap test expects the hinge
        // off, the body dynamic and the object hidden.
        var pendulum = Touched("Pendulum", Touch.realPendulum);
        pendulum.AddComponent<HingeJoint2D>();
        Body(pendulum, true);
        Body(Touched("RightWheel", Touch.rightWheel), false);
        Body(Touched("LeftWheel", Touch.leftWheel), false);
        Body(Touched("SpecialWheel", Touch.specialRightWheel), false);
        var car = Touched("Car", Touch.carWheel);
        Act(Part("CarWheel1", car, 0, -2), Passive.passiveWheelChild);
        Act(Part("CarWheel2", car, 1.85f, -2), Passive.passiveWheelChild1);
        Touched("LeftSwitch", Touch.leftSwitch);
        Touched("RightSwitch", Touch.rightSwitch);

        Act(Piece("LeftBoard"), Passive.rotateLefttWood);
        Act(Piece("RightBoard"), Passive.rotateRightWood);
        Body(Act(Piece("Ball", "ball"), Passive.ball).gameObject, false);
        Body(Act(Piece("SpecialBall"), Passive.specialBall).gameObject, false);
        Body(Act(Piece("PushBall"), Passive.pushBall).gameObject, false);
        // The spring's two joints start enabled, and the pendulum tap test expects both to be off.
        var spring = Act(Piece("Spring"), Passive.objectWithSpringJoint).gameObject;
        spring.AddComponent<SpringJoint2D>();
        spring.AddComponent<HingeJoint2D>();
        // attackWood1 + i walks three consecutive enum values, so those members must stay adjacent
        // in their enum. Each trap starts kinematic.
        for (int i = 0; i < 3; i++) Body(Act(Piece("Trap" + (i + 1)), Passive.attackWood1 + i).gameObject, true);
        Act(Piece("Bat"), Passive.bat);
        // The box's hinge starts with its motor on; the collision test expects the motor off after
        // the box hits the wall.
        Act(Piece("Box"), Passive.rotateUp).gameObject.AddComponent<HingeJoint2D>().useMotor = true;
        var lids = Piece("Lids");
        // Lid i + 1 gets type gai1 + i and angle angles[i], stacked 2 apart below Lids: Lid1 is at
        // 30 degrees, Lid3 at 0, Lid5 at 270 and Lid6 at 180.
        var angles = new float[] { 30, 200, 0, 90, 270, 180 };
        for (int i = 0; i < 6; i++) Act(Part("Lid" + (i + 1), lids, 0, -2 * (i + 1)), Passive.gai1 + i).transform.eulerAngles = new Vector3(0, 0, angles[i]);

        // These pieces differ only by name and tag; apart from PushBat they carry no body, just
        // the collider that every piece gets.
        Piece("Wall", "wall");
        Piece("Ice", "iceroad");
        Piece("Ice2", "iceroad");
        Body(Piece("PushBat", "pushbat"), true);
        Piece("PushBack", "pushback");
        Piece("PushBat1", "pushbat1");
        Piece("RotateIce", "rotateiceroad");
        Piece("PushBat2", "pushbat2");
        return root;
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        // The tag is set at creation because Camera.main and the tagged pieces are matched by it.
        var go = new GameObject(name) { tag = tag };
        // A null parent leaves the object a root.
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static PassiveItem Act(GameObject go, Passive type)
    {
        var item = go.AddComponent<PassiveItem>();
        item._ItemType = type;
        return item;
    }

    static Rigidbody2D Body(GameObject go, bool kinematic)
    {
        var body = go.AddComponent<Rigidbody2D>();
        body.isKinematic = kinematic;
        return body;
    }

    static Button Button(string name, GameObject parent, Action onClick)
    {
        var button = Make(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text Text(string name, GameObject parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    /// <summary>
    /// Only non-public instance fields are found. A public or misspelled name makes GetField return
    /// null, and SetValue then throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
