/*
 * Sort menu for a hero or friend list that keeps its choice in PlayerPrefs. Create builds the
 * window from a prefab, and the public m_OrderTarget and m_UpdateFunc fields set the key prefix
 * and the refresh callback. Open runs Init, which tints the buttons from the stored choice. Each
 * click handler either selects its field or flips that field's direction flag, then calls
 * UpdateData. UpdateData runs the callback and Back, and Leave destroys the window. All the
 * handlers share PlayerPrefs keys built from GetOrderString.
 */
using UnityEngine;

/// <summary>
/// Sort menu for hero and friend lists; the choice is stored in PlayerPrefs under "HeroOrder" or
/// "FriendOrder".
/// </summary>
public class Order : BaseWnd
{
    /// <summary>
    /// Prefab path loaded with Resources.Load in Create.
    /// </summary>
    private static string m_Path = "THSGUIEx/HeroWnd/Order";
    
	/// <summary>
	/// Picks the PlayerPrefs prefix in GetOrderString; in Init, HERO also shows the cost button and
	/// picks the first label's string.
	/// </summary>
	public enum OrderTarget : byte
	{
        HERO,
		FRIEND,
	}
    

    /// <summary>
    /// One sprite per sort field; SetButtonSprite tints each by whether its field number matches
    /// the stored choice.
    /// </summary>
    public UISprite m_GetSprite;
    public UISprite m_RankSprite;
    public UISprite m_ElementSprite;
    public UISprite m_LVSprite;
    public UISprite m_HPSprite;
    public UISprite m_ATKSprite;
    public UISprite m_ResumeSprite;
    public UISprite m_DefSprite;
    public UISprite m_CostSprite;


    /// <summary>
    /// These labels are tinted together with their sprites; only m_GetLabel's text is set in this
    /// class.
    /// </summary>
    public UILabel m_GetLabel;
    public UILabel m_RankLabel;
    public UILabel m_ElementLabel;
    public UILabel m_LVLabel;
    public UILabel m_HPLabel;
    public UILabel m_ATKLabel;
    public UILabel m_ResumeLabel;
    public UILabel m_DefLabel;
    public UILabel m_CostLabel;
    


    /// <summary>
    /// Callback type with no arguments, invoked by UpdateData after the prefs are written.
    /// </summary>
    public delegate void Update();

    /// <summary>
    /// May be null; UpdateData then goes straight to Back.
    /// </summary>
    public Update m_UpdateFunc;

    /// <summary>
    /// Init and every click read this, so it must be set before Open for the right keys and labels.
    /// </summary>
    public OrderTarget m_OrderTarget;




    /// <summary>
    /// m_Instance is set to this window's own GameObject; the target and callback are not set here.
    /// </summary>
    public static Order Create()
    {
        Order order = (Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<Order>();
        order.m_Instance = order.gameObject;
        return order;
    }

    protected override void Init()
    {      
        // Tints come from the stored prefs, so a reopened menu shows the field chosen last time.
        SetButtonSprite();

        // The first button label uses a different string for heroes and friends.
        m_GetLabel.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData((m_OrderTarget == OrderTarget.HERO ? (uint)141 : 18)).pString;

        // The cost button's parent is shown only for hero lists.
        m_CostSprite.transform.parent.gameObject.SetActive(m_OrderTarget == OrderTarget.HERO);
    }


    public override void Open()
    {
        this.Init();
        // Clears the lock that Back sets, so the next window can handle input.
        MainScreenControll.g_Lock = false;
    }

    public override void Leave(BaseWnd Next)
    {
        // Back passes null for Next, and it is handed to LoadNextWnd as is; the window's
        // GameObject is destroyed either way.
        m_MainScreenControll.LoadNextWnd(Next);
        GameObject.Destroy(gameObject);
    }

    public override void Back()
    {
        // g_Lock blocks a second Back before the window has left.
        if(MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;
        this.Leave(null);
    }

    /// <summary>
    /// The key value picks the sort field: 1 Get, 2 Rank, 3 Element, 4 LV, 5 HP, 6 ATK, 7 Resume, 8
    /// Def, 9 Cost. The default is 1. Clicking the current field flips its direction flag, stored
    /// under the key plus the field name; clicking another field only selects it and keeps that
    /// field's old direction.
    /// </summary>
    private void GetClick()
    {
        // For heroes the key is "HeroOrder", and the direction flag for this field is
        // "HeroOrderGet".
        string OrderIndex = GetOrderString();
        // Defaults to 1 when nothing is stored, so a fresh install treats Get as selected.
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder  = PlayerPrefs.GetInt(OrderIndex + "Get", 0); 

        // Example: stored 4 (LV), clicking Get stores 1 and leaves "HeroOrderGet" as it was;
        // clicking Get again then flips that flag from 0 to 1.
        if (Order != 1)
        {
            PlayerPrefs.SetInt(OrderIndex, 1);
            this.UpdateData();
        }
        else
        {
            // Any stored value other than 0 counts as set, so it is written back as 0.
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "Get", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "Get", 0);

            this.UpdateData();
        }
    }


    /// <summary>
    /// Same steps as GetClick for field 2 with the flag suffix "Rank".
    /// </summary>
    private void RankClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "Rank", 0);

        if (Order != 2)
        {
            PlayerPrefs.SetInt(OrderIndex, 2);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "Rank", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "Rank", 0);

