// Stand-in for the LoopScrollRect package (namespace UnityEngine.UI, as the package puts it): a list
// that makes its cells from a prefab (prefabSource.prefabName, taken through SG.ResourceManager's
// pool), fills each through the data source (by default SendMessage("ScrollCellIndex", index) on the
// cell, as the package does) and returns unused cells to the pool. Nothing is drawn, so no cell is
// off screen: a refill makes a cell for every index below totalCount.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;
        public int poolSize = 5;
        bool inited;

        public virtual GameObject GetObject()
        {
            if (!inited) { SG.ResourceManager.Instance.InitPool(prefabName, poolSize); inited = true; }
            return SG.ResourceManager.Instance.GetObjectFromPool(prefabName);
        }

        public virtual void ReturnObject(Transform go)
        {
            go.SendMessage("ScrollCellReturn", null, SendMessageOptions.DontRequireReceiver);
            SG.ResourceManager.Instance.ReturnObjectToPool(go.gameObject);
        }
    }

    public abstract class LoopScrollDataSource
    {
        public abstract void ProvideData(Transform transform, int idx);
    }

    public class LoopScrollSendIndexSource : LoopScrollDataSource
    {
        public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();
        public override void ProvideData(Transform transform, int idx) { transform.SendMessage("ScrollCellIndex", idx); }
    }

    public abstract class LoopScrollRect : MonoBehaviour
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        public LoopScrollDataSource dataSource = LoopScrollSendIndexSource.Instance;
        public int totalCount;
        /// <summary>Where the cells go; the "Content" child when the scene set none.</summary>
        public RectTransform content;

        readonly List<Transform> cells = new List<Transform>();
        int itemTypeStart;
        float vertical = 1f, horizontal;

        RectTransform Content
        {
            get
            {
                if (content == null) content = (RectTransform)transform.Find("Content");
                return content;
            }
        }

        /// <summary>1 is the top of the list, 0 its bottom.</summary>
        public float verticalNormalizedPosition { get { return vertical; } set { vertical = Mathf.Clamp01(value); } }
        /// <summary>0 is the left end of the list, 1 its right end.</summary>
        public float horizontalNormalizedPosition { get { return horizontal; } set { horizontal = Mathf.Clamp01(value); } }

        /// <summary>Returns every cell to the pool.</summary>
        public void ClearCells()
        {
            itemTypeStart = 0;
            foreach (Transform cell in cells.ToArray()) ReturnCell(cell);
            cells.Clear();
        }

        /// <summary>Remakes the cells from the given index on, from the top of the list.</summary>
        public void RefillCells(int offset = 0)
        {
            ClearCells();
            itemTypeStart = totalCount <= 0 ? 0 : Mathf.Clamp(offset, 0, totalCount - 1);
            vertical = 1f; horizontal = 0f;
            Fill();
        }

        /// <summary>Fills the cells again in place: keeps the ones still in range, adds or returns the rest.</summary>
        public void RefreshCells()
        {
            cells.RemoveAll(c => c == null);
            int wanted = Math.Max(0, totalCount - itemTypeStart);
            while (cells.Count > wanted) { ReturnCell(cells[cells.Count - 1]); cells.RemoveAt(cells.Count - 1); }
            Fill();
        }

        void Fill()
        {
            for (int i = 0; i < cells.Count; i++) dataSource.ProvideData(cells[i], itemTypeStart + i);
            for (int idx = itemTypeStart + cells.Count; idx < totalCount; idx++)
            {
                GameObject go = prefabSource.GetObject();
                if (go == null) break;
                Transform cell = go.transform;
                cell.SetParent(Content, false);
                cell.SetAsLastSibling();
                cells.Add(cell);
                dataSource.ProvideData(cell, idx);
            }
        }

        void ReturnCell(Transform cell)
        {
            if (cell != null) prefabSource.ReturnObject(cell);
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect { }
}
