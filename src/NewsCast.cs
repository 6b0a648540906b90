/*
 * Shows one news line scrolling sideways in a list on this menu screen, with a button that turns
 * the feed on or off and saves that choice. Awake builds the list item from a prefab and loads the
 * saved flag. Start picks the news text and applies the visible state, and Update moves the scroll
 * while the feed is on. The text comes from a category reader chosen by m_iCurrentNewsContainer,
 * and each reader then advances that index so the next read takes the next category.
 */
using UnityEngine;

public class NewsCast : MenuBaseScreen {

	GameObject m_transObject;
	UIScrollList m_newsScrollList;
	UIButton m_newsButton;
	GameObject m_newsTextObject;
	SpriteText m_newsText;

	/// <summary>
	/// Number of categories in the rotation; IncreaseNewsContainerCount wraps the index back to 1
	/// once it passes this value.
	/// </summary>
	int m_iTotalNewsContainer = 3;
	int m_iCurrentNewsContainer = 1;

	float m_fScrollPosX;
	public float scrollSpeed = 0.1f;

	bool isNewsActivate = false;

	protected override void Awake()
	{
		base.Awake();
		GetAllHandler ();
	}

	// Use this for initialization
	private void GetAllHandler (){
		// Random.Range with int arguments excludes the upper bound, so with a total of 3 this
		// picks 1, 2 or 3.
		m_iCurrentNewsContainer = Random.Range (1, (m_iTotalNewsContainer + 1));
		m_newsScrollList = transform.Find("news_scroll_list").GetComponent<UIScrollList>();
		m_newsButton = transform.Find("news_button").GetComponent<UIButton>();
		m_transObject = transform.Find("trans").gameObject;

		//create new prefab object text
		GameObject container = new GameObject("news_container");
		container.AddComponent<UIListItemContainer> ();
		m_newsTextObject = Instantiate (Resources.Load ("menu_prefabs/News_Text")) as GameObject;
		m_newsText = m_newsTextObject.GetComponent<SpriteText> ();

		m_newsTextObject.transform.parent = container.transform;
		
		m_newsScrollList.AddItem(container);
		m_newsScrollList.PositionItems();

		m_newsButton.SetValueChangedDelegate(DeActivateNews);

		// Stored as 0 or 1 with a default of 1, so the feed starts enabled until the player turns
		// it off.
		isNewsActivate = System.Convert.ToBoolean (CustomPlayerPref.GetInt ("NewsFeedActivation", 1));
	}

	protected override void Start () {
		base.Start ();
		ReadNewsFromContainer ();
		ActivateNews ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		if (isNewsActivate)
		{
			//screen movement
			m_fScrollPosX += scrollSpeed * DeltaTime;
			m_newsScrollList.ScrollListTo(m_fScrollPosX);
			if (m_fScrollPosX > 1f)
			{
				m_fScrollPosX = 0;
			}
		}
	}

	private void ReadNewsFromContainer()
	{
		switch (m_iCurrentNewsContainer)
		{
		case 1:
			ReadFactsAboutRobot ();
			break;
		case 2:
			ReadGameWorldSeriousNews ();
			break;
		case 3:
			GameWorldRobotTechShift ();
			break;
		case 4:
			ReadGameWorldHumor ();
			break;
		case 5:
			ReadRealWorldHumor ();
			break;
		default:
			ReadFactsAboutRobot ();
			break;
		}
	}
	private void ReadFactsAboutRobot()
	{
		// Adding 1 lets the exclusive upper bound of Random.Range include the last robot: with 10
		// robots the fact number is 1 to 10. The text id is prefixed with the player's current
		// generation.
		int iTotalRobotCount = RobotDataReader.Instance.AllRobotList.Count+1; 
		int iRobotFacts = Random.Range (1, iTotalRobotCount);
		m_newsText.Text = GetTextById(PlayerGeneration.Instance.PlayerCurrentGen.ToString () + "_robotfacts_news_" + iRobotFacts);
		IncreaseNewsContainerCount ();
	}

