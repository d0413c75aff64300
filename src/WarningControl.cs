/*
 * Each time the object is enabled it plays the warning sound. PowEffect wipes a fill sprite in and
 * out, while Effect slides three banners in from ±720, blinks the big one and scrolls the texts.
 * Effect then switches to the main music and destroys the object; PlayTouch does the same early.
 */
using UnityEngine;
using System.Collections;

public class WarningControl : MonoBehaviour {
	public UISprite m_BigWarningBG;
	public UISprite m_BigWarningText;
	public UISprite m_Pow;
	
	public GameObject m_BigWarning;
	public GameObject m_UpWarning;
	public GameObject m_UpWarningText;
	public GameObject m_DownWarning;
	public GameObject m_DownWarningText;
	
	public float m_TwinkleSpeed = 80.0f;
	public float m_WaringMoveSpeed = 1.0f;
	public float m_MoveSpeed = 1.0f;
	public float m_PowOpenTime = 0.3f;
	public float m_OpenTime = 2.0f;
	void OnEnable()
	{
		// The SystemMusic preference defaults to 1, so the sound plays when it is unset.
		if(PlayerPrefs.GetInt("SystemMusic", 1) != 0)
		{	
			NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/snd917"));
		}
		m_Pow.fillAmount = 0;
		m_BigWarning.transform.localPosition = new Vector3(720, 0, 0);
		m_UpWarning.transform.localPosition = new Vector3(-720, 0, 0);
		m_DownWarning.transform.localPosition = new Vector3(-720, 0, 0);
		StartCoroutine(PowEffect());
		StartCoroutine(Effect());
	}
	void PlayTouch()
	{
		// Stopping the coroutines keeps Effect from switching the music again after this.
		StopAllCoroutines();
		
		if(PlayerPrefs.GetInt("SystemMusic", 1) != 0)
		{
			NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus01"));
		}
		Destroy(gameObject);
	}

	IEnumerator PowEffect()
	{
		float StartTime = Time.time;
		float Factor = 0;
		while(Time.time - StartTime < m_PowOpenTime)
		{
			Factor = (Time.time - StartTime) / m_PowOpenTime;
			m_Pow.fillAmount = Factor;
			yield return null;
		}
		
		m_Pow.fillAmount = 1;
		StartTime = Time.time;
		while(Time.time - StartTime < m_PowOpenTime)
		{
			yield return null;
		}
		// The wipe out lasts the same m_PowOpenTime as the wipe in and the hold.
		m_Pow.invert = false;
		StartTime = Time.time;
		while(Time.time - StartTime < m_PowOpenTime)
		{
			Factor = (Time.time - StartTime) / m_PowOpenTime;
			m_Pow.fillAmount = 1 - Factor;
			yield return null;
		}
		m_Pow.fillAmount = 0;
	}
	IEnumerator Effect()
	{
		float StartTime = Time.time;
		float Factor = 0;
		
		while(Time.time - StartTime < m_MoveSpeed)
		{
			Factor = (Time.time - StartTime) / m_MoveSpeed;
			m_BigWarning.transform.localPosition = Vector3.Lerp(new Vector3(720, 0, 0), new Vector3(0, 0, 0), Factor);
			m_UpWarning.transform.localPosition = Vector3.Lerp(new Vector3(-720, 0, 0), new Vector3(0, 0, 0), Factor);
			m_DownWarning.transform.localPosition = Vector3.Lerp(new Vector3(-720, 0, 0), new Vector3(0, 0, 0), Factor);
			yield return null;
		}
		m_BigWarning.transform.localPosition = new Vector3(0, 0, 0);
		m_UpWarning.transform.localPosition = new Vector3(0, 0, 0);
		m_DownWarning.transform.localPosition = new Vector3(0, 0, 0);
		StartTime = Time.time;
		while(Time.time - StartTime < m_OpenTime)
		{
			// The modulo restarts the scroll every m_WaringMoveSpeed seconds, so the texts slide
			// from 0 to ±145 repeatedly.
			Factor = ((Time.time - StartTime) % m_WaringMoveSpeed) / m_WaringMoveSpeed;
			// Mathf.Cos takes radians: with m_TwinkleSpeed 80, one second in gives |cos(2.25)| ≈
			// 0.63 alpha.
			m_BigWarningBG.alpha = Mathf.Abs(Mathf.Cos(180 * (((Time.time - StartTime) % m_TwinkleSpeed) / m_TwinkleSpeed)));
			m_BigWarningText.alpha = Mathf.Abs(Mathf.Cos(180 * (((Time.time - StartTime) % m_TwinkleSpeed) / m_TwinkleSpeed)));
			m_UpWarningText.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(145, 0, 0), Factor);
			m_DownWarningText.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(-145, 0, 0), Factor);
			yield return null;
		}

		if(PlayerPrefs.GetInt("SystemMusic", 1) != 0)
		{
			NGUITools.PlayMusic(GData.dataLoadManager.LoadAsAudioClip("Data/mus01"));
		}
		// Destroying the object also stops any coroutine still running on it.
		Destroy(gameObject);
		yield break;
	}
}
