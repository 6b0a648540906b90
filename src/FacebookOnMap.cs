using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameAnalyticsSDK;

[Serializable]
public class NodeData
{
	public Int32 nodeID;
	public List<FriendOnMap> facebookFriends;

	public NodeData()
	{
		nodeID = 0;
		facebookFriends = new List<FriendOnMap>();
	}

	public void AddFriendImageURL(string fbFriendID, string fbFriendUrl)
	{
		if(facebookFriends.Count < 2)
		{
			facebookFriends.Add(new FriendOnMap(fbFriendID, fbFriendUrl));
		}
	}
}

public class FriendOnMap
{
	public string friendID;
	public string friendURL;

	public FriendOnMap(string id, string url)
	{
		friendID = id;
		friendURL = url;
	}
}

public class FacebookOnMap : MenuBaseScreen
{
	GameObject facebookImagePrefab;
	bool isFriendListCreated = false;
	float m_fImageOffsetX = 1.2f;
	float m_fImageOffsetY = 0.7f;
	float m_fImageZPos = -3f;
	List<GameObject> friendList = new List<GameObject>();
	List<NodeData> mapNodeFriends = new List<NodeData>();
	Transform mapParent;
	MapScreen MapScreenObject;
	
	void Awake()
	{
		if(facebookImagePrefab == null)
		{
			facebookImagePrefab = Resources.Load("menu_prefabs/FacebookImage") as GameObject;
		}
		MapScreenObject = transform.GetComponent<MapScreen>();
		mapParent = transform.Find("BC/map");
	}

	void Update()
	{
#if UNITY_IPHONE || UNITY_ANDROID
		if(FacebookScript.Instance.isFriendListGet)
		{
			CheckFacebookConditions();
			FacebookScript.Instance.isFriendListGet = false;
		}
#endif
	}

	private Vector3 SetFriendImagePosition(int friendLevel, int friendCount, bool nodeHasTwoFriends)
	{
		Vector3 imagePosition = MapScreenObject.MapNodeList[friendLevel].GetChild(0).Find("levelnum_bg").position;

		if(!nodeHasTwoFriends)
		{
			m_fImageOffsetY = 0.5f;
			imagePosition = new Vector3(imagePosition.x + m_fImageOffsetX, imagePosition.y - m_fImageOffsetY, m_fImageZPos);
			return imagePosition;
		}

		switch(friendCount)
		{
			case 0:
				m_fImageOffsetY = 0.5f;
				imagePosition = new Vector3(imagePosition.x + m_fImageOffsetX, imagePosition.y - m_fImageOffsetY, m_fImageZPos);
			break;
			
			case 1:
				m_fImageOffsetY = 0.9f;
				imagePosition = new Vector3(imagePosition.x + m_fImageOffsetX, imagePosition.y + m_fImageOffsetY, m_fImageZPos);
			break;
		}

		return imagePosition;
	}

	public void CheckFacebookConditions()
	{
#if UNITY_IPHONE || UNITY_ANDROID
		if(FacebookScript.Instance.IsSessionValid())
		{
			if(!isFriendListCreated)
			{
				MakeFriendList();
				isFriendListCreated = true;
			}
		}
		else 
		{
			if(friendList.Count > 0)
			{
				DeleteFriendList();
			}
			
			isFriendListCreated = false;
			MapScreenObject.SetPlayerImage(Resources.Load("player_thumb") as Texture2D);
		}
#endif
	}

	public bool BeatFriend()
	{
#if UNITY_IPHONE || UNITY_ANDROID
		if(FacebookScript.Instance.IsSessionValid())
		{
			List<Prime31.FriendData> playingFriendList = FacebookScript.Instance.FacebookPlayingGameFriendsList.data;
			int friendCount = playingFriendList.Count;

			for(int ii = 0; ii < friendCount; ++ii)
			{
				Prime31.FriendData playingFriend = playingFriendList[ii];
				
				if(FacebookScript.Instance.UserID == playingFriend.user.id)
				{
					continue;
				}
				int score = int.Parse(playingFriend.score.Trim());
				
				if(score == PlayerProgression.Instance.CurrentProgressionLevel - 1)
				{
					MenuControllerObject.ShowPopupScreen("FriendTauntPopUp");
					MenuControllerObject.FriendTauntPopUp.SetPopUpData(playingFriend.user.name);
					return true;
				}
			}
		}
		return false;
#else
		return false;
#endif
	}
	
	public void GetFriendInfo ()
	{
#if UNITY_IPHONE || UNITY_ANDROID
		if(FacebookScript.Instance.IsSessionValid())
		{
			List<Prime31.FriendData> playingFriendList = FacebookScript.Instance.FacebookPlayingGameFriendsList.data;
			int friendCount = playingFriendList.Count;

			for(int ii = 0; ii < friendCount; ++ii)
			{
				Prime31.FriendData playingFriend = playingFriendList[ii];
				if(FacebookScript.Instance.UserID == playingFriend.user.id)
				{
					continue;
				}
				int score = int.Parse(playingFriend.score.Trim());
				
				if(score == PlayerProgression.Instance.CurrentProgressionLevel)
				{
					FacebookScript.Instance.GetFriendImageURL(playingFriend.user.id);
					break;
				}
			}
		}
#endif
	}
	
