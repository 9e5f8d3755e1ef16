/*
 * Holds one promotional app entry and its saved progress. It can be built from a keyed table,
 * where the image field follows the screen orientation, or from the pipe-delimited string that
 * playerPrefString writes. The show checks compare the launch counter with the repeat interval,
 * and they require a URL when the entry opens a browser. SetTexture replaces the default 100x100
 * size with the loaded image's size, and Sync copies only the progress fields from another
 * instance.
 */
using System.Collections;
using UnityEngine;

public class HouseAdInfo
{
	public int id;
	public string appName;
	public string imageFilename;
	public bool isOpenURL;			// opened in browser if true
	public string url;				// url to go to
	public int numLaunchesRepeat;

	public int width;
	public int height;
	public int numLaunchesWaited;
	public bool isClicked;

	public Texture2D texture;

	#region constructor
	public HouseAdInfo(Hashtable ht) {
		// Concatenating with "" turns a missing key into an empty string, which int.Parse rejects
		// with a FormatException, so id and num_launches_repeat must be present.
		id = int.Parse("" + ht["id"]);
		appName = "" + ht["app_name"]; 
		// Only Portrait selects the portrait image; every other orientation, including
		// PortraitUpsideDown, gets the landscape one.
		imageFilename = Screen.orientation == ScreenOrientation.Portrait ? 
			"" + ht["image_portrait"] : "" + ht["image_landscape"];
		isOpenURL = "" + ht["open_url"] == "1";
		url = "" + ht["url_android"];
		numLaunchesRepeat = int.Parse("" + ht["num_launches_repeat"]);

		// Placeholder size until SetTexture supplies the real image dimensions.
		width = 100;
		height = 100;
		numLaunchesWaited = 0;
		isClicked = false;

		texture = null;
	}

	public HouseAdInfo(string data) {
		// Field order must match playerPrefString; a '|' inside any text field would shift every
		// later index.
		var split = data.Split('|');

		id = int.Parse(split[0]);
		appName = split[1];
		imageFilename = split[2];
		url = split[3];
		numLaunchesRepeat = int.Parse(split[4]);
		width = int.Parse(split[5]);
		height = int.Parse(split[6]);
		numLaunchesWaited = int.Parse(split[7]);
		// Strings with only eight fields default to not clicked and to opening a URL.
		isClicked = split.Length > 8 ? split[8] == "1" : false;
		isOpenURL = split.Length > 9 ? split[9] == "1" : true;

		texture = null;
	}
	#endregion

	public bool isOneOff {
		// Zero or negative repeat intervals mark the entry as shown once rather than cyclically.
		get { return numLaunchesRepeat <= 0; }
	}

	public bool isRepeatCanShow {
		// With numLaunchesRepeat 3, waiting 2 launches gives false and 3 gives true.
		get { return numLaunchesWaited >= numLaunchesRepeat; }
	}

	public bool canShow {
		get {
			// False only when a browser open is required and url is null or empty.
			return !isOpenURL || !string.IsNullOrEmpty(url);
		}
	}

	public void SetTexture(Texture2D tex) {
		texture = tex;
		// A null texture keeps the previous width and height.
		if (tex != null) {
			width = tex.width;
			height = tex.height;
		}
	}

	public void Sync(HouseAdInfo hai) {
		numLaunchesWaited = hai.numLaunchesWaited;
		isClicked = hai.isClicked;
	}

	public string playerPrefString {
		get {
			return ""
				+ id + "|" 
				+ appName + "|" 
				+ imageFilename + "|" 
				+ url + "|" 
				+ numLaunchesRepeat + "|"
				+ width + "|"
				+ height + "|"
				+ numLaunchesWaited + "|"
				+ (isClicked ? "1" : "0") + "|"
				+ (isOpenURL ? "1" : "0");
		}
	}

	public override string ToString() {
		return string.Format("[HouseAdsInfo: id={0}, title={1}, imageFilename={2}, url={3}, numLaunchesRepeat={4}, width={5}, height={6}, numLaunchesWaited={7}, isClicked={8}, openURL={9}]", 
			id, appName, imageFilename, url, numLaunchesRepeat, width, height, numLaunchesWaited, isClicked, isOpenURL);
	}
}
