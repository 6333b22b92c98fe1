/*
 * Holds the event configuration as a Unity asset: a list of events, each an ordered list of
 * actions. Each action has string key-value parameters and an ordered list of wrapper types naming
 * the providers to use. EventManager reads it through FindEvent and then, for each action,
 * FindParameter, and it reorders WrapperTypes at runtime when a provider fails. The nested classes
 * keep their data in serialized private fields, so the inspector and Unity's serializer fill them
 * in. Code only reads them through the properties or sets them through the constructors.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyvatix.WebServices;

namespace Cyvatix.Events
{
    /// <summary>
    /// Класс, предоставляет возможность логической настройки событий.
    /// </summary>
    public class EventSettings : ScriptableObject
    {
        /// <summary>
        /// Класс, предоставляет необходимый сеттер.
        /// </summary>
        [System.Serializable]
        public class Event
        {
            [SerializeField]
            private string m_name = string.Empty;

            /// <summary>
            /// List order is execution order: EventManager runs the actions one after another and
            /// treats the last as the end of the event.
            /// </summary>
            [SerializeField]
            private List<Action> m_actions = new List<Action>();

            public Event(string name, List<Action> actions)
            {
                Name = name;
                Actions = actions;
            }

            public string Name
            {
                get
                {
                    return m_name;
                }
                private set
                {
                    m_name = value;
                }
            }

            public List<Action> Actions
            {
                get
                {
                    return m_actions;
                }
                private set
                {
                    m_actions = value;
                }
            }
        }

        /// <summary>
        /// Класс, предоставляет необходимый сеттер.
        /// </summary>
        [System.Serializable]
        public class Parameter
        {
            [SerializeField]
            private string m_key = string.Empty;

            [SerializeField]
            private string m_value = string.Empty;

            public Parameter(string key, string value)
            {
                Key = key;
                Value = value;
            }

            public string Key
            {
                get
                {
                    return m_key;
                }
                private set
                {
                    m_key = value;
                }
            }

            public string Value
            {
                get
                {
                    return m_value;
                }
                private set
                {
                    m_value = value;
                }
            }
        }

        /// <summary>
        /// Класс, предоставляет необходимый сеттер.
        /// </summary>
        [System.Serializable]
        public class Action
        {
            [SerializeField]
            private int m_priority;

            [SerializeField]
            private string m_name = string.Empty;

            [SerializeField]
            private List<Parameter> m_parameters = new List<Parameter>();

            /// <summary>
            /// Only the first entry is used in a given run. The list order is the fallback order,
            /// and it changes at runtime when a provider fails.
            /// </summary>
            [SerializeField]
            private List<WrapperType> m_wrapperTypes = new List<WrapperType>();

            public Action(string name, int priority, List<Parameter> parameters, List<WrapperType> wrapperTypes)
            {
                Name = name;
                Priority = priority;
                Parameters = parameters;
                WrapperTypes = wrapperTypes;
            }

            public string Name
            {
                get
                {
                    return m_name;
                }
                private set
                {
                    m_name = value;
                }
            }

            public int Priority
            {
                get
                {
                    return m_priority;
                }
                private set
                {
                    m_priority = value;
                }
            }

            public List<Parameter> Parameters
            {
                get
                {
                    return m_parameters;
                }
                private set
                {
                    m_parameters = value;
                }
            }

            public List<WrapperType> WrapperTypes
            {
                get
                {
                    return m_wrapperTypes;
                }
                private set
                {
                    m_wrapperTypes = value;
                }
            }

            #region Public methods

            /// <summary>
            /// Returns the first parameter whose key matches exactly, or null when none does.
            /// Duplicate keys are allowed, but later ones are never found. The search runs over a
            /// copy made by ToArray, so the list itself is untouched.
            /// </summary>
            public Parameter FindParameter(string key)
            {
                return System.Array.Find(Parameters.ToArray(), parameter => parameter.Key == key);
            }

            #endregion
        }

        #region Variables

        [SerializeField]
        private List<Event> m_events = new List<Event>();

        #endregion

        #region Properties

        public List<Event> Events
        {
            get
            {
                return m_events;
            }
        }

        #endregion

        #region Public methods

        public Event FindEvent(string eventName)
        {
            // Same lookup by exact name, returning the first match or null. Event names must be
            // unique for later events with the same name to be reachable.
            return System.Array.Find(Events.ToArray(), e => e.Name == eventName);
        }

        #endregion
    }
}
