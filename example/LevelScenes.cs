/*
 * Registers two scene builders with Host under their scene names. Each builder makes a root
 * GameObject, hangs its children from it and fills in the public fields of the components it adds.
 * BuildCommon sets up the purchase manager, the reward banners and the dialog line. BuildLevel01
 * sets up a Level with its cameras, a cursor prefab and two clickable objects.
 */
using UnityEngine;

/// <summary>
/// The level scenes the game loads by name: "LevelCommon" (the purchase flow, the reward banners,
/// the dialog line UI) and the first level, "Level01". World units are screen pixels.
/// </summary>
public static class LevelScenes
{
    public static void Register()
    {
        Host.RegisterScene("LevelCommon", BuildCommon);
        Host.RegisterScene("Level01", BuildLevel01);
    }

    /// <summary>
    /// With text null no TextMesh is added. An empty string adds one with empty text, which
    /// Program's printing skips.
    /// </summary>
    static GameObject Child(Transform parent, string name, string text = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        if (text != null)
        {
            go.AddComponent<TextMesh>().text = text;
        }
        return go;
    }

    /// <summary>
    /// The event is placed at time = length, so it fires as the clip ends. The clip is returned so
    /// callers can keep it or set its wrap mode.
    /// </summary>
    static AnimationClip Clip(Animation anim, string name, float length, string evt = null)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        if (evt != null)
        {
            clip.AddEvent(new AnimationEvent { time = length, functionName = evt });
        }
        anim.AddClip(clip, name);
        return clip;
    }

    static void BuildCommon()
    {
        GameObject root = new GameObject("LevelCommon");

        // The stage hides every child but BuyMng's, so the reward runs from the root.
        GameObject buy = Child(root.transform, "BuyMng");
        // The waiting text sits under BuyMng, so it stays visible while the stage hides the root's
        // other children.
        buy.AddComponent<BuyMng>().uiWait = Child(buy.transform, "Waiting", "Please wait...").AddComponent<IWaiting>();

        IReward reward = root.AddComponent<IReward>();
        reward.renderCamera = root.AddComponent<Camera>();
        // The one-second HUD_On clip calls OnAnimEnd on the root's scripts as it ends. IReward is
        // on that same object.
        Clip(root.AddComponent<Animation>(), "HUD_On", 1f, "OnAnimEnd");
        reward.debriefWin = Child(root.transform, "DebriefWin", "Case solved!");
        reward.debriefLoose = Child(root.transform, "DebriefLoose", "Case failed");
        reward.mgWin = Child(root.transform, "MgWin", "Well done!");
        reward.monologIntro = Child(root.transform, "MonologIntro", "Monologue");
        reward.monologWin = Child(root.transform, "MonologWin", "Monologue won");
        reward.monologLoose = Child(root.transform, "MonologLoose", "Monologue lost");
        reward.dialogIntro = Child(root.transform, "DialogIntro", "Dialogue");
        reward.dialogWin = Child(root.transform, "DialogWin", "Dialogue won");
        reward.dialogLoose = Child(root.transform, "DialogLoose", "Dialogue lost");

        // The line is built as a child named DialogInGame, which is where DialogManager.Initialize
        // looks for it under LevelCommon.
        DialogScene.Build(root.transform);
    }

    // An object centred at (x, y) with a w x h box, in screen pixels; its "Dummy" holds the help cursor.
    static GameObject Interactive(GameObject root, string name, float x, float y, float w, float h)
    {
        GameObject go = Child(root.transform, name, name);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
        Child(go.transform, "Dummy");
        return go;
    }

    static void BuildLevel01()
    {
        GameObject root = new GameObject("Level01");
        Level level = root.AddComponent<Level>();
        // The clip has no event, because LevelBase polls IsPlaying on its name to learn when the
        // intro is over.
        level.introClip = Clip(root.AddComponent<Animation>(), "Intro", 1f);

        level.mainCamera = Child(root.transform, "Main Camera").AddComponent<Camera>();

        // The cursor is not put under the root: Host.Prefab takes it out of the world, and
        // LevelBase clones it onto each object's Dummy.
        GameObject cursor = new GameObject("Cursor");
        cursor.AddComponent<TextMesh>().text = "(?)";
        Animation anim = cursor.AddComponent<Animation>();
        // The idle take loops, while the intro and extro clips each play once for half a second.
        Clip(anim, "Take 001", 1f).wrapMode = WrapMode.Loop;
        Clip(anim, "Cursor_Intro", 0.5f);
        Clip(anim, "Cursor_Extro", 0.5f);
        Host.Prefab(cursor);
        level.aCursor = cursor.transform;

        GameObject cam = Child(root.transform, "CameraLevel");
        cam.AddComponent<Camera>();
        CameraLevel camLevel = cam.AddComponent<CameraLevel>();
        camLevel.mLevel = level;
        // LevelBase fades this material's colour to black over a mini-game reward and sets it back
        // to white afterwards.
        camLevel.mMaterial = new Material();
        camLevel.screenRect = new Rect(0, 0, Screen.width, Screen.height);
        level.cameraLevel = camLevel;

        root.AddComponent<HUD>().enabled = false;
        root.AddComponent<Notepad>().enabled = false;

        // Desk is centred at (300, 300) with a 200 x 100 box, so it covers x 200 to 400 and y 250
        // to 350.
        level.aInteractiveObjects = new[] { Interactive(root, "Desk", 300, 300, 200, 100), Interactive(root, "Door", 800, 400, 120, 300) };
    }
}
