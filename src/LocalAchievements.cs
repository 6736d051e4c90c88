/*
 * Keeps a player's local progress (unlocked achievement ids, best score per level, an overall high
 * score and accumulated demo time) and persists it as one XML string in PlayerPrefs under a
 * configurable key. Every mutator only raises or adds: level scores and the high score keep the
 * maximum, and ids are added once. Load merges the stored copy into this object through
 * ApplyAchievements instead of replacing it, and LoadLegacyScore imports older integer keys the
 * same way.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;


/**
 * Persistant One-way Storage for game progress
 */
[XmlRoot("Achievements")]
public class LocalAchievements
{
	public const string KEY_DEFAULT = "LocalScore";
	
	/// <summary>
	/// AddAchievement keeps this list free of duplicate ids.
	/// </summary>
	[XmlArray("AchievementList")]
	[XmlArrayItem("AchievementId")]
	public List<string> achievements = new List<string>();

	[XmlElement("Leaderboards")]
	public List<Score> scores;
	
    /// <summary>
    /// Indexed by level number; slots skipped when the array grew hold -1.
    /// </summary>
    [XmlArray("LevelScores")]
	[XmlArrayItem("LevelScore")]
	public int[] levelScore = new int[0];
	
    [XmlElement("HighScore")]
	public int highscore = 0;
	
    [XmlElement("DemoTime")]
	public int demoTime = 0;
	
    /// <summary>
    /// Not serialized; Load and ApplyAchievements recompute it from the achievement list.
    /// </summary>
    [XmlIgnore]
	public bool demoAchivementAwarded = false;
	

	[XmlIgnore]
	private string playerPrefsKey;

	[XmlIgnore]
	private string highscoreKey;

	[XmlRoot("Score")]
	public class Score
    {
		[XmlElement("LeaderboardId")]
		public string leaderboard;

		[XmlElement("Value")]
		public long value;
    }
	
    public LocalAchievements()
    {
		playerPrefsKey = KEY_DEFAULT;
    }

	public LocalAchievements(string playerPrefsKey)
    {
		this.playerPrefsKey = playerPrefsKey;
    }
	
	/// <summary>
	/// Writes through XmlSerializer into a UTF-8 memory stream, then decodes the bytes back into a
	/// string for PlayerPrefs.
	/// </summary>
	public string Serialize()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LocalAchievements));
        MemoryStream xmlStream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(xmlStream, Encoding.UTF8);
            serializer.Serialize(writer, this);
            UTF8Encoding encoding = new UTF8Encoding();
            char[] chars = encoding.GetChars(xmlStream.ToArray());
            return new string(chars);
    }
	
	public static LocalAchievements Deserialize(string xml)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(LocalAchievements));
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] getBytes = encoding.GetBytes(xml);
		MemoryStream xmlStream = new MemoryStream(getBytes);
		return serializer.Deserialize(xmlStream) as LocalAchievements;
	}
	
	/// <summary>
	/// Beyond the end the array grows first: length 2 and AddLevelScore(4, 50) give [a, b, -1, -1,
	/// 50] and true. Otherwise the score is stored only if strictly higher. Level must be
	/// non-negative.
	/// </summary>
	public bool AddLevelScore(int level, int score)
	{
		if (levelScore.Length < level + 1) {
			levelScore = Resize(levelScore, level + 1);
			levelScore[level] = score;
			return true;
		} else {
			int prevScore = levelScore[level];
			if (prevScore < score) {
				levelScore[level] = score;
				return true;
			} else {
				return false;			
			}
		}
	}
	
	public int GetLevelScore(int level)
	{
		// Out-of-range levels read as 0, while gap slots inside the array return -1.
		if (level < 0 || level >= levelScore.Length) {
			return 0;
		}
		return levelScore[level];
	}
	
	/// <summary>
	/// Returns -1 when no level has been stored.
	/// </summary>
	public int GetHighestLevel()
	{
		return levelScore.Length - 1;
	}
	
	public bool AddHighScore(int score)
	{
		if (score > highscore) {
			highscore = score;
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Adds to the total until it reaches 300000 (5 * 60 * 1000), then grants the demo achievement
	/// once; afterwards the flag makes every call return false.
	/// </summary>
	public bool AddMenuTime(int time)
	{
		if (demoAchivementAwarded) {
			return false;
		}
		demoTime += time;
		if (demoTime >= 5 * 60 * 1000) {
			demoAchivementAwarded = true;
			return AddAchievement("YOUR_DEMO_ACHIEVEMENT_ID");
		}
		return false;
	}

	public bool HasAchievement(string id)
	{
		foreach (string thisId in achievements) {
			if (thisId == id)
				return true;
		}
		return false;
	}	

	public bool AddAchievement(string id)
	{
		if (HasAchievement(id))
			return false; 
		
		achievements.Add(id);
		return true;
	}
	
	public List<string> GetAchievements()
	{
		return achievements;
	}	
	
	public int GetHighScore()
	{
		return highscore;
	}
	
	public int GetDemoTime()
	{
		return demoTime;
	}
	
	public void Save()
	{
		string data = Serialize();
		PlayerPrefs.SetString(playerPrefsKey, data);
	}
	
	public void Load()
	{
		string data = PlayerPrefs.GetString(playerPrefsKey, string.Empty);
		if (data != string.Empty) {
			LocalAchievements otherAchievements = Deserialize(data);
			ApplyAchievements(otherAchievements);
		}
		demoAchivementAwarded = HasAchievement("YOUR_DEMO_ACHIEVEMENT_ID");
	}

	/// <summary>
	/// Reads HighScore and Level3 to Level19; -1 marks a missing key, and only positive values
	/// count toward the result or are stored.
	/// </summary>
	public bool LoadLegacyScore() {
		bool loaded = false;

		int hs = PlayerPrefs.GetInt("HighScore", -1);
		loaded |= hs > 0;
		AddHighScore(hs);

		for (int i = 3; i < 20; i++) {
			string key = "Level" + i;
			int value = PlayerPrefs.GetInt(key, -1);
			loaded |= value > 0;
			if (value > 0) {
				AddLevelScore(i, value);
			}
		}

		return loaded;
	}

	public void DeleteLegacyScore() {
		for (int i = 3; i < 20; i++) {
			string key = "Level" + i;
			PlayerPrefs.DeleteKey(key);
		}
		PlayerPrefs.DeleteKey("HighScore");
	}
	
	/// <summary>
	/// Keeps the higher high score, the higher score per level and the union of ids, so applying
	/// the same data twice changes nothing.
	/// </summary>
	public void ApplyAchievements(LocalAchievements otherAchievements)
	{
		AddHighScore(otherAchievements.GetHighScore());
		int top = otherAchievements.GetHighestLevel();
		for (int i = 0; i <= top; ++i) {
			AddLevelScore(i, otherAchievements.GetLevelScore(i));
		}
		
		foreach (string id in otherAchievements.GetAchievements()) {
			AddAchievement(id);
		}
		
		demoAchivementAwarded = HasAchievement("YOUR_DEMO_ACHIEVEMENT_ID");
	}
	
	/// <summary>
	/// Copies the overlapping prefix and fills the new slots with -1 to mark levels without a
	/// score.
	/// </summary>
	private static int[] Resize(int[] x, int newLen)
	{
		int[] n = new int[newLen];
		int len = newLen < x.Length ? newLen : x.Length;

		for (int i = 0; i < len; ++i) {
			n[i] = x[i];
		}
		for (int i = len; i < newLen; ++i) {
			n[i] = -1;
		}
		return n;
		
	}
}
