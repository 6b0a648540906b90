/*
 * Drives a pop-up info bubble that fades and scales in at a world position, can point at it with
 * an arrow in one of six alignments, and can show one call-to-action button. Start caches the
 * layout positions of the Slice3Pupup parts, makes every sprite and text transparent, wires the
 * buttons and deactivates the object. ShowInfoBubble lays out the text, offsets the parts for the
 * alignment and starts the fade-in; HideInfoBubble starts the fade-out. Update advances whichever
 * fade is running and deactivates the object when the fade-out ends. Button callbacks hand closing
 * to NPCManager and open a menu screen after the fade time.
 */
using System;
using UnityEngine;

public class InfoBubble : MenuBaseScreen
{
	public enum eBubbleAlignement
	{
		None = 0,
		
		TopLeft,
		TopCenter,
		TopRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
	
	public enum eCallOfAction
	{
		None = 0,
		
		Upgrade,
		GetRobot,
		Research,
		BuyRobot,
		SpecificResearch,
		Reward
	}
	
	public Vector3			offScale		= Vector3.one;
	public Vector3 			onScale			= Vector3.one;
	
	public Quaternion		offAngle		= Quaternion.identity;
	public Quaternion		onAngle			= Quaternion.identity;
	
	public float			fadeTime		= 0.2f;
	
	Transform				m_transform;
	
	Color 					msgColor = new Color(64f,64f,64f,242f);
	
	Slice3Pupup				m_popup;
	Transform				m_pointer;
	
	/// <summary>
	/// Layout positions read once in Start. ShowInfoBubble starts from them on every call, so
	/// offsets for one alignment don't add onto the next.
	/// </summary>
	Vector3					m_slice9Pos;
	Vector3					m_headingPos;
	Vector3					m_msgPos;
	Vector3					m_pointerPos;
	
	SpriteRoot[]			m_allSRNodes;
	SpriteText[]			m_allSTNodes;
	
	bool					m_fadeIn;
	bool					m_fadeOut;
	/// <summary>
	/// Common alpha written to every cached sprite and text: 0 is hidden and 1 is fully shown.
	/// </summary>
	float					m_fadeAlpha;
	/// <summary>
	/// Alpha change per second, 1/fadeTime. With fadeTime 0.2 it is 5, so a full fade takes 0.2
	/// seconds.
	/// </summary>
	float					m_fadeSpeed;
	Vector3					m_targetScale;
	Quaternion				m_targetAngle;
	
	GameObject				m_trans;
	
	private UIButton m_upgradeBtn;
	private UIButton m_getRobotBtn;
	private UIButton m_researchBtn;
	private UIButton m_buyRobotBtn;
	private UIButton m_specificResearchBtn;
	private UIButton m_rewardBtn;
	/// <summary>
	/// Shared by all bubbles; looked up in Awake from the object named MenuController and left null
	/// if none is found.
	/// </summary>
	private static MenuController s_menuController;
	
	
	// For reward specific
	private bool m_isRewardCollected;
	
	
	protected override void Awake()
	{
		base.Awake();
		
		if(s_menuController == null)
		{
			GameObject obj = GameObject.Find("MenuController");
			if(obj != null)
			{
				s_menuController = obj.GetComponent<MenuController>();
			}
		}
	}
	
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		
		m_transform = transform;
		
		m_fadeSpeed = 1.0f/fadeTime;
		
		m_popup = GetComponent<Slice3Pupup>();
		m_pointer = transform.Find("pointer");
		
		
		m_slice9Pos = m_popup.Slice9Trans.localPosition;		
		m_headingPos = m_popup.Heading.transform.localPosition;
		m_msgPos = m_popup.Msg.transform.localPosition;
		m_pointerPos = m_pointer.localPosition;
		
		m_popup.GetAllHandlers();
		
		m_allSRNodes = GetComponentsInChildren<SpriteRoot>();
		m_allSTNodes = GetComponentsInChildren<SpriteText>();
		
