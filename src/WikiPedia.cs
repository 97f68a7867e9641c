/*
 * Component whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class WikiPedia : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
