/*
 * Turns the text in the search field into coordinates through a geocoding web service. The
 * ImagePanel on the ImageCube object then shows a static map there. When the field is empty, it
 * shows its zoom-1 fallback map instead. OnClick resets the zoom slider to 18 and calls
 * SetGoogleMap(true). The slider's change handler calls SetGoogleMap(false), which redraws the map
 * without new text or speech. Spoken results go through the Gunman lip-sync component and are also
 * written to the talk text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Text;
using MiniJSON;
using System.Collections.Generic;
using System.Collections;

public class GoogleMapButton : MonoBehaviour
{

	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	public string GoogleMapGeocode(string address)
	{
		// The address is percent-escaped so spaces and non-ASCII text survive in the query string;
		// for example, a space becomes %20.
		string url = "http://maps.googleapis.com/maps/api/geocode/json?address=" + System.Uri.EscapeDataString (address);
		WebClient wc = new WebClient();
		wc.Encoding = Encoding.UTF8;
		string data = wc.DownloadString(url);
		Debug.Log (data);
		// Only the first geocoding result is used; an empty results list gives null.
		Dictionary<string, object> dictRes = Json.Deserialize (data) as Dictionary<string, object>;

		IList results = (IList)dictRes["results"];
		if (results.Count == 0) {
			// A null return tells SetGoogleMap that the address was not found.
			return null;
		}
		IDictionary firstResult = (IDictionary)results[0];
		Dictionary<string, object> geometry = firstResult["geometry"] as Dictionary<string, object>;
		Dictionary<string, object> location = geometry["location"] as Dictionary<string, object>;
		double lat = (double)location["lat"];
		double lng = (double)location["lng"];
		
		// The coordinates are joined as lat,lng, for example 35.5,139.7. ImagePanel.GoogleMap puts
		// this form into both its center and marker parameters.
		string result = lat + "," + lng;
		Debug.Log (result);
		return result;
	}
	
	public void OnClick ()
	{
		Debug.Log ("GoogleMapButton:OnClick() called.");
		GameObject slider = GameObject.FindWithTag ("GoogleMapSlider");
		slider.GetComponent<Slider>().value = 18;
		SetGoogleMap (true);
	}
	
	public void SetGoogleMap (bool talkTextChange)
	{
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		Debug.Log ("GoogleMapButton:SetGoogleMap() called.");
		
		string talkText = string.Empty;

		GameObject go = GameObject.FindWithTag ("GoogleMapSearchText");
		string address = go.GetComponent<Text>().text;
		
		if (address.Equals (string.Empty)) {
			talkText = "検索キーワードがありません。\n\nアフリカの地図を、表示します。";
			GameObject slider = GameObject.FindWithTag ("GoogleMapSlider");
			// The slider is set to 1 to match the zoom that the fallback map is requested at.
			slider.GetComponent<Slider>().value = 1;

			GameObject googleMap = GameObject.FindWithTag ("ImageCube");
			googleMap.GetComponent<ImagePanel>().GoogleMapAfrica();
		} else {
			string geocode = GoogleMapGeocode(address);
			Debug.Log(geocode);
			if (geocode == null) {
				talkText = address + "は、見つかりませんでした。\n\n以上です。\n";
			} else {
				GameObject slider = GameObject.FindWithTag ("GoogleMapSlider");
				// The zoom comes from the slider and is truncated, so 17.6 gives 17.
				int zoom = (int)(slider.GetComponent<Slider>().value);

				GameObject googleMap = GameObject.FindWithTag ("ImageCube");
				googleMap.GetComponent<ImagePanel>().GoogleMap(geocode, zoom);

				talkText = address + "の グーグルマップ です。\n\n以上です。\n";
			}
		}
		
		// Only the button path passes true; a slider change updates the map alone.
		if (talkTextChange) {
			GameObject scrollView = GameObject.FindWithTag ("TalkScrollView");
			RectTransform r = scrollView.GetComponent<RectTransform>();
			// The panel is kept short (100 high) for the one- or two-line map messages.
			r.sizeDelta = new Vector2 (410, 100);
			GameObject text = GameObject.FindWithTag ("TalkText");
			text.GetComponent<Text>().text = talkText;
			mmd4mLipSync.Talk (talkText.Replace ("\r", string.Empty).Replace ("\n", string.Empty));
		}
	}
}