		// m_fadeAlpha still holds its default 0 here, so every sprite and text starts fully
		// transparent.
		if (m_allSRNodes != null)
		{
			for (int i = 0; i < m_allSRNodes.Length; i++)
			{
				Color c1 = m_allSRNodes[i].Color;
				c1.a = m_fadeAlpha;
				m_allSRNodes[i].SetColor(c1);
			}
		}
		
		if (m_allSTNodes != null)
		{
			for (int i = 0; i < m_allSTNodes.Length; i++)
			{
				Color c1 = m_allSTNodes[i].Color;
				c1.a = m_fadeAlpha;
				m_allSTNodes[i].SetColor(c1);
			}
		}
		
		// The six buttons are looked up only when an 'upgrade' child exists. In that case the
		// other five children are used without checks. All six start hidden until ShowInfoBubble
		// picks one.
		Transform upgradeBtnTrf = m_transform.Find("upgrade");
		if(upgradeBtnTrf != null)
		{
			m_upgradeBtn = upgradeBtnTrf.GetComponent<UIButton>();
			m_getRobotBtn = m_transform.Find("get_robot").GetComponent<UIButton>();
			m_researchBtn = m_transform.Find("research").GetComponent<UIButton>();
			m_buyRobotBtn = m_transform.Find("buy_robot").GetComponent<UIButton>();
			m_specificResearchBtn = m_transform.Find("specific_research").GetComponent<UIButton>();
			m_rewardBtn = m_transform.Find("reward").GetComponent<UIButton>();
			
			m_upgradeBtn.SetValueChangedDelegate(this.UpgradeCallOfAction);
			m_getRobotBtn.SetValueChangedDelegate(this.GetRobotCallOfAction);
			m_researchBtn.SetValueChangedDelegate(this.ResearchCallOfAction);
			m_buyRobotBtn.SetValueChangedDelegate(this.BuyRobotCallOfAction);
			m_specificResearchBtn.SetValueChangedDelegate(this.SpecificResearchCallOfAction);
			m_rewardBtn.SetValueChangedDelegate(this.RewardCallOfAction);
			
			m_upgradeBtn.gameObject.SetActive(false);
			m_getRobotBtn.gameObject.SetActive(false);
			m_researchBtn.gameObject.SetActive(false);
			m_buyRobotBtn.gameObject.SetActive(false);
			m_specificResearchBtn.gameObject.SetActive(false);
			m_rewardBtn.gameObject.SetActive(false);
		}
		
		// The collider on the 'trans' child, if any, is turned off while a fade runs and back on
		// when the fade-in ends.
		m_trans = transform.Find("trans").gameObject;
		
		// While inactive, Update doesn't run; ShowInfoBubble activates the object again.
		gameObject.SetActive(false);
		
		// For Reward specific
		m_isRewardCollected = false;
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		
		// Scale and rotation ease toward the targets set by Show/HideInfoBubble at twice the alpha
		// rate. With a fade speed of 5, scale moves up to 10 units per second.
		m_transform.localScale = Vector3.MoveTowards(m_transform.localScale, m_targetScale, Time.deltaTime * m_fadeSpeed * 2);
		m_transform.localRotation = Quaternion.Slerp(m_transform.localRotation, m_targetAngle, Time.deltaTime * m_fadeSpeed * 2);
		
		if(m_fadeIn)
		{
			m_fadeAlpha += Time.deltaTime * m_fadeSpeed;
			if(m_fadeAlpha >= 1.0f)
			{
				m_fadeAlpha = 1.0f;
				m_fadeIn = false;
				
				// When the fade-in completes, the scale snaps to Vector3.one rather than to
				// onScale.
				m_transform.localScale = Vector3.one;
				
				if(m_trans.GetComponent<Collider>() != null)
				{
					m_trans.GetComponent<Collider>().enabled = true;
				}
			}
			
			if (m_allSRNodes != null)
			{
				for (int i = 0; i < m_allSRNodes.Length; i++)
				{
					Color c1 = m_allSRNodes[i].Color;
					c1.a = m_fadeAlpha;
					m_allSRNodes[i].SetColor(c1);
				}
			}
			
			if (m_allSTNodes != null)
			{
				for (int i = 0; i < m_allSTNodes.Length; i++)
				{
					Color c1 = m_allSTNodes[i].Color;
					c1.a = m_fadeAlpha;
					m_allSTNodes[i].SetColor(c1);
				}
			}
		}
		
