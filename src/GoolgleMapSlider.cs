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
		// The button component is created with new rather than taken from a scene object;
		// SetGoogleMap uses only tag lookups, so no fields of this instance are read.
		GoogleMapButton b = new GoogleMapButton ();
		b.SetGoogleMap (false);
	}
}
