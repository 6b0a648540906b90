/*
 * Shows the map overview as twelve boss nodes in four rows of three, with star totals and reward
 * ticks for each row. Each node is greyed and disabled until progression reaches it. The order of
 * the nodes list drives everything: a node's index picks its map page, its boss data at level
 * (index+1)*5, and its place in the greyscale animations. After a fight, ActivateScreenWithEffect
 * locks all nodes, marks the beaten boss defeated and runs the callback; ActivateBoss then unlocks
 * the next boss. During the tutorial the popup also runs the hit-list introduction, revealing and
 * greying nodes between NPC dialogues before moving the FTUE to the robot purchase stage.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class IntermediatePopup : PopupBase,IMenuScreen 
{

	
	#region MonoBehaviour UI
	
	private UIButton m_closeButton;
	private Transition m_transition;
	/// <summary>
	/// Twelve node transforms in row-major order. The list is created in Awake so that LoadNodes in
	/// Start can fill it.
	/// </summary>
	private List<Transform> nodes;
	/// <summary>
	/// Set by ActivateScreenWithEffect and run at the end of DeactivateOldBoss.
	/// </summary>
	private Action m_callback;
	/// <summary>
	/// Arrow on node t1/2. It is hidden on every ShowScreen and shown again only by the boss-fight
	/// tutorial step.
	/// </summary>
	private GameObject m_bossArrow;

	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
		nodes = new List<Transform>();

	}
	
	protected override  void Start()
	{
		base.Start();
		LoadNodes();
		// When the selected level is a boss fight, bosses load at once; otherwise Invoke with a 0
		// delay runs LoadBosses on a later frame.
		if(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType==eFightType.BOSS)
			LoadBosses();
		else Invoke("LoadBosses",0.0f);

		LoadRewardStatus();
	}
	
	protected override void Update()
	{
		base.Update();		
	}
	
	public void GetAllHandler()
	{
		base.GetAllHandler();
		m_closeButton = transform.Find("BC/intermediate/bg/title_base/close_button").GetComponent<UIButton>();
		m_bossArrow = transform.Find("BC/intermediate/t1/2/arrow").gameObject;
		m_transition = transform.Find("BC/intermediate").GetComponent<Transition>();
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
	}
	
	public void ShowScreen( bool immidiate = false )
	{
		base.ShowScreen(immidiate);
		m_transition.TransitToOnScreen();
		LoadStar();
		m_bossArrow.SetActive(false);
		CallFTUE();
	}
	
	public bool HideScreen( bool immidiate = false )
	{
		base.HideScreen(immidiate);
		m_transition.TransitToOffScreen();
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		return String.Empty;
	}

	
	#endregion


	#region FTUE related

	void CallFTUE()
	{
		if(!FTUE.Instance.IsFTUEComplete)
		{
			// In the hit-list stage the close button and first node are locked and all nodes are
			// hidden. The support character's line then starts the reveal sequence.
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST)
			{
				ButtonControl(false);
				nodes[0].GetComponent<UIButton>().controlIsEnabled = false;

				foreach(Transform node in nodes)
				{
					node.gameObject.SetActive(false);
				}

				NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_1"),InfoBubble.eCallOfAction.None,()=>{
					StartCoroutine(StartBossTansition());
				});
			}
		}
	}

	private void CallMapFTUE()
	{
		MenuControllerObject.MapScreenObject.CallFTUE();
	}

	/// <summary>
	/// Each step waits for the previous one: nodes appear one by one, two NPC lines play, then
	/// EndBossTansition greys the nodes again.
	/// </summary>
	private IEnumerator StartBossTansition()
	{
		yield return StartCoroutine(EnableBossTimely());
		NPCManager.ShowNPCSupportCharacter(GetTextById("npc_t4_3_name"),GetTextById("ftue_npc_2"),"t4_3",()=>{
			NPCManager.ShowNPCSupportCharacter(GetTextById("npc_t4_3_name"),GetTextById("ftue_npc_3"),"t4_3",()=>{
					StartCoroutine(EndBossTansition());
			});
		});
	}
	
	private IEnumerator EndBossTansition()
	{
		yield return StartCoroutine(DisableBossTimely());
		NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_4"),InfoBubble.eCallOfAction.None,()=>{
			NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_5"),InfoBubble.eCallOfAction.None,()=>{
				// The last tutorial step re-enables the first node, saves the next FTUE stage and
				// opens the robot cards screen.
				nodes[0].GetComponent<UIButton>().controlIsEnabled = true;
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.BUY_ROBOT_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
			});
		});
	}
	
	private IEnumerator EnableBossTimely()
	{
		// Nodes turn to full color 0.1 seconds apart, so twelve nodes take about 1.2 seconds.
		foreach(Transform node in nodes)
		{
			node.gameObject.SetActive(true);
			node.GetComponent<GrayScale>().ChangeGrayScale(0f);
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	private IEnumerator DisableBossTimely()
	{
		// disable in reverse order
		int lastNode = nodes.Count-1; 

		// The loop stops at index 1, so nodes[0] keeps its color; it is the node re-enabled at the
		// end of the tutorial.
		for(int i=lastNode;i>0;i--)
		{
			nodes[i].GetComponent<GrayScale>().ChangeGrayScale(1f);
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	private void ButtonControl(bool enable)
	{
		m_closeButton.controlIsEnabled = enable;
	}

	#endregion


	#region Helper Fns
	
	void CloseButtonDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

		MenuControllerObject.HideDrawerScreen();


		// In the exhibition-fight tutorial stage, the map FTUE is called 0.2 seconds after the
		// drawer closes.
		if(!FTUE.Instance.IsFTUEComplete)
		{
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT)
			{
				Invoke("CallMapFTUE",0.2f);
			}
		}
	}

	void LoadNodes()
	{
		// Builds the paths t1/1 through t4/3. A node's list index is (row-1)*3 + tick-1, so t2/3
		// lands at index 5.
		for(int row=1;row<=4;row++)
		{
			for(int tick=1;tick<=3;tick++)
			{
				StringBuilder path= new StringBuilder("BC/intermediate/t");
				path.Append(row);
				path.Append("/");
				path.Append(tick);
				Transform node = transform.Find(path.ToString());
				node.GetComponent<UIButton>().SetValueChangedDelegate(OpenMapDelegate);
				nodes.Add(node);
			}
		}
	}

	private void OpenMapDelegate(IUIObject obj)
	{
		if(!FTUE.Instance.IsFTUEComplete)
		{
			// Tapping a node during the hit-list stage moves the tutorial to the first-fight
			// stage, saves it and unlocks closing.
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST)
			{
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				ButtonControl(true);
				MenuControllerObject.MapScreenObject.CallFTUE();
			}
			else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT)
			{
				Invoke("CallMapFTUE",0.2f);			
			}
		}
		// FindIndex gives 0 to 11, which is passed on as page 1 to 12; t2/1 (index 3) opens page
		// 4. A transform not in the list gives -1, which becomes page 0.
		int index = nodes.FindIndex(a=>a==obj.transform);
		index +=1;
		MenuControllerObject.MapScreenObject.SetMapPage(index);
		MenuControllerObject.HideDrawerScreen();
	}

	void LoadBosses()
	{
		string bossName;
		// Node k in the list uses the map data at level 5*(k+1), that is 5, 10 and so on up to 60.
		int node = 5;
		foreach(Transform row in nodes)
		{
			bossName = MapScreenManager.Instance.MapDataList[node].BossName;
			// A node stays locked until progression passes the previous boss level. At progression
			// 7 the nodes for 5 and 10 are in color, and the node for 15 is grey and disabled
			// because 7 <= 10.
			if(PlayerProgression.Instance.CurrentProgressionLevel<=(node-5))
			{
				row.GetComponent<UIButton>().controlIsEnabled = false;
				row.GetComponent<GrayScale>().ChangeGrayScale(1f);
			}
			else
			{
				row.GetComponent<GrayScale>().ChangeGrayScale(0f);
			}

			// The defeated mark is hidden when the boss level has not been passed and has no
			// stars.
			if(PlayerProgression.Instance.CurrentProgressionLevel<=node)
			{
				if(PlayerProgression.Instance.GetStarCount(node)<=0)
					row.Find("defeated").gameObject.SetActive(false);
			}

			// The node's picture is loaded by boss name from Resources/boss/map.
			row.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/map/"+bossName) as Texture;

			node +=5;
		}
	}

	void LoadRewardStatus()
	{
		for(int r=1;r<=4;r++)
		{
			StringBuilder path= new StringBuilder("BC/intermediate/t");
			path.Append(r);
			path.Append("/tick_image");

			// Row r shows its reward tick once progression exceeds r*15, that is 15, 30, 45 or 60.
			int node = r*15;
			if(PlayerProgression.Instance.CurrentProgressionLevel<=node)
				transform.Find(path.ToString()).gameObject.SetActive(false);
			else
				transform.Find(path.ToString()).gameObject.SetActive(true);
		}

		string tickImgPath = "BC/intermediate/t4/tick_image";

		// At exactly 60 the rule above hides the last tick; in that case the tick is shown instead
		// when level 60 has at least one star.
		if(PlayerProgression.Instance.CurrentProgressionLevel==60)
		{
			int sc = PlayerProgression.Instance.GetStarCount(60);
			if(sc>0)
			transform.Find(tickImgPath).gameObject.SetActive(true);
			else
			transform.Find(tickImgPath).gameObject.SetActive(false);
		}
	}

	void LoadStar()
	{
		int starCount = 0;
		int startLevel = 0;
		for(int r=1;r<=4;r++)
		{
			StringBuilder path= new StringBuilder("BC/intermediate/t");
			path.Append(r);
			path.Append("/stars_count");
			
			// Row r adds up levels (r-1)*15+1 through r*15, so row 2 covers 16 to 30. The total is
			// clamped to 45 and shown as "n/45".
			for(int s=startLevel;s<(r*15);s++)
			{
				starCount +=PlayerProgression.Instance.GetStarCount(s+1);
			}
			starCount = Mathf.Clamp(starCount,0,45);
			transform.Find(path.ToString()).GetComponent<SpriteText>().Text = starCount +"/45";
			startLevel +=15;
			starCount=0;
		}
	}

	IEnumerator DeactivateOldBoss()
	{
		// Progression 10 gives index 2, so nodes[1], the boss at level 10, gets its defeated mark.
		// Progression must be at least 5 for this index to be valid.
		int index = PlayerProgression.Instance.CurrentProgressionLevel/5;
		yield return new WaitForSeconds(1f);
		nodes[index-1].Find("defeated").gameObject.SetActive(true);
		yield return new WaitForSeconds(.5f);
		LoadRewardStatus();
		yield return new WaitForSeconds(.5f);
		if(m_callback!=null)
			m_callback();
	}

	IEnumerator ActivateNewBoss()
	{
		// The same index points at the next node, so progression 10 unlocks nodes[2]. Past the
		// last node, only the close button and the node enabling below run.
		int index = PlayerProgression.Instance.CurrentProgressionLevel/5;
		if(index<nodes.Count)
		{
			yield return new WaitForSeconds(.5f);
			string bossName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;
			nodes[index].GetComponent<UIButton>().controlIsEnabled = true;
			nodes[index].GetComponent<GrayScale>().ChangeGrayScale(0f);

			if(!FTUE.Instance.IsFTUEComplete)
			{
				if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE)
				{
					NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_19"),InfoBubble.eCallOfAction.None,()=>{
						NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_20"),InfoBubble.eCallOfAction.None,()=>{
							m_bossArrow.SetActive(true);
							FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT;
							FTUE.Instance.SaveCurrentFTUEStage();
							
						});
					});
				}
			}

		}
		m_closeButton.controlIsEnabled = true;
		int count = PlayerProgression.Instance.CurrentProgressionLevel/5;
		// Enables nodes 0 through index; ActivateNodes caps the count at the list size.
		ActivateNodes(count+1,true);
	}

	/// <summary>
	/// Locks closing and every node while the defeat animation plays. Closing is unlocked again in
	/// ActivateNewBoss, which the caller starts through ActivateBoss.
	/// </summary>
	public void ActivateScreenWithEffect(Action callback)
	{
		m_callback = callback;
		MenuControllerObject.ShowDrawerScreen("IntermediatePopUp");
		m_closeButton.controlIsEnabled = false;
		ActivateNodes(nodes.Count,false);
		StartCoroutine(DeactivateOldBoss());
	}

	private void ActivateNodes(int count,bool enable)
	{
		// The clamp keeps count within the list, so any count above twelve simply enables all
		// nodes.
		count = Mathf.Clamp(count,0,nodes.Count);
		for(int node=0;node<count ;node++)
		{
			nodes[node].GetComponent<UIButton>().controlIsEnabled = enable;
		}
	}

	public void ActivateBoss()
	{
		StartCoroutine(ActivateNewBoss());
	}
	public void DeactivateScreen()
	{
		MenuControllerObject.HideDrawerScreen();
	}

	#endregion // Helper Fns
}
