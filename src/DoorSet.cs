/*
 * Animates a pair of doors decorated with gears and lanterns. Update spins every assigned gear
 * from a shared clock. Play records where the doors rest, loads the lantern atlas once for all
 * instances, and starts Elevator. Elevator steps the lanterns through four sprites, slides the
 * doors apart, and then calls End, which puts everything back. End reads the positions Play
 * records, so Play must run before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;

public class DoorSet : MonoBehaviour
{
	public Vector3	m_LocalCenter;
	public bool		m_Play = false;
	
	public GameObject[] m_Gears = new GameObject[7];
	
	public float m_RotationSpeed = 7.0f;		// 1 cycle time
	
	public UISprite[] m_Lanterns = new UISprite[2];
	public GameObject[] m_Doors = new GameObject[2];

	private Vector3[] m_DoorPosition = new Vector3[2];
	
	public float m_OpenSpeed = 1.0f;
	private Vector3 m_Shift = new Vector3(131.0f, 0.0f, 0.0f);

	private static UIAtlas m_ItemAtlas = null;
	
	public Vector3 Center
	{
		get
		{
			return m_LocalCenter;
		}
		set
		{
			m_LocalCenter = value;
		}
	}

	// Update is called once per frame
	void Update()
	{
		for(int i = 0; i < m_Gears.Length; ++i)
		{
			if(m_Gears[i] != null)
			{
				// The angle comes from the time since GData.PlayerParams.m_GlobalTime, wrapped
				// into one period and counting down from 360. With m_RotationSpeed 7 and 10.5 s
				// elapsed, 3.5 / 7 = 0.5, which gives 180 degrees.
				m_Gears[i].transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(360, 0, (Time.realtimeSinceStartup - GData.PlayerParams.m_GlobalTime) % m_RotationSpeed / m_RotationSpeed));
			}
		}
	}
	
	public void Play()
	{
		if(m_ItemAtlas == null)
			m_ItemAtlas = GData.dataLoadManager.LoadObject("Atlas/atlas4").GetComponent<UIAtlas>();
			
		m_DoorPosition[0] = m_Doors[0].transform.localPosition;
		m_DoorPosition[1] = m_Doors[1].transform.localPosition;
		
		m_Play = true;
		
		StartCoroutine(Elevator());
	}

	private IEnumerator Elevator()
	{
		for(int i = 0; i < 4; ++i)
		{
			SetLantern(i);
			
			yield return new WaitForSeconds(0.75f);
		}
		
		m_Play = false;
		
		float startTime = Time.time;
		float elapsedTime;
		// The four lantern steps of 0.75 s take 3 s in total. After that, the doors move m_Shift
		// in opposite directions over m_OpenSpeed seconds, so halfway through each door is 65.5
		// units from its start.
		while((elapsedTime = Time.time - startTime) < m_OpenSpeed)
		{
			elapsedTime /= m_OpenSpeed;
			
			m_Doors[0].transform.localPosition = Vector3.Lerp(m_DoorPosition[0], m_DoorPosition[0] - m_Shift, elapsedTime);
			m_Doors[1].transform.localPosition = Vector3.Lerp(m_DoorPosition[1], m_DoorPosition[1] + m_Shift, elapsedTime);
		
			yield return new WaitForEndOfFrame();
		}
		End();
	}
	
	void SetLantern(int Step)
	{
		for(int i = 0; i < m_Lanterns.Length; ++i)
		{
			if(m_Lanterns[i] != null)
			{
				m_Lanterns[i].atlas = m_ItemAtlas;
				
				switch(Step)
				{
				case 0: m_Lanterns[i].spriteName = "1183";break;
				case 1: m_Lanterns[i].spriteName = "1184";break;
				case 2: m_Lanterns[i].spriteName = "1185";break;
				case 3: m_Lanterns[i].spriteName = "1186";break;
				// Any step outside 0 to 3 shows the step 0 sprite.
				default: m_Lanterns[i].spriteName = "1183";break;
				}
				
				m_Lanterns[i].MakePixelPerfect();
			}
		}
	}
	
	public void End()
	{
		StopAllCoroutines();
		m_Doors[0].transform.localPosition = m_DoorPosition[0];
		m_Doors[1].transform.localPosition = m_DoorPosition[1];
		SetLantern(0);
	}
}
