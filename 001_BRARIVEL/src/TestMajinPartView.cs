/*
 * A test screen that waits for the inherited boot sequence, then lets a user pick a demon from the
 * master data list in a draggable IMGUI window and fire a battle staging request. Start runs
 * GameStart. Its callback builds DemonData for the selected index and sets m_enableUpdate, which
 * gates all of OnGUI. The button resets the charge-attack background on the scene's Battle3DMain,
 * then copies the inspector settings and the current demon into GameStateManager.StagingParam with
 * request set to true.
 */
using UnityEngine;

using static GameDefine;
using BRARIVEL;

/// <summary>
/// 魔神パーツ表示テスト
/// </summary>
public class TestMajinPartView : TestNetworkBoot
{
    /// <summary>
    /// Inspector-set staging options; they are only read when the display button is pressed, so
    /// changes take effect on the next press.
    /// </summary>
    public Battle3DMain.EStagingType m_staging = Battle3DMain.EStagingType.eAttack;
    public bool m_isEnemy;
    public EMajinPart m_atkParts;
    public bool m_isChargeAttack;



    private Majin m_majin = null;
    private BRARIVEL.DemonData m_demon;
    
    private Battle3DMain m_objCutIn3D = null;
    /// <summary>
    /// Index into DEMON.LIST, not a demon CN; it starts at 0, so the first list entry is used for
    /// the initial DemonData.
    /// </summary>
    private int m_selectMajin;
    private Vector2 m_scrollPos = Vector2.zero;
    private bool m_enableUpdate;

    //---------------------------------------
    //Unityイベント
    //---------------------------------------

    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        StartCoroutine(this.GameStart(() =>
        {
            // This runs only after every boot step has succeeded, when the master data cache is
            // filled, so DEMON.LIST can be indexed here.
            m_demon = new DemonData(BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.LIST[m_selectMajin].CN, 1);
            m_enableUpdate = true;
        }));
        // This runs right away in Start, before the boot coroutine finishes, so a Battle3DMain
        // must already be in the scene.
        m_objCutIn3D = FindObjectOfType<Battle3DMain>();
    }

    /// <summary>
    /// GUIイベント
    /// </summary>
    void OnGUI()
    {
        //ネット終了するまで
        if (!m_enableUpdate)
        {
            return;
        }

        //表示
        if (GUI.Button(new Rect(10, m_btnHeight, 100, 40), "表示"))
        {
            m_objCutIn3D.ResetChargeAttackBg();

            // The other fields are written before or after the request flag within the same call,
            // so whatever polls StagingParam sees a complete set by the next frame.
            GameStateManager.StagingParam.staging = m_staging;
            GameStateManager.StagingParam.request = true;
            GameStateManager.StagingParam.isEnemy = m_isEnemy;
            GameStateManager.StagingParam.atkParts = m_atkParts;
            GameStateManager.StagingParam.demonData = m_demon;
            GameStateManager.StagingParam.majinData = m_majin;
            GameStateManager.StagingParam.isChargeAttack = m_isChargeAttack;
        }

        int id = 0;
        // GUI.Window returns the rectangle after any drag, and it is stored back so the window
        // keeps its new position on later frames.
        m_rectAreaWnd = GUI.Window(id++, m_rectAreaWnd, this.AreaListWindow, "胴体パーツ一覧");
    }


    //---------------------------------------
    //プライベート
    //---------------------------------------

    private int m_btnHeight = 400;
    private int m_iHeight = 300;
    Rect m_rectAreaWnd = new Rect(10, 20, 200, 200);
    private void AreaListWindow(int wndID)
    {
        // The content height is the m_iHeight computed on the previous frame, so the scroll range
        // catches up one frame after the list is drawn.
        m_scrollPos = GUI.BeginScrollView(new Rect(10, 20, 180, 170), m_scrollPos, new Rect(0, 0, 100, m_iHeight));

        // Returns quietly while the master data cache or its demon list is not yet available.
        if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance == null) return;
        if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache == null) return;
        if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON == null) return;
        if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.LIST == null) return;

        var demons = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.LIST;        
        for (int i = 0; i < demons.Length; ++i)
		{
            // The caption is the CN and the name joined by an underscore. For example, CN 3 with
            // NAME "Abc" gives "3_Abc".
            string demonName = demons[i].CN.ToString() + "_" +  demons[i].NAME;

            //ボタン表示
            if (m_selectMajin != i)
            {
                //選んでない奴だけボタン表示

                if (GUI.Button(new Rect(0, 25 * i, 160, 20), demonName))
                {
                    // Selecting rebuilds DemonData right away, so the next display press uses the
                    // new demon.
                    m_selectMajin = i;
                    m_demon = new DemonData(demons[i].CN, 1);
                }
            }
            else
            {
                //選んでいる奴はラベル表示

                GUIStyle txtStyle = new GUIStyle();
                txtStyle.alignment = TextAnchor.MiddleCenter;
                // The selected entry is drawn as a centred label instead of a button, so it cannot
                // be clicked again.
                GUI.Label(new Rect(0, 25 * i, 160, 20), demonName, txtStyle);
            }

            // Only the last iteration's value remains. With 10 demons this is 9*25+20 = 245, the
            // bottom of the last 20-pixel row plus spacing.
            m_iHeight = i * 25 + 20;
        }
        GUI.EndScrollView();

        // Called last so the buttons inside the window get clicks before the drag handling.
        GUI.DragWindow();
    }
}
