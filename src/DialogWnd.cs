/*
 * Plays a scripted conversation inside an NGUI window. CreateDialogWnd instantiates the prefab,
 * stores the entry list, and resets the index; Start then shows the first entry, either directly
 * or behind a splash transition. SetDialog applies one entry: its music, sound, shake, noise,
 * title and background, and it chooses the left or right portrait slot for the speaker and starts
 * the coroutines that fade, slide in or slide out the portraits. NextDialog advances m_Index and
 * closes the window after the last entry. Quake, Focus, Unfocus, Enter and Leave each stop early
 * once m_Index no longer points at the entry they were started for, so animations from an earlier
 * line do not overwrite the current one.
 */
using TELRELIN;
using TELRELIN.GameData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogWnd : MonoBehaviour
{
    /// <summary>
    /// CreateDialogWnd sets this and Over clears it. A second CreateDialogWnd call replaces the
    /// reference without closing the window already open.
    /// </summary>
    public static DialogWnd g_Instance = null; // 已经开启的对话框实例

    /// <summary>
    /// This is the caller's list, stored without copying. Coroutines compare its entries by
    /// reference against the entry they were started with.
    /// </summary>
    protected List<_DIALOGDATA_> m_DialogDatas; // 当前的对话数据
    /// <summary>
    /// This can run past the last entry: SkipDialog followed by NextDialog leaves it at Count + 1.
    /// Every coroutine therefore checks m_Index &lt; Count before indexing.
    /// </summary>
    protected int m_Index; // 当前打开的对话数据的索引
    protected UITexture m_Background; // 对话界面背景
    public UILabel m_Title; // 本组对话的标题
    public UILabel m_Talker; // 当前说话人的名称
    public UILabel m_Content; // 当前说话的内容
    public UISprite m_Left; // 左侧人形
    public UISprite m_Right; // 右侧人形
    public UISprite m_Press; // 点击屏幕继续的提示
    public UIButtonMessage m_Skip; // 按下此按钮跳过对话
    public UITexture m_Splash; // 闪烁光圈
    public UITexture m_Noise; // 噪点
    /// <summary>
    /// Awake derives the focus and unfocus colours and depths from how the prefab's two portrait
    /// sprites are set up. They are not assigned anywhere else.
    /// </summary>
    protected Color m_FocusColor; // 人形头像灰度为255时的颜色
    protected Color m_UnfocusColor; // 人形头像灰度为0时的颜色
    protected float m_FocusDepth; // 人形头像灰度为255时的深度
    protected float m_UnfocusDepth; // 人形头像灰度为0时的深度
    protected Vector3 m_LeftPos; // 左侧人形的基本位置
    protected Vector3 m_RightPos; // 右侧人形的基本位置
    private float m_Time; // 对话开始的时间
    /// <summary>
    /// SetDialog compares these names with pName so a speaker stays on the side they already hold.
    /// Leave reads them to decide whether to hide a sprite.
    /// </summary>
    protected string m_NameLeft = string.Empty; // 当前在左侧显示的人形名称
    protected string m_NameRight = string.Empty; // 当前在右侧显示的人形名称
    /// <summary>
    /// This is a percentage applied after MakePixelPerfect. For example, a 300x400 native sprite at
    /// 80 becomes 240x320, and 100 keeps the native size.
    /// </summary>
    public float m_Mini = 100f; // 缩放%
    /// <summary>
    /// SetDialogWithSplash increments this each time it runs. An older transition that sees a newer
    /// value stops fading and leaves the splash to the newer one.
    /// </summary>
    private int m_SplashSerial = 0; // Serial of the newest splash transition

    public static void CreateDialogWnd( uint dialog , bool skippable )
    {
        // Builds the entry list with _DIALOGDATA_.Range, then takes the list overload.
        CreateDialogWnd( _DIALOGDATA_.Range(dialog) , skippable );
    }

    /// <summary>
    /// An empty list returns before anything is created, so g_Instance keeps its old value. A null
    /// list throws on Count.
    /// </summary>
    public static void CreateDialogWnd( List<_DIALOGDATA_> list , bool skippable )
    {
        // 如果当前没有对话数据，直接退出
        if( list.Count <= 0 ) return;
        // 从数据加载器直接拿预置
        g_Instance = ( (GameObject)Instantiate( GData.dataLoadManager.LoadObject("THSGUIEx/Common/DialogWnd") ) ).GetComponent<DialogWnd>();
        // 将参数对话数据赋值给类变量
        g_Instance.m_DialogDatas = list;
        // Awake has already run inside Instantiate, before these fields are assigned. Start runs
        // later, before the first Update, so the list and index are ready by the time it reads
        // them.
        g_Instance.m_Index = 0;
        // 将对话UI设置为主窗口的子节点
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        // 设置跳过按钮是否激活
        g_Instance.m_Skip.gameObject.SetActive(skippable);
        // Hides the title frame, which is the label's parent. SetDialog shows it again when a
        // later entry has a title, and an entry with an empty title keeps the previous text.
        if( list[0].pTitle == string.Empty )
            g_Instance.m_Title.transform.parent.gameObject.SetActive( false );
    }

    /// <summary>
    /// The portraits start hidden so that SetDialog's activeInHierarchy test picks the Enter slide
    /// for each side's first speaker.
    /// </summary>
    void Awake()
    {
        // 是否激活左对有由是否为空决定,放在awake里先匹配一下
        m_Left.gameObject.SetActive( false );
        m_Right.gameObject.SetActive( false );

        // 确定颜色和深度的方向
        if( m_Left.color.grayscale > m_Right.color.grayscale )
        {
            m_FocusColor = m_Left.color;
            m_UnfocusColor = m_Right.color;
        }
        else
        {
            m_FocusColor = m_Right.color;
            m_UnfocusColor = m_Left.color;
        }

        // The smaller z becomes the focus depth, which SetDialog gives to the speaking side; the
        // other side gets the larger z.
        if( m_Left.transform.localPosition.z < m_Right.transform.localPosition.z )
        {
            m_FocusDepth = m_Left.transform.localPosition.z;
            m_UnfocusDepth = m_Right.transform.localPosition.z;
        }
        else
        {
            m_FocusDepth = m_Right.transform.localPosition.z;
            m_UnfocusDepth = m_Left.transform.localPosition.z;
        }

        // 记录Position的基本位置，偏移计算都要用到
        m_LeftPos = m_Left.transform.localPosition;
        m_RightPos = m_Right.transform.localPosition;
    }

    protected void Start()
    {
        // The first entry uses start = true, so a splash begins fully opaque and only fades out.
        if( m_DialogDatas[m_Index].uSplash != 0 )
        {
            // 如果包含splash，则是播放对话前的转场，此时要全黑
            StartCoroutine( SetDialogWithSplash( Utility.NewColor( m_DialogDatas[m_Index].uSplash ) , m_DialogDatas[m_Index] , true ) );
        }else
        {
            SetDialog( m_DialogDatas[m_Index] ); // 设置当前的对话
        }
    }

    public void OnMusic()
    {
        NGUITools.PlayMusic( GData.dataLoadManager.LoadAsAudioClip("Data/mus07") );
    }

    protected void OnDestroy()
    {
        // Whatever way the window closes, main-screen music is restored through
        // MainScreenControll.g_Instance when the object is destroyed.
        MainScreenControll.g_Instance.OnMusic();
    }

    // 设置对话
    public void SetDialog( _DIALOGDATA_ dialogdata )
    {
        // 记下对话开始的时间
        m_Time = Time.realtimeSinceStartup;

        // 如果有背景音乐，播放
        if( dialogdata.pMusic != string.Empty
            && PlayerPrefs.GetInt( "SystemMusic", 1 ) != 0 )
        {
            // Music depends on the SystemMusic preference, which counts as on when the key was
            // never saved. The sound effect below does not check it.
            NGUITools.PlayMusic( GData.dataLoadManager.LoadAsAudioClip( dialogdata.pMusic ) );
        }

        // 以下处理背景音效
        if( dialogdata.pSound != string.Empty )
        {
            NGUITools.PlaySound( GData.dataLoadManager.LoadAsAudioClip( dialogdata.pSound ) );
        }

        // 以下处理震动
        if( dialogdata.bQuake )
        {
            // The shake runs per entry and ends after 0.4 s or when the line changes.
            StartCoroutine( Quake( dialogdata ) );
        }

        // 以下处理噪点
        m_Noise.gameObject.SetActive( dialogdata.bNoise );
        // 初始化噪点的material
        if( dialogdata.bNoise && m_Noise.material == null )
        {
            // The noise material is created once and reused by every later entry that turns noise
            // on.
            m_Noise.material = new Material( m_Noise.shader );
        }

        // 以下处理标题
        if( dialogdata.pTitle != string.Empty )
        {
            // An empty title leaves the previous title and its visibility unchanged.
            m_Title.text = dialogdata.pTitle;
            m_Title.transform.parent.gameObject.SetActive( true );
        }

        // 以下处理背景
        if( dialogdata.pBackground != string.Empty )
        {
            // The old background is destroyed before the new prefab is instantiated. The new one
            // is given the window's layer, parented to the window and centred.
            if( m_Background != null )
                Destroy(m_Background.gameObject);
            m_Background = ( (GameObject)Instantiate( GData.dataLoadManager.LoadObject( dialogdata.pBackground ) ) ).GetComponent<UITexture>();
            m_Background.gameObject.layer = gameObject.layer;
            m_Background.transform.parent = transform;
            m_Background.transform.localPosition = new Vector3(0f,0f,0f);
        }else if( m_Background == null )
        {
            // 如果没有设置过背景，或者被上一句指令覆盖了，重新设置背景信息
            m_Background = new GameObject().AddComponent<UITexture>();
            // An entry with an empty pBackground keeps any existing background, so this solid
            // opaque black 2048x2048 quad is built only when none exists. Its BoxCollider lets
            // NGUI raycasts hit the full area.
            m_Background.transform.parent = this.transform;
            m_Background.gameObject.layer = gameObject.layer;
            m_Background.transform.localScale = new Vector3(2048f,2048f,1f);
            m_Background.shader = Shader.Find("FY/Single");
            // NextDialog treats a null mainTexture as having no picture and closes the window
            // without the MarkSwitching fade.
            m_Background.mainTexture = null;
            m_Background.color = new Color32(0,0,0,255);
            m_Background.gameObject.AddComponent<BoxCollider>();
        }

        // 以下处理两个人，这里需要注意：
        // 1 右侧的人不一定总是被使用；右侧是的人可以在左侧使用，因为贴图不同
        // 2 左侧和右侧，可以指派左侧的人在右侧，或者右侧的人在左侧，通过pAtlas是否为空来判断
        int leftright = 0; // 指示说话人的头像在使用在左侧还是右侧，如果二者都不适合用，就只能是0
        // Slots are chosen in this order. An empty atlas means no portrait change (0). Otherwise
        // the speaker keeps the side they already hold, then takes an empty left slot, then an
        // empty right slot. Failing all of those, the speaker replaces the dimmer side. For
        // example, with A focused on the left and B dimmed on the right, a new speaker C goes to
        // the right and replaces B.
        if( dialogdata.pAtlas == string.Empty )
        {
            // 也可以完全不指定，那么可能不做任何切换
            leftright = 0;
        }else if( m_NameLeft == dialogdata.pName )
        {
            leftright = 1;
        }else if( m_NameRight == dialogdata.pName )
        {
            leftright = 2;
        }else if( m_NameLeft == string.Empty )
        {
            leftright = 1;
        }else if( m_NameRight == string.Empty )
        {
            leftright = 2;
        }else if( m_Left.color.grayscale < m_Right.color.grayscale )
        {
            leftright = 1;
        }else
        {
            leftright = 2;
        }

        // 当前发言人在左侧，出现动画是 左 -> 中
        if( leftright == 1 )
        {
            m_NameLeft = dialogdata.pName;
            // Only z changes between focus and unfocus here; x and y always come back to the
            // stored base positions.
            m_Left.transform.localPosition = new Vector3( m_LeftPos.x , m_LeftPos.y , m_FocusDepth );
            m_Right.transform.localPosition = new Vector3( m_RightPos.x , m_RightPos.y , m_UnfocusDepth );

            // 判断是否已经出现在左侧 ( 即已经显示，但有可能没指定头像 )
            if( ! m_Left.gameObject.activeInHierarchy )
            {
                // A hidden slot slides in. If the same portrait is already shown, it fades up from
                // its current grey. A different portrait snaps to the focus colour. spriteName is
                // compared before it is reassigned below, so the test sees the old name.
                StartCoroutine( Enter( m_Left , dialogdata ) );
            }else if( m_Left.spriteName == dialogdata.pSprite + "head" )
            {
                StartCoroutine( Focus( m_Left , dialogdata ) );
            }
            else
            {
                m_Left.color = m_FocusColor;
            }
            // 设置图片
            GameObject obj = dialogdata.pAtlas == string.Empty ? null : GData.dataLoadManager.LoadObject(dialogdata.pAtlas);
            m_Left.atlas = obj == null ? null : obj.GetComponent<UIAtlas>();
            m_Left.spriteName = dialogdata.pSprite+"head";
            m_Left.MakePixelPerfect();
            // MakePixelPerfect first sets the native size, so m_Mini scales from the native size
            // each time instead of compounding across lines.
            m_Left.transform.localScale = new Vector3( m_Left.transform.localScale.x * m_Mini / 100 , m_Left.transform.localScale.y * m_Mini / 100 , m_Left.transform.localScale.z );
        }

        // 当前发言人在右侧，出现动画是 右 -> 中
        else if( leftright == 2 )
        {
            // This mirrors the left branch with the roles of the two sides swapped.
            m_NameRight = dialogdata.pName;
            m_Right.transform.localPosition = new Vector3( m_RightPos.x , m_RightPos.y , m_FocusDepth );
            m_Left.transform.localPosition = new Vector3( m_LeftPos.x , m_LeftPos.y , m_UnfocusDepth );

            // 判断是否已经出现在右侧
            if( ! m_Right.gameObject.activeInHierarchy )
            {
                StartCoroutine( Enter( m_Right , dialogdata ) );
            }else if( m_Right.spriteName == dialogdata.pSprite + "head" )
            {
                StartCoroutine( Focus( m_Right , dialogdata ) );
            }
            else
            {
                m_Right.color = m_FocusColor;
            }
            GameObject obj = dialogdata.pAtlas == string.Empty ? null : GData.dataLoadManager.LoadObject(dialogdata.pAtlas);
            m_Right.atlas = obj == null ? null : obj.GetComponent<UIAtlas>();
            m_Right.spriteName = dialogdata.pSprite+"head";
            m_Right.MakePixelPerfect();
            m_Right.transform.localScale = new Vector3( m_Right.transform.localScale.x * m_Mini / 100 , m_Right.transform.localScale.y * m_Mini / 100 , m_Right.transform.localScale.z );
        }

        // 当前发言人在左侧，但水平翻转到右侧，出现动画是 左 -> 中
        else if( leftright == 3 )
        {
            m_Right.transform.localPosition = new Vector3( 0 , m_RightPos.y , m_FocusDepth );
            m_Left.transform.localPosition = new Vector3( m_LeftPos.x , m_LeftPos.y , m_UnfocusDepth );

            // 判断是否已经出现在右侧
            if( !m_Right.gameObject.activeInHierarchy )
            {
                StartCoroutine(Enter( m_Right , dialogdata ));
            }
            else if( m_Right.spriteName == dialogdata.pSprite + "head" )
            {
                StartCoroutine( Focus(m_Right,dialogdata) );
            }
            else
            {
                m_Right.color = m_FocusColor;
            }

            // 图片处理
            GameObject obj = dialogdata.pAtlas == string.Empty ? null : GData.dataLoadManager.LoadObject(dialogdata.pAtlas);
            m_Right.atlas = obj == null ? null : obj.GetComponent<UIAtlas>();
            m_Right.spriteName = dialogdata.pSprite + "head";
            m_Right.MakePixelPerfect();
            m_Right.transform.localScale = new Vector3( m_Right.transform.localScale.x * m_Mini / 100 , m_Right.transform.localScale.y * m_Mini / 100 , m_Right.transform.localScale.z );
        }

        // 以下判断情况一：另一侧出现误用状态的人形
        if( leftright != 1 && m_Left.gameObject.activeInHierarchy && m_Left.atlas != null )
        {
            // The side that is not speaking fades to the unfocus colour if it shows a portrait,
            // and with bLeave it also slides away. When leftright is 0, both shown sides dim.
            StartCoroutine( Unfocus( m_Left , dialogdata ) );
            if( dialogdata.bLeave )
            {
                // 执行离开效果
                StartCoroutine( Leave( m_Left , dialogdata ) );
            }
        }
        if( leftright != 2 && leftright != 3 && m_Right.gameObject.activeInHierarchy && m_Right.atlas != null )
        {
            StartCoroutine( Unfocus( m_Right , dialogdata ) );
            if( dialogdata.bLeave )
            {
                StartCoroutine( Leave( m_Right , dialogdata ) );
            }
        }

        // The name "user" is replaced by the player's name; all other names are shown as written.
        m_Talker.text = ( dialogdata.pName == "user" ? GData.PlayerParams.m_pName : dialogdata.pName );
        m_Content.text = dialogdata.pText;
    }

    private IEnumerator Quake( _DIALOGDATA_ dialogdata )
    {
        float time = Time.realtimeSinceStartup;
        while( Time.realtimeSinceStartup - time < 0.4f
               && m_Index < m_DialogDatas.Count
               && m_DialogDatas[m_Index] == dialogdata )
        {
            // Both axes use the same offset, cos(elapsed / 0.4 · 3π) · 3, so the shake is diagonal
            // with 1.5 cycles in 0.4 s. It gives (3, 3) at 0 s and (-3, -3) at about 0.133 s. The
            // background UVs shift by 0.003 per unit of offset, at most ±0.009.
            m_Left.transform.parent.localPosition = new Vector3( Mathf.Cos((Time.realtimeSinceStartup-time)/0.4f*Mathf.PI*3) * 3 , Mathf.Cos((Time.realtimeSinceStartup-time)/0.4f*Mathf.PI*3) * 3, 0 );
            m_Right.transform.parent.localPosition = m_Left.transform.parent.localPosition;
            if( m_Background != null )
                m_Background.uvRect = new Rect( m_Left.transform.parent.localPosition.x * 0.003f , m_Left.transform.parent.localPosition.y * 0.003f , 1 , 1 );
            yield return null;
        }
        // The portrait parents are put back at the origin whether the time ran out or the line
        // changed.
        m_Left.transform.parent.localPosition = Vector3.zero;
        m_Right.transform.parent.localPosition = Vector3.zero;
        m_Background.uvRect = new Rect( 0 , 0 , 1 , 1 );
    }

    // 头像开始失焦
    private IEnumerator Unfocus( UISprite sprite , _DIALOGDATA_ dialogdata )
    {
        // Resumes from the current colour. The start time is pushed back by 0.15 · t, so a sprite
        // already halfway grey (t = 0.5) has only 0.075 s of fade left.
        float t = Mathf.InverseLerp( m_FocusColor.grayscale , m_UnfocusColor.grayscale , sprite.color.grayscale );
        float time = Time.realtimeSinceStartup - 0.15f * t;
        while( Time.realtimeSinceStartup - time < 0.15f
               && m_Index < m_DialogDatas.Count
               && m_DialogDatas[m_Index] == dialogdata )
        {
            t = (Time.realtimeSinceStartup-time)/0.15f;
            sprite.color = Color.Lerp( m_FocusColor , m_UnfocusColor , t );
            yield return null;
        }
        // The final snap happens only if the line has not changed, so a newer Focus on this sprite
        // is not overwritten.
        if( m_Index < m_DialogDatas.Count && m_DialogDatas[m_Index] == dialogdata )
            sprite.color = m_UnfocusColor;
    }

    // 头像开始获得焦点
    private IEnumerator Focus( UISprite sprite , _DIALOGDATA_ dialogdata )
    {
        // This uses the same backdated start as Unfocus, running from the unfocus colour toward
        // the focus colour.
        float t = Mathf.InverseLerp( m_UnfocusColor.grayscale , m_FocusColor.grayscale , sprite.color.grayscale );
        float time = Time.realtimeSinceStartup - 0.15f * t;
        while( Time.realtimeSinceStartup - time < 0.15f
               && m_Index < m_DialogDatas.Count
               && m_DialogDatas[m_Index] == dialogdata )
        {
            t = (Time.realtimeSinceStartup-time)/0.15f;
            sprite.color = Color.Lerp( m_UnfocusColor , m_FocusColor , t );
            yield return null;
        }
        sprite.color = m_FocusColor;
    }

    // 头像开始进入
    private IEnumerator Enter( UISprite sprite , _DIALOGDATA_ dialogdata )
    {
        // The sprite is shown in the focus colour at once. pos is the base position SetDialog set
        // just before starting this coroutine.
        sprite.color = m_FocusColor;
        sprite.gameObject.SetActive( true );
        Vector3 pos = sprite.transform.localPosition;
        float time = Time.realtimeSinceStartup;
        while( Time.realtimeSinceStartup - time < 0.15f
               && m_Index < m_DialogDatas.Count
               && m_DialogDatas[m_Index] == dialogdata )
        {
            // The offset starts at 1024 on the side given by the sign of the x scale and shrinks
            // linearly to zero over 0.15 s, for example 512 at 0.075 s. A mirrored sprite
            // therefore enters from the opposite side.
            sprite.transform.localPosition = pos + Vector3.right*1024*Mathf.Sign(sprite.transform.localScale.x)*(1-(Time.realtimeSinceStartup-time)/0.15f);
            yield return null;
        }
        sprite.transform.localPosition = pos;
    }

    // 头像离开
    private IEnumerator Leave( UISprite sprite , _DIALOGDATA_ dialogdata )
    {
        Vector3 pos = sprite.transform.localPosition;
        float time = Time.realtimeSinceStartup;
        while( Time.realtimeSinceStartup - time < 0.15f
               && m_Index < m_DialogDatas.Count
               && m_DialogDatas[m_Index] == dialogdata )
        {
            // The offset grows from 0 to 1024 over 0.15 s, moving outward in the same direction
            // Enter came from.
            sprite.transform.localPosition = pos + Vector3.right*1024*Mathf.Sign(sprite.transform.localScale.x)*(Time.realtimeSinceStartup-time)/0.15f;
            yield return null;
        }
        // The position is restored after the sprite leaves, so the next Enter starts from the
        // base spot. The sprite is kept only when a later line has already made this side its speaker.
        _DIALOGDATA_ now = m_Index < m_DialogDatas.Count ? m_DialogDatas[m_Index] : null;
        if( now == null || now == dialogdata || now.pAtlas == string.Empty
            || now.pName != ( sprite == m_Left ? m_NameLeft : m_NameRight ) )
            sprite.gameObject.SetActive( false );
        // Only x and y are restored; the current z is kept because SetDialog may have changed this
        // side's depth in the meantime.
        sprite.transform.localPosition = new Vector3( pos.x , pos.y , sprite.transform.localPosition.z );
    }

    // 情节开始分割
    private IEnumerator SetDialogWithSplash( UnityEngine.Color c , _DIALOGDATA_ dialogdata , bool start )
    {
        // The serial is taken before the first yield, so a transition started later always holds a
        // higher value.
        int serial = ++m_SplashSerial;
        if( m_Splash.material == null )
        {
            // The splash material is created once per window, on the first transition.
            m_Splash.material = new Material( m_Splash.shader );
        }
        m_Splash.color = c; // 设置颜色
        m_Splash.alpha = 0f;
        m_Splash.gameObject.SetActive( true ); // 由此开始过渡效果
        float time = Time.realtimeSinceStartup;
        if( start )
        {
            // 第一句对话，不用过渡效果
            m_Splash.alpha = 1f;
        }else
        {
            // 过渡效果的前半部分
            GetComponent<UIButtonMessage>().enabled = false;
            // During the 0.3 s fade-in this object's UIButtonMessage is disabled, so it cannot
            // fire until the new line is set. Alpha equals elapsed / 0.3, for example 0.5 at 0.15
            // s.
            while( Time.realtimeSinceStartup - time < 0.3f )
            {
                m_Splash.alpha = (Time.realtimeSinceStartup-time)/0.3f;
                yield return null;
            }
            GetComponent<UIButtonMessage>().enabled = true;
        }
        // The entry is applied while the splash fully covers the window.
        SetDialog( dialogdata ); // 设置当前的对话
        // 过渡的后半部分
        time = Time.realtimeSinceStartup;
        // The fade-out takes 0.5 s and stops early if a newer transition has started. Only the
        // newest transition hides the splash.
        while( Time.realtimeSinceStartup - time < 0.5f && serial == m_SplashSerial )
        {
            m_Splash.alpha = 1-(Time.realtimeSinceStartup-time)/0.5f;
            yield return null;
        }
        if( serial == m_SplashSerial )
            m_Splash.gameObject.SetActive( false );
    }

    // 显示下一句对话(通过点击遮罩/按钮或者长按等方式响应)
    private void NextDialog()
    {
        // 判断下一句对话是否应该打开，或是否已经结束对话结点
        if( (++m_Index) < m_DialogDatas.Count )
        {
            // A nonzero uSplash gives a fade in that colour. Otherwise a change of uGroup between
            // neighbouring entries gives a black fade. Any other entry is shown directly.
            if( m_DialogDatas[m_Index].uSplash != 0 )
            {
                // 如果包含splash，则是播放对话前的转场
                StartCoroutine( SetDialogWithSplash( Utility.NewColor( m_DialogDatas[m_Index].uSplash ) , m_DialogDatas[m_Index] , false ) );
            }else if( m_Index >= 1 && m_DialogDatas[m_Index].uGroup != m_DialogDatas[m_Index-1].uGroup )
            {
                StartCoroutine( SetDialogWithSplash( Color.black , m_DialogDatas[m_Index] , false ) );
            }else
            {
                SetDialog( m_DialogDatas[m_Index] ); // 设置当前的对话
            }
        }else
        {
            // A textured background closes behind a MarkSwitching fade that calls Over once the
            // screen is covered. If a MarkSwitching instance already exists, Over runs at once.
            if( m_Background != null && m_Background.mainTexture != null )
            {
                // 关闭窗口时有可能会发生一个背景闪烁的问题，比如在cg背景下发生对话然后退出对话窗口
                // 因此做了个MarkSwitching，让背景在切换时黑屏一下

                // 首先新建一个MarkSwitching
                MarkSwitching.CreateSwitching( Over , true );
            }else
            {
                // 如果背景没贴图，就不处理了
                Over();
            }
        }
    }

    private void Over()
    {
        // Destroy takes effect at the end of the frame, and OnDestroy then restores the main
        // music.
        Destroy(gameObject);
        g_Instance = null;
    }

    private void SkipDialog()
    {
        // NextDialog increments this to Count + 1 and takes the closing branch. The running
        // coroutines see m_Index >= Count and stop.
        m_Index = m_DialogDatas.Count;
        NextDialog();
    }
}
