/*
 * Rotates a set of child banners, showing one at a time and switching every five seconds. Init,
 * run shortly after Start, collects each child except "vfx" as a banner and hides it. ShowNextItem
 * fades out the current banner, advances the index cyclically and lets ItemCallback fade in the
 * new one and show vfx. Both push tempTime five seconds ahead, which Update watches.
 */
using System.Collections.Generic;
using UnityEngine;

public class GarageBanner : MenuBaseScreen 
{
	public List<FadeTransition> banners = new List<FadeTransition>();
	GameObject vfx;
	float transitionTime = 5.0f;
	int index;
	int max_index = 0;
	float tempTime;

	private void Start () 
	{
		base.Start();
		tempTime = Time.time+transitionTime;
		Invoke("Init",0.1f);
	}

	private void Init()
	{
		// Example: four children with one named "vfx" leave three banners, so the index cycles 0,
		// 1, 2, 0.
		max_index = transform.childCount;
		for(int i=0;i<max_index;i++)
		{
			Transform child = transform.GetChild(i);
			if(child.name != "vfx")
			{
				FadeTransition item = child.GetComponent<FadeTransition>();
				item.Dectivate(null,true);
				banners.Add(item);
			}
			else
			{
				vfx = child.gameObject;
				vfx.SetActive(false);
			}
		}
		max_index = banners.Count;
		ShowNextItem();
	}

	private void Update () 
	{
		base.Update();
		if(!gameObject.activeInHierarchy) return;
		if(Time.time > tempTime)
		{
			ShowNextItem();
		}
	}

	private void ShowNextItem()
	{
		if(banners.Count == 0) return;

		if( banners[index] != null )
		{
			if(banners.Count > 1)
			{
				banners[index].Dectivate(ItemCallback,false);
				vfx.SetActive(false);
				tempTime = Time.time+transitionTime;
				index++;
				if(index>= max_index)
				{
					index = 0;
				}
			}
			else
			{
				vfx.SetActive(false);
				// With one banner, it is simply shown again on the next cycle.
				Invoke("ItemCallback",0);
			}
		}
		else	//for deleterian
		{
			// A destroyed banner is dropped and the rotation restarts from the first.
			banners.RemoveAt(index);
			max_index = banners.Count;
			index =0;
			vfx.SetActive(false);
			Invoke("ItemCallback",0);
		}
		//removing null values in this list
		if(banners.Count>0)
		{
			while(banners[index] == null)
			{
				banners.RemoveAt(index);
				max_index = banners.Count;
				index =0;
				if(banners.Count==0) break;
			}
		}
	}
	
	private void ItemCallback()
	{
		if(banners.Count == 0) return;

		if( banners[index] != null )
		{
			banners[index].gameObject.SetActive(true);
			banners[index].Activate(null,false);
		}
		
		if(banners.Count > 0)
		{
			vfx.SetActive(true);
		}
		tempTime = Time.time+transitionTime;
	}
}
