using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Cyvatix.Localization
{
	/// <summary>
	/// Project data container.
	/// </summary>
	[System.Serializable]
	public class Project
	{
		/// <summary>
		/// Keys container.
		/// </summary>
		private List<Key> m_keys = null;

		/// <summary>
		/// Projct constructor.
		/// </summary>
		public Project()
		{
			Groups = new GroupContainer();
			Languages = new List<string>();
		}

		/// <summary>
		/// Projct constructor.
		/// </summary>
		public Project (Project project)
		{
			// The group list is a new container, but the groups in it are the same objects as in
			// the source project.
			Groups = new GroupContainer();
			Groups.AddRange (project.Groups);
			Languages = new List<string> (project.Languages);
		}

		/// <summary>
		/// Gets or sets localization languages.
		/// </summary>
		[JsonProperty ("languages")]
		public List<string> Languages
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets data groups.
		/// </summary>
		[JsonProperty ("groups")]
		public GroupContainer Groups
		{
			get;
			set;
		}

		/// <summary>
		/// Gets project keys.
		/// </summary>
		[JsonIgnore]
		public List<Key> Keys
		{
			get
			{
				// The combined key list is built once; groups added later are not reflected in it.
				if (m_keys == null)
				{
					// Keys from all groups.
					m_keys = Groups.SelectMany (group => group.Keys).ToList();
				}

				return m_keys;
			}
		}
	}
}