		// A running fade-in takes precedence over a fade-out. ShowInfoBubble also clears
		// m_fadeOut, so the two never run together.
		if(m_fadeOut && !m_fadeIn)
		{
			m_fadeAlpha -= Time.deltaTime * m_fadeSpeed;
			if(m_fadeAlpha <= 0.0f)
			{
				m_fadeAlpha = 0.0f;
				m_fadeOut = false;
				
				// Scale and rotation return to the shown values before deactivation. The next
				// ShowInfoBubble sets them to offScale/offAngle again anyway.
				m_transform.localScale = onScale;
				m_transform.localRotation = onAngle;
				
				gameObject.SetActive(false);
				
				// m_upgradeBtn is set only when Start found the buttons, so its null check stands
				// for all six.
				if(m_upgradeBtn != null)
				{
					m_upgradeBtn.gameObject.SetActive(false);
					m_getRobotBtn.gameObject.SetActive(false);
					m_researchBtn.gameObject.SetActive(false);
					m_buyRobotBtn.gameObject.SetActive(false);
					m_specificResearchBtn.gameObject.SetActive(false);
					m_rewardBtn.gameObject.SetActive(false);
				}				
			}
			
			if (m_allSRNodes != null)
			{
				for (int i = 0; i < m_allSRNodes.Length; i++)
				{
					Color c1 = m_allSRNodes[i].Color;
					c1.a = m_fadeAlpha;
					m_allSRNodes[i].SetColor(c1);
				}
			}
			
			if (m_allSTNodes != null)
			{
				for (int i = 0; i < m_allSTNodes.Length; i++)
				{
					Color c1 = m_allSTNodes[i].Color;
					c1.a = m_fadeAlpha;
					m_allSTNodes[i].SetColor(c1);
				}
			}
		}
	}
	
	
	/* ++++++++++++++++++++++++++++++++++++ For call of action ++++++++++++++++++++++++++++++++++++ */
	
	#region For call of action
	
	void UpgradeCallOfAction(IUIObject obj)
	{
		// NPCManager closes the bubble. Invoke waits fadeTime before opening the screen, so the
		// fade-out runs first.
		NPCManager.Instance.CloseButtonDelegate(obj);
		Invoke("_upgrade", fadeTime);
	}
	
	void _upgrade()
	{
		s_menuController.ShowMenuScreen("UpgradeScreen");
	}
	
	void GetRobotCallOfAction(IUIObject obj)
	{
		NPCManager.Instance.CloseButtonDelegate(obj);
		Invoke("_getRobot", fadeTime);
	}
	
	void _getRobot()
	{
		s_menuController.ShowMenuScreen("RobotCardsScreen");
	}
	
	void ResearchCallOfAction(IUIObject obj)
	{
		NPCManager.Instance.CloseButtonDelegate(obj);
		Invoke("_research", fadeTime);
	}
	
	void _research()
	{
		s_menuController.ShowMenuScreen("SupportCardsScreen");
	}
	
	void BuyRobotCallOfAction(IUIObject obj)
	{
		NPCManager.Instance.CloseButtonDelegate(obj);
		Invoke("_buyRobot", fadeTime);
	}
	
	void _buyRobot()
	{
		s_menuController.ShowMenuScreen("RobotCardsScreen");
	}
	
	void SpecificResearchCallOfAction(IUIObject obj)
	{
		NPCManager.Instance.CloseButtonDelegate(obj);
		Invoke("_specificResearch", fadeTime);
	}
	
	void _specificResearch()
	{
		s_menuController.ShowMenuScreen("SupportCardsScreen");
	}
	
