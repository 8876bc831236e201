// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI and GUILayout, recorded as short strings per frame.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine;

public static class GUI
{
    public static Color color = Color.white;
    public static Matrix4x4 matrix = Matrix4x4.identity;
    public static List<string> drawn = new List<string>();

    internal static string R(Rect r) => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", r.x, r.y, r.width, r.height);
    internal static string N(Object o) => o == null ? "null" : o.name;

    public static void DrawTexture(Rect r, Texture t) { drawn.Add("Texture " + N(t) + " " + R(r)); }
    public static void Label(Rect r, string text, GUIStyle style = null) { drawn.Add("Label " + text); }
    public static void Box(Rect r, string text) { drawn.Add("Box " + text); }
    /// <summary>
    /// Returns true on the frame the left button goes down inside the rect, with mouse y flipped
    /// against Screen.height; Unity's button fires when the mouse is released over it.
    /// </summary>
    public static bool Button(Rect r, string text, GUIStyle style = null)
    {
        drawn.Add("Button " + text + " " + R(r));
        if (!Input.GetMouseButtonDown(0)) return false;
        var m = Input.mousePosition;
        return r.Contains(matrix.inverse.MultiplyPoint3x4(new Vector3(m.x, Screen.height - m.y, 0)));
    }
}

public class GUILayoutOption { }

public static class GUILayout
{
    public static void BeginArea(Rect r) { }
    public static void EndArea() { }
    public static void BeginVertical(params GUILayoutOption[] o) { }
    public static void EndVertical() { }
    public static void BeginHorizontal(params GUILayoutOption[] o) { }
    public static void EndHorizontal() { }
    public static void Label(string text, params GUILayoutOption[] o) { GUI.drawn.Add("Label " + text); }
    public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.drawn.Add("Label " + text); }
    public static void Label(GUIContent c, params GUILayoutOption[] o) { GUI.drawn.Add("Label " + (c.image != null ? c.image.name : c.text)); }
    public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
}

public class GUIStyle
{
    public static GUIStyle none = new GUIStyle();
    public int fontSize;
}

public class GUIContent
{
    public string text = "";
    public Texture image;
}