	public void MakeFriendList()
	{
		friendList = new List<GameObject>();
		mapNodeFriends = new List<NodeData>();
#if UNITY_IPHONE || UNITY_ANDROID
		FacebookScript.Instance.GetFriendList();
#endif
		int friendCount = FacebookScript.Instance.FacebookPlayingGameFriendsList.data.Count;
		
		for(int ii = 0; ii < friendCount; ++ii)
		{
			Prime31.FriendData playingFriend = FacebookScript.Instance.FacebookPlayingGameFriendsList.data[ii];
			
			if(FacebookScript.Instance.UserID == playingFriend.user.id)
			{
				StartCoroutine("SetMyImage", ii);
			}
			else
			{
				int friendIndex = mapNodeFriends.FindIndex(x => x.nodeID == int.Parse(playingFriend.score.Trim()));
				if(friendIndex == -1)
				{
					NodeData newNodeData = new NodeData();
					newNodeData.nodeID = int.Parse(playingFriend.score.Trim());
					newNodeData.AddFriendImageURL(playingFriend.user.id, playingFriend.user.picture.data.url);
					mapNodeFriends.Add(newNodeData);
				}
				else
				{
					mapNodeFriends[friendIndex].AddFriendImageURL(playingFriend.user.id, playingFriend.user.picture.data.url);
				}
			}
		}

		for(int ii = 0; ii < mapNodeFriends.Count; ++ii)
		{
			bool nodeHasTwoFriends = false;
			if(mapNodeFriends[ii].facebookFriends.Count > 1)
			{
				nodeHasTwoFriends = true;
			}

			for(int jj = 0; jj < mapNodeFriends[ii].facebookFriends.Count; ++jj)
			{
				StartCoroutine("SetFriendData", string.Format("{0}_{1}_{2}", ii, jj, nodeHasTwoFriends));
			}
		}
	}

	IEnumerator SetFriendData(string ids)
	{
		string[] lineSplits = ids.Split(new char[] {'_'});
		int listIndex = int.Parse(lineSplits[0].Trim());
		int friendIndex = int.Parse(lineSplits[1].Trim());
		bool nodeHasTwoFriends = bool.Parse(lineSplits[2].Trim());
		
		string url = mapNodeFriends[listIndex].facebookFriends[friendIndex].friendURL;
		int levelNum = mapNodeFriends[listIndex].nodeID;
			
		if(levelNum <= 60)
		{
			GameObject friendImg = Instantiate(facebookImagePrefab, SetFriendImagePosition(levelNum, friendIndex, nodeHasTwoFriends), Quaternion.identity) as GameObject;
			friendList.Add(friendImg);
			Utility.ChangeLayersRecursively(friendImg.transform, mapParent.gameObject.layer);
			friendImg.transform.parent = mapParent;
			friendImg.transform.localRotation = Quaternion.AngleAxis(315f, Vector3.right);
			
			WWW www = new WWW(url);
			yield return www;
			
			friendImg.GetComponent<UIButton>().SetTexture(www.texture);
		}
	}
	
	IEnumerator SetMyImage(int index)
	{
		string url = FacebookScript.Instance.FacebookPlayingGameFriendsList.data[index].user.picture.data.url;
		
		WWW www = new WWW(url);
        yield return www;
		
		MapScreenObject.SetPlayerImage(www.texture);
	}

	public void DeleteFriendList()
	{
		foreach(GameObject t in friendList)
		{
			Destroy(t);
		}
	}
}

//====================================FRIEND TAUNT SCREEN=====================================

public class FriendTaunt : MenuBaseScreen, IMenuScreen 
{
	UIButton m_trans;
	UIButton m_friendImage;  
	UIButton m_continueButton;
	UIButton m_facebookButton;
	UIButton m_twitterButton;  
	
	SpriteText m_friendNameText;
	SpriteText m_friendTauntText;
	SpriteText m_shareRewardText;
	
	string m_defeatedFriendName;
	
	int m_shareReward;

