using System;
using UnityEngine;

/// <summary>
/// Pages the league map horizontally: ScrollMapToPage goes to a page (pages count from 1, five
/// league levels each) and raises PageIndexChanged with the page shown.
/// </summary>
public class MapScroller : MonoBehaviour
{
    public event Action<int> PageIndexChanged;

    public void ScrollMapToPage(int page)
    {
        if (PageIndexChanged != null)
        {
            PageIndexChanged(page);
        }
    }
}
