using UnityEngine;

namespace Cyvatix.Profiles
{
  /// <summary>
  /// A named profile value kept as a component of the manager or of a profile; its converter
  /// writes and reads it under its Name.
  /// </summary>
  public abstract class FieldBase : MonoBehaviour
  {
    #region SERIALIZE FIELDS
    [SerializeField]
    private string m_name;
    #endregion

    #region PROPERTIES
    public string Name
    {
      get { return m_name; }
    }
    #endregion

    public abstract FieldBaseConverter GetConverter();
  }
}
