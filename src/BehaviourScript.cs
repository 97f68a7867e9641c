/*
 * On start, finds the object tagged Gunman and has its lip-sync component say one fixed phrase.
 */
using UnityEngine;

public class BehaviourScript : MonoBehaviour
{
	void Start ()
	{
		Timeout ();
	}
	
	void Timeout() {
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		mmd4mLipSync.word = "こんにちは";
		mmd4mLipSync.Talk ("こんにちは");
	}
	
	void Update ()
	{
	}
}
