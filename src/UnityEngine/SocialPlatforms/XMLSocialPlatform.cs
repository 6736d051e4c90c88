/*
 * Implements Unity's ISocialPlatform entirely on the device, keeping leaderboards, achievements
 * and achievement descriptions in memory and persisting them through PlayerPrefs. Each leaderboard
 * holds per-user scores in a hashtable; LoadScores rebuilds the serialized score array from it,
 * sorted and ranked, and PostDeserialization rebuilds the hashtable from that array after reading.
 * Save writes every leaderboard and achievement as its own XML string under its id, plus
 * comma-joined index keys, and Load reads them back into a fresh platform. The XmlSerializer
 * instances are built once in the static constructor and shared by every Serialize and Deserialize
 * call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/**
	 * Persistant One-way Storage for game progress
	 */
	[XmlRoot ("SocialPlatform")]
	public class XMLSocialPlatform : ISocialPlatform
	{
		public const string KEY_DEFAULT = "Social";
		/// <summary>
		/// Shared by the platform and leaderboard writers: no XML declaration, indented output.
		/// </summary>
		public static XmlWriterSettings XML_WRITER_SETTINGS;
		public static XmlSerializer XML_SERIALIZER_XMLSOCIALPLATFORM;
		public static XmlSerializer XML_SERIALIZER_XMLLEADERBOARD;
		public static XmlSerializer XML_SERIALIZER_XMLACHIEVEMENT;
		/// <summary>
		/// Passed as extra types to each serializer so it can handle the concrete classes behind
		/// interface-typed members.
		/// </summary>
		public static Type[] ARRAY_OF_IMPLEMENTATIONS;	
		
		[XmlElement ("LocalUser", typeof(XMLLocalUser))]
		public XMLLocalUser _localUser = XMLLocalUser.CopyOf (XMLLocalUser.DEFAULT);
			
		[XmlElement (ElementName = "Leaderboard")]
		public List<XMLLeaderboard> leaderboards = new List<XMLLeaderboard> ();
				
		[XmlElement (ElementName = "Achievement")]
		public List<XMLAchievement> achievements = new List<XMLAchievement> ();
		
		/// <summary>
		/// Not serialized, so descriptions last only for the session and must be added again
		/// through AddAchievementDescription after loading.
		/// </summary>
		[XmlIgnore]
		public List<XMLAchievementDescription> achievementDescriptions = new List<XMLAchievementDescription> ();

		static XMLSocialPlatform ()
		{
			ARRAY_OF_IMPLEMENTATIONS = new Type[] {
				typeof(XMLSocialPlatform),
				typeof(XMLLocalUser),
				typeof(XMLLeaderboard),
				typeof(XMLAchievement),
				typeof(XMLAchievementDescription),
				typeof(XMLScore),
				typeof(XMLUserProfile)
			};
			XML_WRITER_SETTINGS = new XmlWriterSettings ();
			XML_WRITER_SETTINGS.OmitXmlDeclaration = true;
			XML_WRITER_SETTINGS.Indent = true;
			XML_WRITER_SETTINGS.NewLineOnAttributes = false;
			XML_SERIALIZER_XMLSOCIALPLATFORM = new XmlSerializer (typeof(XMLSocialPlatform), ARRAY_OF_IMPLEMENTATIONS);
			XML_SERIALIZER_XMLLEADERBOARD = new XmlSerializer (typeof(XMLLeaderboard), ARRAY_OF_IMPLEMENTATIONS);
			XML_SERIALIZER_XMLACHIEVEMENT = new XmlSerializer (typeof(XMLAchievement), ARRAY_OF_IMPLEMENTATIONS);
		}

		/// <summary>
		/// The setter copies the given user's fields into the existing _localUser instead of
		/// swapping the object, so leaderboards reading platform._localUser.id see the new id.
		/// </summary>
		[XmlIgnore]
		public ILocalUser localUser {
			get { return _localUser; }
			set {
				_localUser.ReadFrom (value);
			}
		}
				
		/// <summary>
		/// Creates the description on first use of an id, otherwise overwrites every field of the
		/// existing one.
		/// </summary>
		public void AddAchievementDescription (IAchievementDescription desc)
		{
			XMLAchievementDescription xmlDesc = GetOrCreateAchievementDescription (desc.id);
			xmlDesc.achievedDescription = desc.achievedDescription;
			xmlDesc.hidden = desc.hidden;
			xmlDesc.image = desc.image;
			xmlDesc.points = desc.points;
			xmlDesc.title = desc.title;
			xmlDesc.unachievedDescription = desc.unachievedDescription;
		}
		
		public XMLAchievementDescription GetAchievementDescription (string id)
		{
			foreach (XMLAchievementDescription item in achievementDescriptions) {
				if (item.id == id)
					return item;
			}
			return null;
		}	
		
		/// <summary>
		/// Lookup is a linear search by id, so this creates at most one entry per id.
		/// </summary>
		public XMLAchievementDescription GetOrCreateAchievementDescription (string id)
		{
			XMLAchievementDescription desc = GetAchievementDescription (id);
			if (desc == null) {
				desc = new XMLAchievementDescription ();
				desc.id = id;
				achievementDescriptions.Add (desc);
			}
			return desc;
		}
		
		/// <summary>
		/// Merges into any board with the same id; assigning scores goes through the setter, which
		/// replays each score into the board's table rather than replacing it.
		/// </summary>
		public void AddLeaderboard (ILeaderboard desc)
		{
			XMLLeaderboard xmlBoard = GetOrCreateLeaderboard (desc.id);
			xmlBoard.loading = false;
			xmlBoard.localUserScore = XMLScore.CopyFrom (desc.localUserScore);
			xmlBoard.range = desc.range;
			xmlBoard.scores = desc.scores;
			xmlBoard.timeScope = desc.timeScope;
			xmlBoard.title = desc.title;
			xmlBoard.userScope = desc.userScope;
		}
		
		public XMLLeaderboard GetLeaderboard (string id)
		{
			foreach (XMLLeaderboard item in leaderboards) {
				if (item.id == id)
					return item;
			}
			return null;
		}	
				
		public XMLLeaderboard GetOrCreateLeaderboard (string id)
		{
			XMLLeaderboard lb = GetLeaderboard (id);
			if (lb == null) {
				lb = new XMLLeaderboard (this);
				lb.id = id;
				leaderboards.Add (lb);
			}
			return lb;
		}
				
		/// <summary>
		/// The remote-report mask is copied only from another XMLAchievement, since the interface
		/// has no such member.
		/// </summary>
		public void AddAchievement (IAchievement desc)
		{
			XMLAchievement xmlAchievement = GetOrCreateAchievement (desc.id);
			xmlAchievement.hidden = desc.hidden;
			xmlAchievement.id = desc.id;
			xmlAchievement.lastReportedDate = desc.lastReportedDate;
			xmlAchievement.percentCompleted = desc.percentCompleted;
			if (desc is XMLAchievement)
				xmlAchievement.reportedToRemote = ((XMLAchievement)desc).reportedToRemote;
		}
		
		public XMLAchievement GetAchievement (string id)
		{
			foreach (XMLAchievement item in achievements) {
				if (item.id == id)
					return item;
			}
			return null;
		}	
		
		public XMLAchievement GetOrCreateAchievement (string id)
		{
			XMLAchievement ach = GetAchievement (id);
			if (ach == null) {
				ach = new XMLAchievement (this);
				ach.id = id;
				achievements.Add (ach);
			}
			return ach;
		}
		
	
		/// <summary>
		/// Works offline: the user is copied, marked authenticated and copied again into _localUser
		/// through the setter, so the caller's object is left unchanged and the callback always
		/// receives true.
		/// </summary>
		public void Authenticate (ILocalUser user, Action<bool> callback)
		{
			XMLLocalUser localUser = XMLLocalUser.CopyOf (user);
			localUser.authenticated = true;
			this.localUser = localUser;
			if(callback != null)
				callback(true);
		}
		
		/// <summary>
		/// Registered before it has an id, so GetAchievement cannot find it until the caller sets
		/// one.
		/// </summary>
		public IAchievement CreateAchievement ()
		{
			XMLAchievement ach = new XMLAchievement (this);
			achievements.Add (ach);
			return ach;
		}
		
		public ILeaderboard CreateLeaderboard ()
		{
			XMLLeaderboard lb = new XMLLeaderboard (this);
			leaderboards.Add (lb);
			return lb;
		}

		public bool GetLoading (ILeaderboard board)
		{
			return false;
		}
		
		/// <summary>
		/// Copies the list into an array and calls back synchronously.
		/// </summary>
		public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback)
		{
			IAchievementDescription[] descs = new IAchievementDescription[achievementDescriptions.Count];
			for (int i = 0; i < descs.Length; i++) {
					descs [i] = achievementDescriptions [i];
				}
			callback (descs);
		}
		
		
		public void LoadAchievements (Action<IAchievement[]> callback)
		{
			IAchievement[] achievs = new IAchievement[achievements.Count];
			for (int i = 0; i < achievs.Length; i++) {
				achievs [i] = achievements [i];
			}
			callback (achievs);
		}
		
		public void LoadFriends (ILocalUser user, Action<bool> callback)
		{
			callback (true);
		}
		
		public void LoadScores (ILeaderboard board, Action<bool> callback)
		{
			callback (true);
		}
		
		/// <summary>
		/// An unknown board yields an empty array; otherwise each entry is cast to XMLScore, so any
		/// other IScore type becomes null.
		/// </summary>
		public void LoadScores (string leaderboardID, Action<IScore[]> callback)
		{
			XMLLeaderboard xml = GetLeaderboard (leaderboardID);
			if (xml == null) {
				callback(new XMLScore[0]);
				return;
			}
			XMLScore[] scores = new XMLScore[xml.scores.Length];
			for (int i = 0; i < scores.Length; i++) {
				scores [i] = xml.scores [i] as XMLScore;
			}
			callback (scores);
		}
		
		public void LoadUsers (string[] userIDs, Action<IUserProfile[]> callback)
		{
			if (callback != null)
				callback (new IUserProfile[0]);
		}
		
		/// <summary>
		/// Progress is added, not set, and capped at 100: 60 then 50 gives 100. Each report on an
		/// unfinished achievement resets reportedToRemote to 0; a completed one is left untouched,
		/// yet the callback still gets true.
		/// </summary>
		public void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			XMLAchievement achievement = GetOrCreateAchievement (achievementID);
			if (!achievement.completed) {
				achievement.reportedToRemote = 0;
				achievement.percentCompleted += progress;
				achievement.lastReportedDate = DateTime.UtcNow;
				if(achievement.percentCompleted >= 100.0) {
					Debug.Log("Achieved "+achievement.id+" !");
					achievement.percentCompleted = 100.0;
				}
			}
			
			if (callback != null)
				callback (true);
		}
		
		/// <summary>
		/// Only an existing board accepts a score; an unknown id calls back false. A score replaces
		/// the local one only if strictly higher.
		/// </summary>
		public void ReportScore (long score, string board, Action<bool> callback)
		{
			XMLLeaderboard leaderBoard = GetLeaderboard (board);
			if (leaderBoard == null) {
				if(callback != null)
					callback(false);
				return;
			}
			
			// Report the score, only if better	
			if (leaderBoard.localUserScore == null 
				|| leaderBoard.localUserScore.value < score) {
				XMLScore newScore = new XMLScore ();
				newScore.date = DateTime.UtcNow;
				newScore.formattedValue = "" + score;
				newScore.leaderboardID = board;
				newScore.rank = 0; // requires knowledge of all other players
				newScore.userID = this.localUser.id;
				newScore.value = score;
				newScore.reportedToRemote = 0;
				// The setter copies into the existing local score object.
				leaderBoard.localUserScore = newScore;
			}

			if(callback != null)
				callback(true);
		}
		
		public void ShowAchievementsUI ()
		{
			// nothing to see here
		}
		
		public void ShowLeaderboardUI ()
		{
			// nothing to see here
		}
		
		/// <summary>
		/// PreSerialization refreshes each board's score array from its table first, so the XML
		/// holds current, ranked scores.
		/// </summary>
		public string Serialize ()
		{
			
			foreach (XMLLeaderboard lb in leaderboards) {
				lb.PreSerialization ();
			}
			
			StringBuilder stringBuilder = new StringBuilder ();
			using (XmlWriter writer = XmlWriter.Create(stringBuilder, XML_WRITER_SETTINGS)) {
				XML_SERIALIZER_XMLSOCIALPLATFORM.Serialize (writer, this);
			}
			return stringBuilder.ToString();
		}
		
		
		/// <summary>
		/// PostDeserialization rebuilds each board's lookup table, which is not part of the XML.
		/// </summary>
		public static XMLSocialPlatform Deserialize (string xml)
		{
			UTF8Encoding encoding = new UTF8Encoding ();
			byte[] getBytes = encoding.GetBytes (xml);
			MemoryStream xmlStream = new MemoryStream (getBytes);
			XMLSocialPlatform newSocialPlatform = XML_SERIALIZER_XMLSOCIALPLATFORM.Deserialize (xmlStream) as XMLSocialPlatform;
			foreach (XMLLeaderboard lb in newSocialPlatform.leaderboards) {
				lb.PostDeserialization ();
			}
			return newSocialPlatform;
		}
	
		public void Save ()
		{
			// Serialize leaderboard ids and achievement ids
			// Serialize achievements & score
			StringBuilder ids = new StringBuilder();
			// Each board is stored under its own id, and ids are joined with commas, e.g. "a,b",
			// which Load splits again on commas.
			for (int i = 0; i < leaderboards.Count; i++) {
				XMLLeaderboard leaderboard = leaderboards[i];
				if(i>0) ids.Append(",");
				ids.Append (leaderboard.id);
				string data = leaderboard.Serialize ();
				PlayerPrefs.SetString(leaderboard.id, data);
			}
			PlayerPrefs.SetString("LeaderboardIds", ids.ToString());
			
			ids = new StringBuilder();
			for (int i = 0; i < achievements.Count; i++) {
				XMLAchievement achievement = achievements[i];
				if(i>0) ids.Append(",");
				ids.Append (achievement.id);
				string data = achievement.Serialize ();
				PlayerPrefs.SetString(achievement.id, data);
			}
			PlayerPrefs.SetString("AchievementIds", ids.ToString());
			
			// Writes the modified preferences to disk.
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Builds a new platform from the index keys written by Save, skipping ids whose stored
		/// string is empty. The first occurrence of an id is added through AddLeaderboard or
		/// AddAchievement; a repeated id is merged into the existing entry with ReadFrom.
		/// </summary>
		public static XMLSocialPlatform Load (string key=KEY_DEFAULT)
		{
			// deserialize leaderboard ids and achievement ids
			// deserialize achievements & score
			XMLSocialPlatform social = new XMLSocialPlatform();
			
			string leaderboardIds = PlayerPrefs.GetString("LeaderboardIds", string.Empty);
			
			if(!leaderboardIds.Equals(string.Empty)) {
				string [] idSplit = leaderboardIds.Split(new char[] {','});
				foreach(string id in idSplit) {
					string data = PlayerPrefs.GetString(id, string.Empty);
					if(data.Equals(string.Empty)) {
						continue;
					}
					
					if(social.GetLeaderboard(id) == null) {
						social.AddLeaderboard(XMLLeaderboard.Deserialize(data));
					} else {
						social.GetOrCreateLeaderboard(id).ReadFrom(XMLLeaderboard.Deserialize(data));
					}
				}
			}
			
			string achievementIds = PlayerPrefs.GetString("AchievementIds", string.Empty);
			
			if(!achievementIds.Equals(string.Empty)) {
				string[] idSplit = achievementIds.Split(new char[] {','});
				foreach(string id in idSplit) {
					string data = PlayerPrefs.GetString(id, string.Empty);
					if(data.Equals(string.Empty)) {
						continue;
					}
					
					if(social.GetAchievement(id) == null) {
						social.AddAchievement(XMLAchievement.Deserialize(data));
					} else {
						social.GetOrCreateAchievement(id).ReadFrom(XMLAchievement.Deserialize(data));
					}
				}
			}
			
			return social;
		}

		public override string ToString ()
		{
			return "XMLSocialPlatform LocalUser=" + localUser +
				", Leaderboards=" + ListToString(leaderboards) +
				", Achievements=" + ListToString(achievements) +
				", AchievementDescriptions=" + ListToString(achievementDescriptions);
		}
		
		/// <summary>
		/// Produces "{a, b}", "{}" for an empty array and "null" for a null one; ListToString does
		/// the same for lists.
		/// </summary>
		public static string ArrayToString (Array array)
		{
			if (array == null)
				return "null";
			if (array.Length == 0)
				return "{}";
			StringBuilder builder = new StringBuilder ();
			builder.Append ("{");
			for (int i = 0; i < array.Length; i++) {
				if (i > 0)
					builder.Append (", ");
				builder.Append (array.GetValue (i));
			}
			builder.Append ("}");
			return builder.ToString ();
		}
		
		public static string ListToString<T> (List<T> array)
		{
			if (array == null)
				return "null";
			if (array.Count == 0)
				return "{}";
			StringBuilder builder = new StringBuilder ();
			builder.Append ("{");
			for (int i = 0; i < array.Count; i++) {
				if (i > 0)
					builder.Append (", ");
				builder.Append (array [i]);
			}
			builder.Append ("}");
			return builder.ToString ();
		}
	}

	/// <summary>
	/// The per-user hashtable is the working store; _scores is a snapshot rebuilt from it by
	/// LoadScores and fed back into it by PostDeserialization.
	/// </summary>
	[XmlRoot ("Leaderboard")]
	public class XMLLeaderboard : ILeaderboard
	{
		/// <summary>
		/// The localUserScore setter copies into this object rather than replacing it.
		/// </summary>
		[XmlElement("LocalUserScore", typeof(XMLScore), IsNullable=true)]
		public XMLScore _localUserScore = new XMLScore ();
		
		[XmlArray("scores", IsNullable=true)]
		[XmlArrayItem("score", typeof(XMLScore))]
		public XMLScore[] _scores = new XMLScore[0];
		
		/// <summary>
		/// Maps user id to XMLScore; not serialized.
		/// </summary>
		[XmlIgnore]
		public Hashtable table = new Hashtable ();
		
		[XmlIgnore]
		private XMLSocialPlatform platform;

		[XmlIgnore]
		private string[] userFilter;
		
		/// <summary>
		/// Goes through the scores setter, which merges an empty array and so adds nothing to the
		/// table.
		/// </summary>
		public XMLLeaderboard ()
		{
			scores = new XMLScore[0];
		}
		
		public XMLLeaderboard (XMLSocialPlatform platform) : this()
		{
			this.platform = platform;
		}
		
		[XmlAttribute("Title")]
		public string title { get; set; }
		
		[XmlAttribute("Id")]
		public string id { get; set; }
		
		[XmlAttribute("TimeScope")]
		public TimeScope timeScope { get; set; }
		
		[XmlAttribute("UserScope")]
		public UserScope userScope { get; set; }
		
		[XmlIgnore]
		public IScore localUserScore {
			get { return _localUserScore; }
			set { _localUserScore.ReadFrom(value); }
		}
		
		[XmlElement("Range")]
		public Range range { get; set; }
		
		[XmlIgnore]
		public IScore[] scores {
			get { return _scores; }
			set { ReadFrom(value); }
		}
		
		[XmlIgnore]
		public bool loading { get; set; }
		
		[XmlIgnore]
		public uint maxRange {
			get {
				// A range from 1 with count 10 gives 11.
				return (uint)(range.from + range.count);
			}
		}

		/// <summary>
		/// Replaces _scores with the table's values, sorts them with ScoreComparer and numbers
		/// ranks from 1 in sorted order, so ranks are only current right after this call.
		/// </summary>
		public void LoadScores (Action<bool> callback)
		{
			int l = table.Count;
			// Clear scores
			_scores = new XMLScore[l];
			// Load all scores from table
			table.Values.CopyTo (scores, 0);
			// Sort scores
			ScoreComparer comparer = new ScoreComparer ();
			Array.Sort(scores, comparer);
			// Recalculate ranks for all
			for (int i = 0; i < l; i++) {
				(scores [i] as XMLScore).rank = i + 1;
			}
			if(callback != null)
				callback (true);
		}

		public void SetUserFilter (string[] userIDs)
		{
			this.userFilter = userIDs;
		}
		
		/// <summary>
		/// Returns the local score, creating one tagged with this board's id when it is null.
		/// </summary>
		public XMLScore GetOrCreateLocalScore ()
		{
			if (localUserScore == null) {
				localUserScore = new XMLScore (platform);
				localUserScore.leaderboardID = id;
			}
			return localUserScore as XMLScore;
		}
		
		/// <summary>
		/// Looks in the table first, then adopts the local score if its user id matches, and
		/// otherwise adds a fresh score, so each user has one table entry.
		/// </summary>
		public XMLScore GetOrCreateScore (string userId)
		{
			if (table.ContainsKey (userId)) {
				return table [userId] as XMLScore;
			}
			if (localUserScore != null && localUserScore.userID == userId) {
				table [userId] = localUserScore;
				return localUserScore as XMLScore;
			}
			XMLScore newScore = new XMLScore ();
			newScore.userID = userId;
			table [userId] = newScore;
			return newScore;
		}
				

		/// <summary>
		/// Same lookup without creating: an unknown user gives null, though a matching local score
		/// is still added to the table.
		/// </summary>
		public XMLScore GetScore (string userId)
		{
			if (table.ContainsKey (userId)) {
				return table [userId] as XMLScore;
			}
			if (localUserScore != null && localUserScore.userID == userId) {
				table [userId] = localUserScore;
				return localUserScore as XMLScore;
			}
			return null;
		}
		/// <summary>
		/// Keeps the higher value per user. The local id comes from the platform's user when a
		/// platform is set, else from the local score, and a report for that id is also copied into
		/// the local score.
		/// </summary>
		public void ReportScore (string userId, IScore newScore)
		{
			XMLScore score = GetOrCreateScore (userId);
			if (score.value < newScore.value) {
				score.ReadFrom (newScore);
			}
			string localUserId = string.Empty;
			if (this.localUserScore != null) {
				localUserId = this.localUserScore.userID;
			}
			if (this.platform != null) {
				localUserId = this.platform._localUser.id;
			}
			if (userId == localUserId) {
				
				if (this.localUserScore == null) {
					this.localUserScore = new XMLScore ();
				}
				(this.localUserScore as XMLScore).ReadFrom (newScore);
			}
		}
		
		/// <summary>
		/// Merges each score into the table by user id; a null array is ignored.
		/// </summary>
		public void ReadFrom (IScore[] scores)
		{
			if (scores != null) {
				foreach (IScore newScore in scores) {
					ReportScore (newScore.userID, newScore);
				}
			}
		}
		
		/// <summary>
		/// Copies the metadata and a copy of the other board's local score, then merges its scores
		/// into the existing table without clearing it.
		/// </summary>
		public void ReadFrom (ILeaderboard other)
		{
			id = other.id;
			loading = false;
			localUserScore = (other.localUserScore == null) ? null : XMLScore.CopyFrom (other.localUserScore);
			range = new Range (other.range.from, other.range.count);
			timeScope = other.timeScope;
			title = other.title;
			userScope = other.userScope;
			if (other.scores != null) {
				foreach (IScore newScore in other.scores) {
					ReportScore (newScore.userID, newScore);
				}
			}
		}

		/// <summary>
		/// Without a local score there is nothing to send, so it counts as reported.
		/// </summary>
		public bool IsReportedToRemote (int maskId)
		{
			if (localUserScore == null)
				return true;
			return (localUserScore as XMLScore).IsReportedToRemote (maskId);
		}
	
		public void ReportedToRemote (int maskId)
		{
			if (localUserScore == null)
				return;
			(localUserScore as XMLScore).ReportedToRemote (maskId);
		}
		
		public void PreSerialization ()
		{
			LoadScores(null);
		}
		
		/// <summary>
		/// Must run after XML deserialization: the table is reseeded from the local score and then
		/// from the score array, and a null array from the nullable element becomes empty.
		/// </summary>
		public void PostDeserialization ()
		{
			table.Clear ();
			if (localUserScore != null)
				table.Add (localUserScore.userID, localUserScore);
			
			if (scores != null) {
				foreach (IScore newScore in scores) {
					ReportScore (newScore.userID, newScore);
				}
			} else  {
				scores = new XMLScore[0];	
			}
		}
		
		/// <summary>
		/// Refreshes the score array first so the XML matches the table.
		/// </summary>
		public string Serialize ()
		{
			PreSerialization();
			StringBuilder stringBuilder = new StringBuilder ();
			using (XmlWriter writer = XmlWriter.Create(stringBuilder, XMLSocialPlatform.XML_WRITER_SETTINGS)) {
				XMLSocialPlatform.XML_SERIALIZER_XMLLEADERBOARD.Serialize (writer, this);
			}
			return stringBuilder.ToString();
		}
		
		/// <summary>
		/// Uses the shared serializer and rebuilds the table before returning.
		/// </summary>
		public static XMLLeaderboard Deserialize (string xml)
		{
			UTF8Encoding encoding = new UTF8Encoding ();
			byte[] getBytes = encoding.GetBytes (xml);
			MemoryStream xmlStream = new MemoryStream (getBytes);
			XMLLeaderboard newLeaderBoard = XMLSocialPlatform.XML_SERIALIZER_XMLLEADERBOARD.Deserialize (xmlStream) as XMLLeaderboard;
			newLeaderBoard.PostDeserialization();
			return newLeaderBoard;
		}
		
		public override string ToString ()
		{
			return "XMLLeaderboard title=" + title +
				", id=" + id +
				", localUserScore=" + (localUserScore == null ? "null" : localUserScore.ToString()) +
				", range=" + range.from + "-" + (range.from + range.count) +
				", timeScope=" + timeScope +
				", userScope=" + userScope +
				", scores=" + XMLSocialPlatform.ArrayToString(scores);
		}
	}
	
	[XmlRoot ("LocalUser")]
	public class XMLLocalUser : IUserProfile, ILocalUser
	{
		[XmlArray("Friends", IsNullable=true)]
		[XmlArrayItem("Friend", typeof(XMLUserProfile))]
		public XMLUserProfile[] _friends = new XMLUserProfile[0];
		
		/// <summary>
		/// New users start in the Playing state with no friends.
		/// </summary>
		public XMLLocalUser ()
		{
			state = UserState.Playing;
			friends = new IUserProfile[0];
		}
		
		public XMLLocalUser (string id) : this()
		{
			this.id = id;
		}

		public XMLLocalUser (string id, string username) : this(id)
		{
			this.userName = username;
		}
		
		/// <summary>
		/// Shared default profile; XMLSocialPlatform copies it instead of using it directly.
		/// </summary>
		public static XMLLocalUser DEFAULT = new XMLLocalUser ("You", "You");
		
		[XmlAttribute("Id")]
		public string id { get; set; }
		
		[XmlAttribute("UserName")]
		public string userName { get; set; }
		
		[XmlAttribute("IsFriend")]
		public bool isFriend { get; set; }
		
		[XmlAttribute("State")]
		public UserState state { get; set; }
		
		[XmlAttribute("Authenticated")]
		public bool authenticated { get; set; }
		
		[XmlIgnore]
		public IUserProfile[] friends {
			get { return _friends; }
			set { ReadFrom(value); }
		}
		
		[XmlAttribute("UnderAge")]
		public bool underage { get; set; }
		
		[XmlIgnore]
		public Texture2D image { get; set; }
		
		
		/// <summary>
		/// Offline sign-in always sets id and name to "You" and reports success.
		/// </summary>
		public void Authenticate (Action<bool> callback)
		{
			id = "You";
			userName = "You";
			if(callback != null)
				callback(true);
		}

		public void LoadFriends (Action<bool> callback)
		{
			if(callback != null)
				callback(true);
		}
		
		/// <summary>
		/// Copies profile fields only; the friend list is left as it is.
		/// </summary>
		public void ReadFrom (ILocalUser user)
		{
			authenticated = user.authenticated;
			id = user.id;
			image = user.image;
			isFriend = user.isFriend;
			state = user.state;
			underage = user.underage;
			userName = user.userName;
		}
		
		
		/// <summary>
		/// Replaces the friend array with fresh XMLUserProfile copies of each entry.
		/// </summary>
		public void ReadFrom (IUserProfile[] friends)
		{
			int l = friends.Length;
			_friends = new XMLUserProfile[l];
			for (int i = 0; i < l; i++) {
				XMLUserProfile profile = new XMLUserProfile ();
				profile.ReadFrom (friends [i]);
				_friends [i] = profile;
			}
		}
		
		/// <summary>
		/// Copies the same fields as ReadFrom into a new user, whose friend list stays empty.
		/// </summary>
		public static XMLLocalUser CopyOf (ILocalUser user)
		{
			XMLLocalUser xmlUser = new XMLLocalUser ();
			xmlUser.authenticated = user.authenticated;
			xmlUser.id = user.id;
			xmlUser.image = user.image;
			xmlUser.isFriend = user.isFriend;
			xmlUser.state = user.state;
			xmlUser.underage = user.underage;
			xmlUser.userName = user.userName;
			return xmlUser;
		}

		public override string ToString ()
		{
			return "XMLLocalUser id=" + id +
				", userName=" + userName +
				", isFriend=" + isFriend +
				", state=" + state +
				", authenticated=" + authenticated +
				", underage=" + underage +
				", friends=" + XMLSocialPlatform.ArrayToString(friends);
		}
	}
	
	public class SocialAPI
	{
		/// <summary>
		/// Contract for a sign-in service: sign in or out with an optional callback and query the
		/// signed-in state.
		/// </summary>
		public abstract class SocialService
		{
			public abstract void SignIn(Action<bool> callback=null);
			public abstract void SignOut(Action<bool> callback=null);
			public abstract bool IsSigned();
		}
	}
}
