/*
 * Tests three game screens by building each one's component tree in code and driving it through
 * the test host's `Frame`, `Wait` and `Click`. The help panel test checks clue buttons, text and
 * In/Out animation. The quiz results test checks the labels `GUI` drew and the 800x600 scaling.
 * The credits test plays credits inside a launched game session, and the camera test reads pixels
 * that `OnRenderImage` writes. Every test or helper begins with `TestUtil.Reset`, so no engine or
 * singleton state carries over between them.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	/// <summary>
	/// Creates a `GameObject` named after `T`, parents it under `p` so it belongs to that
	/// hierarchy, and returns the new component.
	/// </summary>
	static T Child<T>(Component p) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = p.transform;
		return go.AddComponent<T>();
	}

	[Fact]
	public void HelpPanelOpensClosesAndSwapsClues()
	{
		TestUtil.Reset();
		TextManager.Instance.Load("Help");
		TextManager.Instance.Load("Common");
		// As a scene holds it: 1 px clue buttons in a column, the clue's texts, In (OnOpen at 0.25 s) and Out.
		IHelp h = new GameObject("IHelp").AddComponent<IHelp>();
		Animation a = h.gameObject.AddComponent<Animation>();
		foreach (string n in new[] { "IHelp_In", "IHelp_Out" }) a.AddClip(new AnimationClip { name = n, length = 0.5f }, n);
		a["IHelp_In"].clip.AddEvent(new AnimationEvent { time = 0.25f, functionName = "OnOpen" });
		h.renderCamera = Child<Camera>(h);
		h.m_aButtons = new IHelp_Button[5];
		// Button `i` sits at y = `i`, so `Host.Click(0, i)` below lands on button `i` and nowhere
		// else.
		for (int i = 0; i < 5; ++i) (h.m_aButtons[i] = Child<IHelp_Button>(h)).transform.position = new Vector3(0, i, 0);
		h.m_Clue = Child<IHelp_Clue>(h);
		CCText t = h.m_Clue.titleText = Child<CCText>(h), d = h.m_Clue.descText = Child<CCText>(h);
		// The extra frame lets the click be handled before the next assertion.
		System.Action<int> click = i => { Host.Click(0, i); Host.Frame(); };

		// The door has no text for clues 2 and 4.
		h.UpdateData("door", "Help");
		// Only buttons 0, 1 and 3 stay active, which gives three clues.
		Assert.Equal(3, h.GetClueCount());
		Assert.Equal(new[] { true, true, false, true, false }, h.m_aButtons.Select(b => b.gameObject.activeSelf));
		click(1);
		Host.Wait(0.5f);
		Assert.Equal("Clue 2|Something on the desk could open it.", t.Text + "|" + d.Text);
		// Button 2 is inactive, so clicking it starts no animation.
		click(2);
		Assert.False(a.isPlaying);
		// Clicking the open clue's button again closes the panel with `IHelp_Out`.
		click(1);
		Assert.True(a.IsPlaying("IHelp_Out"));
		Host.Wait(0.5f);
		click(3);
		Host.Wait(0.5f);
		// Clicking another clue while one is open first plays `IHelp_Out`. The old description
		// stays until the panel reopens.
		click(0);
		Assert.True(a.IsPlaying("IHelp_Out"));
		Assert.Equal("Try the letter opener in the lock.", d.Text);
		// One second covers Out (0.5 s) and In up to its `OnOpen` event at 0.25 s, which is where
		// the new clue's texts appear.
		Host.Wait(1f);
		Assert.Equal("Clue 1|The door has no handle on this side.", t.Text + "|" + d.Text);

		h.Stop();
		// `Stop` leaves the panel sampled at the end of `IHelp_Out`, so a later click opens it
		// again with `IHelp_In`.
		Assert.Equal(("IHelp_Out", 0.5f), (h.gameObject.sampledClip.name, h.gameObject.sampledTime));
		click(0);
		Assert.True(a.IsPlaying("IHelp_In"));
	}

	[Fact]
	public void QuizResultsListQuestionsAndScore()
	{
		TestUtil.Reset();
		Bilan b = new GameObject("Bilan").AddComponent<Bilan>();
		b.back = b.partTexture = b.resultOkTexture = new Texture2D(1, 1) { name = "OK" };
		b.resultNokTexture = new Texture2D(1, 1) { name = "NOK" };
		b.partTextureRect = b.partRect = new Rect[2];
		b.partLength = new[] { 3, 5 };
		b.textStyle = b.bilanTextStyle = b.bilanResultTextStyle = new GUIStyle();
		b.result = 0xA4; // questions 3, 6 and 8 failed
		Host.Frame();
		// Five of eight questions pass: 5/8 = 62.5%, drawn as 63%. Only labels (entries starting
		// with 'L') are kept, and the 6-character "Label " prefix is cut off.
		Assert.Equal("Question 01|OK|Question 02|OK|Question 03|NOK|Question 04|OK|Question 05|OK|Question 06|NOK|Question 07|OK|Question 08|NOK|Bilan|63%",
			string.Join("|", GUI.drawn.Where(s => s[0] == 'L').Select(s => s.Substring(6))));
		b.partRect = new Rect[0];
		Host.Frame();
		// With no part rectangles the score label reads 100%.
		Assert.Contains("Label 100%", GUI.drawn);

		// From the 800x600 reference frame to the screen.
		GUIManager.Instance.BeginGUI();
		Assert.True(GUI.matrix.MultiplyPoint3x4(new Vector3(800, 600, 0)) == new Vector3(1024, 768, 0));
		GUIManager.Instance.EndGUI();
		Assert.Equal(Matrix4x4.identity, GUI.matrix);

		// The first click, at 1.8 s, leaves the results enabled. Only the second, at 2.1 s,
		// disables them.
		foreach (float s in new[] { 1.8f, 0.3f })
		{
			Assert.True(b.enabled);
			Host.Wait(s);
			Host.Click(1, 1);
			Host.Frame();
		}
		Assert.False(b.enabled);
	}

	class Drv : MonoBehaviour
	{
		public GameSession gs = new GameSession();
		/// <summary>
		/// Each frame pumps resources, then scenes, then the session, so a session launched in a
		/// test moves forward with `Host.Wait`.
		/// </summary>
		void Update() { ResManager.Instance.Update(); SceneManager.Instance.Update(); gs.Update(); }
	}

	// Credits in the scene of Level01, played by a game session, on a 1200 px high screen.
	static GameSession PlayCredits(out Credits c)
	{
		TestUtil.Reset();
		Host.Reset(800, 1200);
		LevelScenes.Register();
		new GameObject("D").AddComponent<DialogManager>();
		LoadingManager.Instance.SetUI(new GameObject("L").AddComponent<UserInterface>());
		GameSession gs = new GameObject("Drv").AddComponent<Drv>().gs;
		gs.Launch(string.Empty);
		// Half a second lets the session load `Level01`, so a `Level` can be found.
		Host.Wait(0.5f);
		Level l = Object.FindObjectOfType<Level>();
		c = Child<Credits>(l);
		// One title, one `[B]` line and one name: only the title and the name are drawn as labels.
		c.res = new TextAsset { text = "[T]Credits\n[B]\n[N]Ann Smith\n" };
		c.mLevel = l;
		c.NormalStyle = new GUIStyle();
		c.TitleStyle = new GUIStyle();
		Host.Frame();
		return gs;
	}

	[Fact]
	public void CreditsScrollAndStopTheSession()
	{
		Credits c;
		GameSession gs = PlayCredits(out c);
		Assert.Equal((40, 48), (c.NormalStyle.fontSize, c.TitleStyle.fontSize));
		Assert.Equal(new[] { "Label Credits", "Label Ann Smith" }, GUI.drawn);
		// The last entry starts 1200 + 200 + 53 + 36 px down, rising 90 px/s: below -100 after 17.66 s.
		Host.Wait(17.5f);
		Assert.False(gs.IsStopped());
		// 17.5 s and 17.9 s fall on either side of the 17.66 s end computed above.
		Host.Wait(0.4f);
		Assert.True(gs.IsStopped());

		gs = PlayCredits(out c);
		// A click during the credits stops the session without waiting for the scroll.
		Host.Click(1, 1);
		Host.Wait(0.1f);
		Assert.True(gs.IsStopped());
	}

	[Fact]
	public void LevelCameraDrawsItsCaptureInBlack()
	{
		TestUtil.Reset();
		Host.Reset(16, 12);
		LevelScenes.Register();
		Application.LoadLevelAdditiveAsync("Level01");
		Host.Frame();
		Level l = Object.FindObjectOfType<Level>();
		CameraLevel cl = l.cameraLevel;
		Color k = Color.black, w = Color.white, r = new Color(1, 0, 0);
		RenderTexture pic = new RenderTexture(16, 12, 0), dest = new RenderTexture(16, 12, 0), cap = new RenderTexture(16, 12, 0);
		System.Array.Fill(pic.pixels, r);
		System.Array.Fill(cap.pixels, w);
		// As the engine calls it once the camera has rendered its own picture, pic.
		System.Func<int, int, Color> at = (x, y) =>
		{
			// `OnRenderImage` is non-public, so it is called by reflection. Pixels are read
			// row-major, 16 per row.
			typeof(CameraLevel).GetMethod("OnRenderImage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cl, new object[] { pic, dest });
			return dest.pixels[y * 16 + x];
		};

		// At `MG_FADE_END` the output differs from the red picture. At `MG_FADE_START` the picture
		// passes through unchanged.
		l.FadeRenderTexture(LevelBase.MG_FADE_END);
		Assert.NotEqual(r, at(0, 0));
		l.FadeRenderTexture(LevelBase.MG_FADE_START);
		Assert.Equal(r, at(0, 0));

		// Only screenRect is captured: black on each side of it.
		cl.screenRect = new Rect(4, 2, 8, 6);
		cl.renderTexture = cap;
		// `screenRect` spans x 4–11 and y 2–7. Pixels just inside show the white capture, and
		// pixels just outside are black.
		Assert.Equal(new[] { k, w, w, k, k, w, w, k }, new[] { at(3, 4), at(4, 4), at(11, 4), at(12, 4), at(6, 1), at(6, 2), at(6, 7), at(6, 8) });
		// The material's color tints the capture. Without a material the capture is copied as is,
		// and without a level the camera's own picture passes through.
		cl.mMaterial.color = new Color(0.5f, 0.5f, 0.5f);
		Assert.Equal(0.5f, at(4, 4).g);
		cl.mMaterial = null;
		Assert.Equal(w, at(4, 4));
		cl.mLevel = null;
		Assert.Equal(r, at(4, 4));
	}
}
