// Stand-in for the EZ GUI kit: UIScrollList, an ordered list of items with a scroll position 0..1
using System;
using System.Collections.Generic;
using UnityEngine;

[KitComponent]
public class UIScrollList : MonoBehaviour
{
	List<UIListItemContainer> m_items = new List<UIListItemContainer>();
	float m_scrollPos;

	public int Count
	{
		get { return m_items.Count; }
	}

	public float ScrollPosition
	{
		get { return m_scrollPos; }
	}

	// The item becomes a child of the list, as EZ GUI parents it under the list.
	public void AddItem(GameObject itemGO)
	{
		UIListItemContainer item = itemGO.GetComponent<UIListItemContainer>();
		if (item == null)
			item = itemGO.AddComponent<UIListItemContainer>();
		itemGO.transform.parent = transform;
		m_items.Add(item);
	}

	public UIListItemContainer GetItem(int index)
	{
		return m_items[index];
	}

	// Laying the items out needs their art sizes, which are not here; the order is kept by the list.
	public void PositionItems()
	{
	}

	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (UIListItemContainer item in m_items)
				Destroy(item.gameObject);
		m_items.Clear();
	}

	public void ScrollListTo(float pos)
	{
		m_scrollPos = Math.Clamp(pos, 0f, 1f);
	}

	public void ScrollToItem(UIListItemContainer item, float scrollTime)
	{
		int i = m_items.IndexOf(item);
		if (i >= 0)
			m_scrollPos = m_items.Count > 1 ? i / (float)(m_items.Count - 1) : 0f;
	}
}
