/*
 * Downloads a burst-ranking RSS feed and turns its first five items into a spoken summary. On
 * click, the summary is shown in the talk panel and the Gunman lip-sync component speaks it. The
 * download and parse run on the calling thread inside OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Text;
using System.Xml;

public class BurstRankingButton : MonoBehaviour
{

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public string YahooBurstRanking() {
		string url = "http://searchranking.yahoo.co.jp/rss/burst_ranking-rss.xml";
		WebClient wc = new WebClient();
		wc.Encoding = Encoding.UTF8;
		string data = wc.DownloadString(url);
		string result = string.Empty;
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, LoadXml does not fetch external DTDs or entities that the feed refers
		// to.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(data);
		XmlNodeList nodeListItem = xmlDocument.GetElementsByTagName ("item");
		int rank = 0;
		// Only the first five items are read; the rank is raised before the check.
		foreach (XmlNode nodeItem in nodeListItem) {
			++rank;
			if (rank > 5) {
				break;
			}
			XmlNodeList nodeListChild = nodeItem.ChildNodes;
			foreach (XmlNode child in nodeListChild) {
				if (child.Name == "title") {
					// The title line carries the rank, so the third item gives a line numbered 3.
					// Its description follows on the next line, then a blank line.
					result += "第" + rank + "位は、" + child.InnerText + "です。\n";
				}
				if (child.Name == "description") {
					result += child.InnerText + "、ということです。\n\n";
				}
			}
		}
		return result;
	}
	
	public void OnClick ()
	{
		Debug.Log ("BurstRankingButton:OnClick() called.");

		string result = YahooBurstRanking();
		Debug.Log(result);

		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		string s = "急上昇キーワードです。\n\n" + result + "以上です。";
		GameObject scrollView = GameObject.FindWithTag ("TalkScrollView");
		RectTransform r = scrollView.GetComponent<RectTransform>();
		// The panel is made 380 high to fit the multi-line ranking; the map button uses 100.
		r.sizeDelta = new Vector2 (410, 380);
		GameObject text = GameObject.FindWithTag ("TalkText");
		text.GetComponent<Text>().text = s;
		// Line breaks are removed only for speech; the on-screen text keeps them.
		mmd4mLipSync.Talk (s.Replace ("\r", string.Empty).Replace ("\n", string.Empty));
	}
}
