// A plain stand-in for the lip-sync asset's MMD4M_LipSync component: it prints what it is told to
// say and speaks one character a frame, so speech ends by itself.
using UnityEngine;

public class MMD4M_LipSync : MonoBehaviour
{
	public string word;
	// The text last given to Talk, and how many of its characters are still to be spoken.
	public string speech = string.Empty;
	int left;

	public bool isTalking { get { return left > 0; } }

	public void Talk (string text)
	{
		speech = text;
		left = text.Length;
		Debug.Log ("(speaks) " + text);
	}

	public void Stop ()
	{
		left = 0;
	}

	void Update ()
	{
		if (left > 0) {
			--left;
		}
	}
}
