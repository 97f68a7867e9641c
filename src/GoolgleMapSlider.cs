/*
 * Starts the map zoom slider at 18 and redraws the map, without speech, whenever its value
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoolgleMapSlider : MonoBehaviour
{
	private Slider slider;

	void Start ()
	{
		slider = GetComponent<Slider>();
		slider.value = 18;
	}

	void Update ()
	{
	}

	public void OnValueChanged() {
		GoogleMapButton b = FindObjectOfType<GoogleMapButton> ();
		b.SetGoogleMap (false);
	}
}
