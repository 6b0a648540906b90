// Stand-in for the EZ GUI kit: UIScrollList, an ordered list of items
using System.Collections.Generic;
using UnityEngine;

[KitComponent]
public class UIScrollList : MonoBehaviour
{
	List<UIListItemContainer> m_items = new List<UIListItemContainer>();

	public int Count
	{
		get { return m_items.Count; }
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

	// Scrolling only moves what is drawn; nothing reads the scroll position here.
	public void ScrollListTo(float pos)
	{
	}

	public void ScrollToItem(UIListItemContainer item, float scrollTime)
	{
	}
}
