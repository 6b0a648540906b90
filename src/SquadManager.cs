/*
 * Owns one side's team of robots. Init spawns every member from a RobotInfo list, attaching a
 * collider, animations, root motion, a StateManager and, for opponents, an AI, then leaves only
 * the first member active. SwitchMember hands position, rotation and the opponent links to the
 * next living member. SettlingTime is a cooldown between switches made without an index. MemberDie
 * marks the active member dead and forces a switch, and declares the result when nobody is left.
 * Clips come from comma-separated state-manager data files. Plain clips load at spawn; special
 * clips load later and can pair by row with the opponent squad's files, so opponentSquadMgr must
 * be set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SquadManager : TorriMexBehaviour
{
    /// <summary>
    /// Pairs a spawned member's StateManager with its death flag; IsDead starts false.
    /// </summary>
    public class Squad
    {
        public StateManager sm;
        public bool IsDead;

        public Squad()
        {
            IsDead = false;
        }
    }

    public SquadManager opponentSquadMgr;
    /// <summary>
    /// Seconds that must pass after a switch before the no-argument SwitchMember will switch again.
    /// </summary>
    public float SettlingTime = 3.0f;
    public InputManager inputManager;

    private List<Squad> m_squadMembers = new List<Squad>();
    private InGameMenuController m_IGMCtrl;
    private StateManager m_activeSquadMember;
    private int m_activeSquadIndex = 0;
    /// <summary>
    /// Time of the last switch, or of Init.
    /// </summary>
    private float m_switchTime = 0.0f;

    public StateManager ActiveSquadMember
    {
        get { return m_activeSquadMember; }
    }

    /// <summary>
    /// Highest health fraction among all members, dead ones included; 0 when the list is empty.
    /// Members at 0.3 and 0.8 give 0.8.
    /// </summary>
    public float MaxHealthPercentageOfSquad
    {
        get
        {
            float result = 0;
            for (int i = 0; i < m_squadMembers.Count; i++)
            {
                if (m_squadMembers[i].sm.HealthMgr.HealthPercentage > result)
                {
                    result = m_squadMembers[i].sm.HealthMgr.HealthPercentage;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the internal list itself, so changes made through it affect this squad.
    /// </summary>
    public List<Squad> SquadMemebers
    {
        get {return m_squadMembers;}
    }

    protected override                    void                            Awake()
    {
        base.Awake();
    }
    
    protected override                    void                            Start()
    {
        base.Start();

        // Needs a scene object named "IGMController" that carries an InGameMenuController.
        m_IGMCtrl = GameObject.Find("IGMController").GetComponent<InGameMenuController>();
    }
    
    protected override                    void                            Update()
    {
        base.Update();
    }

    public void                           Init(List<RobotInfo> sqaudMember, eUnitType type)
    {
        for (int i = 0; i < sqaudMember.Count; i++)
        {
            // Common abilities always reset to Inactive; unique ones do only when not UNUSEABLE,
            // so an unusable one stays unusable.
            sqaudMember[i].CommonAbility.Status = eAbilityStatus.Inactive;
            if (sqaudMember[i].UniqueAbility.Status != eAbilityStatus.UNUSEABLE)
                sqaudMember[i].UniqueAbility.Status = eAbilityStatus.Inactive;

            // Path "robots/<Name>/<Name>", with "_lo" added on LD devices. In bundle mode
            // CustomResources keeps only the last segment, e.g. "<Name>_lo".
            string path = "robots/" + sqaudMember[i].Name + "/" +
                sqaudMember[i].Name;

            if (Globals.IsLDDevice)
                path += "_lo";

            GameObject newCharacter = (GameObject)Instantiate(CustomResources.Load(path, TorriMexAB.mainBundle));
            newCharacter.name = sqaudMember[i].Name;
            newCharacter.transform.parent = transform;
            newCharacter.layer = LayerMask.NameToLayer("CharacterCapsule");

            CapsuleCollider cc = newCharacter.AddComponent<CapsuleCollider>();
            cc.center = new Vector3(0.0f, 1.0f, 0.0f);
            cc.height = 2.4f;
            cc.radius = sqaudMember[i].CapsuleRadius;

            // Clips must be added before Play below, because LoadAnimation sets "stance" as the
            // default clip.
            LoadAnimation(newCharacter, sqaudMember[i].StateManagerDataName);

            RootMotionComputer rmComputer = newCharacter.AddComponent<RootMotionComputer>();
            rmComputer.rootNode = newCharacter.transform;
            // Expects a child named "robot" to serve as the pelvis.
            rmComputer.pelvis = newCharacter.transform.Find("robot");
            rmComputer.computationMode = RootMotionComputationMode.XZTranslation;
            // Root motion is computed but not moved onto the transform by this component.
            rmComputer.applyMotion = false;
            rmComputer.isDebugMode = false;

            newCharacter.GetComponent<Animation>().Play();

            StateManager sm = newCharacter.AddComponent<StateManager>();
            sm.MyInfo = sqaudMember[i];
            sm.SquadMgr = this;
            sm.UnitType = type;
            if (type == eUnitType.Opponent)
            {
                AIGenericSL2 ai = newCharacter.AddComponent<AIGenericSL2>();
                ai.AIFileName = Globals.AIParameters.AIFile;
                ai.SMART_LEVEL_UP_POINT = Globals.AIParameters.SmartLevelUpPoints;
                ai.SMART_LEVEL_DOWN_POINT = Globals.AIParameters.SmartLevelDownPoints;
            }

            Squad tempSquad = new Squad();
            tempSquad.sm = sm;
            m_squadMembers.Add(tempSquad);

            // Every spawned member starts inactive; after the loop only the member at
            // m_activeSquadIndex is switched back on.
            newCharacter.SetActive(false);

            // Passing true includes inactive children, which matters because the object was just
            // deactivated.
            MeshRenderer[] meshes = newCharacter.GetComponentsInChildren<MeshRenderer>(true);
            for (int j = 0; j < meshes.Length; j++)
                meshes[j].useLightProbes = true;

            if (type == eUnitType.Player)
                Utility.DisableObjectWithName(newCharacter.transform, "boss");
        }

        // The input list must not be empty, or this index throws.
        m_activeSquadMember = m_squadMembers[m_activeSquadIndex].sm;
        m_activeSquadMember.gameObject.SetActive(true);
        // Starting the clock here makes the first voluntary switch wait SettlingTime.
        m_switchTime = Time.time;
    }

    public void                           MemberDie()
    {
        m_squadMembers[m_activeSquadIndex].IsDead = true;
        // Backdating by SettlingTime makes the cooldown test in SwitchMember pass at once:
        // Time.time < (Time.time - S + S) is false.
        m_switchTime = Time.time - SettlingTime;
        if (SwitchMember() == false)
        {
            // No living member is left: drain the active member's remaining health to zero, then
            // let the menu controller declare the result.
            ActiveSquadMember.HealthMgr.ReduceHealth(ActiveSquadMember.HealthMgr.Health);
            m_IGMCtrl.DeclareResult();
        }
    }

    public bool                           SwitchMember()
    {
        // Still cooling down: returns false and changes nothing.
        if (Time.time < (m_switchTime + SettlingTime))
            return false;

		return SwitchMember(m_activeSquadIndex + 1);
    }

	public bool						  SwitchMember(int index)
	{
		if (index >= m_squadMembers.Count)
          	index = 0;

        int found = -1;
        // Checks every member once, starting at index and wrapping: with 3 members and index 2 it
        // checks 2, 0, 1. It can pick the current member if that is the only one alive.
        for (int k = 0; k < m_squadMembers.Count; k++)
        {
            int candidate = (index + k) % m_squadMembers.Count;
            if (!m_squadMembers[candidate].IsDead)
            {
                found = candidate;
                break;
            }
        }

        if (found < 0)
            return false;

		m_activeSquadIndex = found;

        // Captured before deactivating so the new member appears where the old one stood.
        Vector3     newPos = m_activeSquadMember.transform.position;
        Quaternion  newRot = m_activeSquadMember.transform.rotation;

		m_activeSquadMember.gameObject.SetActive(false);

		m_activeSquadMember = m_squadMembers[m_activeSquadIndex].sm;
		m_activeSquadMember.transform.position = newPos;
		m_activeSquadMember.transform.rotation = newRot;
		m_activeSquadMember.gameObject.SetActive(true);

        // Both sides' OpponentSM links are pointed at the new pairing, so the opponent squad must
        // already have an active member.
        m_activeSquadMember.OpponentSM = opponentSquadMgr.ActiveSquadMember;
        opponentSquadMgr.ActiveSquadMember.OpponentSM = m_activeSquadMember;

        // An input manager is optional; without one only the squad state changes.
        if (inputManager != null)
		    inputManager.ActivePlayerSM = m_activeSquadMember;
        
        m_switchTime = Time.time;

        return true;
	}

    /// <summary>
    /// Resets each member's StateManager only; IsDead flags and the active index stay as they are.
    /// </summary>
    public void                           Reset()
    {
        for (int i = 0; i < m_squadMembers.Count; i++)
        {
            m_squadMembers[i].sm.Reset();
        }
    }

    /// <summary>
    /// Each data row is split on commas: column 2 is the robot folder, column 4 the clip name,
    /// column 5 the kind. cnt counts every row, blank and '#' rows included, so it matches the same
    /// row number in an opponent's file.
    /// </summary>
    public void                           LoadSpecialMoveAnimation()
    {
        for (int i = 0; i < m_squadMembers.Count; i++)
        {
            TextAsset source = (TextAsset)Resources.Load("data/state_manager/" + 
                m_squadMembers[i].sm.MyInfo.StateManagerDataName);
            string[] rows = source.text.Split('\n');

            int cnt = 0;
            foreach (string rowText in rows)
            {
                if (string.IsNullOrEmpty(rowText.Trim()))
                {
                    cnt++;
                    continue;
                }

                if (rowText.StartsWith("#"))
                {
                    cnt++;
                    continue;
                }

                string[] rowElements = rowText.Split(',');

                if (rowElements[4].Contains("special"))
                {
                    // For a "specialreaction" row, each opponent's file supplies column 3 of the
                    // same row. The clip path becomes "robots/<r>/animation/<r>@<opponent col
                    // 3>_<clip>".
                    if (rowElements[5] == "specialreaction")
                    {
                        for (int j = 0; j < opponentSquadMgr.SquadMemebers.Count; j++)
                        {
                            TextAsset ot = (TextAsset)Resources.Load("data/state_manager/" +
                                opponentSquadMgr.SquadMemebers[j].sm.MyInfo.StateManagerDataName);
                            string[] o = ot.text.Split('\n');
                            string[] oRow = o[cnt].Split(',');

                            string path = "robots/" + rowElements[2] + "/animation/" +
                                rowElements[2] + "@" + oRow[3] + "_"
                                + rowElements[4];

                            AnimationClip ac = (AnimationClip)CustomResources.Load(path, typeof(AnimationClip), TorriMexAB.mainBundle);
                            // Renamed to the column-4 name so states can play it by that name.
                            ac.name = rowElements[4];
                            m_squadMembers[i].sm.gameObject.GetComponent<Animation>().AddClip(ac, ac.name);
                        }
                    }
                    else
                    {
                        string path = "robots/" + rowElements[2] + "/animation/" +
                            rowElements[2] + "@"
                            + rowElements[4];

                        AnimationClip ac = (AnimationClip)CustomResources.Load(path, typeof(AnimationClip), TorriMexAB.mainBundle);
                        ac.name = rowElements[4];
                        m_squadMembers[i].sm.gameObject.GetComponent<Animation>().AddClip(ac, ac.name);
                    }

                }
                cnt++;
            }
        }
    }

    /// <summary>
    /// Gives a per-character root offset: 0.15 up for "Dorian", zero for any other name.
    /// </summary>
    Vector3 RootDiff(string characterName)
    {
        Vector3 result = Vector3.zero;
        switch (characterName) 
        {
            case "Dorian":
                result.y = 0.15f;
                break;
        }

        return result;
    }

    /// <summary>
    /// Adds an Animation if the object has none. Loads a clip for every data row whose column 4
    /// lacks "special", then makes "stance" the default, so the data must contain a "stance" row.
    /// </summary>
    void                                  LoadAnimation(GameObject go, string characterName)
    {
        if (go.GetComponent<Animation>() == null)
            go.AddComponent<Animation>();

        // The data file always comes from Resources, whatever UseAssetsBundle says; only the clips
        // follow the flag.
        TextAsset source = (TextAsset)Resources.Load("data/state_manager/" + characterName); ;
        string[] rows = source.text.Split('\n');

        foreach (string rowText in rows)
        {
            if (string.IsNullOrEmpty(rowText.Trim()))
                continue;

            if (rowText.StartsWith("#"))
                continue;

            string[] rowElements = rowText.Split(',');

            if (rowElements[4].Contains("special") == false)
            {
                
                string path = "robots/" + rowElements[2] + "/animation/" +
                    rowElements[2] + "@" + 
                    rowElements[4];

                AnimationClip ac = (AnimationClip)CustomResources.Load(path, typeof(AnimationClip), TorriMexAB.mainBundle);
                ac.name = rowElements[4];
                go.GetComponent<Animation>().AddClip(ac, ac.name);
            }
        }

        go.GetComponent<Animation>().clip = go.GetComponent<Animation>()["stance"].clip;
    }
}
