using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZalriLio.SqlChangeset
{
	/// <summary>
	/// Information about the project currently open in source control.
	/// </summary>
	[Serializable]
	public class OpenProjectInfo : IXmlSerializable
	{
		/// <summary>
		/// If the name starts with a quoted part, only the text inside the quotes is used as the
		/// display path; otherwise the whole name is used.
		/// </summary>
		private static readonly Regex DecodeRegex = new Regex(@"^(?:""(?<path>.*?)"".*|(?<path>.*))$");
		private string _name;
		private string _path;
		private string _user;
		private string _localPath;

		/// <summary>
		/// The source control server specific path name.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// The path name to display on server.
		/// </summary>
		public string DisplayPath
		{
			get
			{
				return DecodeRegex.Match(_name).Groups["path"].Value;
			}
		}

		/// <summary>
		/// A shortened version of the path, typically consisting of the deepest directory to have it's name unique
		/// anywhere in source control, and any further sub-directories.
		/// </summary>
		public string Path
		{
			get
			{
				return _path;
			}
		}

		/// <summary>
		/// The user that has the source control project open (optional).
		/// </summary>
		public string User
		{
			get
			{
				return _user;
			}
		}

		/// <summary>
		/// The local path in the source control database.
		/// </summary>
		public string LocalPath
		{
			get
			{
				return _localPath;
			}
		}

		/// <summary>
		/// Use for serialization.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public OpenProjectInfo()
		{
			// User is left null here, matching a project with no user.
			_name = string.Empty;
			_path = string.Empty;
			_localPath = string.Empty;
		}

		/// <summary>
		/// Creates a new instance of a project info object.
		/// </summary>
		public OpenProjectInfo(string name, string path, string user, string localPath)
		{
			// path and user can be null if the project is closed.
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			if (localPath == null)
			{
				throw new ArgumentNullException("localPath");
			}

			_name = name;
			_path = path;
			_user = user;
			_localPath = localPath;
		}

		#region IXmlSerializable Members

		XmlSchema IXmlSerializable.GetSchema()
		{
			throw new NotSupportedException();
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// A missing attribute gives null, so these fields may be null after deserialization,
			// unlike after construction.
			_localPath = reader.GetAttribute("LocalPath");
			_name = reader.GetAttribute("Name");
			_path = reader.GetAttribute("Path");
			_user = reader.GetAttribute("User");
			// Moves past the element, so the caller reads on from what follows it.
			reader.Skip();
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("LocalPath", _localPath);
			writer.WriteAttributeString("Name", _name);
			writer.WriteAttributeString("Path", _path);
			// A null user is left out, so it reads back as null and not as empty text.
			if (_user != null)
			{
				writer.WriteAttributeString("User", _user);
			}
		}

		#endregion

		/// <summary>
		/// Compares this object to another.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as OpenProjectInfo;
			if (other == null)
			{
				return false;
			}

			// Equality includes User, but the hash code does not; equal objects still hash alike.
			return (
				_localPath == other._localPath &&
				_name == other._name &&
				_path == other._path &&
				_user == other._user);
		}

		/// <summary>
		/// Gets the hashcode for this object.
		/// </summary>
		public override int GetHashCode()
		{
			// Throws if any of these fields is null, which can happen after ReadXml.
			return _localPath.GetHashCode() ^ _name.GetHashCode() ^ _path.GetHashCode();
		}
	}
}
