/*
 * Runs an automated playthrough of the game's progression and records each step as a CSV row.
 * SimulateDelegate reads the input fields and toggles, wipes saved prefs, resets the counters and
 * starts the Simulate coroutine. Each frame the coroutine tries one league fight at the current
 * progression node. When the robot is too weak it tries upgrades or research, then a restriction
 * fight, then an event fight, and otherwise starts a new session; when the node needs another
 * generation it tries to get a robot first. Every step goes through LogEventData, which opens the
 * CSV on first use; the file is closed when the run ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;						// To Read / Write File
using System.Text;						// To Read & write String
using System.Collections;
using System.Collections.Generic;

public class Simulation : MonoBehaviour
{
    #region VARIABLES
    //================================================================================
    private FileStream csvFile;
    /// <summary>
    /// Serial number for each CSV row, raised by LogEventData. SimulateDelegate does not reset it,
    /// so a later run in the same component lifetime keeps counting from the last value.
    /// </summary>
    private int srno;

    /// <summary>
    /// Outcome of one league-fight attempt; Simulate switches on it to choose what to try next.
    /// </summary>
    enum eLeagueFightStatus
    {
        /// <summary>
        /// Won at EASY or MEDIUM difficulty; the progression level has already been advanced.
        /// </summary>
        Success,
        /// <summary>
        /// Same generation as the opponent, but CheckDifficulty rated the fight HARD or EXTREME.
        /// </summary>
        Difficulty,
        /// <summary>
        /// The opponent's generation differs from the selected robot's; robotRequiredGenType holds
        /// the generation needed.
        /// </summary>
        DiffrenetRobot
    }

    //================================================================================
    // For Player Stats
    private int sessionCount;						// Total Session 
    /// <summary>
    /// Also the loop bound in Simulate: the run ends once it reaches simulateTo.
    /// </summary>
    private int leagueFightCount;					// Total League Fight Count
    private int eventFightCount;					// Total Event Fight Count
    private int restrictionFightCount;				// Total Restriction Fight Count
    /// <summary>
    /// Raised once per StartNewSession, which simulates one exhibition win per session.
    /// </summary>
    private int exhibitionFightCount;

    //================================================================================
    // Restriction Mode Data
    private RestrictionModeManager m_restrictionManager;

    //================================================================================
    // UI
    private Button simulateButton;
    /// <summary>
    /// Parsed into simulateTo when a run starts; if the field is empty, simulateTo keeps its
    /// previous value.
    /// </summary>
    private InputField leagueNumField;
    /// <summary>
    /// Parsed into fightCountInSession when a run starts; if the field is empty, the previous value
    /// stays.
    /// </summary>
    private InputField fightInSessionField;

    /// <summary>
    /// Its isOn state is copied into useRestrictionFightRewardRobot at the start of each run.
    /// </summary>
    private Toggle useProRobotToggle;
    /// <summary>
    /// When true, a robot won as a file reward in ReadDataFromFile also becomes the selected robot,
    /// not just an owned one.
    /// </summary>
    private bool useRestrictionFightRewardRobot = true;

    /// <summary>
    /// When true, BuyRobot pays the gem cost of the delivery time; if gems are short, the robot is
    /// bought but not delivered or selected.
    /// </summary>
    private bool useGemsForRobotDelivery;
    /// <summary>
    /// Same gem-delivery rule as above, applied to each stat upgrade in UpgradePlayerRobot.
    /// </summary>
    private bool useGemsForRobotUpgradeDilivery;
    /// <summary>
    /// Same gem-delivery rule, applied to support cards in BuyResearch.
    /// </summary>
    private bool useGemsForResearchDilivery;

    /// <summary>
    /// These six toggles are read into the matching bool fields below in SimulateDelegate.
    /// </summary>
    private Toggle t2robotToggle;
    private Toggle t2prorobotToggle;
    private Toggle t3robotToggle;
    private Toggle t3prorobotToggle;
    private Toggle t4robotToggle;
    private Toggle t4prorobotToggle;

    /// <summary>
    /// When one of a generation's pair is set, BuyRobot grants that generation's fixed robot for
    /// free instead of paying gold; the pro flag adds the "_se" suffix to the name.
    /// </summary>
    private bool t2robot;
    private bool t2prorobot;
    private bool t3robot;
    private bool t3prorobot;
    private bool t4robot;
    private bool t4prorobot;

    //================================================================================
    // Required Data
    private eGenerationType robotRequiredGenType = eGenerationType.NONE;
    /// <summary>
    /// Number of league wins that ends the run.
    /// </summary>
    private int simulateTo = 15;
    /// <summary>
    /// Number of counted fights (league, restriction or event wins) after which Simulate starts a
    /// new session.
    /// </summary>
    private int fightCountInSession = 10;
    #endregion

    #region CSV FILE
    //================================================================================
    void OpenFile(string fileName)
    {
        // Files go under Application.persistentDataPath, which is writable on every Unity
        // platform.
        string path = Application.persistentDataPath+"/"+fileName;       	// File Name/Path
        Debug.Log("File Path : " + path);

        // FileMode.Create truncates any existing file, so each run's CSV replaces the previous
        // one.
        csvFile = new FileStream(path, FileMode.Create);            		// File Open
        byte[] byteArray = null;
        // Nine header columns, in the same order as the row that LogEventData builds. Values are
        // not quoted, so a comma inside a robot name or description would shift the later columns.
        // Encoding.ASCII turns non-ASCII characters into '?'.
        byteArray = Encoding.ASCII.GetBytes("Sr.No.,EventName,EventDesc,BalanceGold,BalanceGems,CurrentProgressionNode,SelectedRobot,Rating,RobotOwned,\n");
        csvFile.Write(byteArray, 0, byteArray.Length);        		// Write Data
    }

    //================================================================================
    void SaveDataInFile(string saveData)
    {
        string fileName = "simulationData.csv";							// File Name
        // Opens the file lazily, so the header is always written just before the first data row.
        if (csvFile == null)
        {
            OpenFile(fileName);
        }

        byte[] byteArray = null;
        byteArray = Encoding.ASCII.GetBytes(saveData);
        csvFile.Write(byteArray, 0, byteArray.Length);        		// Write ASCII Text
    }

    //================================================================================
    void CloseFile()
    {
        // Close flushes and releases the handle. The field is cleared even when it was already
        // null, so calling this twice is harmless.
        if (csvFile != null)
        {
            csvFile.Close();            	// Close File
        }

        csvFile = null;
    }
    #endregion

    #region UNITY_METHODS
    //================================================================================
    void Start()
    {
        // GameObject.Find needs these exact object names in the scene; if one is missing, the
        // chained GetComponent throws.
        simulateButton = GameObject.Find("SimulateButton").GetComponent<Button>();
        leagueNumField = GameObject.Find("MaxLeagueNum").GetComponent<InputField>();
        fightInSessionField = GameObject.Find("SessionFightCount").GetComponent<InputField>();

        useProRobotToggle = GameObject.Find("UseProRobot").GetComponent<Toggle>();

        t2robotToggle = GameObject.Find("T2FreeRobot").GetComponent<Toggle>();
        t2prorobotToggle = GameObject.Find("T2FreeProRobot").GetComponent<Toggle>();
        t3robotToggle = GameObject.Find("T3FreeRobot").GetComponent<Toggle>();
        t3prorobotToggle = GameObject.Find("T3FreeProRobot").GetComponent<Toggle>();
        t4robotToggle = GameObject.Find("T4FreeRobot").GetComponent<Toggle>();
        t4prorobotToggle = GameObject.Find("T4FreeProRobot").GetComponent<Toggle>();

        // Restores counters saved at the end of an earlier run. SimulateDelegate zeroes them again
        // before a new run.
        sessionCount = CustomPlayerPref.GetInt("sessionCount", 0);
        leagueFightCount = CustomPlayerPref.GetInt("leagueFightCount", 0);
        restrictionFightCount = CustomPlayerPref.GetInt("restrictionFightCount", 0);
        eventFightCount = CustomPlayerPref.GetInt("eventFightCount", 0);
        exhibitionFightCount = CustomPlayerPref.GetInt("exhibitionFightCount", 0);

        // Restriction fights are looked up through this manager.
        m_restrictionManager = GameObject.Find("RestrictionManager").GetComponent<RestrictionModeManager>();
    }

    //================================================================================
    void Update()
    {

    }
    #endregion

    #region LOGIC
    //================================================================================
    public void SimulateDelegate()
    {
        // Convert.ToInt32 throws FormatException on non-numeric text, so only digits should be
        // entered.
        if (!string.IsNullOrEmpty(leagueNumField.text))
        {
            simulateTo = Convert.ToInt32(leagueNumField.text);
        }
        if (!string.IsNullOrEmpty(fightInSessionField.text))
        {
            fightCountInSession = Convert.ToInt32(fightInSessionField.text);
        }
        Debug.Log(fightCountInSession);
        
        // Read once here, so changing the toggle during a run has no effect until the next run.
        useRestrictionFightRewardRobot = useProRobotToggle.isOn;

        t2robot = t2robotToggle.isOn;
        t2prorobot = t2prorobotToggle.isOn;
        t3robot = t3robotToggle.isOn;
        t3prorobot = t3prorobotToggle.isOn;
        t4robot = t4robotToggle.isOn;
        t4prorobot = t4prorobotToggle.isOn;
        
        // Disabled until Simulate finishes, so a second coroutine cannot start alongside the
        // first.
        simulateButton.interactable = false;
        // Wipes every value stored through CustomPlayerPref, so the simulation starts from a fresh
        // save.
        CustomPlayerPref.DeleteAll();
        sessionCount = 0;
        leagueFightCount = 0;
        restrictionFightCount = 0;
        eventFightCount = 0;
        exhibitionFightCount = 0;
        // The rest of the run happens inside the coroutine, one fight attempt per frame.
        StartCoroutine(Simulate());
    }

    //================================================================================
    IEnumerator Simulate()
    {
        bool isOk = true;
        // Marks the NPC intro as shown and the FTUE stage as complete, and saves that stage,
        // before any fight is simulated.
        NPCManager.doneShowingPlayerNPC = true;
        FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
        FTUE.Instance.SaveCurrentFTUEStage();

        // SimulateLeagueFight reads SelectedRobot.GenerationType, so a robot must be selected
        // before the loop starts.
        BuyFirstRobot();
		
		// Counts successful fights of any kind in the current session; reset to 0 whenever a
		// session starts.
		int fightCount = 0;
        // On any pass where nothing succeeds, StartNewSession adds exhibition gold, so gold builds
        // up until an upgrade, research or robot becomes affordable.
        while (leagueFightCount < simulateTo)
        {
            eLeagueFightStatus status = SimulateLeagueFight();
            switch(status)
            {
                case eLeagueFightStatus.Success:
					fightCount++;
                    isOk = true;
                    break;

                case eLeagueFightStatus.Difficulty:
                    // A successful upgrade does not count as a fight. The next pass retries the
                    // same league node with the higher rating.
                    isOk = UpgradePlayerRobot();
                    if (!isOk)
                    {
                        // Fallbacks in order: a restriction fight for the selected robot, then an
                        // event fight, and a new session only when both fail.
                        if (SimulateRestrictionFight())
                        {
							fightCount++;
                        }   
                        else if (SimulateFactionFight())
                        {
                            fightCount++;
                        }
                        else
                        {
							fightCount = 0;	
                            StartNewSession();
                        }
                    }
                    break;

                case eLeagueFightStatus.DiffrenetRobot:
                    // Buying a robot does not count as a fight, and the week-day events are read
                    // again for the new robot.
                    if (BuyRobot())
                    {
						EventManager.Instance.ReadWeekDaysEvents();
                    }
                    else if (SimulateRestrictionFight())
                    {
						fightCount++;
                    }
                    else if (SimulateFactionFight())
                    {
						fightCount++;
                    }
                    else
                    {
						fightCount = 0;
                        StartNewSession();
                    }
                    break;
            }
			
			// Equality check: with fightCountInSession = 10, the tenth counted fight closes the
			// session. A value of zero or below is never reached by an increment.
			if (fightCount == fightCountInSession)
			{
				fightCount = 0;
				StartNewSession();
			}

            // Yields one frame per pass so the UI and logs update during long runs.
            yield return new WaitForEndOfFrame();
        }

        // Stores the counters so that Start can load them again in a later play session.
        CustomPlayerPref.SetInt("sessionCount", sessionCount);
        CustomPlayerPref.SetInt("leagueFightCount", leagueFightCount);
        CustomPlayerPref.SetInt("restrictionFightCount", restrictionFightCount);
        CustomPlayerPref.SetInt("eventFightCount", eventFightCount);
        CustomPlayerPref.SetInt("exhibitionFightCount", exhibitionFightCount);
        LogEventData("Summary", "Session Count : " + sessionCount + " - Total League Fight : " + leagueFightCount + " - Total Restriction Fight : " + restrictionFightCount + " - Total Event Fight : " + eventFightCount + " - Total Exhibition Fight : " + exhibitionFightCount);

        // The button is enabled again and the CSV file is closed only once the loop ends.
        simulateButton.interactable = true;
        CloseFile();
    }

    //================================================================================
    void StartNewSession()
    {
        // Each session resets event state: the assigned flag goes back to 0 and the event fight
        // level to 1, and events are read again.
        sessionCount++;
        CustomPlayerPref.SetInt("EventAssigned", 0);
        EventManager.Instance.CurrentEventFightLevel = 1;
        EventManager.Instance.ReadWeekDaysEvents();
        LogEventData("##### New Session", string.Empty);

        // Each session also counts one exhibition fight, always won, for
        // ExhibitionFightManager.WinReward gold.
        UserData.Instance.BalanceCurrency.AddGold(ExhibitionFightManager.WinReward);
        exhibitionFightCount++;
        LogEventData("Exhibition Fight", string.Empty);
    }

    //================================================================================
    bool SimulateRestrictionFight()
    {
        bool success = false;

        // Fights are unlocked before the lookup so that the condition list reflects the robots
        // currently owned.
        m_restrictionManager.UnlockRobotFights();

        // Looks for the restriction entry of the selected robot. FindIndex returns -1 when no
        // entry matches.
        int conditionIndex = m_restrictionManager.ConditionList.FindIndex(d => d.RobotName == UserData.Instance.SelectedRobotName);
        if (conditionIndex < 0)	// Restriction Fight not Available 
        {
            return success;
        }
        // ReadDataFromFile uses this index to pick the file restricted_fight_{index + 1}.
        Globals.SelectedRestrictionFight = conditionIndex;
        // Zero-based index of the next fight for this robot; each robot has 20 fights.
        int fightCount = m_restrictionManager.GetCurrentFightNumber(conditionIndex);
        if (fightCount < 20)
        {
            // Opponent data for the fight at that index.
            MapData mapData = m_restrictionManager.FightsDataList[conditionIndex].NodeFightsData[fightCount];
            RobotInfo opponent = new RobotInfo(mapData.OpponentRobotName, mapData.Health, mapData.LightDamage, mapData.HeavyDamage);
            eDifficulty diff = CheckDifficulty(UserData.Instance.SelectedRobot, opponent);

            // EASY and MEDIUM are both treated as wins. HARD and EXTREME only log a row and return
            // false.
            if (diff == eDifficulty.EASY)
            {
                UserData.Instance.BalanceCurrency.AddGold(mapData.FightWinReward);
                
                // After saving, the fight number is read again. Every fifth fight grants a block
                // reward: 10 gives block 2.
                m_restrictionManager.SaveCurrentFightNumber(conditionIndex);
                int currentFight = m_restrictionManager.GetCurrentFightNumber(conditionIndex);
                if (currentFight % 5 == 0)
                {
                    currentFight = currentFight / 5;
                    ReadDataFromFile(eFightCategory.RESTRICTION_FIGHT, currentFight);
                }

                success = true;
                // Turns the zero-based index into a one-based label for the log.
                fightCount++;
                restrictionFightCount++;
                LogEventData("Restriction Fight", UserData.Instance.SelectedRobotName + fightCount + " : " + diff.ToString());
            }
            else if (diff == eDifficulty.MEDIUM)
            {
                UserData.Instance.BalanceCurrency.AddGold(mapData.FightWinReward);
                
                m_restrictionManager.SaveCurrentFightNumber(conditionIndex);
                int currentFight = m_restrictionManager.GetCurrentFightNumber(conditionIndex);
                if (currentFight % 5 == 0)
                {
                    currentFight = currentFight / 5;
                    ReadDataFromFile(eFightCategory.RESTRICTION_FIGHT, currentFight);
                }

                success = true;
                fightCount++;
                restrictionFightCount++;
                LogEventData("Restriction Fight", UserData.Instance.SelectedRobotName + fightCount + " : " + diff.ToString());
            }
            else
            {
                // Lost fight: no gold, and the fight number is not saved, so the same fight is
                // tried next time.
                LogEventData("Restriction Fight", UserData.Instance.SelectedRobotName + fightCount + " : " + diff.ToString());
            }
        }
        else
        {
            // All 20 fights for this robot are done, so nothing can be won here.
            LogEventData("*****Restriction Fight Completed", "Restriction Fight Completed for " + UserData.Instance.SelectedRobotName);
        }

        return success;
    }

    //================================================================================
    bool SimulateFactionFight()
    {
        bool success = false;

        // Check for Event
        if (!EventManager.Instance.IsEventAssigned)
        {
            // If no event is assigned yet, tries to assign one. Returns false when none can be
            // assigned.
            EventManager.Instance.ReadWeekDaysEvents();
        }

        if (EventManager.Instance.IsEventAssigned)
        {
            // When every fight of the event is done, this only logs a row and returns false.
            if (!EventManager.Instance.IsAllFightCompletes)
            {
                // CurrentEventFightLevel is one-based; the data list is indexed from zero.
                int currentFight = EventManager.Instance.CurrentEventFightLevel - 1;
                RobotInfo opponent = new RobotInfo(EventManager.Instance.CurrentEventDataList[currentFight].OpponentRobotName,
                    EventManager.Instance.CurrentEventDataList[currentFight].Health,
                    EventManager.Instance.CurrentEventDataList[currentFight].LightDamage,
                    EventManager.Instance.CurrentEventDataList[currentFight].HeavyDamage);

                eDifficulty diff = CheckDifficulty(UserData.Instance.SelectedRobot, opponent);

                if (diff == eDifficulty.EASY)
                {
                    // The level is advanced before the block check, so the check looks at the
                    // fight just cleared. Clearing level 5 makes the level 6, (6 - 1) % 5 == 0,
                    // and block 1 is granted.
                    EventManager.Instance.CurrentEventFightLevel++;
                    UserData.Instance.BalanceCurrency.AddGold(EventManager.Instance.CurrentEventDataList[currentFight].FightWinReward);

                    if ((EventManager.Instance.CurrentEventFightLevel - 1) % 5 == 0)
                    {
                        int currentEventBlock = (EventManager.Instance.CurrentEventFightLevel - 1) / 5;
                        ReadDataFromFile(eFightCategory.EVENT_FIGHT, currentEventBlock);	//5, 10, 15, 20
                    }
					
                    success = true;
                    // One-based label for the log.
                    currentFight++;
                    eventFightCount++;
                    LogEventData("Event Fight", currentFight + " : " + diff.ToString());
                }
                else if (diff == eDifficulty.MEDIUM)
                {
                    EventManager.Instance.CurrentEventFightLevel++;
                    UserData.Instance.BalanceCurrency.AddGold(EventManager.Instance.CurrentEventDataList[currentFight].FightWinReward);

                    if ((EventManager.Instance.CurrentEventFightLevel - 1) % 5 == 0)
                    {
                        int currentEventBlock = (EventManager.Instance.CurrentEventFightLevel - 1) / 5;
                        ReadDataFromFile(eFightCategory.EVENT_FIGHT, currentEventBlock);
                    }
                    
                    success = true;
                    currentFight++;
                    eventFightCount++;
                    LogEventData("Event Fight", currentFight + " : " + diff.ToString());
                }
                else
                {
                    // Loss: the level is not advanced, so the same fight is retried later, and
                    // false is returned.
                    currentFight++;
                    LogEventData("Event Fight", currentFight + " : " + diff.ToString());
                }
            }
            else
            {
                LogEventData("-----Event Fight Completed", string.Empty);
            }
        }

        return success;
    }

    //================================================================================
    void ReadDataFromFile(eFightCategory cat, int blockNumber)	//5 = Block 1, 10 = Block 2, 15 = Block 3, 20 = Block 4
    {
        // Resources paths have no file extension.
        string fileName = string.Empty;
        if (cat == eFightCategory.EVENT_FIGHT)
        {
            fileName = "data/events/" + EventManager.Instance.CurrentEventFileName;
        }
        else if (cat == eFightCategory.RESTRICTION_FIGHT)
        {
            // Restriction reward files are numbered from 1, while the index is zero-based.
            fileName = "data/events/restricted_fight_" + (Globals.SelectedRestrictionFight + 1);
        }

        Debug.Log(cat + " " + fileName);
        // Resources.Load returns null when no asset exists at the path, and the next line would
        // then throw.
        TextAsset sf = (TextAsset)Resources.Load(fileName);
        string[] lines = sf.text.Split('\n');

        string reward_desc = string.Empty;
        string reward_amt = string.Empty;
        foreach (string line in lines)
        {
            // Skips blank lines and any line that contains '#' anywhere in it.
            if (!line.Contains("#") && !string.IsNullOrEmpty(line.Trim()))
            {
                string[] column = line.Split(',');
                // The first column is the block number; int.Parse throws if it is not numeric.
                int blockNum = int.Parse(column[0].Trim());

                // The first row with the matching block wins. Column 3 is the reward type and
                // column 4 the amount or robot name.
                if (blockNum == blockNumber)
                {
                    reward_desc = column[3].Trim();
                    reward_amt = column[4].Trim();
                    string minCondition = column[5].Trim();
                    string maxCondition = column[6].Trim();
                    break;
                }
            }
        }

        // If no row matched, reward_desc stays empty, no case applies and nothing is granted.
        switch (reward_desc)
        {
            case "gems":
                UserData.Instance.BalanceCurrency.AddGems(int.Parse(reward_amt));
                break;

            case "gold":
                UserData.Instance.BalanceCurrency.AddGold(int.Parse(reward_amt));
                break;

            // Support-card rewards grant nothing in the simulation.
            case "supportcard":
                break;

            case "robot":
                // Here reward_amt holds a robot name. The robot is owned without any gold cost.
                UserData.Instance.OwnRobotInRealMoney(reward_amt, false);
                if (useRestrictionFightRewardRobot)
                {
                    UserData.Instance.SelectedRobotName = reward_amt;
                }
                break;
        }
    }

    //================================================================================
    eLeagueFightStatus SimulateLeagueFight()
    {
        // The level to fight is always the current progression level.
        PlayerProgression.Instance.SelectedProgressionLevel = PlayerProgression.Instance.CurrentProgressionLevel;
        // MapDataList is indexed directly by progression level.
        MapData mapData = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel];
        RobotInfo opponent = new RobotInfo(mapData.OpponentRobotName, mapData.Health, mapData.LightDamage, mapData.HeavyDamage);

        // Only a same-generation robot can fight. Otherwise the caller is told to get a robot of
        // the opponent's generation.
        if (UserData.Instance.SelectedRobot.GenerationType == opponent.GenerationType)   	//Check For Same Generation
        {
            eDifficulty diff = CheckDifficulty(UserData.Instance.SelectedRobot, opponent);
            if (diff == eDifficulty.EASY)
            {
                // EASY gives three stars, advances the level, and pays gold plus the full-star gem
                // reward.
                PlayerProgression.Instance.SaveStarCount(3);
                PlayerProgression.Instance.CurrentProgressionLevel = PlayerProgression.Instance.SelectedProgressionLevel + 1;
                UserData.Instance.BalanceCurrency.AddGold(mapData.FightWinReward);
                UserData.Instance.BalanceCurrency.AddGems(mapData.FullStarReward);
                
                // The check uses the level just fought, not the advanced one. Level 10 gives 10 /
                // 5 - 1 = 1, the second boss entry.
                if (PlayerProgression.Instance.SelectedProgressionLevel % 5 == 0)       //5,10,15,20
                {
                    int bossStage = PlayerProgression.Instance.SelectedProgressionLevel / 5;
                    bossStage--;

                    UserData.Instance.BalanceCurrency.AddGold(MapScreenManager.Instance.BossBonusDataList[bossStage].GoldReward);
                    PlayerProgression.Instance.ClearedBossCount += 1;
                }

                leagueFightCount++;
                LogEventData("League Fight", PlayerProgression.Instance.SelectedProgressionLevel + " : " + diff.ToString());

                return eLeagueFightStatus.Success;
            }
            else if (diff == eDifficulty.MEDIUM)
            {
                // Random.Range with int arguments excludes the maximum, so MEDIUM saves 1 or 2
                // stars and pays no gems.
                PlayerProgression.Instance.SaveStarCount(UnityEngine.Random.Range(1, 3));
                PlayerProgression.Instance.CurrentProgressionLevel = PlayerProgression.Instance.SelectedProgressionLevel + 1;
                UserData.Instance.BalanceCurrency.AddGold(mapData.FightWinReward);
                
                if (PlayerProgression.Instance.SelectedProgressionLevel % 5 == 0)       //5,10,15,20
                {
                    int bossStage = PlayerProgression.Instance.SelectedProgressionLevel / 5;
                    bossStage--;

                    UserData.Instance.BalanceCurrency.AddGold(MapScreenManager.Instance.BossBonusDataList[bossStage].GoldReward);
                    PlayerProgression.Instance.ClearedBossCount += 1;
                }

                leagueFightCount++;
                LogEventData("League Fight", PlayerProgression.Instance.SelectedProgressionLevel + " : " + diff.ToString());

                return eLeagueFightStatus.Success;
            }
            else
            {
                // HARD or EXTREME: nothing changes except this log row.
                LogEventData("League Fight", PlayerProgression.Instance.SelectedProgressionLevel + " : " + diff.ToString());
                return eLeagueFightStatus.Difficulty;
            }
        }
        else
        {
            // Kept for BuyRobot, which decides which robot to get from it.
            robotRequiredGenType = opponent.GenerationType;
            LogEventData(robotRequiredGenType + " Robot Required", string.Empty);

            return eLeagueFightStatus.DiffrenetRobot;
        }
    }
    #endregion

    #region HELPER_METHODS
    //================================================================================
    eDifficulty CheckDifficulty(PlayerRobot player, RobotInfo opponent)
    {
        float playerRating = player.Stats.Rating;

        float opponentRating = opponent.Stats.Rating;

        // Rating gap, measured against fractions of the opponent's rating. With opponent 1000: a
        // player above 1050 is EASY, above 800 up to 1050 is MEDIUM, above 550 up to 800 is HARD,
        // and 550 or below is EXTREME.
        float extra = opponentRating - playerRating;
        // Strict less-than, so a player at exactly 1050 against 1000 (extra = -50) falls into
        // MEDIUM.
        if (extra < (opponentRating * -0.05f))
        {
            return eDifficulty.EASY;
        }
        else if (extra >= (opponentRating * -0.05f) && extra < (opponentRating * 0.20f))
        {
            return eDifficulty.MEDIUM;
        }
        else if (extra >= (opponentRating * 0.20f) && extra < (opponentRating * 0.45f))
        {
            return eDifficulty.HARD;
        }
        else
        {
            return eDifficulty.EXTREME;
        }
    }

    //================================================================================
    SupportCardData CheckLowPriceSupportCard()
    {
        // Stays null when no card passes the filters in any of the three lists.
        SupportCardData data = null;

        // UNIVERSAL CARDS
        SupportCardData cardData;
        for (int i = 0; i < SupportCardManager.Instance.AllCards.Count; i++)
        {
            cardData = SupportCardManager.Instance.AllCards[i];
            // Universal cards of the ENERGY and COINS categories are never chosen.
            if (cardData.CardCatergory == eCardCategory.ENERGY || cardData.CardCatergory == eCardCategory.COINS)
            {
                continue;
            }
            // A card qualifies only when the player's XP level has reached its unlock level and it
            // is not owned yet.
            if (cardData.UnlockLevel <= XPManager.Instance.CurrentLevel && !SupportCardManager.Instance.OwnedCards.Contains(cardData.CardName))
			{
				if (data == null)
				{
					data = cardData;
				}
				else
				{
					// Strict less-than keeps the first card found when prices tie. Cards from
					// later lists replace the current choice only when strictly cheaper.
					if (cardData.CardPrice.Gold < data.CardPrice.Gold)
					{
						data = cardData;
					}
				}
			}
        }

        // GENERATION CARDS
        for (int i = 0; i < SupportCardManager.Instance.GenCards.Count; i++)
        {
            cardData = SupportCardManager.Instance.GenCards[i];
            if (cardData.CardCatergory == eCardCategory.ENERGY)
            {
                continue;
            }
            // Generation cards must also match the selected robot's generation.
            if (cardData.UnlockLevel <= XPManager.Instance.CurrentLevel && !SupportCardManager.Instance.OwnedCards.Contains(cardData.CardName) && cardData.CardGeneration == UserData.Instance.SelectedRobot.GenerationType)
            {
				if (data == null)
				{
					data = cardData;
				}
				else
				{
					if (cardData.CardPrice.Gold < data.CardPrice.Gold)
					{
						data = cardData;
					}
				}
			}
        }

        // FACTION CARDS
        for (int i = 0; i < SupportCardManager.Instance.FactionCards.Count; i++)
        {
            cardData = SupportCardManager.Instance.FactionCards[i];
            if (cardData.CardCatergory == eCardCategory.ENERGY)
            {
                continue;
            }
            // Faction cards must match the selected robot's faction, compared as strings.
            if (cardData.UnlockLevel <= XPManager.Instance.CurrentLevel && !SupportCardManager.Instance.OwnedCards.Contains(cardData.CardName) && cardData.CardFaction.ToString() == UserData.Instance.SelectedRobot.Faction)
            {
				if (data == null)
				{
					data = cardData;
				}
				else
				{
					if (cardData.CardPrice.Gold < data.CardPrice.Gold)
					{
						data = cardData;
					}
				}
			}
        }

        return data;
    }

    //================================================================================
    bool BuyResearch()
    {
        bool isBought = false;

        // The cheapest eligible card is the only one tried; if the player cannot afford it, false
        // is returned without a log row.
        SupportCardData data = CheckLowPriceSupportCard();
        Debug.Log(data);
        if (data != null)
        {
            if (UserData.Instance.BalanceCurrency.Gold >= data.CardPrice.Gold)
            {
                // Gold is paid and the card bought first. Delivery and applying it to the selected
                // robot follow only if delivery succeeds.
                UserData.Instance.BalanceCurrency.SubtractGold(data.CardPrice.Gold);
                SupportCardManager.Instance.BuySupportCard(data.CardName);

                if (useGemsForResearchDilivery)
                {
                    int gems = Utility.ConvertTimeToGems(data.DelieveryTime);
                    if (UserData.Instance.BalanceCurrency.Gems >= gems)
                    {
                        UserData.Instance.BalanceCurrency.SubtractGems(gems);

                        SupportCardManager.Instance.DeliverCard(data.CardName);
                        UserData.Instance.SelectedRobot.ApplySupportCard();

                        LogEventData("Support Card Purchased", data.CardName);
                        isBought = true;
                    }
                    else
                    {
                        // The card stays bought and the gold stays spent, but it is not delivered
                        // or applied, and false is returned.
                        LogEventData("Support Card Delivery Failed", data.CardName);
                    }
                }
                else
                {
                    SupportCardManager.Instance.DeliverCard(data.CardName);
                    UserData.Instance.SelectedRobot.ApplySupportCard();

                    LogEventData("Support Card Purchased", data.CardName);
                    isBought = true;
                }
            }
        }
        else
        {
            LogEventData("Support Card Not Available : " + UserData.Instance.SelectedRobotName, string.Empty);
        }

        return isBought;
    }

    //================================================================================
    bool UpgradePlayerRobot()
    {
        bool upgraded = false;
        // A fully upgraded robot can only get stronger through support-card research.
        if (UserData.Instance.SelectedRobot.IsFullyUpgraded)
        {
            LogEventData("Robot Fully upgraded : " + UserData.Instance.SelectedRobotName, string.Empty);
            upgraded = BuyResearch();
        }
        else
        {
            // Otherwise Light Damage, Heavy Damage and Health are tried in that order, each on its
            // own. One call can buy up to three upgrades, and true means at least one was
            // installed.
            UpgradeData upgrade = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData;
            // UpgradeStaticData supplies the price and delivery time of the next stage; stats
            // already at MAX_UPGRADE are skipped.
            if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
            {
                upgrade = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData;
                if (upgrade != null)
                {
                    if (UserData.Instance.BalanceCurrency.Gold >= upgrade.Price.Gold)
                    {
                        UserData.Instance.BalanceCurrency.SubtractGold(upgrade.Price.Gold);
                        // Buy, deliver, then install. Only after install does the robot's rating
                        // used by CheckDifficulty change.
                        UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.LightDamage);

                        if (useGemsForRobotUpgradeDilivery)
                        {
                            int gems = Utility.ConvertTimeToGems(upgrade.DeliveryDuration);
                            if (UserData.Instance.BalanceCurrency.Gems >= gems)
                            {
                                UserData.Instance.BalanceCurrency.SubtractGems(gems);

                                UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.LightDamage);
                                UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);

                                LogEventData("Light Damage Upgrade", UserData.Instance.SelectedRobot.Stats.Rating.ToString());
                                upgraded = true;
                            }
                            else
                            {
                                LogEventData("Light Damage Upgrade failed", string.Empty);
                            }
                        }
                        else
                        {
                            UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.LightDamage);
                            UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);

                            LogEventData("Light Damage Upgrade", UserData.Instance.SelectedRobot.Stats.Rating.ToString());
                            upgraded = true;
                        }
                    }
                }
            }

            // Gold checks here see the balance left after any Light Damage purchase made in this
            // call.
            upgrade = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData;
            if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
            {
                upgrade = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData;
                if (upgrade != null)
                {
                    if (UserData.Instance.BalanceCurrency.Gold >= upgrade.Price.Gold)
                    {
                        UserData.Instance.BalanceCurrency.SubtractGold(upgrade.Price.Gold);
                        UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.HeavyDamage);

                        if (useGemsForRobotUpgradeDilivery)
                        {
                            int gems = Utility.ConvertTimeToGems(upgrade.DeliveryDuration);
                            if (UserData.Instance.BalanceCurrency.Gems >= gems)
                            {
                                UserData.Instance.BalanceCurrency.SubtractGems(gems);

                                UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.HeavyDamage);
                                UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);

                                LogEventData("Heavy Damage Upgrade", UserData.Instance.SelectedRobot.Stats.Rating.ToString());
                                upgraded = true;
                            }
                            else
                            {
                                LogEventData("Heavy Damage Upgrade failed", string.Empty);
                            }
                        }
                        else
                        {
                            UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.HeavyDamage);
                            UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);

                            LogEventData("Heavy Damage Upgrade", UserData.Instance.SelectedRobot.Stats.Rating.ToString());
                            upgraded = true;
                        }
                    }
                }
            }

            // Health is tried last, with whatever gold the earlier upgrades left.
            upgrade = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData;
            if (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
            {
                upgrade = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData;
                if (upgrade != null)
                {
                    if (UserData.Instance.BalanceCurrency.Gold >= upgrade.Price.Gold)
                    {
                        UserData.Instance.BalanceCurrency.SubtractGold(upgrade.Price.Gold);
                        UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.Health);

                        if (useGemsForRobotUpgradeDilivery)
                        {
                            int gems = Utility.ConvertTimeToGems(upgrade.DeliveryDuration);
                            if (UserData.Instance.BalanceCurrency.Gems >= gems)
                            {
                                UserData.Instance.BalanceCurrency.SubtractGems(gems);

                                UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.Health);
                                UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);

                                LogEventData("Health Upgrade", UserData.Instance.SelectedRobot.Stats.Rating.ToString());
                                upgraded = true;
                            }
                            else
                            {
                                LogEventData("Health Upgrade failed", string.Empty);
                            }
                        }
                        else
                        {
                            UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.Health);
                            UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);

                            LogEventData("Health Upgrade", UserData.Instance.SelectedRobot.Stats.Rating.ToString());
                            upgraded = true;
                        }
                    }
                }
            }
        }

        return upgraded;
    }

    //================================================================================
    void BuyFirstRobot()
    {
        // Buys a robot only when none is selected. When robotRequiredGenType is NONE, BuyRobot
        // skips its generation cases and pays gold for "sandman".
        if (UserData.Instance.SelectedRobot == null)
        {
            BuyRobot("sandman");
        }
    }

    //================================================================================
    bool BuyRobot(string robotName="")
    {
        bool isBought = false;

        // For G_II, G_III and G_IV the robot name is replaced by that generation's fixed robot,
        // whatever name was passed in.
        switch (robotRequiredGenType)
        {
            case eGenerationType.G_II:
                robotName = "sunshinegirl";
                // The pro flag picks the "_se" variant; either flag makes the robot free. With
                // both flags off, the base name falls through to the gold purchase below.
                if (t2prorobot)
                {
                    robotName += "_se";
                }
                if (t2robot || t2prorobot)
                {
                    // Owned without paying gold and selected at once; returns true.
                    UserData.Instance.OwnRobotInRealMoney(robotName, false);
                    UserData.Instance.SelectedRobotName = robotName;
                    isBought = true;
                    LogEventData("Robot Delivered", robotName);

                    return isBought;
                }
                break;

            case eGenerationType.G_III:
                robotName = "garammasala";
                if (t3prorobot)
                {
                    robotName += "_se";
                }
                if (t3robot || t3prorobot)
                {
                    UserData.Instance.OwnRobotInRealMoney(robotName, false);
                    UserData.Instance.SelectedRobotName = robotName;
                    isBought = true;
                    LogEventData("Robot Delivered", robotName);

                    return isBought;
                }
                break;

            case eGenerationType.G_IV:
                robotName = "redsparrow";
                if (t4prorobot)
                {
                    robotName += "_se";
                }
                if (t4robot || t4prorobot)
                {
                    UserData.Instance.OwnRobotInRealMoney(robotName, false);
                    UserData.Instance.SelectedRobotName = robotName;
                    isBought = true;
                    LogEventData("Robot Delivered", robotName);

                    return isBought;
                }
                break;
        }

        // Price and delivery time come from the robot's data, looked up by name.
        RobotInfo robot = new RobotInfo(robotName);
        // If the player cannot afford it, false is returned with no log row, and Simulate tries
        // fights next.
        if (UserData.Instance.BalanceCurrency.Gold >= robot.Price.Gold)
        {
            UserData.Instance.BalanceCurrency.SubtractGold(robot.Price.Gold);
            // Buy, then deliver, then select. Only a delivered robot becomes the selected one.
            UserData.Instance.BuyRobot(robotName);
            LogEventData("Robot Buy", robotName);

            if (useGemsForRobotDelivery)
            {
                int gems = Utility.ConvertTimeToGems(robot.DeliveryDuration);
                if (UserData.Instance.BalanceCurrency.Gems >= gems)
                {
                    UserData.Instance.BalanceCurrency.SubtractGems(gems);
                    
                    UserData.Instance.DeliverRobot(robotName);
                    UserData.Instance.SelectedRobotName = robotName;
                    isBought = true;
                    LogEventData("Robot Delivered", robotName);
                }
                else
                {
                    // The robot stays bought and the gold spent, but it is not delivered or
                    // selected, and false is returned.
                    LogEventData("Robot Delivered Failed", robotName);
                }
            }
            else
            {
                UserData.Instance.DeliverRobot(robotName);
                UserData.Instance.SelectedRobotName = robotName;
                isBought = true;
                LogEventData("Robot Delivered", robotName);
            }
        }

        return isBought;
    }

    //================================================================================
    void LogEventData(string eventName, string eventDesc)
    {
        // Incremented before the row is written, so the first row of a component's first run is 1.
        srno++;
        // Logs written before any robot is selected show a rating of 0.
        float rating = 0.0f;
        if (UserData.Instance.SelectedRobot != null)
        {
            rating = UserData.Instance.SelectedRobot.Stats.Rating;
        }

        Debug.Log(eventName + " - Balance Gold : " + UserData.Instance.BalanceCurrency.Gold
            + " - Balance Gems : " + UserData.Instance.BalanceCurrency.Gems
            + " - Current Progression Node : " + PlayerProgression.Instance.CurrentProgressionLevel
            + " - Player Selected Robot : " + UserData.Instance.SelectedRobotName
            + " - Rating : " + rating
            + " Owned Robots Count : " + UserData.Instance.OwnedRobots.Count);

        // Fields are in the same order as the header written by OpenFile.
        SaveDataInFile(srno + "," + eventName + "," + eventDesc + ","
            + UserData.Instance.BalanceCurrency.Gold + "," + UserData.Instance.BalanceCurrency.Gems
            + "," + PlayerProgression.Instance.CurrentProgressionLevel
            + "," + UserData.Instance.SelectedRobotName + "," + rating
            + "," + UserData.Instance.OwnedRobots.Count + "\n");
    }
    #endregion
}
