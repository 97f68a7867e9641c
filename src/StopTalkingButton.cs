using UnityEngine;

public class StopTalkingButton: MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
		// The button hides itself whenever the character stops talking and shows again while
		// speech runs, checked every frame.
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		if (!mmd4mLipSync.isTalking) {
			this.gameObject.SetActive (false);
		} else {
			this.gameObject.SetActive (true);
		}
	}

	public void OnClick ()
	{
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		mmd4mLipSync.Stop ();
	}
}
