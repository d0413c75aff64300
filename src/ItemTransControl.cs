/*
 * Runs the item transform window, which shows the current item (m_Item) beside its result (m_Next)
 * and upgrades one into the other. SetFoods fills up to five food slots with matching items found
 * in the player's inventory, and the upgrade request is built from those slots. A caller must set
 * data on m_Item and m_Next before Open runs Init. Submit takes MainScreenControll.g_Lock and
 * posts the request. UpgradeResponse starts the Step1 and Step2 animation coroutines, and Step2
 * releases the lock and calls Back when the animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class ItemTransControl : BaseWnd
{
    /// <summary>
    /// Number of food slot widgets in m_Foods. SetFoods shows only the first Foods.Length of them
    /// and hides the rest.
    /// </summary>
    public const int MAX_TRANS_LIMIT = 5;
    // 基底
    public GameObject m_ItemTrans;
    public ItemSet m_Item;
    public ItemSet m_Next;
    public UILabel m_NowName;
    public UILabel m_NowLevel;
    public UILabel m_NowATK;
    public UILabel m_NowResume;
    public UILabel m_NowHP;
    public UILabel m_NowDEF;
    public UISprite m_NowElement;
    public UILabel m_NextName;
    public UILabel m_NextLevel;
    public UILabel m_NextATK;
    public UILabel m_NextResume;
    public UILabel m_NextHP;
    public UILabel m_NextDEF;
    public UISprite m_NextElement;
    public UISprite m_EXPSprite;
    public UILabel m_EXPLabel;
    /// <summary>
    /// Full-length scale of the experience bar, read in Init before any scaling. SetDetail scales
    /// only its x between 0 and this value.
    /// </summary>
    private Vector3 m_NowExpStartScale;
    // 下方
    public UILabel m_Money;
    public UILabel m_FoodLabel;
    public UISprite m_TransButtonSprite;
    public UILabel m_TransButtonLabel;
    public BoxCollider m_TransButtonBoxCollider;
    /// <summary>
    /// Food slot widgets. Each shown slot holds display data for a required food ID, plus in
    /// m_ItemUID the inventory item matched to it, or 0 if none matched.
    /// </summary>
    public ItemSet[] m_Foods = new ItemSet[MAX_TRANS_LIMIT];

    // 記號
    public BoxCollider m_MarkBoxCollider;

    /// <summary>
    /// Both materials are copies of the material of the first sprite found under m_Next. They are
    /// made once and then shared by every sprite that gets swapped.
    /// </summary>
    private Material m_NormalMat;
    private Material m_GrayMat;

    static string m_Path = "THSGUIEx/ItemWnd/ItemTrans";
    /// <summary>
    /// Instantiates the prefab from Resources and records its root object in m_Instance, so that
    /// Resume can reuse it.
    /// </summary>
    public static ItemTransControl Create()
    {
        ItemTransControl wnd = ((GameObject)Instantiate(Resources.Load(m_Path))).GetComponent<ItemTransControl>();
        wnd.m_Instance = wnd.gameObject;
        return wnd;
    }

    /// <summary>
    /// Reuses the instance kept in m_Instance and instantiates the prefab again only if that
    /// instance is gone.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
            m_Instance = (GameObject)Instantiate(Resources.Load(m_Path));
        BaseWnd wnd = m_Instance.GetComponent<ItemTransControl>();
        wnd.m_Instance = m_Instance;
        return wnd;
    }

    public override void Open()
    {
        // Init reads m_Item and m_Next, so the caller must set their data before the window opens.
        Init();
        // 解除MainScreenControll的锁定
        MainScreenControll.g_Lock = false;
    }

    protected override void Init()
    {
        m_ItemTrans.gameObject.SetActive(true);

        // 置灰
        UISprite[] sprites = m_Next.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite sprite in sprites)
        {
            if (m_NormalMat == null)
                m_NormalMat = new Material(sprite.material);
            if (m_GrayMat == null)
            {
                m_GrayMat = new Material(sprite.material);
                m_GrayMat.shader = Shader.Find("TELRELIN/GuiGray");
            }
            sprite.material = m_GrayMat;
            sprite.transform.localPosition += new Vector3(0, 0, -4);
        }
        // 經驗值
        m_NowExpStartScale = m_EXPSprite.transform.localScale;

        // SetFoods must run first because SetDetail and SetTransButton both read the m_ItemUID
        // values that it assigns.
        SetFoods();
        SetDetail();
        SetTransButton();
        // The mark collider stays off until StartTrans turns it on.
        m_MarkBoxCollider.enabled = false;
    }

    private void SetDetail()
    {
        if (m_NowName)
            m_NowName.text = m_Item.m_ItemData.ItemData.Name;
        if (m_NowLevel)
            m_NowLevel.text = string.Format("{0}/{1}", m_Item.m_ItemData.Level, m_Item.m_ItemData.GetLevelLimit());
        if (m_NowATK)
            m_NowATK.text = m_Item.m_ItemData.Attr.nATK.ToString();
        if (m_NowResume)
            m_NowResume.text = m_Item.m_ItemData.Attr.nResume.ToString();
        if (m_NowHP)
            m_NowHP.text = m_Item.m_ItemData.Attr.nMaxHP.ToString();
        if (m_NowDEF)
            m_NowDEF.text = m_Item.m_ItemData.Attr.nDEF.ToString();
        if (m_NowElement)
        {
            m_NowElement.spriteName = TELRELIN.GameData._ITEMDATA_.GetElement(m_Item.m_ItemData.ItemData.Element);
            m_NowElement.MakePixelPerfect();
        }
        // 經驗值加成
        if (m_EXPSprite && m_EXPLabel)
        {
            // Example: level 3 and rank 2, with GetExp(3)=100 and GetExp(4)=150, give bounds 200
            // and 300. An Exp of 250 then gives addrate (250-200)/(300-200)=0.5.
            int nowLevel = m_Item.m_ItemData.Level;
            int itemRank = m_Item.m_ItemData.ItemData.Rank;
            bool isMaxLevel = nowLevel == m_Item.m_ItemData.GetLevelLimit();
            float addrate = 0;
            if (isMaxLevel)
                addrate = 1;
            else
            {
                long levelExp = TELRELIN.GameData._EXPDATA_.g_ItemExp.GetExp((byte)nowLevel) * itemRank;
                long nextLevelExp = TELRELIN.GameData._EXPDATA_.g_ItemExp.GetExp((byte)(nowLevel + 1)) * itemRank;
                long nowExp = m_Item.m_ItemData.Exp;
                addrate = ((float)(nowExp - levelExp)) / (nextLevelExp - levelExp);
            }
            // Mathf.Lerp clamps addrate to 0..1, so the bar never grows past its start length.
            m_EXPSprite.transform.localScale = new Vector3(Mathf.Lerp(0, m_NowExpStartScale.x, addrate), m_NowExpStartScale.y, m_NowExpStartScale.z);
            m_EXPLabel.text = isMaxLevel ? TELRELIN.GameData._STRINGDATA_.GetData(418).pString : TELRELIN.GameData._STRINGDATA_.GetData(429).pString;
            // White is used at the level cap and red below it, each paired with its own string
            // table entry.
            m_EXPLabel.color = isMaxLevel ? Color.white : Color.red;
        }
        if (m_FoodLabel)
        {
            // The food hint label is shown while any required slot has no matched inventory item,
            // that is while its m_ItemUID is 0.
            int nFoodCount = m_Item.m_ItemData.ItemData.Foods.Length;
            bool isFoodFull = true;
            for (int i = 0; i < nFoodCount; i++)
            {
                if (m_Foods[i].m_ItemUID == 0)
                {
                    isFoodFull = false;
                    break;
                }
            }

            m_FoodLabel.gameObject.SetActive(!isFoodFull);
        }
        if (m_Money)
        {
            // The cost is computed from the number of foods the recipe requires, not from how many
            // slots are filled.
            m_Money.text = m_Item.m_ItemData.GetNeedMoney(m_Item.m_ItemData.ItemData.Foods.Length).ToString();
        }

        if (m_NextName)
            m_NextName.text = m_Next.m_ItemData.ItemData.Name;
        if (m_NextLevel)
            m_NextLevel.text = string.Format("{0}/{1}", m_Next.m_ItemData.Level, m_Next.m_ItemData.GetLevelLimit());
        if (m_NextATK)
            m_NextATK.text = m_Next.m_ItemData.Attr.nATK.ToString();
        if (m_NextResume)
            m_NextResume.text = m_Next.m_ItemData.Attr.nResume.ToString();
        if (m_NextHP)
            m_NextHP.text = m_Next.m_ItemData.Attr.nMaxHP.ToString();
        if (m_NextDEF)
            m_NextDEF.text = m_Next.m_ItemData.Attr.nDEF.ToString();
        if (m_NextElement)
        {
            m_NextElement.spriteName = TELRELIN.GameData._ITEMDATA_.GetElement(m_Next.m_ItemData.ItemData.Element);
            m_NextElement.MakePixelPerfect();
        }
    }

    private void SetFoods()
    {
        // The recipe's required food IDs are copied into a local array before the five slots are
        // walked.
        int nFoodCount = m_Item.m_ItemData.ItemData.Foods.Length;
        uint[] arrFoods = new uint[nFoodCount];
        for (int i = 0; i < nFoodCount; i++)
        {
            arrFoods[i] = m_Item.m_ItemData.ItemData.Foods[i];
        }
        DB_ITEM_DATA newdata = null;
        for (int i = 0; i < MAX_TRANS_LIMIT; i++)
        {
            if (i < nFoodCount)
            {
                // The slot shows a freshly created item of the required ID. The player's actual
                // item is tracked separately through m_ItemUID.
                newdata = DB_ITEM_DATA.CreateItem(arrFoods[i], GData.PlayerParams.m_pInviteId);
                m_Foods[i].SetData(newdata);
                // Passing i lets FindFood skip items already taken by slots 0..i-1, so one
                // inventory item never fills two slots.
                m_Foods[i].m_ItemUID = FindFood(arrFoods[i], i);
                m_Foods[i].m_FilterFunc = new ItemSet.Filter(ItemFilter);
                m_Foods[i].SetMark();
                m_Foods[i].gameObject.SetActive(true);
            }
            else
            {
                m_Foods[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the UniqID of the first inventory item that can serve as food for slot pointer, or 0
    /// when none qualifies. Which item is picked depends on the enumeration order of
    /// m_Items.Values.
    /// </summary>
    private long FindFood(uint itemID, int pointer)
    {
        long foodUID = 0;
        foreach (DB_ITEM_DATA item in GData.PlayerParams.m_Items.Values)
        {
            foodUID = 0;
            // foodUID is used as a flag here: -1 marks an item already used by an earlier slot.
            for (int i = 0; i < pointer; i++)
            {
                if (item.UniqID == m_Foods[i].m_ItemUID && m_Foods[i].m_ItemUID != 0)
                {
                    foodUID = -1;
                    break;
                }
            }
            // The item must not be the one being upgraded, must have the requested ItemID, must
            // not be locked, and must not appear in m_HeroItems.
            if (foodUID == 0 && item.UniqID != m_Item.m_ItemUID && item.ItemID == itemID && !item.IsLock() && !GData.PlayerParams.m_HeroItems.ContainsKey(item.UniqID))
            {
                foodUID = item.UniqID;
                break;
            }
        }
        return foodUID;
    }

    // 強化按鈕設定
    private void SetTransButton()
    {
        // isFull first records whether a required slot is empty and is then inverted. The button
        // enables only when the item is at its level cap, the player can pay GetNeedMoney, and
        // every required slot has a match.
        bool isFull = false;
        int nFoodCount = m_Item.m_ItemData.ItemData.Foods.Length;
        if ((m_Item.m_ItemData.Level == m_Item.m_ItemData.GetLevelLimit()) && (GData.PlayerParams.m_lMoney >= m_Item.m_ItemData.GetNeedMoney(nFoodCount)))
        {
            for (int i = 0; i < nFoodCount; i++)
            {
                if (m_Foods[i].m_ItemUID == 0)
                {
                    isFull = true;
                    break;
                }
            }
            // If the recipe needs no foods, the loop never runs and the inversion yields true, so
            // only the level and money checks apply.
            isFull = !isFull;
        }
        if (isFull)
        {
            m_TransButtonSprite.color = Color.white;
            m_TransButtonLabel.color = Color.white;
            m_TransButtonBoxCollider.enabled = true;
        }
        else
        {
            // The disabled look uses dark gray, and turning off the collider blocks clicks on the
            // button.
            m_TransButtonSprite.color = new Color32(56, 56, 56, 245);
            m_TransButtonLabel.color = new Color32(56, 56, 56, 245);
            m_TransButtonBoxCollider.enabled = false;
        }
    }

    /// <summary>
    /// Returns false only when the slot has data and a matched inventory item, and true otherwise.
    /// </summary>
    private bool ItemFilter(ItemSet nowItem)
    {
        if (nowItem.m_ItemData == null)
            return true;
        if (nowItem.m_ItemUID != 0)
            return false;
        return true;
    }

    private void Food1Click()
    {
        Click(0);
    }
    private void Food2Click()
    {
        Click(1);
    }
    private void Food3Click()
    {
        Click(2);
    }
    private void Food4Click()
    {
        Click(3);
    }
    private void Food5Click()
    {
        Click(4);
    }

    /// <summary>
    /// Hidden slots and clicks while the global lock is held are ignored. Otherwise the lock is
    /// taken and the detail window for that food's display data is loaded, with the new window
    /// inactive at first.
    /// </summary>
    private void Click(int i)
    {
        if (!m_Foods[i].gameObject.activeSelf)
            return;
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;
        ItemDetailControl wnd = ItemDetailControl.Create(1);
        wnd.m_Item.SetData(m_Foods[i].m_ItemData);
        wnd.gameObject.SetActive(false);
        m_MainScreenControll.LoadNextWnd(wnd);
    }

    /// <summary>
    /// The lock taken here stays held through the response and the whole animation, until Step2
    /// clears it.
    /// </summary>
    private void Submit()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        C2M_UpgradeItem _req = new C2M_UpgradeItem();
        _req.item = m_Item.m_ItemUID;
        int nCount = m_Item.m_ItemData.ItemData.Foods.Length;
        _req.foods = new long[nCount];
        for (int i = 0; i < nCount; i++)
        {
            // Each required slot contributes its matched UID, in slot order.
            _req.foods[i] = m_Foods[i].m_ItemUID;
        }
        // Passing this registers the window with the network task for the response and timeout
        // callbacks.
        NetworkTask.PostPacket(_req, this);
    }

    private void OnTimeout()
    {
        // Releasing the lock lets the player retry Submit or leave the window.
        MainScreenControll.g_Lock = false;
    }

    public void UpgradeResponse()
    {
        StartTrans();
    }

    /// <summary>
    /// Does nothing while the lock is held. Step2 clears the lock just before calling Back so that
    /// this check passes.
    /// </summary>
    public override void Back()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        Leave(null);
    }

    public override void Leave(BaseWnd Next)
    {
        // The next window is loaded before this object is destroyed.
        m_MainScreenControll.LoadNextWnd(Next);
        GameObject.Destroy(this.gameObject);
    }

    public void StartTrans()
    {
        // 記號
        m_MarkBoxCollider.enabled = true;
        // The mark collider turns on when the animation begins.
        StartCoroutine(Step1());
    }

    IEnumerator Step1()
    {
        // The x and y come from world positions but are later assigned to localPosition under this
        // transform, with z fixed at -60.
        Vector3 itemPosition = new Vector3(m_Item.transform.position.x, m_Item.transform.position.y, -60);
        Vector3 nextPosition = new Vector3(m_Next.transform.position.x, m_Next.transform.position.y, -60);
        UISprite[] sprites = m_Item.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite sprite in sprites)
        {
            // This grays the source item, using the gray material that Init created. If Init never
            // made one, the loop stops at once.
            if (m_GrayMat == null)
                break;
            sprite.material = m_GrayMat;
            sprite.transform.localPosition += new Vector3(0, 0, -4);
        }

        // 生成粒子
        ParticleSystem soul = ((GameObject)Instantiate((GameObject)GData.dataLoadManager.LoadObject("Data/par1091/par1091"))).GetComponent<ParticleSystem>();
        // The particle stays inactive while its layer, parent and position are set, and is
        // activated only afterwards.
        if (soul != null)
        {
            soul.gameObject.SetActive(false);
            NGUITools.SetLayer(soul.gameObject, this.gameObject.layer);
            soul.transform.parent = this.transform;
            soul.transform.localPosition = itemPosition;
            soul.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.2f);
        float startTime = Time.time;
        // After a 0.2 s pause, the particle moves from the item to the result over 0.5 s. For
        // example, 0.25 s in gives factor 0.5, which is halfway.
        while (Time.time - startTime < 0.5f)
        {
            float factor = (Time.time - startTime) / 0.5f;
            soul.gameObject.transform.localPosition = Vector3.Lerp(itemPosition, nextPosition, factor);
            yield return null;
        }
        // Step2 starts in parallel while this coroutine waits 0.1 s more and then destroys the
        // moving particle.
        StartCoroutine(Step2(nextPosition));
        yield return new WaitForSeconds(0.1f);
        if (soul != null)
        {
            GameObject.Destroy(soul.gameObject);
            soul = null;
        }
    }

    IEnumerator Step2(Vector3 itemPosition)
    {
        ParticleSystem thunder = ((GameObject)Instantiate((GameObject)GData.dataLoadManager.LoadObject("Data/par1083/par1083"))).GetComponent<ParticleSystem>();
        if (thunder != null)
        {
            thunder.gameObject.SetActive(false);
            NGUITools.SetLayer(thunder.gameObject, this.gameObject.layer);
            thunder.transform.parent = this.transform;
            thunder.transform.localPosition = itemPosition;
            thunder.gameObject.SetActive(true);
        }
        // The normal material replaces the gray one on m_Next. Subtracting (0,0,-4) undoes the z
        // shift that Init applied.
        UISprite[] sprites = m_Next.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite sprite in sprites)
        {
            if (m_NormalMat == null)
                break;
            sprite.material = m_NormalMat;
            sprite.transform.localPosition -= new Vector3(0, 0, -4);
        }

        float startTime = Time.time;
        // Waits until the particle stops playing or 1.5 s pass, whichever comes first.
        while (thunder != null && thunder.isPlaying && Time.time - startTime < 1.5f)
            yield return null;
        if (thunder != null)
        {
            GameObject.Destroy(thunder.gameObject);
            thunder = null;
        }
        yield return new WaitForSeconds(1);
        // The lock is cleared one second after the effect ends, so that Back is not blocked by its
        // own lock check.
        MainScreenControll.g_Lock = false;
        Back();
    }
}
