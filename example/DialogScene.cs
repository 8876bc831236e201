using UnityEngine;

/// <summary>
/// The dialog line of LevelCommon: "DialogInGame" (IDialogInGame) holding its text (CCText with its
/// TextMesh, narrowed by IDialogAutoTextField) and the text's background (IDialogBKG). Placed at the
/// bottom of the screen, a character 12 pixels wide; both renderers hidden until a text is fitted. The line
/// starts inactive: a dialog shows it.
/// </summary>
public static class DialogScene
{
    public static void Build(Transform parent)
    {
        GameObject line = new GameObject("DialogInGame");
        line.transform.parent = parent;
        line.transform.position = new Vector3(Screen.width / 2, 60, 0);
        line.transform.localScale = new Vector3(12, 12, 1);

        GameObject text = new GameObject("Text");
        text.transform.parent = line.transform;
        text.transform.localPosition = Vector3.zero;
        text.AddComponent<Renderer>().enabled = false;
        CCText field = text.AddComponent<CCText>();
        field.Width = 60;

        GameObject bkg = new GameObject("Background");
        bkg.transform.parent = line.transform;
        bkg.AddComponent<Renderer>();
        bkg.AddComponent<IDialogBKG>().textField = text;

        IDialogAutoTextField auto = text.AddComponent<IDialogAutoTextField>();
        auto.textField = field;
        auto.BackGround = bkg;
        line.AddComponent<IDialogInGame>().textField = field;
        line.SetActive(false);
    }
}
