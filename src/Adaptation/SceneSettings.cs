/*
 * A settings asset holding the list of scene aliases that SceneManager searches by alias string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.Adaptation
{
    [System.Serializable]
    public class SceneSettings: ScriptableObject
    {
        [SerializeField]
        [HideInInspector]
        private List<SceneAlias>            m_aliases = new List<SceneAlias>();

        public List<SceneAlias> Aliases
        { 
            get { return m_aliases; }
        }
    }
}
