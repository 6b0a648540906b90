/*
 * Keeps a growing pool of inactive copies of one audio-playing prefab under a shared parent, hands
 * them out and takes them back. nextFree activates a free copy, or makes a new one when none is
 * free. The free methods stop and reset copies and deactivate them. They select copies by clip
 * name, by tag or by whether the clip has finished. Being active is the only marker of "in use".
 * Every take or release raises onObjectRecylerChanged with the free count and the total.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ObjectRecycler
{
    /// <summary>
    /// Every copy ever made stays in this list, and it never shrinks; the active flag alone
    /// separates busy copies from free ones.
    /// </summary>
    List<GameObject> objectList;
    GameObject objectToRecycle;
    Transform parentNode;
	
    /// <summary>
    /// Receives the number of inactive copies first and the size of the whole pool second.
    /// </summary>
    public delegate void ObjectRecylerChangedEventHandler(int available, int total);
    public event ObjectRecylerChangedEventHandler onObjectRecylerChanged;
	
	public ObjectRecycler(GameObject go, int totalObjectsAtStart, Transform parentTranform)
	{
		 objectList = new List<GameObject>(totalObjectsAtStart);
		objectToRecycle= go;
		parentNode=parentTranform;
		// Pre-warms the pool so that early requests need no instantiation; these copies start
		// inactive and raise no event.
		for (int i = 0; i < totalObjectsAtStart; i++)
        {
			GameObject newObject = GameObject.Instantiate(go) as GameObject;
			newObject.transform.parent=parentNode;
			newObject.gameObject.active=false;
			objectList.Add(newObject);
		}
	}
	public GameObject getRunningInstanceByClipName (string clipName)
  {
    // Returns the first active copy whose AudioSource clip has this name, or null when none
    // matches.
    GameObject result = objectList.Where(item => item.active && item.GetComponent<AudioSource>().clip.name== clipName).FirstOrDefault();

     if (result != null)
        {
            return result;
        }

    return null;
  }
  public GameObject nextFree
  {
      get
      {
        // Takes the first inactive copy in list order.
        GameObject result = objectList.Where(item => !item.active).FirstOrDefault();

        // The pool grows instead of failing. For example, with 3 copies all active, a fourth is
        // made, and the event reports 0 free of 4.
        if (result == null)
        {
            result = GameObject.Instantiate(objectToRecycle) as GameObject;
			result.transform.parent=parentNode;
            objectList.Add(result);
        }

        result.active = true;
        fireRecyledEvent();
			
		return result;
      }
  }

  /// <summary>
  /// Releases only the active copies whose sound has finished, so clips still playing are left
  /// alone.
  /// </summary>
  public void AutoReleaseAll()
  {
	  IEnumerable<GameObject> itemsToStop=objectList.Where(item => item.active==true);
        if (itemsToStop != null)
        {
            foreach (var item in itemsToStop)
            {
                if (!item.GetComponent<AudioSource>().isPlaying)
                {
                    freeObject(item);
                }
            }
        }
  }
  /// <summary>
  /// Resets the loop, volume and clip so that the next user of this copy gets a blank AudioSource.
  /// It does not call Stop, so the callers below stop first.
  /// </summary>
  public void freeObject(GameObject objectToFree)
  {
      objectToFree.GetComponent<AudioSource>().loop=false;
      objectToFree.GetComponent<AudioSource>().playOnAwake=false;
      objectToFree.GetComponent<AudioSource>().volume=0;
      objectToFree.GetComponent<AudioSource>().clip=null;
      // The tag is cleared because freeWithTag and ChangeVolumeForRunningInstancesWithTag select
      // copies by tag.
      objectToFree.tag = "Untagged";
      objectToFree.gameObject.active = false;
      fireRecyledEvent();
  }
  public bool isObjectInUse(string clipName)
  {
    GameObject result = objectList.Where(item => item.active &&  item.GetComponent<AudioSource>().clip.name== clipName).FirstOrDefault();

    if (result != null)
      {
      return true;
      }
      else
      {
         return false;
      }
  }
  /// <summary>
  /// Stops and frees every active copy playing this clip, not only the first.
  /// </summary>
  public void freeSimilarInstances(string clipName)
  {
    IEnumerable<GameObject> itemsToStop = objectList.Where(item => item.active && item.GetComponent<AudioSource>().clip.name == clipName);
        if (itemsToStop != null)
        {
            foreach (var item in itemsToStop)
            {
                item.GetComponent<AudioSource>().Stop();
                freeObject(item);
            }
        }

  }
   public void freeWithTag(string tag)
  {
    IEnumerable<GameObject> itemsToStop = objectList.Where(item => item.active && item.tag == tag);
        if (itemsToStop != null)
        {
            foreach (var item in itemsToStop)
            {
                item.GetComponent<AudioSource>().Stop();
                freeObject(item);
            }
        }

  }
  public void freeAll()
  {
		 IEnumerable<GameObject> itemsToStop=objectList.Where(item => item.active==true);
        if (itemsToStop != null)
        {
            foreach (var item in itemsToStop)
            {
                 item.GetComponent<AudioSource>().Stop();
                 freeObject(item);
            }
        }
  }
  /// <summary>
  /// Sets the volume only; the copies stay active.
  /// </summary>
  public void ChangeVolumeForRunningInstancesWithTag(string tag, float vol)
  {
	   IEnumerable<GameObject> itemsToBeHandled=objectList.Where(item => item.active && item.tag==tag);
        if (itemsToBeHandled != null)
        {
            foreach (var item in itemsToBeHandled)
            {
                item.GetComponent<AudioSource>().volume=vol;
            }
        }
  }
  private void fireRecyledEvent()
  {
      if (onObjectRecylerChanged!=null)
      {
          // Counts the inactive copies, that is, the free ones.
          IEnumerable<GameObject> objectsInUse = objectList.Where(item => !item.active);
          onObjectRecylerChanged(objectsInUse.Count(), objectList.Count);

      }
  }
}
