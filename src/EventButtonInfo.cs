/*
 * Shows the event button with a live countdown and a progress bar for fights in the current event,
 * and hides the button when the event ends.
 */
using UnityEngine;

public class EventButtonInfo : MenuBaseScreen {

		SpriteText m_eventTime = null;
		UIProgressBar m_eventFightBar = null;

		void Awake(){
				base.Awake();
				GetAllHandler();
		}

		// Use this for initialization
		void Start () {
				base.Start();
		}
	
		// Update is called once per frame
		void Update () {
				base.Update();

				if(gameObject.activeSelf){
						// Time left is queried every frame while the button is active; once it
						// reaches zero or less, the button hides itself, which also stops these
						// updates.
						System.TimeSpan timeSpan = EventManager.Instance.UpdateAssignedEventStatus();
						m_eventTime.Text = Utility.FormatTime((int)timeSpan.TotalSeconds);

						//if the time is ended hide
						if(timeSpan.TotalSeconds<=0){
								gameObject.SetActive(false);
						}
				}
		}

		public void UpdateInfo(){
				// Progress counts completed fights: at fight level 3 with 5 fights, (3 - 1) / 5
				// gives 0.4.
				m_eventFightBar.Value = (float)(EventManager.Instance.CurrentEventFightLevel - 1) / (float)EventManager.Instance.CurrentEventDataList.Count;
		}

		public void GetAllHandler ()
		{
				m_eventTime = transform.Find("event_time").GetComponent<SpriteText>();
				m_eventFightBar = transform.Find("fight_bar").GetComponent<UIProgressBar>();
		}

		public void ShowEvent(){
				// The button stays hidden unless an event is assigned, it is unfinished, and the
				// player has reached progression level 6.
				if(!EventManager.Instance.IsEventAssigned || EventManager.Instance.IsAllFightCompletes || PlayerProgression.Instance.CurrentProgressionLevel < 6 ){
						gameObject.SetActive(false);
				}
				else {
						gameObject.SetActive(true);
						UpdateInfo();
				}
		}
}