	#region UNITY_METHODS
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}
	#endregion

	#region PUBLIC_METHODS
	public void GetAllHandler()
	{
		m_trans 			 = transform.Find("taunt/m_trans").GetComponent<UIButton>();
		m_friendImage		 = transform.Find("taunt/friendImage").GetComponent<UIButton>();
		m_continueButton	  = transform.Find("taunt/continue_button").GetComponent<UIButton>();
		m_facebookButton	  = transform.Find("taunt/panel_3/facebook_button").GetComponent<UIButton>();
		m_twitterButton	      = transform.Find("taunt/panel_3/twitter_button").GetComponent<UIButton>();
		
		m_friendNameText	  = transform.Find("taunt/friendname_text").GetComponent<SpriteText>();
		m_friendTauntText	  = transform.Find("taunt/friend_taunt").GetComponent<SpriteText>();
		m_shareRewardText     = transform.Find("taunt/panel_3/share_amount_text").GetComponent<SpriteText>();
		
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_continueButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate); 
		m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);  
	}
	
	public void ShowScreen(bool immidiate=false)
	{
		gameObject.SetActive(true);

		m_facebookButton.controlIsEnabled = true;
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 1f));
		m_twitterButton.controlIsEnabled = true;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 1f));

		SetShareFightAmount();
	}
	
	public bool HideScreen(bool immidiate=false)
	{
		gameObject.SetActive(false);
		return true;
	}
	
	public void UpdateScreen()
	{
	}

	public string BackScreenName()
	{
		return string.Empty;
	}

	public void SetPopUpData(string name)
	{
		if(!string.IsNullOrEmpty(FacebookScript.BeatedFriendFirstName))
		{
			m_friendNameText.Text = FacebookScript.BeatedFriendFirstName.ToUpper();
			m_defeatedFriendName = FacebookScript.BeatedFriendFirstName;
		}
		else
		{
			m_friendNameText.Text = name.ToUpper();
			FacebookScript.BeatedFriendFirstName = name;
			m_defeatedFriendName = name;
		}

		StartCoroutine("SetBeatenFriendImage");

		int tauntID = UnityEngine.Random.Range(1,6);
		m_friendTauntText.Text = GetTextById("fb_beat_taunt_"+tauntID); 
	}
	#endregion

	#region PRIVATE_METHODS
	void SetShareFightAmount()
	{
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.FRIEND_TAUNT_SHARE);
		m_shareReward = m_shareReward * Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel/15, 1, 4);

		m_shareRewardText.Text = string.Format(GetTextById("share_amount_text"),"∞ "+m_shareReward);
	}

	#region BUTTON_DELEGATES
	void FacebookButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0){
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}

		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
#if UNITY_IPHONE || UNITY_ANDROID
			if(FacebookScript.Instance.IsSessionValid())
			{
				ShareFriendTauntOnFacebook();
			}
			else
			{
				FacebookScript.Instance.FacebookLogin();
			}
#endif
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
			                       delegate(string status) {
				
				if(UISFXHelper.uiSfxDict.Count > 0){
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}
	
	void TwitterButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0){
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			if(TwitterScript.Instance.IsSessionValid())
			{
				TweetFriendTauntOnTwitter();
			}
			else
			{
				TwitterScript.Instance.TwitterLogin();
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
			                       delegate(string status) {
				
				if(UISFXHelper.uiSfxDict.Count > 0){
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}
	
	void CloseButtonDelegate(IUIObject obj)
	{
		MenuControllerObject.HidePopupScreen();
	}
	#endregion
	
	IEnumerator SetBeatenFriendImage()
	{
		string url = FacebookScript.BeatedFriendURL;
		WWW www = new WWW(url);
		yield return www;
		m_friendImage.SetTexture(www.texture);
	}
	
	public void ShareFriendTauntOnFacebook()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "friend_taunt_screen", "friend_taunt_fb_share", 0);
		int tauntIndex = UnityEngine.Random.Range(1, 5);
		
		string imageUrl = string.Empty;
		string text = string.Format(GetTextById("fb_taunt_share_msg_id_"+tauntIndex), FacebookScript.Instance.GetPlayerName(), m_defeatedFriendName);
		FacebookScript.Instance.PostFriendTaunt(imageUrl, text);
		
		m_facebookButton.controlIsEnabled = false;
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 0.2f));
		
		ShareManager.Instance.FacebookFriendTauntShareCount++;
		
		if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookFriendTauntShareCount))
		{
			ParticleSystem vfx = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			vfx.Play();
			
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2",
				"league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_friend_taunt_share", m_shareReward);
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2",
				"gold", "fb_friend_taunt_share", m_shareReward);
			
			GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Friend Taunt Share");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
			                       delegate(string status) {
				
				if(UISFXHelper.uiSfxDict.Count > 0){
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}
	
	public void TweetFriendTauntOnTwitter()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "friend_taunt_screen", "friend_taunt_twitter_tweet", 0);
		int tauntIndex = UnityEngine.Random.Range(1, 5);
		string text = string.Format(GetTextById("fb_taunt_share_msg_id_"+tauntIndex), FacebookScript.Instance.GetPlayerName(), m_defeatedFriendName);
		TwitterScript.Instance.TweetResult(text);

		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));
		
		ShareManager.Instance.TwitterFriendTauntShareCount++;
		
		if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterFriendTauntShareCount))
		{
			ParticleSystem vfx = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			vfx.Play();
			
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2",
				"league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "tweet_friend_taunt", m_shareReward);
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2",
				"gold", "tweet_friend_taunt", m_shareReward);
			
			GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "Tweet Friend Taunt");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
			                       delegate(string status) {
				
				if(UISFXHelper.uiSfxDict.Count > 0){
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}

	#endregion
}
