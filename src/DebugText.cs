/*
 * A static logging helper. Start stores the GUIText and DebugText of the object tagged DebugText
 * in static fields. Write appends a line there and to the Unity log, and ClearTxt empties the text
 * through the stored instance.
 */
using System.Collections;
using UnityEngine;

public class DebugText : MonoBehaviour {
	
	
	static GUIText guiText;
	static DebugText debugText;
	
	void Start ()
	{
		var go = GameObject.FindGameObjectWithTag ("DebugText");

		guiText = go.GetComponent <GUIText> ();
		debugText = go.GetComponent <DebugText> ();
	}
	
	public static void Write(string str)
	{
		if (guiText != null)
		{
			guiText.text = guiText.text + "\n" + str;
		}
		Debug.Log(str);
	}
	
	public static void ClearTxt()
	{
		debugText._ClearTxt(0);
	}

	public static void ClearTxt(int delay)
	{
		debugText._ClearTxt(delay);
	}

	/// <summary>
	/// A delay of 0 clears the text at once; any other value starts a coroutine that waits that
	/// many seconds first.
	/// </summary>
	public void _ClearTxt(int delay)
	{
		if (delay == 0)
		{
			if (guiText != null)
			{
				guiText.text = string.Empty;
			}
		}
		else
		{
			StartCoroutine (ClearDebugCoProc (delay));
		}
	}
	
	IEnumerator ClearDebugCoProc(int delay)
	{
		yield return new WaitForSeconds (delay);
		guiText.text = string.Empty;
	}
}
