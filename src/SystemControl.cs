/*
 * Shows five on/off system options, each stored as a PlayerPrefs integer, and slides a switch
 * object sideways to show each option's state. Open calls Init, which reads every key and shifts
 * the switch of each option that is on. The five click handlers pass a fixed index to SystemOnOff,
 * which flips the stored value, moves the switch, updates the label and notifies the music or
 * resolution code.
 */
using UnityEngine;

public class SystemControl : BaseWnd
{
	private const int SYSTEM_CONFIG_NUM = 5;	// 옵션의 갯수
	private const float MOVE = 60;				// UInput의 이동 거리
	/// <summary>
	/// The order matches indices 0 to 4 used by the click handlers, m_GO and m_Labels.
	/// </summary>
	private string[] m_SystemName				// PlayerPrefs의 저장 이름
		= { "SystemMusic", "SystemSound",
		"SystemEffect", "SystemCast", "SystemResolution" };
	public GameObject[] m_GO
		= new GameObject[SYSTEM_CONFIG_NUM];	// 옵션에 사용되는 On/Off-Switch GameObject 배열
	public UILabel[] m_Labels
		= new UILabel[SYSTEM_CONFIG_NUM];		// 옵션 라벨
	
	static string m_Path = "THSGUIEx/SetWnd/System";

	public static SystemControl Create()
	{
		GameObject obj = Instantiate(Resources.Load(m_Path)) as GameObject;
		SystemControl script = obj.GetComponent<SystemControl>();
		
		script.m_Instance = script.gameObject;
		return script;
	}
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
	}

	public override BaseWnd Resume()
	{
		if(m_Instance == null) {
			m_Instance
				= Instantiate(Resources.Load(m_Path)) as GameObject;
		}
		
		BaseWnd script = m_Instance.GetComponent<SystemControl>();
		script.m_Instance = m_Instance;
		return script;
	}

	public override void Open()
	{
		Init();
		MainScreenControll.g_Lock = false;
	}

	protected override void Init()
	{
		bool isOn = true;
		for(int i = 0; i < SYSTEM_CONFIG_NUM; ++i)
		{
			// Index 4 reads 0 when no key is stored, so it starts OFF; the others read 1 and start
			// ON.
			if(i == 4){
				isOn = PlayerPrefs.GetInt(m_SystemName[i], 0) == 0 ? false : true;
			}
			else{
				isOn = PlayerPrefs.GetInt(m_SystemName[i], 1) == 0 ? false : true;
			}

			m_Labels[i].text = isOn ? "ON" : "OFF";
			// Shifts are relative, so each switch must be at its off position when Init runs.
			if(isOn)
			{
				Vector3 pos = m_GO[i].transform.localPosition;
				m_GO[i].transform.localPosition = new Vector3(pos.x + MOVE, pos.y, pos.z);
			}
		}
	}

	void MusicClick()
	{
		SystemOnOff(0);
	}
	void SoundClick()
	{
		SystemOnOff(1);
	}
	void EffectClick()
	{
		SystemOnOff(2);
	}
	void CastClick()
	{
		SystemOnOff(3);
	}
	void ResolutionClick()
	{
		SystemOnOff(4);
	}

	void SystemOnOff(int i)
	{
		bool isOn;
		if(i == 4){
			// isOn is the new state: a stored 0 becomes on, anything else off. For example, a
			// stored 1 gives false, so the switch moves left by 60 and 0 is saved.
			isOn = PlayerPrefs.GetInt(m_SystemName[i], 0) == 0 ? true : false;
		}
		else{
			isOn = PlayerPrefs.GetInt(m_SystemName[i], 1) == 0 ? true : false;
		}

		// 값 바꿔주기
		m_Labels[i].text = isOn ? "ON" : "OFF";

		Vector3 pos = m_GO[i].transform.localPosition;
		if(isOn)
		{
			m_GO[i].transform.localPosition = new Vector3(pos.x + MOVE, pos.y, pos.z);
		}
		else
		{
			m_GO[i].transform.localPosition = new Vector3(pos.x - MOVE, pos.y, pos.z);
		}

		PlayerPrefs.SetInt(m_SystemName[i], isOn ? 1 : 0);

		// Indices 0 and 1 both go through OnMusic. Index 4 passes the inverted flag, so turning it
		// on calls SetResolution(false).
		if(i == 0 || i == 1)	// Use music
		{
			MainScreenControll.g_Instance.OnMusic();
		}
		else if(i == 4)	// use LowResolution
		{
			GData.gameMainObject.SetResolution(!isOn);
		}
	}
	
	public override void Back()
	{
		// While the shared lock is set, further back presses are ignored.
		if (MainScreenControll.g_Lock)	return;
		MainScreenControll.g_Lock = true;
		
		Leave(null);
	}

	public override void Leave(BaseWnd Next)
	{
		StopAllCoroutines();
		m_MainScreenControll.m_DelWnd = this.gameObject;
		m_MainScreenControll.AddMarkEffect(Next);
	}
}