            this.UpdateData();
        }
    }




    /// <summary>
    /// Same steps as GetClick for field 3 with the flag suffix "Element".
    /// </summary>
    private void ElementClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "Element", 0);

        if (Order != 3)
        {
            PlayerPrefs.SetInt(OrderIndex, 3);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "Element", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "Element", 0);

            this.UpdateData();
        }
    }

    /// <summary>
    /// Same steps as GetClick for field 4 with the flag suffix "LV".
    /// </summary>
    private void LVClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "LV", 0);

        if (Order != 4)
        {
            PlayerPrefs.SetInt(OrderIndex, 4);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "LV", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "LV", 0);

            this.UpdateData();
        }
    }

    /// <summary>
    /// Same steps as GetClick for field 5 with the flag suffix "HP".
    /// </summary>
    private void HPClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "HP", 0);

        if (Order != 5)
        {
            PlayerPrefs.SetInt(OrderIndex, 5);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "HP", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "HP", 0);

            this.UpdateData();
        }

    }

    /// <summary>
    /// Same steps as GetClick for field 6 with the flag suffix "ATK".
    /// </summary>
    private void ATKClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "ATK", 0);

        if (Order != 6)
        {
            PlayerPrefs.SetInt(OrderIndex, 6);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "ATK", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "ATK", 0);

            this.UpdateData();
        }
    }

    /// <summary>
    /// Same steps as GetClick for field 7 with the flag suffix "Resume".
    /// </summary>
    private void ResumeClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "Resume", 0);

        if (Order != 7)
        {
            PlayerPrefs.SetInt(OrderIndex, 7);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "Resume", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "Resume", 0);

            this.UpdateData();
        }
    }

    /// <summary>
    /// Same steps as GetClick for field 8 with the flag suffix "Def".
    /// </summary>
    private void DefClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "Def", 0);

        if (Order != 8)
        {
            PlayerPrefs.SetInt(OrderIndex, 8);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "Def", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "Def", 0);

            this.UpdateData();
        }
    }

    /// <summary>
    /// Same steps as GetClick for field 9 with the flag suffix "Cost"; it can also be reached for
    /// friend lists if the hidden button is ever shown.
    /// </summary>
    private void CostClick()
    {
        string OrderIndex = GetOrderString();
        int Order = PlayerPrefs.GetInt(OrderIndex, 1);
        int PositiveOrder = PlayerPrefs.GetInt(OrderIndex + "Cost", 0);

        if (Order != 9)
        {
            PlayerPrefs.SetInt(OrderIndex, 9);
            this.UpdateData();
        }
        else
        {
            if (PositiveOrder == 0)
                PlayerPrefs.SetInt(OrderIndex + "Cost", 1);
            else
                PlayerPrefs.SetInt(OrderIndex + "Cost", 0);

            this.UpdateData();
        }
    }

    /// <summary>
    /// Every click calls m_UpdateFunc before closing the menu, so the list is re-sorted with the
    /// new prefs.
    /// </summary>
    private void UpdateData()
    {
        if (m_UpdateFunc != null)
        {
            // The callback runs while this window still exists, before Back starts the leave.
            m_UpdateFunc();
        }        
         
        // If g_Lock is already set, Back returns at once and the menu stays open after the
        // callback.
        this.Back();
    }


    private string GetOrderString()
    {
        // HERO and FRIEND each map to a fixed prefix, so hero and friend lists keep separate
        // choices and flags.
        switch (m_OrderTarget)
        {
            case OrderTarget.HERO: return "HeroOrder";
            case OrderTarget.FRIEND: return "FriendOrder";
        }

        // This return is reached only if m_OrderTarget holds a value outside the enum.
        return "HeroOrder";
    }


    /// <summary>
    /// The selected field is drawn white and the others grey. A button whose sprite is null is left
    /// unchanged, but its label must be set whenever the sprite is.
    /// </summary>
    public void SetButtonSprite()
    {

        // Color32 converts to Color, so 128 becomes about 0.5 grey with full alpha.
        Color unselectedColor = new Color32(128, 128, 128, 255);
        Color selectedColor = new Color32(255, 255, 255, 255);



        // The prefix is read once here, but the stored choice is read again for every sprite and
        // label.
        string OrderIndex = GetOrderString();


        if (m_GetSprite != null)
        {
            // The default of 1 lights Get when nothing is stored; a stored value outside 1 to 9
            // leaves every button grey.
            m_GetSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 1 ? selectedColor : unselectedColor);
            m_GetLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 1 ? selectedColor : unselectedColor);
        }

        if (m_RankSprite != null)
        {
            m_RankSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 2 ? selectedColor : unselectedColor);
            m_RankLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 2 ? selectedColor : unselectedColor);
        }

        if(m_ElementSprite != null)
        {
            m_ElementSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 3 ? selectedColor : unselectedColor);
            m_ElementLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 3 ? selectedColor : unselectedColor);
        }

        if (m_LVSprite != null)
        {
            m_LVSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 4 ? selectedColor : unselectedColor);
            m_LVLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 4 ? selectedColor : unselectedColor);
        }

        if (m_HPSprite != null)
        {
            m_HPSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 5 ? selectedColor : unselectedColor);
            m_HPLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 5 ? selectedColor : unselectedColor);
        }

        if (m_ATKSprite != null)
        {

            m_ATKSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 6 ? selectedColor : unselectedColor);
            m_ATKLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 6 ? selectedColor : unselectedColor);
        }

        if (m_ResumeSprite != null)
        {
            m_ResumeSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 7 ? selectedColor : unselectedColor);
            m_ResumeLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 7 ? selectedColor : unselectedColor);
        }

        if (m_DefSprite != null)
        {
            m_DefSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 8 ? selectedColor : unselectedColor);
            m_DefLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 8 ? selectedColor : unselectedColor);
        }

        // The cost sprite is tinted even when Init has hidden its parent for friend lists.
        if (m_CostSprite != null)
        {
            m_CostSprite.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 9 ? selectedColor : unselectedColor);
            m_CostLabel.color = (PlayerPrefs.GetInt(OrderIndex, 1) == 9 ? selectedColor : unselectedColor);
        }


    }

}
