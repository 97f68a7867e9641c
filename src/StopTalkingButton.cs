using UnityEngine;

public class StopTalkingButton: MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
		// The button hides itself whenever the character stops talking and shows again while
		// speech runs, checked every frame; its object stays active, so this goes on running.
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		if (!mmd4mLipSync.isTalking) {
			GetComponent<CanvasGroup> ().alpha = 0;
		} else {
			GetComponent<CanvasGroup> ().alpha = 1;
		}
	}

	public void OnClick ()
	{
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		mmd4mLipSync.Stop ();
	}
}
