/*
 * Tracks UiItem components under this object in a lazily built cache; adding reparents an item
 * here, while removing, deleting and clearing detach or destroy items; each rebuilds the cache.
 */
using UnityEngine;

namespace Cyvatix.UI
{
    public class UiContainer : MonoBehaviour
    {
        protected UiItem[] m_items;

        public UiContainer()
        {
        
        }
    
        public int Size{get{return Items.Length;}}
    
        public UiItem[] Items
        {
            get
            {
                // Filled on first read, so m_items is set once Items or Size has been read.
                if(m_items == null)
                {
                    RefreshItems();
                }
                return m_items;
            }
        }

        public virtual bool Init()
        {
            return true;
        }
        
        public virtual void AddItem(UiItem item)
        {
            if(item != null)
            {
                // False keeps the item's local position, rotation and scale.
                item.transform.SetParent(transform, false);
                RefreshItems();
            }
        }
        
        public virtual void Clear()
        {
            foreach(var item in Items)
            {
                // Immediate destruction lets the refresh below find none of them.
                GameObject.DestroyImmediate(item.gameObject);
            }
            RefreshItems();
        }
        
        public virtual bool DeleteItem(int index)
        {
            UiItem item = RemoveItem(index);
            if(item == null)
            {
                return false;
            }
            GameObject.DestroyObject(item.gameObject);
            return true;
        }
        
        public virtual UiItem RemoveItem(int index)
        {
            // Reading Size fills m_items first; with three items only indices 0 to 2 pass.
            if (index < Size && index >= 0)
            {
                UiItem retVal = m_items[index];
                // Detaching first keeps the item out of the rebuilt array, even though
                // DeleteItem's destruction is deferred.
                retVal.transform.SetParent(null);
                RefreshItems();
                return retVal;
            }
            return null;
        }
        
        public virtual void Show()
        {
            this.gameObject.SetActive(true);
        }
        
        public virtual void Hide()
        {
            this.gameObject.SetActive(false);
        }
        
        protected virtual void Awake()
        {
            Init();
        }
        
        protected virtual void RefreshItems()
        {
            m_items = GetComponentsInChildren<UiItem>();
        }
    }
}
