/*
 * Implements Unity's social-platform interfaces IAchievementDescription, IAchievement, IScore and
 * IUserProfile as plain classes whose properties map to XML attributes, so XmlSerializer can write
 * and read them. Each class has ReadFrom, which copies fields from any implementation of its
 * interface. Achievements and scores also carry a reportedToRemote bit mask, which is copied only
 * when the source is the same XML class. XMLAchievement turns itself into and back from a string
 * using a serializer and writer settings held as statics on XMLSocialPlatform. XMLScore passes
 * ReportScore to its platform when it was given one, and ScoreComparer orders scores by value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Describes one achievement; its attribute-mapped properties let XmlSerializer round-trip it,
	/// and ReadFrom fills it from any other IAchievementDescription.
	/// </summary>
	[XmlRoot("AchievementDescription")]
	public class XMLAchievementDescription : IAchievementDescription
	{
		[XmlAttribute("Id")]
		public string id{
			get;
			set;
		}
		[XmlAttribute("Title")]
		public string title{
			get;
			set;
		}
		[XmlAttribute("Points")]
		public int points{
			get;
			set;
		}
		[XmlAttribute("Hidden")]
		public bool hidden{
			get;
			set;
		}
		[XmlAttribute("AchievedDescription")]
		public string achievedDescription{
			get;
			set;
		}
		[XmlAttribute("UnachievedDescription")]
		public string unachievedDescription{
			get;
			set;
		}
		/// <summary>
		/// Excluded from XML, so the texture exists only in memory; ReadFrom is the only shown code
		/// that sets it.
		/// </summary>
		[XmlIgnore]
		public UnityEngine.Texture2D image{
			get;
			set;
		}

		/// <summary>
		/// Copies every interface property, including the image reference, so afterwards this
		/// object and the source point at the same texture.
		/// </summary>
		public void ReadFrom(IAchievementDescription other)
		{
			this.id = other.id;
			this.title = other.title;
			this.points = other.points;
			this.hidden = other.hidden;
			this.achievedDescription = other.achievedDescription;
			this.unachievedDescription = other.unachievedDescription;
			this.image = other.image;
		}

		public override string ToString ()
		{
			return "XMLAchievementDescription id=" + id
				+ ", achievedDescription=" + achievedDescription + ", hidden=" + hidden
				+ ", points=" + points
				+ ", title=" + title + ", unachievedDescription=" + unachievedDescription;
		}
	}

	[XmlRoot("Achievement")]
	public class XMLAchievement : IAchievement
	{
		[XmlIgnore]
		private XMLSocialPlatform platform;
		
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor; achievements built this way have
		/// no platform.
		/// </summary>
		public XMLAchievement() {}
		public XMLAchievement(XMLSocialPlatform platform) {
			this.platform = platform;
		}

		[XmlAttribute("Id")]
		public string id{
			get;
			set;
		}
		[XmlAttribute("Date")]
		public DateTime lastReportedDate{
			get;
			set;
		}
		[XmlAttribute("PercentCompleted")]
		public double percentCompleted{
			get;
			set;
		}
		[XmlAttribute("Hidden")]
		public bool hidden{
			get;
			set;
		}
		/// <summary>
		/// Derived and not serialized: 100.0 or more counts as done, so 99.9 is not complete while
		/// 100 and 150 are.
		/// </summary>
		[XmlIgnore]
		public bool completed{
			get{
				return percentCompleted >= 100.0;
			}
		}
		/// <summary>
		/// Bit mask with one bit per maskId passed to ReportedToRemote; it is stored as a plain
		/// integer attribute.
		/// </summary>
		[XmlAttribute("ReportedToRemote")]
		public int reportedToRemote{
			get;
			set;
		}

		public void ReportProgress (Action<bool> callback)
		{
			// This functionality is fake.
			callback(true);
		}
		/// <summary>
		/// True only when every bit of maskId is set. With reportedToRemote 5 (binary 101), maskId
		/// 4 gives true and maskId 6 gives false because 5 &amp; 6 is 4; maskId 0 always gives
		/// true.
		/// </summary>
		public bool IsReportedToRemote(int maskId) {
			return ((reportedToRemote & maskId) == maskId);
		}
		/// <summary>
		/// Sets bits and never clears them, so a target stays marked once it has been marked.
		/// </summary>
		public void ReportedToRemote(int maskId) {
			reportedToRemote |= maskId;
		}

		public void ReadFrom(IAchievement other)
		{
			hidden = other.hidden;
			id = other.id;
			lastReportedDate = other.lastReportedDate;
			percentCompleted = other.percentCompleted;
			// Only another XMLAchievement carries a mask; copying from a different IAchievement
			// leaves this object's current mask unchanged.
			if(other is XMLAchievement){
				reportedToRemote = ((XMLAchievement)other).reportedToRemote;
			}
		}

		public string Serialize()
		{
			StringBuilder sb = new StringBuilder();
			// The using block disposes the writer before sb is read, so all buffered output is
			// flushed into the builder.
			using (XmlWriter stringWriter = XmlWriter.Create(sb, XMLSocialPlatform.XML_WRITER_SETTINGS))
			{
				XMLSocialPlatform.XML_SERIALIZER_XMLACHIEVEMENT.Serialize(stringWriter, this);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Parses XML of the form Serialize produces; the string is encoded to UTF-8 bytes and read
		/// through a memory stream.
		/// </summary>
		public static XMLAchievement Deserialize(string xml)
		{
			UTF8Encoding c = new UTF8Encoding();
			byte[] data = c.GetBytes(xml);
			MemoryStream reader = new MemoryStream(data);
			XmlReaderSettings settings = new XmlReaderSettings();
			// A null resolver stops the reader from fetching external resources that the document
			// refers to.
			settings.XmlResolver = null;
			XMLAchievement achievement;
			using (XmlReader xmlReader = XmlReader.Create(reader, settings))
			{
				// XML that is malformed or has the wrong root element makes XmlSerializer throw
				// rather than return null.
				achievement = XMLSocialPlatform.XML_SERIALIZER_XMLACHIEVEMENT.Deserialize(xmlReader) as XMLAchievement;
			}
			return achievement;
		}

		public override string ToString ()
		{
			return "XMLAchievement id=" + id
			+ ", percentCompleted=" + percentCompleted + ", hidden=" + hidden
				+ ", lastReportedDate=" + lastReportedDate
				+ ", reportedRemote=" + reportedToRemote;
		}
	}

	[XmlRoot("Score")]
	public class XMLScore : IScore
	{
		[XmlIgnore]
		private XMLSocialPlatform platform;
		
		/// <summary>
		/// Empty strings keep the serialized attributes and ToString free of nulls; the platform
		/// constructor does not set them, so there the three strings stay null.
		/// </summary>
		public XMLScore () {
			userID = string.Empty;
			formattedValue = string.Empty;
			leaderboardID = string.Empty;
		}
		public XMLScore(XMLSocialPlatform platform) {
			this.platform = platform;
		}

		[XmlAttribute("Value")]
		public long value { get; set; }

		[XmlAttribute("UserId")]
		public string userID { get; set; }

		[XmlAttribute("Date")]
		public DateTime date { get; set; }

		[XmlAttribute("FormattedValue")]
		public string formattedValue { get; set; }

		[XmlAttribute("LeaderboardId")]
		public string leaderboardID { get; set; }

		/// <summary>
		/// Rank is not written to XML and is kept only in memory.
		/// </summary>
		[XmlIgnore]
		public int rank { get; set; }
		
		[XmlAttribute("ReportedToRemote")]
		public int reportedToRemote{
			get;
			set;
		}
		
		public bool IsReportedToRemote(int maskId) {
			return ((reportedToRemote & maskId) == maskId);
		}
		public void ReportedToRemote(int maskId) {
			reportedToRemote |= maskId;
		}

		/// <summary>
		/// With a platform, the value, leaderboardID and callback go to platform.ReportScore, and
		/// the callback is then also invoked here with true. Without a platform, the callback is
		/// invoked once with false. A null callback is handed on unchanged to the platform call.
		/// </summary>
		public void ReportScore (Action<bool> callback)
		{
			if(platform != null){
				platform.ReportScore(value, leaderboardID, callback);
			}
			if(callback != null){
				callback(platform != null);
			}
		}

		public override string ToString ()
		{
			return "XMLScore value=" + value + ", date=" + date + ", formattedValue=" + formattedValue
				+ ", rank=" + rank + ", userID=" + userID
				+ ", reportedToRemote=" + reportedToRemote;
		}

		public void ReadFrom(IScore score)
		{
			value = score.value;
			userID = score.userID;
			date = score.date;
			formattedValue = score.formattedValue;
			leaderboardID = score.leaderboardID;
			rank = score.rank;
			if(score is XMLScore){
				reportedToRemote = ((XMLScore)score).reportedToRemote;
			}
		}

		/// <summary>
		/// An XMLScore argument comes back as the same instance, not a copy, so changes to the
		/// result also change the argument; other scores are copied, and null stays null.
		/// </summary>
		public static XMLScore GetOrCreateFrom(IScore score)
		{
			if(score == null){
				return null;
			}
			if(score is XMLScore){
				return (XMLScore)score;
			}
			return CopyFrom(score);
		}

		/// <summary>
		/// Unlike GetOrCreateFrom, a null argument yields a fresh score with empty strings and
		/// value 0 instead of null.
		/// </summary>
		public static XMLScore CopyFrom(IScore score)
		{
			var copy = new XMLScore();
			if (score != null)
			{
				copy.date = score.date;
				copy.formattedValue = score.formattedValue;
				copy.leaderboardID = score.leaderboardID;
				copy.rank = score.rank;
				copy.userID = score.userID;
				copy.value = score.value;
				if(score is XMLScore){
					copy.reportedToRemote = ((XMLScore)score).reportedToRemote;
				}
			}
			return copy;
		}
	}
	
	/// <summary>
	/// Orders scores ascending by value, so sorting puts the lowest value first; equal values
	/// compare as 0 whatever their dates or users.
	/// </summary>
	class ScoreComparer : IComparer<IScore>
	{
		public ScoreComparer ()
		{
		}

		public int Compare (IScore x, IScore y)
		{
			if(x.value == y.value){
				return 0;
			}
			if(x.value < y.value){
				return -1;
			}
			return 1;
		}
	}

	[XmlRoot("UserProfile")]
	public class XMLUserProfile : IUserProfile
	{
		[XmlAttribute("Id")]
		public string id{
			get;
			set;
		}
		[XmlAttribute("UserName")]
		public string userName{
			get;
			set;
		}
		[XmlIgnore]
		public UnityEngine.Texture2D image{
			get;
			set;
		}
		[XmlAttribute("IsFriend")]
		public bool isFriend{
			get;
			set;
		}
		/// <summary>
		/// XmlSerializer writes the enum as its member name.
		/// </summary>
		[XmlAttribute("State")]
		public UserState state{
			get;
			set;
		}

		public void ReadFrom(IUserProfile other)
		{
			this.id = other.id;
			this.userName = other.userName;
			this.image = other.image;
			this.isFriend = other.isFriend;
			this.state = other.state;
		}

		public override string ToString ()
		{
			return "XMLUserProfile userName=" + userName + ", id=" + id
				+ ", isFriend=" + isFriend + ", state=" + state;
		}
	}
}
