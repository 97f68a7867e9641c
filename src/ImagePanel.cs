/*
 * Loads static map images from a web service and sets each downloaded image as the main texture of
 * this object's renderer material. The public methods start coroutines, so the texture changes
 * once the download completes. On Start, the zoom-1 map centred at 0,0 is shown.
 */
using UnityEngine;
using System.Collections;

public class ImagePanel : MonoBehaviour {
	void Start () {
		GoogleMapAfrica ();
	}

	IEnumerator SetGoogleMapAfrica()
	{
		string url = "http://maps.googleapis.com/maps/api/staticmap?center=0,0&zoom=1&size=100x100";
		using (WWW www = new WWW( url )) {
			// 画像をダウンロードできるまで待つ
			yield return www;
			// テクスチャを持っているマテリアルを変更する
			GetComponent<Renderer>().material.mainTexture = www.texture;
		}
	}
	
	IEnumerator SetGoogleMap(string geocode, int zoom)
	{
		// The geocode sets both the map center and a red marker there; %7C is an escaped '|' that
		// separates the marker options.
		string url = "http://maps.googleapis.com/maps/api/staticmap?center=" + geocode
			+ "&zoom=" + zoom
				+ "&size=300x300"
				+ "&markers=size:mid%7Ccolor:red%7C" + geocode;
		using (WWW www = new WWW( url )) {
			// 画像をダウンロードできるまで待つ
			yield return www;
			// テクスチャを持っているマテリアルを変更する
			GetComponent<Renderer>().material.mainTexture = www.texture;
		}
	}
	
	public void GoogleMapAfrica(){
		StartCoroutine( SetGoogleMapAfrica() );
	}
	
	public void GoogleMap(string geocode, int zoom){
		StartCoroutine( SetGoogleMap(geocode, zoom) );
	}
	
	public void GoogleMap(string geocode){
		// The default zoom of 18 matches the zoom slider's start value.
		int zoom = 18;
		StartCoroutine( SetGoogleMap(geocode, zoom) );
	}

	void Update () {
	}
}
