/*
 * Logs every edit of a text field. When editing ends, the Gunman lip-sync component speaks the
 * entered text and it is shown as the talk text.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputField : MonoBehaviour
{

	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	public void ValueChange (string text)
	{
		Debug.Log (text);
	}

	public void EndEdit (string text)
	{
		Debug.Log (text);
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		mmd4mLipSync.word = text;
		mmd4mLipSync.Talk (text);
		GameObject go = GameObject.FindWithTag ("TalkText");
		go.GetComponent<Text>().text = text;
	}
}
