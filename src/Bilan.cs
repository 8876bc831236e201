/*
 * Draws a results screen with immediate-mode GUI: a background, one panel per part listing its
 * questions with an ok or failed icon taken from the bits of result, and an overall percentage.
 * The component disables itself on a left click once two seconds have passed since it was enabled.
 */
using UnityEngine;
 
public class Bilan : MonoBehaviour 
{
	public Texture back;
	public Rect backRect;
	
	public Texture resultOkTexture;
	public Rect resultOkRect;
	public Texture resultNokTexture;
	public Rect resultNokRect;
	
	public Texture partTexture;
	public Rect[] partTextureRect;
	public Rect[] partRect;
	/// <summary>
	/// Number of question rows in each part. Questions are numbered on across parts, so lengths {3,
	/// 2} give Question 01 to 03 in the first panel and 04 to 05 in the second. partTextureRect and
	/// partLength need at least as many entries as partRect.
	/// </summary>
	public int[] partLength;
	
	public GUIStyle textStyle;

	public GUIStyle bilanTextStyle;
	public Rect bilanTextRect;
	public GUIStyle bilanResultTextStyle;
	public Rect bilanResultTextRect;
	
	string questionString;
	string bilanString;
	
	/// <summary>
	/// Failure bitmask: bit n-1 set marks question n as failed. For example, 5 (binary 101) fails
	/// questions 1 and 3.
	/// </summary>
	public int result;
	
	float time;
	
	private void SetText()
	{
		questionString = "Question";
		bilanString = "Bilan";
	}
	
	void Start () 
	{
		SetText();
	}

	void OnEnable()
	{
		time = Time.time;
	}
	
	void Update () 
	{	
	}
	
	public void OnGUI() 
	{
		Singleton<GUIManager>.Instance.BeginGUI();
		
		GUI.DrawTexture(backRect, back);
		
		GUILayout.BeginArea(backRect);
			
			GUIContent c = new GUIContent();
			
			int nbParts = partRect.Length;
			int idQuestion = 1;
			int nbFail = 0;
			
			bool isError = false;
			
			for(int i=0; i<nbParts; i++)
			{
				GUI.DrawTexture(partTextureRect[i], partTexture);
				
				GUILayout.BeginArea(partRect[i]);
					
					GUILayout.BeginVertical(GUILayout.ExpandWidth(true));
					
						for(int idPart=0; idPart<partLength[i]; idPart++)
						{
							// Single digits are padded: question 7 is labelled "Question 07" and
							// question 12 "Question 12".
							string question = questionString + " " + (idQuestion < 10 ? "0" + idQuestion:"" + idQuestion);
							
							// result is an int and C# masks the shift count to five bits, so only
							// 32 questions get their own bit; question 33 reads bit 0 again.
							isError = (result & (1 << (idQuestion-1))) != 0;
							if(isError) nbFail++;
							
							idQuestion ++;
								
							GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
						
								GUILayout.Label(question, textStyle);
								
								c.image = isError ? resultNokTexture : resultOkTexture;
								GUILayout.Label(c);
							
							GUILayout.EndHorizontal();
						}
					
					GUILayout.EndVertical();
				
				GUILayout.EndArea();
			}
			
		GUILayout.EndArea();
		
		
		GUI.Label(bilanTextRect, bilanString, bilanTextStyle);
		int nbQuestions = idQuestion - 1;
		// Integer division: 2 failures out of 5 give 100-40 = 60%, and 1 out of 3 gives 100-33 =
		// 67%. With no questions the score shows 100% rather than dividing by zero.
		GUI.Label(bilanResultTextRect, (nbQuestions > 0 ? 100-nbFail*100/nbQuestions : 100)+"%", bilanResultTextStyle);
		
		Singleton<GUIManager>.Instance.EndGUI();
		// time is reset in OnEnable, so each time the screen is shown, clicks in its first two
		// seconds are ignored.
		if(Time.time - time > 2f)
		{
			if(Input.GetMouseButtonDown(0))
			{
				this.enabled = false;
			}
		}
	}
}
