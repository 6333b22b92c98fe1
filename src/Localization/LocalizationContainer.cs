/*
 * Data classes for translated text read from JSON with Json.NET. A group has a name, a resource
 * type and keys; a key has a name, a length and one entry per language; each entry holds a
 * language and its value. The container classes are lists with indexers that return the first
 * matching element, or null when nothing matches.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;               // ComVisible
using Newtonsoft.Json;                              // JsonProperty

namespace Cyvatix.Localization
{

////////////////////////////////////////////////////////////////////////////////////////////////////////////

[System.Serializable]
public class Group
{
    #region Constructors

    /// <summary>
    /// Json.NET builds the object through this constructor and then sets only the properties found
    /// in the JSON. Missing fields therefore keep these defaults instead of being null.
    /// </summary>
    public Group()
    {
        Name = string.Empty;
        Type = ResourceType.TEXT;
        Keys = new KeyContainer();
    }

    #endregion

	#region Properties

    [JsonProperty("name")]
    public string       Name { get; set; }

    [JsonProperty("type"), JsonConverter(typeof(ResourceTypeEnumConverter))]
    public ResourceType Type { get; set; }

    [JsonProperty("keys")]
    public KeyContainer Keys { get; set; }

	#endregion
}

[ComVisible(false)]
[System.Serializable]
public class GroupContainer : List<Group>
{
	#region Indexer

	public Group this[string groupName, ResourceType type]
	{
		// Both name and type must match, so the same group name can exist once for each resource
		// type.
		get { return this.FirstOrDefault(group => group.Name == groupName && group.Type == type); }
	}

	#endregion
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////

[System.Serializable]
public class Key
{
    #region Constructors

    public Key()
    {
        Name = string.Empty;
        Data = new KeyDataContainer();
    }

    #endregion

	#region Properties

    [JsonProperty("name")]
    public string           Name   { get; set; }

    [JsonProperty("length")]
    public int              Length { get; set; }

    [JsonProperty("data")]
    public KeyDataContainer Data   { get; set; }

	#endregion
}

[ComVisible(false)]
[System.Serializable]
public class KeyContainer : List<Key>
{
	#region Indexer

	public Key this[string keyName]
	{
		get { return this.FirstOrDefault(key => key.Name == keyName); }
	}

	#endregion
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////

[System.Serializable]
public class KeyData
{
    #region Constructors

    /// <summary>
    /// Language has no default and stays null unless the JSON supplies it.
    /// </summary>
    public KeyData()
    {
        Value = string.Empty;
    }

    #endregion

	#region Properties

    [JsonProperty("language")]
    public string Language { get; set; }

    [JsonProperty("value")]
    public string Value    { get; set; }

	#endregion
}

[ComVisible(false)]
[System.Serializable]
public class KeyDataContainer : List<KeyData>
{
	#region Indexer

	public KeyData this[string language]
	{
		// Compares language strings exactly and case-sensitively. A missing translation gives
		// null, not an empty value.
		get { return this.FirstOrDefault(keyData => keyData.Language == language); }
	}

	#endregion
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////
