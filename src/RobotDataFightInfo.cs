/*
 * Binds to one robot card in the fight UI and fills its labels, card image, pro marker, faction
 * icon and optional energy meter from player or opponent robot data. The constructor looks up
 * every child by a fixed path once, and the setters write text and textures into those cached
 * components. Opponent setters build or take a RobotInfo, store its rating for GetRobotRating and
 * return it; player setters leave that stored rating unchanged. Faction strings must match an
 * eFactionType name, because Enum.Parse throws otherwise.
 */
using UnityEngine;

public class RobotDataFightInfo {

		/// <summary>
		/// Rating of the last opponent shown; starts at 0, and the player setters never change it.
		/// </summary>
		float m_robotRating = 0;
		/// <summary>
		/// Null when the card is built with getEnergyMeter false; the energy methods and the
		/// PlayerRobot setter need a card built with it true.
		/// </summary>
		EnergyMeter m_EnergyMeter = null;
    
		/// <summary>
		/// Label moved to the HideGUI layer in the constructor; it holds the raw robot name, while
		/// m_robotNameText shows the localized, upper-case name.
		/// </summary>
		SpriteText m_robotName = null;
		SpriteText m_robotNameText = null;
		SpriteText m_genText = null;
		SpriteText m_rating = null;

		GameObject m_proRobotText = null;
		UIButton m_RobotImage = null;
    
		UIButton m_factionImg = null;
		/// <summary>
		/// Stays Warbear until a setter parses the robot's faction.
		/// </summary>
		eFactionType m_factionType = eFactionType.Warbear;

		/// <summary>
		/// Initialize Robot Info with its 4 main child: Name, Rating, Generation, Energy Bar
		/// </summary>
		public RobotDataFightInfo(Transform robot, bool getEnergyMeter = true)
		{
				m_robotRating = 0;

				// A card without robot_image keeps m_RobotImage null and finds the pro marker
				// directly under card_holder; the setters then skip the card texture.
				Transform robotImage = robot.Find ("card_holder/robot_image");
				if (robotImage != null) {
						m_RobotImage = robot.Find ("card_holder/robot_image").GetComponent<UIButton> ();
						m_proRobotText = robotImage.Find ("pro_robot").gameObject;
				} else {
						m_proRobotText = robot.Find ("card_holder/pro_robot").gameObject;
				}
				// If any of these paths is missing, Find returns null and the GetComponent call
				// throws, so the card prefab must contain all these children.
				m_robotName = robot.Find("card_holder/robotname").GetComponent<SpriteText>();

				m_robotNameText = robot.Find("card_holder/robot_name").GetComponent<SpriteText>();

				m_genText = robot.Find("card_holder/robot_info_holder/factionBG/generation_val").GetComponent<SpriteText>();
				m_rating = robot.Find("card_holder/robot_info_holder/factionBG/rating_val").GetComponent<SpriteText>();
				m_factionImg = robot.Find ("card_holder/robot_info_holder/factionBG/faction_image").GetComponent<UIButton>();
				m_robotName.gameObject.layer = LayerMask.NameToLayer("HideGUI");
				if (getEnergyMeter) {
						m_EnergyMeter = robot.Find ("card_holder/robot_info_holder/energy_bg").GetComponent<EnergyMeter> ();
				}else
						m_EnergyMeter = null;
		}

		//Get the position of the rating
		public Transform GetRatingPosition(){
				return m_rating.transform;
		}

		public Transform GetEnergyPosition(){
				// Needs the energy meter; see m_EnergyMeter.
				return m_EnergyMeter.GetEnergyBarPosition();
		}

		//Set the information of the player's robot
		public void SetPlayerRobotData(PlayerRobot robotInfo) {
				m_robotName.Text = robotInfo.Name;
				// The display name comes from the text table under "robot_name_" plus the raw
				// name, and is upper-cased.
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+robotInfo.Name).ToUpper();
				if (m_RobotImage != null) {
						// Loads the card texture and its separate alpha texture from Resources by
						// robot name; a missing asset gives null through the as cast.
						m_RobotImage.GetComponent<Renderer>().material.mainTexture =  Resources.Load("menu_prefabs/robot_card/"+robotInfo.Name) as Texture;
						m_RobotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex",  Resources.Load("menu_prefabs/robot_card/"+robotInfo.Name+"_Alpha") as Texture);
				}

				// Names containing "_se" mark pro robots. This setter shows or hides the marker by
				// layer (GUI shows it, HideGUI hides it), while the other setters activate or
				// deactivate it.
				if (robotInfo.Name.Contains ("_se")) {
						m_proRobotText.layer = LayerMask.NameToLayer("GUI");
				} else {
						m_proRobotText.layer = LayerMask.NameToLayer("HideGUI");
				}

