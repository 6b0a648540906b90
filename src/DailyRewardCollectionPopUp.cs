/*
 * Shows the daily reward popup. ShowScreen marks the current day from DailyRewardManager, sets the
 * day label and, before day 7, a gold amount. SetLastDayReward instead shows gem, research card or
 * robot art and text. The reward type kept in m_rewardType decides which particle burst the
 * collect button plays before the popup closes one second later. Tapping the background closes it
 * at once, playing an exit sound first when sounds are loaded.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class DailyRewardCollectionPopUp : PopupBase, IMenuScreen
{
	public UIButton gemsRewardImage;
	public UIButton robotRewardImage;
	public UIButton supportCardRewardImage;
	
	/// <summary>
	/// Holds one marker per day, indexed by DailyRewardDay minus one, so the list needs at least as
	/// many entries as the highest day shown.
	/// </summary>
	public List<GameObject> m_dayList = new List<GameObject>();
	
	
	
	private UIButton m_trans;
	
	private UIButton m_collectButton;
	
	private SpriteText m_dayText;
	private SpriteText m_rewardText;
	
	/// <summary>
	/// Set by ShowScreen for days below 7 or by SetLastDayReward. CollectButtonDelegate reads it to
	/// pick the collection effect.
	/// </summary>
	private eDailyReward m_rewardType;
	
	private ParticleSystem m_goldRewardCollectionVFX;
	private ParticleSystem m_gemsRewardCollectionVFX;
	
	private void Awake()
	{
		base.Awake();
		m_trans = base.transform.Find("bg/trans").GetComponent<UIButton>();
		
		m_collectButton = base.transform.Find("collect_button").GetComponent<UIButton>();
		
		m_goldRewardCollectionVFX = m_collectButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
		m_gemsRewardCollectionVFX = m_collectButton.transform.Find("GemCollectionVFX").GetComponent<ParticleSystem>();
		
		m_dayText = base.transform.Find("day_text").GetComponent<SpriteText>();
		m_rewardText = base.transform.Find("amount").GetComponent<SpriteText>();
		
		m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
		
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
	}
	
	// Use this for initialization
	private void Start()
	{
		base.Start();
	}
	
	// Update is called once per frame
	private void Update()
	{
		base.Update();
	}
	
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);

		for(int i = 0; i < m_dayList.Count; i++)
		{
			m_dayList[i].SetActive(false);	
		}

		m_dayText.Text = string.Format(GetTextById("day_text"), DailyRewardManager.Instance.DailyRewardDay);
		// Days 1 to 6 pay gold read from dailyDataList at DailyRewardDay - 1; for example, day 3
		// reads entry 2. From day 7 on, the reward type and text are left to SetLastDayReward.
		if(DailyRewardManager.Instance.DailyRewardDay < 7)
		{
			m_rewardType = eDailyReward.GOLD;
			m_rewardText.Text = "∞ " + DailyRewardManager.Instance.DailyRewardDataObject.dailyDataList[DailyRewardManager.Instance.DailyRewardDay-1].reward;
		}

		// This runs for every day, including 7 and later. A DailyRewardDay of 0 gives index -1 and
		// throws.
		m_dayList[DailyRewardManager.Instance.DailyRewardDay-1].SetActive(true);
	}
	
	/// <summary>
	/// Hides all three reward images, then shows only the one matching rewardType. A type outside
	/// the three cases leaves all of them hidden and the amount text unchanged.
	/// </summary>
	public void SetLastDayReward(eDailyReward rewardType, string rewardValue)
	{
		robotRewardImage.gameObject.SetActive(false);
		gemsRewardImage.gameObject.SetActive(false);
		supportCardRewardImage.gameObject.SetActive(false);
		
		m_rewardType = rewardType;
		switch(rewardType)
		{
		case eDailyReward.GEMS:
			m_rewardText.Text = "‰ "+rewardValue;	
			gemsRewardImage.gameObject.SetActive(true);
			break;
		case eDailyReward.RESEARCH_CARD:
			m_rewardText.Text = "~"+GetTextById("supportcard_name_"+rewardValue);
			supportCardRewardImage.gameObject.SetActive(true);
			// The texture and its alpha companion are loaded by the same name, the second with an
			// "_Alpha" suffix under support_cards.
			supportCardRewardImage.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("support_cards/"+rewardValue);
			supportCardRewardImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("support_cards/"+rewardValue+ "_Alpha"));
			break;
		case eDailyReward.ROBOT:
			m_rewardText.Text = GetTextById("robot_name_"+rewardValue);
			robotRewardImage.gameObject.SetActive(true);
			robotRewardImage.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/"+rewardValue) as Texture;
			robotRewardImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("menu_prefabs/robot_card/"+rewardValue+ "_Alpha"));
			break;
		}
	}
	
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		
		return string.Empty;
	}
	
	private void CloseButtonDelegate(IUIObject obj)
	{
		// The sound is skipped while the effect dictionary is still empty, and the popup still
		// closes.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		ClosePopop();
	}

	/// <summary>
	/// Invoke refers to this method by its string name, so renaming it breaks the delayed close
	/// from the collect button.
	/// </summary>
	void ClosePopop()
	{
		MenuControllerObject.HideMiniPopupScreen();
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}
	
	private void CollectButtonDelegate(IUIObject obj)
	{
		if(m_rewardType == eDailyReward.GOLD)
		{
			m_goldRewardCollectionVFX.Emit(50);
		}
		else if(m_rewardType == eDailyReward.GEMS)
		{
			m_gemsRewardCollectionVFX.Emit(25);
		}
		
		// The one-second delay lets the burst play before the popup hides. Gold emits 50
		// particles, gems 25, and other types none.
		Invoke("ClosePopop", 1.0f);
	}
}
