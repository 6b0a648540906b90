/*
 * Shows one achievement popup at a time and queues the rest. ShowNotification fills in the
 * localized name and the stars, fills the newest star after two seconds and frees the slot after
 * three. Update then replays queued entries, one per frame, whenever the slot is free.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowAchievementNotification : PopupBase
{
	private AchievementNotificationEffect notification;
	private SpriteText m_achievementName;
	private AchievementStars m_achievementStars;
	
	public static ShowAchievementNotification Instance;
	private List<PendingNotification> m_pendingNotificationList = new List<PendingNotification>();
	
	private int m_iStarCount;
	private bool m_bNotificationShown;
	
	void Awake()
	{
		Instance = this;
		notification = transform.Find("notification").GetComponent<AchievementNotificationEffect>();
		m_achievementName = transform.Find("notification/bg/achievement_name").GetComponent<SpriteText>();
		m_achievementStars = transform.Find("notification/bg/stars").GetComponent<AchievementStars>();
	}
	
	/// <summary>
	/// Example: CheckAchieveCondition awarding stars 1 and 2 in one call shows star 1 and queues
	/// star 2, which appears once Reset runs three seconds later.
	/// </summary>
	public void ShowNotification(string achievementName, int starCount)
	{
		if(m_bNotificationShown)
		{
			//add to list
			PendingNotification pendingNotificationData = new PendingNotification(achievementName, starCount);
			m_pendingNotificationList.Add(pendingNotificationData);
		}
		else
		{
			m_iStarCount = starCount;
			
			m_achievementName.Text = GetTextById(achievementName + "_name");
			
			// Stars below the new one appear filled at once; SetStar later fills up to starCount.
			m_achievementStars.AlreadyFilledStars(starCount-1);

			Invoke("SetStar", 2);
			Invoke("Reset", 3);
			
			notification.Activate(null);

			MenuControllerObject.UserDataScreenObject.ShowAchievementBadge();

			m_bNotificationShown = true;
		}
	}
	
	private void SetStar()
	{
		m_achievementStars.FillStars(m_iStarCount);
	}
	
	private void Reset()
	{
		m_bNotificationShown = false;
	}
	
	void Update()
	{
		if(m_pendingNotificationList.Count > 0)
		{
			// Showing an entry sets m_bNotificationShown, so at most one entry is shown and
			// removed per frame.
			for(int i=0; i<m_pendingNotificationList.Count; i++)
			{
				if(!m_bNotificationShown)
				{
					ShowNotification(m_pendingNotificationList[i].achievementName, m_pendingNotificationList[i].starCount);
					m_pendingNotificationList.RemoveAt(i);
				}
			}
		}
	}
}
