/*
 * Flies a sprite for each non-NONE element of the result from the adventurer's UI anchor to the
 * element background along a cubic Bezier curve. When the component is destroyed, the sprites
 * still alive are turned into an order for the battle AI. Index i of m_Elements owns control
 * points 4i to 4i+3, and null slots are skipped everywhere.
 */
using TELRELIN;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectElement : EffectBase
{	
	private UISprite[] m_Elements;
	private Vector3[] m_CtrlPoint; //贝塞尔曲线控制点
	
	protected override IEnumerator OnStart()
	{
		if ((m_Ar as BattleAI.ElementResult).elements.Length == 0)
		{
			Destroy(this);
			yield break;
		}
		
		m_Elements = new UISprite[(m_Ar as BattleAI.ElementResult).elements.Length];
		m_CtrlPoint = new Vector3[m_Elements.Length * 4];
		
		int num = 0;
		
		Vector3 posOrigin = m_Adventure.m_UITransform.position;
		for (int i = 0; i < m_Elements.Length; i++)
		{
			if ((m_Ar as BattleAI.ElementResult).elements[i] == (int)BattleAI.ELEMENT.NONE)
				continue; //这种情况不会存在
			
			m_Elements[i] = Instantiate(m_BattleWnd.m_CachedElement) as UISprite;
			m_Elements[i].transform.parent = m_BattleWnd.m_ElementBackground.transform.parent;
			// Element value plus 54, written as four digits; for example, element 3 gives "0057".
			m_Elements[i].spriteName = (54 + (int)(m_Ar as BattleAI.ElementResult).elements[i]).ToString("0000");
			m_Elements[i].alpha = 0.02f;
            m_Elements[i].gameObject.layer = GData.m_CameraForeground.gameObject.layer;
			m_Elements[i].gameObject.SetActive(true);
			
			//外发按钮事件
			UIButtonMessage UIButtonMsg = m_Elements[i].GetComponent<UIButtonMessage>();
			UIButtonMsg.target = gameObject;
			
			//计算贝塞尔曲线控制点
			float fAngle = (float)i * 2 * Mathf.PI / m_Elements.Length + Mathf.PI / 4;
			// Start points are spread evenly round the anchor, offset by 45 degrees and placed 80
			// units out; with two elements they sit at 45 and 225 degrees.
			m_CtrlPoint[4 * i + 0] = posOrigin + new Vector3(Mathf.Cos(fAngle) * 80, Mathf.Sin(fAngle) * 80, 0);
			m_CtrlPoint[4 * i + 1] = posOrigin + new Vector3(Mathf.Cos(fAngle) * 500, Mathf.Sin(fAngle) * 500, 0);
			m_CtrlPoint[4 * i + 3] = m_BattleWnd.m_ElementBackground.transform.position;
			// Placed midway between the first two points, then pushed 400 units in the direction
			// from the anchor to the background.
			m_CtrlPoint[4 * i + 2] = (m_CtrlPoint[4 * i + 0] + m_CtrlPoint[4 * i + 1]) / 2 + (m_CtrlPoint[4 * i + 3] - posOrigin).normalized * 400;
			
			m_CtrlPoint[4 * i + 0].z =
				m_CtrlPoint[4 * i + 1].z =
				m_CtrlPoint[4 * i + 2].z =
				m_CtrlPoint[4 * i + 3].z = -50;
			
			m_Elements[i].transform.position = m_CtrlPoint[4 * i + 0];
			
			num++;
		}
		
		if (num <= 0)
		{
			Destroy(this);
			yield break;
		}
		
		float time = Time.time;
		while (Time.time - time < 1.4f)
		{
			for (int i = 0; i < m_Elements.Length; i++)
			{
				if (m_Elements[i] == null)
					continue;
				
				// Each sprite starts 0.1 s after the previous one and lasts 1.3 s; outside 0<t<1
				// it stays at alpha 0.02 and does not move.
				float t = (Time.time - time - i * 0.1f) / 1.3f;
				m_Elements[i].alpha = t > 0 && t < 1 ? 1 : 0.02f;
				
				if (m_Elements[i].alpha <= 0.02f)
					continue;
				
				//根据时间计算贝塞尔曲线上t时刻的点坐标
				t = t * t * t * t;
				// Raising t to the fourth power slows the start; for example, 0.5 becomes 0.0625.
				Vector3 pos = new Vector3(0f,0f,0f);
				pos += m_CtrlPoint[4 * i + 0] * (1 - t) * (1 - t) * (1 - t);
				pos += m_CtrlPoint[4 * i + 1] * 3 * (1 - t) * (1 - t) * t;
				pos += m_CtrlPoint[4 * i + 2] * 3 * (1 - t) * t * t;
				pos += m_CtrlPoint[4 * i + 3] * t * t * t;
				
				m_Elements[i].transform.position = pos;
			}
			
			yield return null;
		}
		
		Destroy(this);
	}
	
	private short OrderPick(int pick)
	{
		// Keeps the mask's low 12 bits and adds 0x9000; for example, 5 gives 0x9005, which the
		// short cast turns negative.
		return (short)((pick & 0x0FFF) + 0x9000);
	}
	
	private void OnDestroy()
	{
		if (m_Elements == null)
			return;
		
		//判断是否是最后一个特效
		int num = 0, bit = 0;
		for (int i = 0; i < m_Elements.Length; i++)
		{
			if (m_Elements[i] == null)
				continue;
			
			Object.Destroy(m_Elements[i].gameObject);
			bit |= 1 << (i % 32);
			
			num++;
		}
		
		//是最后一个特效，则构建新的技能
		if (num > 0 && m_BattleWnd.m_BattleAI.LoadOrder(OrderPick(bit)))
		{
			// Runs only if the AI accepts the order; the ball turns back 36 degrees per sprite, so
			// three sprites give -108.
			m_BattleWnd.SaveOrder();					//刷新技能
			
			m_BattleWnd.SetElementBall();				//设置技能球
			m_BattleWnd.SetCastTip();					//设置咏唱提示
			m_BattleWnd.StartCoroutine(m_BattleWnd.RotateElementBall(num * -36f)); //旋转技能球
		}
	}
}
