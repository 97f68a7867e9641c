/*
 * Downloads forecast JSON for one fixed city code and builds spoken text from it. wetherForecast
 * returns the description text. wetherForecastTokyo returns the date label and summary of the
 * first two forecast entries, plus a maximum temperature line. OnClick joins both results, shows
 * them in a tall talk panel and has the Gunman component speak them with line breaks removed. The
 * nested classes give JsonUtility a shape to fill in __wetherForecast.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using MiniJSON;
using System.Collections.Generic;
using System.Collections;
using System.IO;

public class WetherButton : MonoBehaviour
{

	/// <summary>
	/// JsonUtility matches fields to JSON keys by name, so these names must equal the keys; fields
	/// with no matching key keep their defaults.
	/// </summary>
	public class MyJsonItem
	{
		public string link;
		public string forecast;
		public string location;
		public string publicTime;
		public string copyright;
		public string title;
		public MyDescription description;
	}
	
	public class MyText
	{
		public string text;
	}
	
	public class MyDescription
	{
		public string text;
		public string publicTime;
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public string _wetherForecast()
	{
		
		string url = "http://weather.livedoor.com/forecast/webservice/json/v1?city=130010";
		WebRequest req = WebRequest.Create (url);
		string str = string.Empty;
		
		WebResponse res = req.GetResponse ();
		Stream st = res.GetResponseStream ();
		
		return str;
	}
	
	public string __wetherForecast()
	{
		string url = "http://weather.livedoor.com/forecast/webservice/json/v1?city=130010";
		WebClient wc = new WebClient();
		string data = wc.DownloadString(url);
		// The description text can only be read if description is an object in the JSON.
		MyJsonItem jsonItem = JsonUtility.FromJson<MyJsonItem> (data);
		return 	jsonItem.title + jsonItem.copyright + jsonItem.publicTime
				+ jsonItem.description.text;
	}

	public string wetherForecast()
	{
		string url = "http://weather.livedoor.com/forecast/webservice/json/v1?city=130010";
		WebClient wc = new WebClient();
		string data = wc.DownloadString(url);
		// MiniJSON returns JSON objects as Dictionary<string, object>, which the as casts below
		// depend on.
		Dictionary<string, object> dictRes = Json.Deserialize (data) as Dictionary<string, object>;

		Dictionary<string, object> description = dictRes["description"] as Dictionary<string, object>;

		string text = (string)description["text"];
		return text;
	}
	
	public string wetherForecastTokyo()
	{
		string url = "http://weather.livedoor.com/forecast/webservice/json/v1?city=130010";
		WebClient wc = new WebClient();
		string data = wc.DownloadString(url);
		Dictionary<string, object> dictRes = Json.Deserialize (data) as Dictionary<string, object>;

		IList forecasts = (IList)dictRes["forecasts"];
		// Entries 0 and 1 are read by index, so the data must hold at least two forecasts.
		IDictionary dict1 = (IDictionary)forecasts[0];
		string dateLabel1 = (string)dict1["dateLabel"];
		string telop1 = (string)dict1["telop"];
		IDictionary dict2 = (IDictionary)forecasts[1];
		string dateLabel2 = (string)dict2["dateLabel"];
		string telop2 = (string)dict2["telop"];
		string max = string.Empty;
		Dictionary<string, object> temperature = dict1["temperature"] as Dictionary<string, object>;
		Dictionary<string, object> max1 = temperature["max"] as Dictionary<string, object>;
		// When the first entry has no max (a JSON null), the second entry's max is used with a
		// different lead-in. If both are missing, max stays empty.
		if (max1 != null) {
			// Celsius is read as a string and inserted unchanged.
			string celsius = (string)max1["celsius"];
			max = "今日の最高気温は、" + celsius + "度 です。\n";
		} else {
			Dictionary<string, object> temperature2 = dict2["temperature"] as Dictionary<string, object>;
			Dictionary<string, object> max2 = temperature2["max"] as Dictionary<string, object>;
			if (max2 != null) {
				string celsius = (string)max2["celsius"];
				max = "明日の最高気温は、" + celsius + "度 です。\n";
			}
		}
		
		// With two entries, the result is two label-and-summary lines, a blank line, and then the
		// temperature line if there is one.
		return 	dateLabel1 + "は" + telop1 + "です。\n"
				+ dateLabel2 + "は" + telop2 + "です。\n\n"
				+ max;
	}

	public void OnClick ()
	{
		Debug.Log ("WetherButton:OnClick() called.");

		string forecast = wetherForecast();
		Debug.Log(forecast);
		string forecastTokyo = wetherForecastTokyo();
		Debug.Log(forecastTokyo);
		
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		// The two-entry summary comes before the longer description text.
		string s = "今日の天気です。\n\n東京の天気は、" + forecastTokyo + forecast + "\n\n以上です。\n";
		GameObject scrollView = GameObject.FindWithTag ("TalkScrollView");
		RectTransform r = scrollView.GetComponent<RectTransform>();
		// The panel is made 380 high for the long forecast, the same as the ranking button.
		r.sizeDelta = new Vector2 (410, 380);
		GameObject text = GameObject.FindWithTag ("TalkText");
		text.GetComponent<Text>().text = s;
		mmd4mLipSync.Talk (s.Replace ("\r", string.Empty).Replace ("\n", string.Empty));
	}
}
