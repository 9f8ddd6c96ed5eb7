/*
 * Holds the save in the static gameParam and moves it to and from GameData.xml in the persistent
 * data folder with XmlSerializer. loadData replaces gameParam with the file's contents, or with
 * new-player defaults when there is no file. writeData saves it back.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class GameDataManager : Singleton_Normal<GameDataManager> {
	// 存档数据
	public class GameParam {
		public bool isShowAds;
		public bool isSound;
		public bool isMusic;
		public bool isAccept;
		public bool hasNew;

		// One '0' or '1' per role, in RolerList order.
		public string RolerConfig;
		public string language;

		public int curRoler;
		public int curSuger;
		public int maxSuger;
		public int addSuger;
		public int maxDis;
		public int maxFly;
		public int maxBig;
		public int adsTime;
		public int resetTime;
	}

	public static GameParam gameParam = new GameParam ();

	private const string FileName = "GameData.xml";
	private const int RolerCount = 16;

	string getPath(){
		return Path.Combine (Application.persistentDataPath, FileName);
	}

	public void loadData(){
		string path = getPath ();
		if (File.Exists (path)) {
			using (FileStream fs = File.OpenRead (path)) {
				// XmlSerializer fills public fields by name. A field missing from the file keeps
				// 0, false or null, because the new-player defaults below are not applied to a
				// loaded save.
				gameParam = (GameParam)new XmlSerializer (typeof(GameParam)).Deserialize (fs);
			}
			return;
		}

		// 新玩家
		gameParam = new GameParam ();
		// This gives sixteen '0' characters, one for each role.
		gameParam.RolerConfig = new string ('0', RolerCount);
		gameParam.isShowAds = true;
		gameParam.isMusic = true;
		gameParam.isSound = true;
		gameParam.isAccept = false;
		switch (Application.systemLanguage) {
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			gameParam.language = "CN";
			break;
		default:
			gameParam.language = "EN";
			break;
		}
	}

	public void writeData(){
		string dir = Application.persistentDataPath;
		// With an empty persistentDataPath no folder is made, and Path.Combine gives just
		// GameData.xml, relative to the working directory.
		if (!string.IsNullOrEmpty (dir)) {
			Directory.CreateDirectory (dir);
		}
		// File.Create empties an existing file before the new XML is written.
		using (FileStream fs = File.Create (getPath ())) {
			new XmlSerializer (typeof(GameParam)).Serialize (fs, gameParam);
		}
	}
}
