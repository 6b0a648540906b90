/*
 * Builds a row of five energy slot objects under the "energyPos" child at Awake and shows or hides
 * each one by moving it between the "GUI" and "HideGUI" layers. UpdateRobotEnergy puts
 * RobotCurrentEnergy slots, counted from the first child, on GUI and hides the rest. The two
 * coroutines blink slots in 0.1 second steps. Every method after Awake reaches slots by child
 * index, so energyPos must hold exactly these slots, in creation order.
 */
using UnityEngine;
using System.Collections;

public class EnergyMeter : TorriMexBehaviour
{
	/// <summary>
	/// Number of slots built and the bound of every slot loop, so child indices 0 to 4 must exist.
	/// </summary>
	private const int m_iFullEnergy = 5;
	
	private int m_iRobotCurrentEnergy;
	private Transform m_energyBarPos;
    public GameObject m_energySlotPrefab; 
    public float energySlotSize = 1;
    public float offsetPosX = 0.65f;
	
	public EnergyMeter(int energy)
	{
		RobotCurrentEnergy = energy;
	}
	
	public int RobotCurrentEnergy
	{
		get { return m_iRobotCurrentEnergy; }
		set { m_iRobotCurrentEnergy = value; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// A prefab assigned in the Inspector wins; otherwise it is loaded from the Resources path.
		if (m_energySlotPrefab == null)
		    m_energySlotPrefab = Resources.Load("menu_prefabs/EnergySlot") as GameObject;
		
		m_energyBarPos = Utility.FindTransform(transform, "energyPos");
		CreateRobotEnergyMeter();
	}

	private void CreateRobotEnergyMeter()
	{
        float posX = 0;
		// Slots start hidden and sit at local x = index * offsetPosX, so with 0.65 they land at 0,
		// 0.65, 1.3, 1.95 and 2.6.
		for (int index = 0; index < m_iFullEnergy; index++)
		{
			GameObject energySlot = (GameObject)GameObject.Instantiate(m_energySlotPrefab);
			energySlot.transform.localScale = transform.localScale;
			energySlot.transform.parent = m_energyBarPos;
            energySlot.transform.localPosition = new Vector3(posX, 0, 0);
            posX += offsetPosX;
			energySlot.layer = LayerMask.NameToLayer("HideGUI");
		}
	}
	
	public Transform GetEnergyBarPosition()
	{
	    return m_energyBarPos;
	}
	
	public void UpdateRobotEnergy()
	{

		// Example with RobotCurrentEnergy 3: children 0 to 2 go to GUI and children 3 to 4 go to
		// HideGUI. A value above 5 sends GetChild out of range.
		for (int index = 0; index < RobotCurrentEnergy; index++)
		{
			m_energyBarPos.GetChild(index).gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		
		for (int index = RobotCurrentEnergy; index < m_iFullEnergy; index++)
		{
			m_energyBarPos.GetChild(index).gameObject.layer = LayerMask.NameToLayer("HideGUI");
		}

	}
	
	public IEnumerator PlaySingleEnergyVFX()
	{
		const float m_fVfxTime = 0.1f;

		// Blinks only the last filled slot, at index RobotCurrentEnergy - 1, so RobotCurrentEnergy
		// must be at least 1. The slot ends visible after four 0.1 s waits, 0.4 s in all.
		m_energyBarPos.GetChild(RobotCurrentEnergy - 1).gameObject.layer = LayerMask.NameToLayer("GUI");

		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Down***
		
		m_energyBarPos.GetChild(RobotCurrentEnergy - 1).gameObject.layer = LayerMask.NameToLayer("HideGUI");

		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Up***
		
		m_energyBarPos.GetChild(RobotCurrentEnergy - 1).gameObject.layer = LayerMask.NameToLayer("GUI");
		
		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Down***
		m_energyBarPos.GetChild(RobotCurrentEnergy - 1).gameObject.layer = LayerMask.NameToLayer("HideGUI");

		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Up***
		m_energyBarPos.GetChild(RobotCurrentEnergy - 1).gameObject.layer = LayerMask.NameToLayer("GUI");
	}

	public IEnumerator PlayFullEnergyVFX()
	{
		const float m_fVfxTime = 0.1f;
		
		// All five slots blink whatever RobotCurrentEnergy is, and all of them finish on the GUI
		// layer.
		for (int index = 0; index < m_iFullEnergy; index++)
			m_energyBarPos.GetChild(index).gameObject.layer = LayerMask.NameToLayer("GUI");

		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Down***
		
		for (int index = 0; index < m_iFullEnergy; index++)
			m_energyBarPos.GetChild(index).gameObject.layer = LayerMask.NameToLayer("HideGUI");

		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Up***
		
		for (int index = 0; index < m_iFullEnergy; index++)
			m_energyBarPos.GetChild(index).gameObject.layer = LayerMask.NameToLayer("GUI");
		
		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Down***
		for (int index = 0; index < m_iFullEnergy; index++)
			m_energyBarPos.GetChild(index).gameObject.layer = LayerMask.NameToLayer("HideGUI");

		yield return new WaitForSeconds(m_fVfxTime);
		//***Power Up***
		for (int index = 0; index < m_iFullEnergy; index++)
			m_energyBarPos.GetChild(index).gameObject.layer = LayerMask.NameToLayer("GUI");
	}
}