	void RewardCallOfAction(IUIObject obj)
	{
		if(m_isRewardCollected == false)
		{
			m_isRewardCollected = true;
			// Emits 50 particles from the CoinCollectionVFX child of the reward button, then waits
			// fadeTime plus 0.6 seconds before _reward closes support.
			ParticleSystem psyParticle = m_rewardBtn.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			psyParticle.Emit(50);
			
			
			Invoke("_reward", fadeTime + 0.6f);
		}
	}
	
	void _reward()
	{
		NPCManager.Instance.CloseSupport();
		
		m_isRewardCollected = false;
	}
	
	#endregion
	
	
	
	/* ===================================== For InfoBubble ==================================== */
	
	#region For info bubble
	
	public bool IsVisibe
	{
		get
		{
			return gameObject.activeSelf;
		}
	}
	
	public void ShowInfoBubble(Vector3 position, eBubbleAlignement align, string heading, string msg, float min_width, eCallOfAction callOfAction = eCallOfAction.None)
	{
		// A call-to-action button adds one unit of height to the popup to make room for it;
		// otherwise the extra height is reset to 0.
		m_popup.AdditionalHeight = 0.0f;
		
		if(callOfAction != eCallOfAction.None)
		{
			m_popup.AdditionalHeight = 1.0f;
		}
		
		gameObject.SetActive(true);		
		
		// Restores the cached position before the alignment offsets below are applied to it.
		m_popup.Slice9Trans.localPosition = m_slice9Pos;
		
		if(heading != string.Empty)
		{
			m_popup.Heading.Text = heading;
			m_popup.Heading.transform.localPosition = m_headingPos;
			m_popup.Msg.transform.localPosition = m_msgPos;
		}
		else
		{
			// With no heading, the message moves up into the heading's place.
			m_popup.Heading.Text = string.Empty;
			m_popup.Msg.transform.localPosition = m_headingPos;
		}		
		
		// Text before the two-character '∞ ' marker is an amount and the text after it is the
		// body. For '250∞ Gems', rubyIndex is 3, amountText is '250' and bodyText is 'Gems',
		// starting at index 5. The string forms of Color.white and Color.black are placed before
		// the segments: white before the marker and black before the others. An empty amount drops
		// the first segment.
		if(msg.Contains("∞ "))
		{            
			int rubyIndex = msg.IndexOf("∞ ");
			string amountText = string.Empty;
			for (int i = 0; i < rubyIndex; i++) 
			{
				amountText += msg[i];            
			}   
			
			string bodyText = string.Empty;
			for (int i = rubyIndex + 2; i < msg.Length; i++) 
			{
				bodyText += msg[i];
			}
			
			if(string.IsNullOrEmpty(amountText))
			{
				msg = Color.white + "∞ " + Color.black + bodyText;
			}
			else
			{
				msg = Color.black + amountText + Color.white + "∞ " + Color.black + bodyText;
			}
		}
		else
		{
			msg = Color.black + msg;
		}
		       
		
		m_popup.Msg.Text = msg; 
		
		m_popup.MinWidth = min_width;
		
		// UpdateScreen returns the popup size for the new text and MinWidth. One unit is taken off
		// the width before it is used as an offset.
		Vector2 screen = m_popup.UpdateScreen();
		screen.x -= 1.0f;
		
		// The bubble keeps its own depth and takes only x and y from the caller.
		position.z = m_transform.position.z;
		
		Vector3 pturn = m_pointerPos;
		Vector3 bturn = m_popup.Slice9Trans.localPosition;
		Vector3 hturn = m_popup.Heading.transform.localPosition;
		Vector3 mturn = m_popup.Msg.transform.localPosition;
		
		m_pointer.localRotation = Quaternion.identity;
		m_pointer.gameObject.SetActive(true);
		// The pointer stays at its cached spot while the body shifts left by the full width for
		// Right alignments, by half for Center and not at all for Left. Bottom cases move the body
		// down by the height minus 0.75, raise the pointer 0.7 and flip it about x. With a
		// returned size of (5, 3), BottomCenter moves the body 2 left and 2.25 down. None hides
		// the pointer.
		switch (align) 
		{
		case eBubbleAlignement.None:
			{
				m_pointer.gameObject.SetActive(false);
			}
			break;
			
		case eBubbleAlignement.TopLeft:
			{
				//don't touch, already top left
			}
			break;
			
		case eBubbleAlignement.TopCenter:
			{
				bturn.x -= screen.x/2.0f;
				hturn.x -= screen.x/2.0f;
				mturn.x -= screen.x/2.0f;
			}
			break;
			
		case eBubbleAlignement.TopRight:
			{
				bturn.x -= screen.x;
				hturn.x -= screen.x;
				mturn.x -= screen.x;
			}
			break;
			
		case eBubbleAlignement.BottomLeft:
			{
				float extra = 0.7f;
				
				pturn.y += extra;
				
				bturn.y -= screen.y - 0.75f;
				hturn.y -= screen.y - 0.75f;
				mturn.y -= screen.y - 0.75f;
				
				m_pointer.Rotate(Vector3.right, 180.0f);
			}
			break;
			
		case eBubbleAlignement.BottomCenter:
			{
				float extra = 0.7f;
				
				pturn.y += extra;
				
				bturn.x -= screen.x/2.0f;
				bturn.y -= screen.y- 0.75f;
				
				hturn.x -= screen.x/2.0f;
				hturn.y -= screen.y- 0.75f;
				
				mturn.x -= screen.x/2.0f;
				mturn.y -= screen.y- 0.75f;
				
				m_pointer.Rotate(Vector3.right, 180.0f);
			}
			break;
			
		case eBubbleAlignement.BottomRight:
			{
				float extra = 0.7f;
				
				pturn.y += extra;
				
				bturn.x -= screen.x;
				bturn.y -= screen.y- 0.75f;
				
				hturn.x -= screen.x;
				hturn.y -= screen.y- 0.75f;
				
				mturn.x -= screen.x;
				mturn.y -= screen.y- 0.75f;
				
				m_pointer.Rotate(Vector3.right, 180.0f);
			}
			break;
		}	
		
		m_pointer.localPosition = pturn;
		
		m_popup.Slice9Trans.localPosition = bturn;
		
		m_popup.Heading.transform.localPosition = hturn;
		
		m_popup.Msg.transform.localPosition = mturn;
		
		
		m_transform.position = position;
		
		// Starting the fade-in cancels any fade-out in progress. Scale and angle jump to the off
		// values here and ease to the on values in Update.
		m_fadeOut = false;
		m_fadeIn = true;
		
		m_transform.localScale = offScale;
		m_targetScale = onScale;
		
		m_transform.localRotation = offAngle;
		m_targetAngle = onAngle;
		
		// Only the chosen button is shown, and None shows no button. Any value other than None
		// relies on Start having found the buttons.
		switch (callOfAction) 
		{
			case eCallOfAction.Upgrade:
				m_upgradeBtn.gameObject.SetActive(true);
				break;
			
			case eCallOfAction.GetRobot:
				m_getRobotBtn.gameObject.SetActive(true);
				break;
			
			case eCallOfAction.Research:
				m_researchBtn.gameObject.SetActive(true);
				break;
			
			case eCallOfAction.BuyRobot:
				m_buyRobotBtn.gameObject.SetActive(true);
				break;
			
			case eCallOfAction.SpecificResearch:
				m_specificResearchBtn.gameObject.SetActive(true);
				break;
			
			case eCallOfAction.Reward:
				m_rewardBtn.gameObject.SetActive(true);
				break;
		}
		
		// The collider stays off until the fade-in finishes, when Update turns it back on.
		if(m_trans.GetComponent<Collider>() != null)
		{
			m_trans.GetComponent<Collider>().enabled = false;
		}
	}
	
	public void HideInfoBubble()
	{
		// The text clears at once. Alpha, scale and angle then fade out in Update, which
		// deactivates the object when alpha reaches 0.
		m_fadeOut = true;
		m_popup.Msg.Text = string.Empty;
		
		m_targetScale = offScale;
		m_targetAngle = offAngle;
		
		if(m_trans.GetComponent<Collider>() != null)
		{
			m_trans.GetComponent<Collider>().enabled = false;
		}
	}
	
	#endregion	
}
//EOF