	void ReadGameWorldSeriousNews()
	{
		//module by 5 to get batch
		float iProgressLevelValue = PlayerProgression.Instance.CurrentProgressionLevel % 5;

		// devide by 5 to get batch
		int iGameWorldLoreCount = (PlayerProgression.Instance.CurrentProgressionLevel / 5);

		//if news read will update the info
		if(iProgressLevelValue != 0)
		{
			iGameWorldLoreCount++;
		}

		m_newsText.Text = GetTextById("game_world_serious_news_" + iGameWorldLoreCount);
		IncreaseNewsContainerCount ();
	}

	void GameWorldRobotTechShift()
	{
		//  module by 4 
		float iLevelValue = XPManager.Instance.CurrentLevel % 4;

		//  devide by 4 
		int iLevelCount = XPManager.Instance.CurrentLevel / 4;

		//module value will update the level
		if(iLevelValue != 0)
		{
			iLevelCount++;
		}

		if (iLevelCount >= 10) {
						iLevelCount = 10;
				}

		m_newsText.Text = GetTextById("robot_tech_shift_news_" + iLevelCount);
		
		IncreaseNewsContainerCount ();
	}

	void ReadGameWorldHumor()
	{
		// module by 3
		float iProgressLevelValue = PlayerProgression.Instance.CurrentProgressionLevel % 3;
		
		// devide by 3
		int iGameWorldHumourCount = (PlayerProgression.Instance.CurrentProgressionLevel / 3);

		//if news read will update the info
		if(iProgressLevelValue != 0)
		{
			iGameWorldHumourCount++;
		}

		m_newsText.Text = GetTextById("game_world_humor_news_" + iGameWorldHumourCount);

		IncreaseNewsContainerCount ();
	}

	void ReadRealWorldHumor()
	{
		// module by 3 
		float iProgressLevelValue = PlayerProgression.Instance.CurrentProgressionLevel  % 3;
		
		// devide by 3 
		int iRealHumourCount = (PlayerProgression.Instance.CurrentProgressionLevel   / 3);

		
		//if news read will update the info
		if(iProgressLevelValue != 0)
		{
			iRealHumourCount++;
		}

		m_newsText.Text = GetTextById("real_world_humor_news_" + iRealHumourCount);

		IncreaseNewsContainerCount ();
	}

	void IncreaseNewsContainerCount()
	{
		// With the default total of 3 this cycles 1, 2, 3, 1.
		++m_iCurrentNewsContainer;
		if(m_iCurrentNewsContainer > m_iTotalNewsContainer)
		{
			m_iCurrentNewsContainer = 1;
		}
	}

	/// <summary>
	/// Button handler that flips the feed state. It hides or shows the backdrop, moves the whole
	/// text tree to the "HideGUI" or "GUI" layer, and saves the new state.
	/// </summary>
	void DeActivateNews(IUIObject obj)
	{
		if (isNewsActivate)
		{	
			isNewsActivate = false;
			m_transObject.SetActive (false);
			ChangeLayersRecursively(m_newsText.transform, "HideGUI");
			CustomPlayerPref.SetInt ("NewsFeedActivation", 0);
		}
		else
		{
			isNewsActivate = true;
			
			m_transObject.SetActive (true);
			ChangeLayersRecursively(m_newsText.transform, "GUI");
			CustomPlayerPref.SetInt ("NewsFeedActivation", 1);
		}
	}

	/// <summary>
	/// Applies the loaded flag at Start without flipping it; the off branch also writes 0 back.
	/// </summary>
	void ActivateNews()
	{
		if (isNewsActivate)
		{
			m_transObject.SetActive (true);
			ChangeLayersRecursively(m_newsText.transform, "GUI");
			CustomPlayerPref.GetInt ("NewsFeedActivation", 1);
		}
		else
		{
			m_transObject.SetActive (false);
			ChangeLayersRecursively(m_newsText.transform, "HideGUI");
			CustomPlayerPref.SetInt ("NewsFeedActivation", 0);
		}
	}

	void NewNewsDelegate(IUIObject obj)
	{
		ReadNewsFromContainer ();
	}

	/// <summary>
	/// Sets this object's layer, then recurses into each direct child, so the whole subtree ends up
	/// on the same layer.
	/// </summary>
	void ChangeLayersRecursively (Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer (layerName);
		foreach (Transform child in trans)
		{ 
			ChangeLayersRecursively (child, layerName);
		}
	}
}
