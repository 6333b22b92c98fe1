/*
 * A profile field tracking a tutorial: an overall finished flag plus a list of named steps, each
 * with its own finished flag. OnChange passes the whole tutorial and fires when IsOver changes or
 * when Steps is given a different list. Steps themselves have no events, so editing a step or
 * adding to the existing list raises nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyvatix.Profiles
{
  [JsonConverter(typeof(FieldTutorialConverter))]
  public class FieldTutorial : FieldBase
  {
    [System.Serializable]
    public class FieldTutorialStep
    {
      [SerializeField]
      private bool m_isOver;
      [SerializeField]
      private string m_name = string.Empty;

      public FieldTutorialStep()
      {
      }

      public string Name
      {
        set { m_name = value; }
        get { return m_name; }
      }

      public bool IsOver
      {
        set
        {
          m_isOver = value;
        }

        get { return m_isOver; }
      }
    }
  
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class FieldTutorialEvent : UnityEvent<FieldTutorial> { };

    #region SERIALIZE FIELDS
    [SerializeField]
    private bool m_isOver;

    [SerializeField]
    private List<FieldTutorialStep> m_steps = new List<FieldTutorialStep>();
    #endregion

    #region EVENTS
    public FieldTutorialEvent OnChange = new FieldTutorialEvent();
    #endregion

    public FieldTutorial()
    {
    }

    #region PROPERTIES
    public bool IsOver
    {
      set
      {
        if(m_isOver != value)
        {
          m_isOver = value;
          OnChange.Invoke(this);
        }
      }
      get { return m_isOver; }
    }

    public List<FieldTutorialStep> Steps
    {
      set
      {
        // This compares list references, not contents: assigning a new list with identical steps
        // still raises OnChange.
        if(m_steps != value)
        {
          m_steps = value;
          OnChange.Invoke(this);
        }
      }
      get { return m_steps; }
    }
    #endregion

    #region FieldBase FUNCTIONS
    public override FieldBaseConverter GetConverter()
    {
      return new FieldTutorialConverter();
    }
    #endregion
  }
}