				m_EnergyMeter.RobotCurrentEnergy = robotInfo.RobotEnergy.CurrentEnergy;
				m_EnergyMeter.UpdateRobotEnergy();

				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
				// Base rating without buffs, after a fixed symbol; UpdatePlayerRating overwrites
				// it with the buffed value.
				m_rating.Text = "†"+robotInfo.Stats.Rating.ToString();

				// Throws if the faction string is not an eFactionType name; the icon is then
				// loaded from events_images using the lower-case enum name.
				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);
		}

		public void UpdatePlayerRating(PlayerRobot robotInfo){

			// Starts from the base rating and adds CurrentValue / 10 for each equipped buff:
			// rating 500 with health 1200 and only the health buff equipped gives 620.
			float robotRating = robotInfo.Stats.Rating;
			
			if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped) {
				robotRating += robotInfo.Stats.Health.CurrentValue /10;
			}
		
			if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped) {
				robotRating += robotInfo.Stats.LightDamage.CurrentValue /10;
			}
		
			if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped) {
				robotRating += robotInfo.Stats.HeavyDamage.CurrentValue /10;
			}

			// A format made only of # rounds to a whole number, so 620.4 shows 620, and a total of
			// 0 shows an empty string after the symbol.
			m_rating.Text = "†"+robotRating.ToString("######");
		}

		/// <summary>
		/// Same computation as the PlayerRobot overload, applied to a RobotInfo.
		/// </summary>
		public void UpdatePlayerRating(RobotInfo robotInfo){

			float robotRating = robotInfo.Stats.Rating;
			
			if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped) {
				robotRating += robotInfo.Stats.Health.CurrentValue /10;
			}
			
			if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped) {
				robotRating += robotInfo.Stats.LightDamage.CurrentValue /10;
			}
			
			if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped) {
				robotRating += robotInfo.Stats.HeavyDamage.CurrentValue /10;
			}
			
			m_rating.Text = "†"+robotRating.ToString("######");
		}

		/// <summary>
		/// Unlike the PlayerRobot overload, this one leaves the card image and energy meter as they
		/// are and toggles the pro marker with SetActive.
		/// </summary>
		public RobotInfo SetPlayerRobotData(RobotInfo robotInfo) {
				m_robotName.Text = robotInfo.Name;
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+robotInfo.Name).ToUpper();
				if (robotInfo.Name.Contains ("_se")) {
						m_proRobotText.SetActive(true);
				} else {
						m_proRobotText.SetActive(false);
				}
				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
				m_rating.Text = "†"+robotInfo.Stats.Rating.ToString();
        
				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);
        
				return robotInfo;
		}

		/// <summary>
		/// Writes the value into the meter and redraws it; needs the energy meter.
		/// </summary>
		public void SetPlayerEnergy(int energyValue){
				m_EnergyMeter.RobotCurrentEnergy = energyValue;
				m_EnergyMeter.UpdateRobotEnergy();
		}

		public void UpdateEnergy(){
				// Redraws from the meter's current energy without changing it.
				m_EnergyMeter.UpdateRobotEnergy();	
		}

		//Set the information of the opponent's robot
		//Return robot information
		public RobotInfo SetOpponentRobotData(RobotInfo robotInfo) {
				m_robotName.Text = robotInfo.Name;
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+robotInfo.Name).ToUpper();
				if (m_RobotImage != null) {
						m_RobotImage.GetComponent<Renderer>().material.mainTexture =  Resources.Load("menu_prefabs/robot_card/"+robotInfo.Name) as Texture;
						m_RobotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex",  Resources.Load("menu_prefabs/robot_card/"+robotInfo.Name+"_Alpha") as Texture);
				}
				if (robotInfo.Name.Contains ("_se")) {
						m_proRobotText.SetActive(true);
				} else {
						m_proRobotText.SetActive(false);
				}
        
				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
				// Stored for GetRobotRating before it is displayed.
				m_robotRating = robotInfo.Stats.Rating;
				m_rating.Text = "†"+robotInfo.Stats.Rating.ToString();

				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);
        
				return robotInfo;
		}
		public RobotInfo SetOpponentRobotData(QuickFightData data) {
				// Builds a RobotInfo from the quick fight's robot name and its stats cast to
				// float; generation, faction and rating are then read from that object.
				RobotInfo robotInfo = new RobotInfo(data.RobotName,(float)data.Health,(float)data.LightDamage,(float)data.HeavyDamage);
				m_robotName.Text = robotInfo.Name;
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+robotInfo.Name).ToUpper();
				if (robotInfo.Name.Contains ("_se")) {
						m_proRobotText.SetActive(true);
				} else {
						m_proRobotText.SetActive(false);
				}

				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
				m_robotRating = robotInfo.Stats.Rating;
				m_rating.Text = "†"+robotInfo.Stats.Rating.ToString();

				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);

				return robotInfo;
		}


		//Set the information of the opponent's robot
		//Return robot information
		public RobotInfo SetOpponentRobotData(int mapIndex) {
				// Reads the opponent of the map entry at mapIndex; an index outside MapDataList
				// throws.
				string _tempRobotName = MapScreenManager.Instance.MapDataList[mapIndex].OpponentRobotName;
				
				RobotInfo robotInfo = new RobotInfo(_tempRobotName, MapScreenManager.Instance.MapDataList[mapIndex].Health
				                                    ,MapScreenManager.Instance.MapDataList[mapIndex].LightDamage, MapScreenManager.Instance.MapDataList[mapIndex].HeavyDamage);

				m_robotName.Text = _tempRobotName;
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+_tempRobotName).ToUpper();
				if (_tempRobotName.Contains ("_se")) {
						m_proRobotText.SetActive(true);
				} else {
						m_proRobotText.SetActive(false);
				}

				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);

				m_robotRating = robotInfo.Stats.Rating;
				m_rating.Text = "†"+m_robotRating.ToString();

				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);

				return robotInfo;
		}

		//Set the information of the opponent's robot
		//Return robot information
		//Use in events
		public RobotInfo SetEventOpponentRobotData(int eventIndex) {
				// Same steps as the map version, but reads the regular event's fight entry at
				// eventIndex.
				string _tempRobotName = EventManager.Instance.CurrentEventDataList[eventIndex].OpponentRobotName;
				
				RobotInfo robotInfo = new RobotInfo(_tempRobotName, EventManager.Instance.CurrentEventDataList[eventIndex].Health
				                                    ,EventManager.Instance.CurrentEventDataList[eventIndex].LightDamage, EventManager.Instance.CurrentEventDataList[eventIndex].HeavyDamage);
				
				m_robotName.Text = _tempRobotName;
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+_tempRobotName).ToUpper();
				if (_tempRobotName.Contains ("_se")) {
						m_proRobotText.SetActive(true);
				} else {
						m_proRobotText.SetActive(false);
				}
				
				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
				
				m_robotRating = robotInfo.Stats.Rating;
				m_rating.Text = "†"+robotInfo.Stats.Rating.ToString();
				
				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);
				
				return robotInfo;
		}

		//Set the information of the opponent's robot
		//Return robot information
		//Use in special events
		public RobotInfo SetSpecialEventOpponentRobotData(int eventIndex) {
				// Same steps again, reading from the special event manager's fight list.
				string _tempRobotName = SpecialEventManager.Instance.CurrentEventDataList[eventIndex].OpponentRobotName;
				
				RobotInfo robotInfo = new RobotInfo(_tempRobotName, SpecialEventManager.Instance.CurrentEventDataList[eventIndex].Health
				                                    ,SpecialEventManager.Instance.CurrentEventDataList[eventIndex].LightDamage, SpecialEventManager.Instance.CurrentEventDataList[eventIndex].HeavyDamage);
				
				m_robotName.Text = _tempRobotName;
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+_tempRobotName).ToUpper();
				if (_tempRobotName.Contains ("_se")) {
						m_proRobotText.SetActive(true);
				} else {
						m_proRobotText.SetActive(false);
				}
				
				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
				
				m_robotRating = robotInfo.Stats.Rating;
				m_rating.Text = "†"+robotInfo.Stats.Rating.ToString();
				
				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);
				
				return robotInfo;
		}

		//Set the information of the opponent's robot
		//Return robot information
		public RobotInfo SetRestrictionRobotData(MapData fightDetails) {
				// Takes the fight entry directly instead of an index, so no list lookup is made.
				string _tempRobotName = fightDetails.OpponentRobotName;
				
				RobotInfo robotInfo = new RobotInfo(_tempRobotName,fightDetails.Health
				                                    ,fightDetails.LightDamage, fightDetails.HeavyDamage);
				
				m_robotName.Text = _tempRobotName;
				m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+_tempRobotName).ToUpper();
				if (_tempRobotName.Contains ("_se")) {
						m_proRobotText.SetActive(true);
				} else {
						m_proRobotText.SetActive(false);
				}
				
				m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
				
				m_robotRating = robotInfo.Stats.Rating;
				m_rating.Text = "†"+robotInfo.Stats.Rating.ToString();
				
				m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType),robotInfo.Faction);
				m_factionImg.SetTexture(Resources.Load("events_images/"+m_factionType.ToString().ToLower()) as Texture2D);
				
				return robotInfo;
		}
    
		public eFactionType GetFactionType(){
				return m_factionType;
		}

		// return robot rating
		public float GetRobotRating(){
				// Returns the rating stored by the last opponent setter, or 0 if none has run on
				// this card.
				return m_robotRating;
		}
}
