using System.IO;
using UnityEngine;

/// <summary>
/// The boot scene (Red) and the "Menu" scene. World units are screen pixels, from the bottom left of a 1024 x 768
/// screen; each button is a box of w x h centred at (x, y), its label on the same object.
/// </summary>
public static class MenuScenes
{
    public static void Register()
    {
        Host.RegisterScene("Menu", BuildMenu);
    }

    internal static GameObject Child(Transform parent, string name, float x, float y, string text = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        if (text != null)
        {
            go.AddComponent<TextMesh>().text = text;
        }
        return go;
    }

    static TextMesh Text(Transform parent, string name, float x, float y)
    {
        return Child(parent, name, x, y, string.Empty).GetComponent<TextMesh>();
    }

    static BoxCollider Button(Transform parent, string name, float x, float y, float w, float h, string text = "")
    {
        BoxCollider box = Child(parent, name, x, y, text).AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, 1);
        return box;
    }

    static void BuildMenu()
    {
        GameObject root = new GameObject("Menu");
        Camera cam = root.AddComponent<Camera>();

        // The title sits below the root: its Exit hides it, while the scene's unload finds the root.
        ITitle title = Child(root.transform, "Title", 0, 0).AddComponent<ITitle>();
        title.renderCamera = cam;
        title.menu = Child(title.transform, "MenuPanel", 0, 0);
        Transform m = title.menu.transform;
        title.btSlot0 = Button(m, "Slot0", 512, 560, 400, 60);
        title.btSlot0Delete = Button(m, "Slot0Delete", 760, 560, 50, 50, "[delete]");
        title.btSlot1 = Button(m, "Slot1", 512, 470, 400, 60);
        title.btSlot1Delete = Button(m, "Slot1Delete", 760, 470, 50, 50, "[delete]");
        title.btRestore = Button(m, "Restore", 300, 300, 200, 50);
        title.btBuy = Button(m, "Buy", 724, 300, 200, 50);
        // Unity-like units: origin at the screen centre, one unit half the screen height. ITitle moves both buttons
        // to x = 0.24 * width / height there (635 px on this screen).
        Transform side = Child(m, "Side", Screen.width / 2f, Screen.height / 2f).transform;
        side.localScale = new Vector3(Screen.height / 2f, Screen.height / 2f, 1);
        title.btFacebook = Button(side, "Facebook", 1.2f, -0.75f, 0.2f, 0.2f, "[Facebook]");
        title.btMoreGames = Button(side, "MoreGames", 1.2f, -0.45f, 0.2f, 0.2f, "[More games]");
        title.btMoreGames.gameObject.AddComponent<Renderer>();
        title.btSlot0Text = title.btSlot0.GetComponent<TextMesh>();
        title.btSlot1Text = title.btSlot1.GetComponent<TextMesh>();
        title.btRestoreText = title.btRestore.GetComponent<TextMesh>();
        title.btBuyText = title.btBuy.GetComponent<TextMesh>();

        title.confirm = Child(title.transform, "ConfirmPanel", 0, 0);
        Transform c = title.confirm.transform;
        title.btSureText = Text(c, "Sure", 512, 480);
        title.btConfirm = Button(c, "Confirm", 412, 380, 160, 60);
        title.btCancel = Button(c, "Cancel", 612, 380, 160, 60);
        title.btConfirmText = title.btConfirm.GetComponent<TextMesh>();
        title.btCancelText = title.btCancel.GetComponent<TextMesh>();

        IMessage msg = Child(root.transform, "Message", 0, 0).AddComponent<IMessage>();
        msg.renderCamera = cam;
        msg.MyText = Text(msg.transform, "MessageText", 512, 420);
        msg.ColliderOK = Button(msg.transform, "OK", 512, 330, 160, 60);
        msg.ColliderYes = Button(msg.transform, "Yes", 412, 330, 160, 60);
        msg.ColliderNo = Button(msg.transform, "No", 612, 330, 160, 60);
        msg.TextOk = msg.ColliderOK.GetComponent<TextMesh>();
        msg.TextYes = msg.ColliderYes.GetComponent<TextMesh>();
        msg.TextNo = msg.ColliderNo.GetComponent<TextMesh>();
        title.uiMsg = msg;

        title.uiWait = Child(root.transform, "Waiting", 0, 0, "Please wait...").AddComponent<IWaiting>();
        title.buyMng = Child(root.transform, "BuyMng", 0, 0).AddComponent<BuyMng>();
        title.buyMng.uiWait = title.uiWait;
    }

}

/// <summary>
/// The start of the program: a fresh world with the data folders under dataFolder, every scene registered, and the
/// boot scene holding Red, which starts at the next frame.
/// </summary>
public static class Boot
{
    public static Red Start(string dataFolder)
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(dataFolder, "persistent");
        GooglePlayDownloader.expansionFolder = Path.Combine(dataFolder, "obb");
        MenuScenes.Register();
        LevelScenes.Register();

        Red red = new GameObject("Red").AddComponent<Red>();
        red.prefabsToInstantiate = new GameObject[] { Prefab<DialogManager>(), Prefab<CutsceneManager>() };
        Texture2D black = new Texture2D(1, 1) { name = "Black" };
        black.SetPixels(0, 0, 1, 1, new Color[] { Color.black });
        red.texBlack = black;
        red._ILoading = MenuScenes.Child(red.transform, "Loading", 0, 0, "Loading...").AddComponent<UserInterface>();
        MenuScenes.Child(red.transform, "GoogleAnalytics", 0, 0).AddComponent<GoogleAnalyticsV3>();
        return red;
    }

    // A GameObject holding a T, taken out of the world: Red instantiates it on leaving Initialize.
    static GameObject Prefab<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.AddComponent<T>();
        Host.Prefab(go);
        return go;
    }
}
