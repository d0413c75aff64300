/*
 * Runs a three-page character creation flow: page 1 takes a name, page 2 turns a carousel of three
 * type sprites, and page 3 picks one of two servants. Start loads the sprite atlases and records
 * the scene's starting sprite positions and colours as fixed slots. It also works out the selected
 * and unselected servant depth and colour, then shows page 1. The name check reconnects, waits for
 * a final connection state and sends a name query, and the A2C_NameRepeat reply moves the flow on
 * to page 2. On confirmation, a second reconnect sends the creation packet, and TutorialMsg maps a
 * box collider's footprint into the talk camera's world space.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Tasks.Base;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;


#region class TutorialMsg,CreateCharacterControll

public  class CreateCharacterControll:MonoBehaviour {
	public  GameObject				m_PageName;
	public  GameObject				m_PageSelectType;
	public  GameObject				m_PageSelectServant;
	public	UILabel					m_CreateName;

	/// <summary>
	/// Index 0..2 of the type now in front; every change wraps with %3.
	/// </summary>
	private int						m_SelectType=0;
	public	UISprite[]				m_TypeSprites=new UISprite[3];
	public	UISprite				m_TypeIcon;
	public	UILabel					m_TypeText;
	public	UILabel					m_TypeComment;
	public	Transform				m_TypeLeft;
	public	Transform				m_TypeRight;
	/// <summary>
	/// Slot positions and colours taken from the scene at Start; the carousel only ever moves
	/// sprites between these three recorded slots.
	/// </summary>
	private	Vector3[]				m_TypeSpritePos=new Vector3[3];
	private	Color[]					m_TypeSpriteColor=new Color[3];

	public	UISprite[]				m_Servant=new UISprite[2];
	public	UISprite[]				m_ServantBack=new UISprite[2];
	public	UILabel					m_ServantText;
	public	UILabel					m_ServantComment;
	private int						m_SelectServant=0;
	/// <summary>
	/// Filled at Start from the two servants' starting depths: the smaller z becomes the selected
	/// depth and the larger the unselected one.
	/// </summary>
	private float					m_CheckServantZ;
	private float					m_UncheckServantZ;
	private Color					m_CheckServantColor;
	private Color					m_UnchekServantColor;

	private void Start() {
		m_TypeSprites[0].atlas=GData.dataLoadManager.LoadObject("Data/mon2003/mon2003").GetComponent<UIAtlas>();
		m_TypeSprites[1].atlas=GData.dataLoadManager.LoadObject("Data/mon2008/mon2008").GetComponent<UIAtlas>();
		m_TypeSprites[2].atlas=GData.dataLoadManager.LoadObject("Data/mon2015/mon2015").GetComponent<UIAtlas>();
		UIAtlas MonAtlas2018=GData.dataLoadManager.LoadObject("Data/mon2018/mon2018").GetComponent<UIAtlas>();
		m_ServantBack[0].atlas=MonAtlas2018;
		m_Servant[0].atlas=MonAtlas2018;
		UIAtlas MonAtlas2047=GData.dataLoadManager.LoadObject("Data/mon2047/mon2047").GetComponent<UIAtlas>();
		m_ServantBack[1].atlas=MonAtlas2047;
		m_Servant[1].atlas=MonAtlas2047;
		SetTypeSD();
		m_SelectType=0;
		// Recorded before any animation runs, so slot i is where sprite i sits in the scene;
		// OnTypeNext and OnTypeLast index into these arrays.
		for (int i=0;i<m_TypeSprites.Length;i++) {
			m_TypeSpritePos[i]=m_TypeSprites[i].transform.position;
			m_TypeSpriteColor[i]=m_TypeSprites[i].color;
		}

		if (m_Servant[0].transform.position.z>m_Servant[1].transform.position.z) {
			m_UncheckServantZ=m_Servant[0].transform.position.z;
			m_CheckServantZ=m_Servant[1].transform.position.z;
		}
		else {
			m_UncheckServantZ=m_Servant[1].transform.position.z;
			m_CheckServantZ=m_Servant[0].transform.position.z;
		}
		// The servant whose colour has the higher grayscale counts as the one selected at the
		// start; on a tie servant 1 is chosen.
		if (m_Servant[0].color.grayscale>m_Servant[1].color.grayscale) {
			m_SelectServant=0;
			m_UnchekServantColor=m_Servant[1].color;
			m_CheckServantColor=m_Servant[0].color;
		}
		else {
			m_SelectServant=1;
			m_UnchekServantColor=m_Servant[0].color;
			m_CheckServantColor=m_Servant[1].color;
		}
		// String ids 604/605 hold the servant names and 610/611 their comments, indexed by the
		// selected servant.
		m_ServantText.text=_STRINGDATA_.GetData((uint)(604+m_SelectServant)).pString;
		m_ServantComment.text=_STRINGDATA_.GetData((uint)(610+m_SelectServant)).pString;
		SetPage(1);
	}

	private void Update() {
		if (m_PageSelectType.gameObject.activeInHierarchy) {
			// The sine has a period of 0.6 s, so the two arrows swing up to 10 units apart in
			// opposite directions while the type page is shown.
			float v=Mathf.Sin(Time.time/0.3f*Mathf.PI);
			m_TypeLeft.transform.localPosition=Vector3.left*v*10f;
			m_TypeRight.transform.localPosition=Vector3.right*v*10f;
		}
	}

	/// <summary>
	/// Exactly one page is active for page 1, 2 or 3; any other value hides all three.
	/// </summary>
	private void SetPage(int page) {
		m_PageName.SetActive(page==1);
		m_PageSelectType.SetActive(page==2);
		m_PageSelectServant.SetActive(page==3);
	}

	/// <summary>
	/// Steps back one page; from the name page it posts the exit message to the title task instead.
	/// </summary>
	private void OnExit() {
		if (m_PageSelectServant.activeInHierarchy) {
			SetPage(2);
		}
		else if (m_PageSelectType.activeInHierarchy) {
			SetPage(1);
		}
		else {
			GData.PostMessage(TaskType.TitleTask,Oblefen.Tasks.TitleTask.Message_ExitCreateCharacter,null);
		}
	}

	/// <summary>
	/// Reply to the name query: a taken name shows string 608 and stays on the name page; a free
	/// name moves on to type selection.
	/// </summary>
	public void A2C_NameRepeat(TELRELIN.Network.Protocols.GameClient.GameServer.A2C_NameRepeat protocol) {
		if (protocol.bIsRepeat) {
			CommonAskWnd.CreateCommonAskWnd(_STRINGDATA_.GetData(1022).pString,_STRINGDATA_.GetData(608).pString,null,null);
		}
		else {
			SetPage(2);
		}
	}

	private System.Collections.IEnumerator CheckNameRepeat() {
		// A name is rejected with string 607 unless it has 1 to 8 characters, the label colour is
		// opaque white, and the text differs from string 602.
		if (m_CreateName.text.Length>8
			||m_CreateName.text.Length<1
			||m_CreateName.color!=new Color(1,1,1,1)
			||m_CreateName.text==_STRINGDATA_.GetData(602).pString) {
			CommonAskWnd.CreateCommonAskWnd(_STRINGDATA_.GetData(1022).pString,_STRINGDATA_.GetData(607).pString,null,null);
			yield break;
		}
		if (_STRINGDATA_.IsFilterWord(m_CreateName.text)) {
			CommonAskWnd.CreateCommonAskWnd(_STRINGDATA_.GetData(1022).pString,_STRINGDATA_.GetData(613).pString,null,null);
			yield break;
		}
		// The loading overlay times out after 15 s; during maintenance its timeout text is
		// replaced by string 252.
		NowLoading.CreateNowLoading(15.0f,GData.gameMainObject);
		PatcherMainObject p=GData.m_PatcherMainObject;
		if (p!=null && p.m_nIsMaintain!=0) {
			NowLoading.g_Instance.m_TimeoutMsg=_STRINGDATA_.GetData(252).pString;
		}
		GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_Reconnect, new MessageObject_ConnectServer(TitleControll.m_ConnectionData.pIP,TitleControll.m_ConnectionData.wPort,15.0f));
		NetworkTask networktask=GData.GetTask(TaskType.NetworkTask) as NetworkTask;
		// Polls once per frame until the network task reaches Connected, FailedConnect or
		// DisConnected; on the two failure states the coroutine simply ends without sending.
		while(networktask.ConnectStatus!=ConnectStatus.Connected 
			&&networktask.ConnectStatus!=ConnectStatus.FailedConnect
			&&networktask.ConnectStatus!=ConnectStatus.DisConnected) {
			yield return null;
		}
		if (networktask.ConnectStatus==ConnectStatus.Connected) {
			C2A_NameRepeat send=new C2A_NameRepeat();
			send.pName=m_CreateName.text;
			GData.PostMessage(TaskType.NetworkTask,NetworkTask.MessageHandle_SendPacketAccount,send);
		}
	}

	private void OnDrag(Vector2 delta) {
		// A drag of more than 100 units right starts a step forward, and more than 100 left starts
		// a step back. Resetting the accumulated delta means a continued drag must cover another
		// 100 units, and the second check cannot fire in the same call.
		if (UICamera.currentTouch.totalDelta.x>100f) {
			StartCoroutine(OnTypeNext());
			UICamera.currentTouch.totalDelta=Vector2.zero;
		}
		if (UICamera.currentTouch.totalDelta.x<-100f) {
			StartCoroutine(OnTypeLast());
			UICamera.currentTouch.totalDelta=Vector2.zero;
		}
	}

	private void SetTypeSD() {
	}

	/// <summary>
	/// A disabled main camera serves as the busy flag: a second call during the 0.3 s animation
	/// returns at once. Labels fade out for 0.15 s, change text at the midpoint, then fade back in.
	/// </summary>
	private System.Collections.IEnumerator OnTypeNext() {
		if (!GData.m_CameraMain.enabled) yield break;
		GData.m_CameraMain.enabled=false;
		float now=Time.time;
		while(Time.time-now<0.15f) {
			// t = sqrt(elapsed/0.3), an ease-out that is about 0.71 at the midpoint. Each sprite
			// moves from slot (i-sel) mod 3 to slot (i-sel+2) mod 3, one slot back. With sel=0,
			// sprite 1 goes from slot 1 to slot 0 and sprite 0 goes from slot 0 to slot 2.
			float t=Mathf.Pow((Time.time-now)/0.3f,0.5f);
			for (int i=0;i<m_TypeSprites.Length;i++) {
				m_TypeSprites[i].transform.position=Vector3.Lerp(
					m_TypeSpritePos[(i+3-m_SelectType)%3],
					m_TypeSpritePos[(i+2+3-m_SelectType)%3],
					t);
				m_TypeSprites[i].color=Color.Lerp(
					m_TypeSpriteColor[(i+3-m_SelectType)%3],
					m_TypeSpriteColor[(i+2+3-m_SelectType)%3],
					t);
			}
			t=1-(Time.time-now)/0.15f;
			m_TypeIcon.alpha=t;
			m_TypeText.alpha=t;
			m_TypeComment.alpha=t;
			yield return null;
		}
		// Icon names are 37 plus the new type index in four digits, so type 1 gives "0038". Type
		// names use ids 614..616 and comments use 617..619.
		m_TypeIcon.spriteName=(37+(m_SelectType+1)%3).ToString("0000");
		m_TypeText.text=_STRINGDATA_.GetData((uint)(614+(m_SelectType+1)%3)).pString;
		m_TypeComment.text=_STRINGDATA_.GetData((uint)(617+(m_SelectType+1)%3)).pString;
		while(Time.time-now<0.3f) {
			float t=Mathf.Pow((Time.time-now)/0.3f,0.5f);
			for (int i=0;i<m_TypeSprites.Length;i++) {
				m_TypeSprites[i].transform.position=Vector3.Lerp(
					m_TypeSpritePos[(i+3-m_SelectType)%3],
					m_TypeSpritePos[(i+2+3-m_SelectType)%3],
					t);
				m_TypeSprites[i].color=Color.Lerp(
					m_TypeSpriteColor[(i+3-m_SelectType)%3],
					m_TypeSpriteColor[(i+2+3-m_SelectType)%3],
					t);
			}
			// Alpha rises from 0 back toward 1 over the second 0.15 s.
			t=(Time.time-now-0.15f)/0.15f;
			m_TypeIcon.alpha=t;
			m_TypeText.alpha=t;
			m_TypeComment.alpha=t;
			yield return null;
		}
		// The last frame stops short of t=1, so positions, colours and alpha are snapped to their
		// exact targets here.
		for (int i=0;i<m_TypeSprites.Length;i++) {
			m_TypeSprites[i].transform.position=m_TypeSpritePos[(i+3-m_SelectType+2)%3];
			m_TypeSprites[i].color=m_TypeSpriteColor[(i+3-m_SelectType+2)%3];
		}
		m_TypeIcon.alpha=1f;
		m_TypeText.alpha=1f;
		m_TypeComment.alpha=1f;
		// The new front type is the next one, wrapping 2 to 0.
		m_SelectType=(m_SelectType+1)%3;
		SetTypeSD();
		
		// Re-enabling the camera releases the busy flag, and clearing the touch delta keeps an
		// ongoing drag from starting another step straight away.
		GData.m_CameraMain.enabled=true;
		if (UICamera.currentTouch!=null) {
			UICamera.currentTouch.totalDelta=Vector2.zero;
		}
	}

	/// <summary>
	/// Mirror of OnTypeNext: each sprite moves one slot forward, (i-sel+1) mod 3, and the selection
	/// becomes (sel+2)%3, the previous type. With sel=0 the new type is 2 and the icon is "0039".
	/// </summary>
	private System.Collections.IEnumerator OnTypeLast() {
		if (!GData.m_CameraMain.enabled) yield break;
		GData.m_CameraMain.enabled=false;
		float now=Time.time;
		while(Time.time-now<0.15f) {
			float t=Mathf.Pow((Time.time-now)/0.3f,0.5f);
			for (int i=0;i<m_TypeSprites.Length;i++) {
				m_TypeSprites[i].transform.position=Vector3.Lerp(
					m_TypeSpritePos[(i+3-m_SelectType)%3],
					m_TypeSpritePos[(i+1+3-m_SelectType)%3],
					t);
				m_TypeSprites[i].color=Color.Lerp(
					m_TypeSpriteColor[(i+3-m_SelectType)%3],
					m_TypeSpriteColor[(i+1+3-m_SelectType)%3],
					t);
			}
			t=1-(Time.time-now)/0.15f;
			m_TypeIcon.alpha=t;
			m_TypeText.alpha=t;
			m_TypeComment.alpha=t;
			yield return null;
		}
		m_TypeIcon.spriteName=(37+(m_SelectType+2)%3).ToString("0000");
		m_TypeText.text=_STRINGDATA_.GetData((uint)(614+(m_SelectType+2)%3)).pString;
		m_TypeComment.text=_STRINGDATA_.GetData((uint)(617+(m_SelectType+2)%3)).pString;
		while(Time.time-now<0.3f) {
			float t=Mathf.Pow((Time.time-now)/0.3f,0.5f);
			for (int i=0;i<m_TypeSprites.Length;i++) {
				m_TypeSprites[i].transform.position=Vector3.Lerp(
					m_TypeSpritePos[(i+3-m_SelectType)%3],
					m_TypeSpritePos[(i+1+3-m_SelectType)%3],
					t);
				m_TypeSprites[i].color=Color.Lerp(
					m_TypeSpriteColor[(i+3-m_SelectType)%3],
					m_TypeSpriteColor[(i+1+3-m_SelectType)%3],
					t);
			}
			t=(Time.time-now-0.15f)/0.15f;
			m_TypeIcon.alpha=t;
			m_TypeText.alpha=t;
			m_TypeComment.alpha=t;
			yield return null;
		}
		for (int i=0;i<m_TypeSprites.Length;i++) {
			m_TypeSprites[i].transform.position=m_TypeSpritePos[(i+3-m_SelectType+1)%3];
			m_TypeSprites[i].color=m_TypeSpriteColor[(i+3-m_SelectType+1)%3];
		}
		m_TypeIcon.alpha=1f;
		m_TypeText.alpha=1f;
		m_TypeComment.alpha=1f;
		m_SelectType=(m_SelectType+2)%3;
		SetTypeSD();
		
		GData.m_CameraMain.enabled=true;
		if (UICamera.currentTouch!=null) {
			UICamera.currentTouch.totalDelta=Vector2.zero;
		}
	}

	private void OnSelectTypeOK() {
		SetPage(3);
	}

	private System.Collections.IEnumerator OnServant(GameObject go) {
		// Clicking the servant that is already selected does nothing; any other click toggles
		// between the two servants.
		if (go==m_Servant[m_SelectServant].gameObject) {
			yield break;
		}
		m_SelectServant=(m_SelectServant+1)%2;
		m_Servant[m_SelectServant].transform.position=new Vector3(
			m_Servant[m_SelectServant].transform.position.x,
			m_Servant[m_SelectServant].transform.position.y,
			m_CheckServantZ);
		m_Servant[(m_SelectServant+1)%2].transform.position=new Vector3(
			m_Servant[(m_SelectServant+1)%2].transform.position.x,
			m_Servant[(m_SelectServant+1)%2].transform.position.y,
			m_UncheckServantZ);

		// The start time is pushed back by 0.3 s times how far the new servant's colour already
		// sits toward the selected colour, so an interrupted fade resumes rather than restarting.
		// If it is halfway, InverseLerp gives 0.5, now becomes Time.time-0.15, the first loop is
		// skipped and the text changes at once.
		float now=Time.time-0.3f*Mathf.InverseLerp(
			m_UnchekServantColor.grayscale,m_CheckServantColor.grayscale,
			m_Servant[m_SelectServant].color.grayscale);
		while(Time.time-now<0.15f) {
			float t=(Time.time-now)/0.3f;
			m_Servant[m_SelectServant].color=Color.Lerp(m_UnchekServantColor,m_CheckServantColor,t);
			m_Servant[(m_SelectServant+1)%2].color=Color.Lerp(m_CheckServantColor,m_UnchekServantColor,t);
			// Both labels fade out over the first 0.15 s of the backdated timeline and fade in
			// over the second.
			m_ServantText.alpha=m_ServantComment.alpha=1-(Time.time-now)/0.15f;
			yield return null;
		}
		m_ServantText.text=_STRINGDATA_.GetData((uint)(604+m_SelectServant)).pString;
		m_ServantComment.text=_STRINGDATA_.GetData((uint)(610+m_SelectServant)).pString;
		while(Time.time-now<0.3f) {
			float t=(Time.time-now)/0.3f;
			m_Servant[m_SelectServant].color=Color.Lerp(m_UnchekServantColor,m_CheckServantColor,t);
			m_Servant[(m_SelectServant+1)%2].color=Color.Lerp(m_CheckServantColor,m_UnchekServantColor,t);
			m_ServantText.alpha=m_ServantComment.alpha=(Time.time-now-0.15f)/0.15f;
			yield return null;
		}
		// Final colours and full label alpha are set exactly, because the loop ends before t
		// reaches 1.
		m_Servant[m_SelectServant].color=m_CheckServantColor;
		m_Servant[(m_SelectServant+1)%2].color=m_UnchekServantColor;
		m_ServantText.alpha=m_ServantComment.alpha=1f;
	}

	private void OnSelectServantOK() {
		// String 621 is a format taking the name, the type name (614+type) and the servant name
		// (604+servant); creation starts only when the yes-handler runs.
		string pMsg=string.Format(_STRINGDATA_.GetData(621).pString,
				m_CreateName.text,
				_STRINGDATA_.GetData((uint)(614+m_SelectType)).pString,
				_STRINGDATA_.GetData((uint)(604+m_SelectServant)).pString);
		CommonAskWnd.CreateCommonYesNoWnd(pMsg,delegate() {
			StartCoroutine(CreateCharacterEnd());
			return true;
		},null);
	}

	/// <summary>
	/// Uses the same reconnect and wait-for-final-state pattern as CheckNameRepeat, then sends the
	/// creation request only if the connection succeeded.
	/// </summary>
	public System.Collections.IEnumerator CreateCharacterEnd() {
		NowLoading.CreateNowLoading(15.0f,GData.gameMainObject);
		GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_Reconnect, 
			new MessageObject_ConnectServer(TitleControll.m_ConnectionData.pIP,TitleControll.m_ConnectionData.wPort,15.0f));
		PatcherMainObject PatcherObject=GData.m_PatcherMainObject;
		if (PatcherObject!=null && PatcherObject.m_nIsMaintain!=0) {
			NowLoading.g_Instance.m_TimeoutMsg=_STRINGDATA_.GetData(252).pString;
		}
		NetworkTask networktask=GData.GetTask(TaskType.NetworkTask) as NetworkTask;
		while(networktask.ConnectStatus!=ConnectStatus.Connected 
			&&networktask.ConnectStatus!=ConnectStatus.FailedConnect
			&&networktask.ConnectStatus!=ConnectStatus.DisConnected) {
			yield return null;
		}
		if (networktask.ConnectStatus==ConnectStatus.Connected) {
			C2A_CreateCharacter send=new C2A_CreateCharacter();
			send.pName=m_CreateName.text;
			// Type and servant go out 1-based, as 1..3 and 1..2, together with the account and the
			// protocol version.
			send.cType=(byte)(m_SelectType+1);
			send.cServant=(byte)(m_SelectServant+1);
			send.pAccount=GData.g_pAccount;
			send.uVersion=(uint)TELRELIN.Network.ProtocolID.Version;
			GData.PostMessage(TaskType.NetworkTask,NetworkTask.MessageHandle_SendPacketAccount,send);
		}
	}
}

public class TutorialMsg:MonoBehaviour {
	public	string			m_pName;
	public	UICamera			m_Camera;

	/// <summary>
	/// Writes only the x/y centre and size into outcollider and keeps its z components; returns
	/// with outcollider untouched if this object has no BoxCollider.
	/// </summary>
	public	void GetProjectedCollider(BoxCollider outcollider) {
		BoxCollider mycollider=collider as BoxCollider;
		if (mycollider==null) {
			return;
		}
		// World-space centre and size come from lossyScale, so the collider is scaled and offset
		// but rotation is not taken into account.
		Vector3 position=transform.position+Vector3.Scale(transform.lossyScale,mycollider.center);
		Vector3 size=Vector3.Scale(transform.lossyScale,mycollider.size);
		if (m_Camera==null) {
			outcollider.center=new Vector3(position.x,position.y,outcollider.center.z);
			outcollider.size=new Vector3(size.x,size.y,outcollider.size.z);
		}
		else {
			// Opposite corners are projected to the screen through m_Camera and back into world
			// space through the talk camera. The centre is their midpoint and the size uses
			// absolute differences, so it stays positive even if the corners swap order.
			Vector3 p1=GData.m_CameraTalk.camera.ScreenToWorldPoint(m_Camera.camera.WorldToScreenPoint(position+size/2f));
			Vector3 p2=GData.m_CameraTalk.camera.ScreenToWorldPoint(m_Camera.camera.WorldToScreenPoint(position-size/2f));
			outcollider.center=new Vector3((p1.x+p2.x)/2f,(p1.y+p2.y)/2f,outcollider.center.z);
			outcollider.size=new Vector3(Mathf.Abs(p1.x-p2.x),Mathf.Abs(p1.y-p2.y),outcollider.size.z);
		}
	}
}

#endregion
