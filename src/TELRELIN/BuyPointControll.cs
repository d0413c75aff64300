/*
 * Shows the in-app purchase list and reconciles purchases with the game server. Init builds a
 * button for each GooglePlay entry in the IAB table and asks the native layer for owned products,
 * which calls onQueryInventoryFinished by name. Each reported purchase is queued in the static
 * m_Iabs list, and the whole list is posted to the server; M2C_InAppBilling removes the tokens the
 * server returns. UpdatePurchaseState labels each button with its price, or with another string
 * when a purchase for it is still queued. OnBuyPoint either starts a new purchase or resends the
 * queue.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace TELRELIN
{
	public class BuyPointBtn : MonoBehaviour
	{
		public UILabel m_Points;
		public UILabel m_Cashs;
		public UISprite[] m_Icons = new UISprite[4];
		public GameData._IABDATA_ m_IabData;
	}

	public class BuyPointControll : BaseWnd
	{
		public UIScreen m_Background;
		public BuyPointBtn m_CachedBuyPoint;
		public Transform m_Grid;

		class InAppBilling
		{
			public string pJson;
			public string pSignature;
			public string pProduct;
			public string pToken;
		}
		/// <summary>
		/// Static, so queued purchases outlive this window and are shared by every instance until
		/// the server returns their tokens.
		/// </summary>
		static List<InAppBilling> m_Iabs = new List<InAppBilling>();

		protected override void Init()
		{
			// Earlier buttons are destroyed first, so running Init again does not duplicate them.
			foreach (Transform trs in m_Objs)
			{
				Destroy(trs.gameObject);
			}
			m_Objs.Clear();

			// Walks the table by index until GetByIndex returns null.
			for (int i = 0; ; ++i)
			{
				GameData._IABDATA_ data = GameData._GAMEDATA_<string, GameData._IABDATA_>.GetByIndex(i);
				if (data == null)
					break;

				if (data.type != GameData._IABDATA_.Type.GooglePlay)
					continue;

				BuyPointBtn btn = Instantiate(m_CachedBuyPoint) as BuyPointBtn;
				btn.m_Points.text = data.pName;
				btn.m_IabData = data;
				btn.transform.parent = m_Grid;
				// Position comes from the count of buttons already added, so skipped entries leave
				// no gap; the third button sits at y -290.
				btn.transform.localPosition = Vector3.down * m_Objs.Count * 145.0f;
				btn.gameObject.SetActive(true);
				// The button and every widget under it take this window's layer.
				btn.gameObject.layer = gameObject.layer;
				foreach (UIWidget i1 in btn.GetComponentsInChildren<UIWidget>())
				{
					i1.gameObject.layer = gameObject.layer;
				}
				m_Objs.Add(btn.transform);
			}
			UpdatePurchaseState();
			base.Init();
			// Native replies by this object's name and the method name; AskToBuy uses the same
			// handler.
			Native.RequestProduct(name, "onQueryInventoryFinished");
		}

		C2M_InAppBilling GetSendInAppBilling()
		{
			C2M_InAppBilling msg = new C2M_InAppBilling();
			msg.pJson = new string[m_Iabs.Count];
			msg.pSignature = new string[m_Iabs.Count];
			for (int i = 0; i < m_Iabs.Count; ++i)
			{
				msg.pJson[i] = m_Iabs[i].pJson;
				msg.pSignature[i] = m_Iabs[i].pSignature;
			}
			return msg;
		}

		void onQueryInventoryFinished(string p)
		{
			// Expects purchase JSON and signature pairs separated by ';'. For example, "a;s1;b;s2"
			// queues two purchases. With fewer than two parts nothing is queued or sent.
			string[] v = p.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
			if (v.Length < 2)
				return;

			for (int i = 0; i < v.Length; i += 2)
			{
				InAppBilling iab = new InAppBilling();
				iab.pJson = v[i];
				iab.pSignature = v[i + 1];
				JObject json = JObject.Parse(v[i]);

				JToken value = null;
				if (json.TryGetValue("productId", out value))
				{
					iab.pProduct = value.ToString();
				}
				if (json.TryGetValue("purchaseToken", out value))
				{
					iab.pToken = value.ToString();
				}
				m_Iabs.Add(iab);
			}
			// Sends every queued purchase, including any queued earlier, not just the ones in this
			// reply.
			NetworkTasks.NetworkTask.PostPacket(GetSendInAppBilling(), this);
		}

		void OnTimeout()
		{
			UpdatePurchaseState();
		}

		public void M2C_InAppBilling(M2C_InAppBilling protocol)
		{
			foreach(string token in protocol.pToken)
			{
				// Removes only the first queued entry with each returned token.
				int index = m_Iabs.FindIndex((InAppBilling iab) => { return iab.pToken == token; });
				if (index >= 0 && index < m_Iabs.Count)
					m_Iabs.RemoveAt(index);
			}
			UpdatePurchaseState();
		}

		void UpdatePurchaseState()
		{
			for (int i = 0; i < m_Objs.Count; ++i)
			{
				BuyPointBtn buyPoint = m_Objs[i].GetComponent<BuyPointBtn>();
				// A queued purchase for the button's SKU switches its label away from the price.
				InAppBilling iab = m_Iabs.Find((InAppBilling x) => { return x.pProduct == buyPoint.m_IabData.pSku; });
				if (iab == null)
				{
					buyPoint.m_Cashs.text = string.Format(GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(506).pString, buyPoint.m_IabData.nPrice);
				}
				else
				{
					buyPoint.m_Cashs.text = GameData._GAMEDATA_<uint, GameData._STRINGDATA_>.GetData(507).pString;
				}
			}
		}

		void OnBuyPoint(GameObject go)
		{
			// Receives a child of the button, so the BuyPointBtn is looked up on its parent.
			BuyPointBtn buyPoint = go.transform.parent.GetComponent<BuyPointBtn>();
			if (buyPoint == null || buyPoint.m_IabData == null)
				return;

			//여기는 먼저 구매한 후 서버와 문제가 생겨 돈만 결제된 케이스를 체크하여 바로 결제요청한다.
			InAppBilling iab = m_Iabs.Find((InAppBilling x) => {return x.pProduct == buyPoint.m_IabData.pSku; });
			if (iab == null)
			{
				// The purchase result comes back through onQueryInventoryFinished, like the
				// inventory query.
				Native.AskToBuy(buyPoint.m_IabData.pSku, name, "onQueryInventoryFinished");
			}
			else
			{
				NetworkTasks.NetworkTask.PostPacket(GetSendInAppBilling(), this);
			}
		}

		public override void Back()
		{
			if (MainScreenControll.g_Lock)	return;
			MainScreenControll.g_Lock = true;
		
			Leave(null);
		}

		public override void Leave(BaseWnd Next)
		{
			StopAllCoroutines();
			m_MainScreenControll.m_DelWnd = gameObject;
			m_MainScreenControll.AddMarkEffect(Next);
		}

	}
}
