// Stand-in for the SuperScrollView package's LoopListView2: a list on a ScrollRect that asks the
// code's callback for the item at each index (InitListView, SetListItemCount, RefreshAllShownItem),
// makes items from named prefabs (NewListViewItem) and keeps used ones in a pool per prefab for reuse.
// Nothing is drawn, so no item is off screen: every index below the item count is shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    [Serializable]
    public class ItemPrefabConfData
    {
        public GameObject mItemPrefab;
    }

    public class LoopListView2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>The item prefabs a scene gives the list; a name no entry has gets a blank prefab.</summary>
        public List<ItemPrefabConfData> mItemPrefabDataList = new List<ItemPrefabConfData>();

        public Action mOnBeginDragAction;
        public Action mOnDragingAction;
        public Action mOnEndDragAction;

        Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
        List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        Dictionary<string, List<LoopListViewItem2>> pools = new Dictionary<string, List<LoopListViewItem2>>();
        Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        int itemTotalCount;

        public bool mListViewInited { get; private set; }
        public int ShownItemCount { get { return shown.Count; } }
        public ScrollRect ScrollRect { get { return GetComponent<ScrollRect>(); } }

        RectTransform Content
        {
            get
            {
                ScrollRect sr = ScrollRect;
                if (sr.content == null) sr.content = (RectTransform)transform.Find("Viewport/Content");
                return sr.content;
            }
        }

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            if (mListViewInited) { Debug.LogError("LoopListView2.InitListView method can be called only once."); return; }
            mListViewInited = true;
            this.onGetItemByIndex = onGetItemByIndex;
            this.itemTotalCount = itemTotalCount;
            Rebuild();
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            if (!pools.TryGetValue(itemPrefabName, out var pool)) pools[itemPrefabName] = pool = new List<LoopListViewItem2>();
            LoopListViewItem2 item = null;
            while (pool.Count > 0 && item == null) { item = pool[pool.Count - 1]; pool.RemoveAt(pool.Count - 1); }
            if (item == null)
            {
                GameObject prefab = Prefab(itemPrefabName);
                GameObject go = Instantiate(prefab, Content, false);
                item = go.GetComponent<LoopListViewItem2>();
                item.ItemPrefabName = itemPrefabName;
                item.ParentListView = this;
            }
            item.transform.SetParent(Content, false);
            item.gameObject.SetActive(true);
            return item;
        }

        /// <summary>Changes the item count and asks for the shown items again.</summary>
        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            if (itemCount == itemTotalCount && !resetPos) return;
            itemTotalCount = itemCount;
            if (mListViewInited) Rebuild();
        }

        /// <summary>Returns every shown item to its pool and asks the callback for each index again.</summary>
        public void RefreshAllShownItem()
        {
            if (mListViewInited) Rebuild();
        }

        public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex)
        {
            return shown.Find(i => i != null && i.ItemIndex == itemIndex);
        }

        /// <summary>Every item is shown, so moving the panel only puts the content back at its start.</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            if (!mListViewInited) return;
            Content.anchoredPosition = Vector2.zero;
        }

        /// <summary>Lays the shown items out again after one of them changed its size.</summary>
        public void OnItemSizeChanged(int itemIndex) { Layout(); }

        public void OnBeginDrag(PointerEventData eventData) { mOnBeginDragAction?.Invoke(); }
        public void OnDrag(PointerEventData eventData) { mOnDragingAction?.Invoke(); }
        public void OnEndDrag(PointerEventData eventData) { mOnEndDragAction?.Invoke(); }

        GameObject Prefab(string name)
        {
            if (prefabs.TryGetValue(name, out GameObject p) && p != null) return p;
            foreach (ItemPrefabConfData d in mItemPrefabDataList)
                if (d != null && d.mItemPrefab != null && d.mItemPrefab.name == name) p = d.mItemPrefab;
            if (p == null)
            {
                p = new GameObject(name);
                p.SetActive(false);
                p.transform.SetParent(transform, false);
            }
            if (p.activeSelf) p.SetActive(false);
            prefabs[name] = p;
            return p;
        }

        void Recycle(LoopListViewItem2 item)
        {
            if (item == null) return;
            item.gameObject.SetActive(false);
            if (!pools.TryGetValue(item.ItemPrefabName, out var pool)) pools[item.ItemPrefabName] = pool = new List<LoopListViewItem2>();
            pool.Add(item);
        }

        void Rebuild()
        {
            foreach (LoopListViewItem2 item in shown) Recycle(item);
            shown.Clear();
            for (int index = 0; index < itemTotalCount; index++)
            {
                LoopListViewItem2 item = onGetItemByIndex(this, index);
                if (item == null) continue;
                item.ItemIndex = index;
                item.transform.SetAsLastSibling();
                shown.Add(item);
            }
            Layout();
        }

        void Layout()
        {
            float y = 0f;
            foreach (LoopListViewItem2 item in shown)
            {
                if (item == null) continue;
                RectTransform rt = item.CachedRectTransform;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -y);
                y += rt.rect.height;
            }
            RectTransform content = Content;
            content.sizeDelta = new Vector2(content.sizeDelta.x, y);
        }
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public int ItemIndex { get; internal set; } = -1;
        public bool IsInitHandlerCalled { get; set; }
        public string ItemPrefabName { get; internal set; }
        public LoopListView2 ParentListView { get; internal set; }
        public RectTransform CachedRectTransform { get { return (RectTransform)transform; } }
    }

    public enum LoadingTipStatus { None, WaitRelease, WaitLoad, Loaded }
}
