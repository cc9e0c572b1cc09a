/*
 * Drives a screen where the player picks a base majin, picks one of its parts, picks a second
 * majin of the same type to supply that part, previews the stat changes, and then swaps the part
 * in. Button callbacks run in this order: OnMajinSelectBtn builds the base list, OnMajinSelect and
 * OnMajinSelectConfirm fix the base, OnMajinPartBtn and OnMajinPartConfirm choose the part and
 * build the donor list, and a second OnMajinSelect fills the status panels. The flags
 * m_isSelectedMajin, m_isSelectedPart and m_isFromSelectedPart, along with the indices into
 * m_majinList, carry state between callbacks. OnRearrange and OnPopup1Ok then attach the part, add
 * item entries, play a timed effect in a coroutine and remove the donor majin from the deck.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each list item the screen builds is named LISTITEM09 plus a three-digit index into m_majinList
/// and tagged MAJIN_LIST_TAG. Tag lookups find these items again to mark the selection, read the
/// chosen index and delete them, so the names and tags must keep that form.
/// </summary>
public class MajinRearrangeManager : MonoBehaviour {

	/// <summary>
	/// Equals the length of LISTITEM09, so Substring(MAJIN_NO_START_POS) on a list item name
	/// returns just the digits: "listitem_09_007" yields "007", which parses as 7.
	/// </summary>
	private const int MAJIN_NO_START_POS = 12;				// 魔人名の最後から12文字目の部分から001などの数字が始まる
	private const int STATUS_KIND_NUM = 3;					// ステータス画面数
	/// <summary>
	/// Size of the part box arrays; OnMajinPartBtn and OnMajinSelectConfirm loop over indices 0 to
	/// 5 and treat each as a MajinUtil.eMajinPart value.
	/// </summary>
	private const int MAJIN_PART_MAX = 6;					// 魔人ボックスの数
	/// <summary>
	/// DispStatusCapacity casts each index from 0 to 17 to MajinUtil.eStatusCapacity, so this must
	/// match the number of slots in m_statusCapacity.
	/// </summary>
	private const int STATUS_CAPACITY_MAX = 18;				// ステータスに表示する項目数
	/// <summary>
	/// DispStatusParts casts indices 0 to 6 to MajinUtil.eStatusMajinPart to decide which rows of
	/// m_statusPartLabel to show.
	/// </summary>
	private const int STATUS_PART_MAX = 7;					// ステータスに表示する魔人パーツ部位
	private const string LISTITEM09 = "listitem_09_";
	private const string LISTITEM16 = "listitem_16_";
	/// <summary>
	/// DispStatusMaterial keeps only an object with this name when it clears the material list.
	/// </summary>
	private const string LISTITEM16_ROOT = "table___listitem_16_get_material";
	private const string MAJIN_ICON_NAME = "icon_majin_";	// 魔人アイコン画像の名前
	private const string MAJIN_RARITY_NAME = "icon_rarity_";// 魔人レア度画像の名前
	private const string MAJIN_LIST_TAG = "Prefab";			// 魔人リストアイテムに付けているタグ
	private const string BASE_MARK = "base_mark";		// ベースとなる魔人を表す画像の名前
	private const string SCORE = "score";						// ステータス名
	private const string SCORE_ADJUST = "score_adjust";			// ステータス名
	/// <summary>
	/// Each list item prefab must have a child with this name; if FindChild finds none it returns
	/// null and the following .gameObject access throws.
	/// </summary>
	public static readonly string CHECK_MARK = "Checkmark";		// チェックマークを表す画像の名前
	private const string ARROW_DOWN = "arrow_down";				// ステータス下向き矢印
	private const string ARROW_UP = "arrow_up";					// ステータス上向き矢印
	private const string ARROW_DUMMY = "arrow_dummy";			// ステータス差異なしになる場合の矢印
	private const string GAGE_DOWN = "gage_down";				// ステータスゲージ（下向き矢印方向）
	private const string GAGE_UP = "gage_up";					// ステータスゲージ（上向き矢印方向）
	private const string GAGE_NORMAL = "gage_normal";			// ステータスゲージ（差異なし）
	private const string MATERIAL_LV = "score_Lv";				// 素材を表すレベルのラベル名称
	private const string MATERIAL_ICON_ELEMENT = "icon_element";	// 素材を表す属性アイコンの名称
	private const string MATERIAL_ELEMENT_LABEL = "score_element";	// 素材を表す属性ラベルの名称
	private const string MATERIAL_NUM = "score_number";			// 素材を表す個数ラベルの名称

	[SerializeField]
	private GameObject m_majinParts3D;					// 魔人詳細

	// Top画面関連
	[SerializeField]
	private GameObject m_majinSelectBtn;				// 魔人選択ボタン
	[SerializeField]
	private GameObject m_partSelectBtn;					// 魔人部位選択ボタン
	[SerializeField]
	private GameObject m_backBtn;						// 戻るボタン

	// ステータス画面関連
	[SerializeField]
	private GameObject m_statusTitleLabel;				// ステータスのタイトルラベル
	[SerializeField]
	private UILabel m_statusMajinNameLabel;				// ステータスのベース魔人名
	[SerializeField]
	private UILabel m_statusMajinPartLabel;				// ステータスの選択された部位名
	[SerializeField]
	private UILabel m_statusInitLabel;					// ステータスの初期表示文
	[SerializeField]
	private GameObject[] m_statusData = new GameObject[STATUS_KIND_NUM];			// ステータスの種類（基本、組み換え情報, 合成素材）
	[SerializeField]
	private GameObject[] m_statusBtn = new GameObject[STATUS_KIND_NUM];				// ステータスの種類（基本、組み換え情報, 合成素材）
	[SerializeField]
	private GameObject[] m_statusDisabled = new GameObject[STATUS_KIND_NUM];		// ステータスの種類（基本、組み換え情報, 合成素材）
	[SerializeField]
	private GameObject[] m_statusCapacity = new GameObject[STATUS_CAPACITY_MAX];	// ステータスの項目（ステータスレベル、コスト等）
	[SerializeField]
	private UILabel[] m_statusPartLabel = new UILabel[STATUS_PART_MAX];				// ステータスに表示する魔人のパーツ名
	[SerializeField]
	private GameObject m_gainMaterialPrefabRoot;	// 必要素材一覧のルート
	[SerializeField]
	private GameObject m_gainMaterialPrefab;		// 必要素材一覧のPrefab

	// 必要素材一覧関連
	[SerializeField]
	private UILabel m_moneyLabel;					// 所持金額表示ラベル
	[SerializeField]
	private UILabel m_moneyLabelRed;				// 所持金額表示ラベル（赤字用）
	[SerializeField]
	private UILabel m_expenseLabel;					// 消費金額表示ラベル
	[SerializeField]
	private GameObject m_rearrangeBtnEnabled;		// 組み換えボタン（ボタン押せる状態）
	[SerializeField]
	private GameObject m_rearrangeBtnDisabled;		// 組み換えボタン（ボタン押せない状態）

	// ポップアップ関連
	[SerializeField]
	private GameObject m_popup1Root;				// 組み換えポップアップ
	[SerializeField]
	private GameObject m_popup2Root;				// 組み換え完了ポップアップ（素材ゲット）
	[SerializeField]
	private GameObject m_popup1OkBtn;				// 組み換えポップアップOKボタン
	[SerializeField]
	private GameObject m_popup1NgBtn;				// 組み換えポップアップキャンセルボタン
	[SerializeField]
	private GameObject m_popup2OKBtn;				// 組み換え完了ポップアップOKボタン
	[SerializeField]
	private UILabel m_popup2Label;					// 組み換え完了ポップアップのラベル

	// 魔人選択画面関連
	[SerializeField]
	private GameObject m_majinBoxConfirmBtn;		// 魔人決定ボタン（ボタン押せる状態）
	[SerializeField]
	private GameObject m_majinBoxConfirmDisabled;	// 魔人決定ボタン（ボタン押せない状態）
	[SerializeField]
	private GameObject m_majinBoxCloseBtn;			// 魔人選択画面の閉じるボタン

	// 部位選択画面関連
	[SerializeField]
	private GameObject m_partBoxCloseBtn;			// 部位選択画面の閉じるボタン

	[SerializeField]
    private GameObject m_SelectMajinPrefabRoot;		// 魔人リストアイテム表示のルート
	[SerializeField]
    private GameObject m_SelectMajinPrefab;			// 魔人リストアイテム

	[SerializeField]
	private GameObject[] m_partBoxSelectBtn = new GameObject[MAJIN_PART_MAX];			// 魔人ボックス（選択可能)
	[SerializeField]
	private GameObject[] m_partBoxSelectDisabled = new GameObject[MAJIN_PART_MAX];		// 魔人ボックス（別魔人も含め選択できない状態）
	[SerializeField]
	private GameObject m_partBoxSelectInfoPrf;			// 詳細情報用Prefab
	[SerializeField]
	private GameObject[] m_partBoxSelectInfoPos = new GameObject[MAJIN_PART_MAX];			// 詳細情報を表示する位置

	[SerializeField]
	private MajinModelView m_majinModelCtrl;			// 魔人モデル表示

	private MajinUtil m_majinUtil = new MajinUtil();	// 魔人系ユーティリティ

	[SerializeField]
	private GameObject m_prfMajinDirection;				// 素材を組み換え演出用のプレハブ

	/// <summary>
	/// Set once OnMajinSelectConfirm fixes a base majin. OnMajinPartBtn, OnMajinPartConfirm,
	/// OnStatusData and OnRearrange return early while it is false.
	/// </summary>
	private bool m_isSelectedMajin = false;				// 魔人が選択状態化どうか（基準選択後が対象）
	/// <summary>
	/// Set when a donor majin is chosen and the status panels are filled; OnStatusData and
	/// OnRearrange also require it.
	/// </summary>
	private bool m_isSelectedPart = false;				// 部品が選択状態かどうか
	/// <summary>
	/// When true, a list tap in OnMajinSelect picks the donor majin and fills the preview. When
	/// false, the tap only enables the confirm button for choosing the base.
	/// </summary>
	private bool m_isFromSelectedPart = false;			// 一度でも部位を選択したか（基準の魔人をTargetに表示しない対応のため)

	/// <summary>
	/// Taken from the deck builder in CreateBaseMajinList; both list builders and the indices below
	/// refer to this list.
	/// </summary>
	private List<Majin> m_majinList;					// 魔人リスト
	/// <summary>
	/// Stays -1 until OnMajinSelectConfirm runs, and becomes -1 if getSelectedMajinNo finds no
	/// checked item.
	/// </summary>
	private int m_baseMajinNo = -1;						// ベースの魔人NO
	private int m_targetMajinNo = -1;					// 組み換え対象の魔人NO
	/// <summary>
	/// Set in OnMajinPartConfirm from the part box button, after conversion to the GameDefine part
	/// type that GetMajinPart and AttachPart take.
	/// </summary>
	private GameDefine.EMajinPart m_selectPart;			// 組み換える魔人の部品タイプ

	/// <summary>
	/// Seconds ExecMajinDirection waits after creating the effect object before it plays the part
	/// animation. The second value is the wait before that object is destroyed.
	/// </summary>
	private float cWaitDirection01 = 1.5f;
	private float cWaitDirection02 = 5.0f;

	// Use this for initialization
	void Start () {
		// init resets labels and buttons and writes the current yen into m_moneyLabel before the
		// popups are hidden.
		init();
		m_popup1Root.SetActive(false);
		m_popup2Root.SetActive(false);
		// The completion text is set only here; init does not change it.
		m_popup2Label.text = "部位を組換えました！";

		TutorialController.UpdatePoint("MAJIN_REARRANGE_TOP");
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}

	/// <summary>
	/// 組み合わせる魔人を選択画面に移るためのコールバック
	/// </summary>
	public void OnMajinSelectBtn() {

		// Starting a new base selection wipes the status view and money labels. It then rebuilds
		// the list from the whole deck, with the confirm pair passed disabled-first so a base
		// can't be confirmed before an item is tapped.
		init();
		CreateBaseMajinList();
		m_majinUtil.ChangeActiveObj(m_majinBoxConfirmDisabled, m_majinBoxConfirmBtn); // 選択してない場合は選択ボタン押下不可

		m_isFromSelectedPart = false;	// 部品からの遷移ではない
		// OnMajinPartBtn sets the same offset and clip values, so change both places together.
		m_SelectMajinPrefabRoot.transform.localPosition = new Vector3(0, 100, 0);							// 表示位置を上にスライド（閉じるボタン表示のため)
		m_SelectMajinPrefabRoot.GetComponent<UIPanel>().clipOffset = new Vector2(0, -130);					// スクロール部分のマスクを調整（閉じるボタン表示のため)
		TutorialController.UpdatePoint( "MAJIN_BASE_MAJIN_SELECT_BUTTON_TAP" );
	}

	/// <summary>
	/// 組み合わせる魔人の選択
	/// </summary>
	/// <param name="obj">選択したアイテム</param>
	public void OnMajinSelect (GameObject obj) {
		// Items are matched by name, which is unique because it holds the majin's index. After
		// this loop at most one found item has its check mark on.
		GameObject[] listItems = GameObject.FindGameObjectsWithTag(MAJIN_LIST_TAG);
		foreach (GameObject item in listItems) {
			if(obj.name == item.name) {
				item.transform.FindChild(CHECK_MARK).gameObject.SetActive(true);	// 選択時に選択マーク表示
			} else {
				item.transform.FindChild(CHECK_MARK).gameObject.SetActive(false);	// 選択されていないものは選択マーク非表示
			}
		}
		// On the first pass the tap chooses the base. After OnMajinPartConfirm has set
		// m_isFromSelectedPart, the tap chooses the donor and fills the preview instead.
		if(!m_isFromSelectedPart) {
			m_majinUtil.ChangeActiveObj(m_majinBoxConfirmBtn, m_majinBoxConfirmDisabled); // 選択したら選択ボタン押下可能
		} else {
			m_majinParts3D.SetActive(true);
			// Shows tab 0 and hides tabs 1 and 2. The shown tab's pair is passed in (disabled,
			// button) order, as OnStatusData does for its selected tab.
			for(int j=0; j<STATUS_KIND_NUM; j++) {
				if(j==0) {																	// 魔人の部位情報を表示を初期化
					m_majinUtil.ChangeActiveObj(m_statusDisabled[j], m_statusBtn[j]);
					m_statusData[j].SetActive(true);
				} else {
					m_majinUtil.ChangeActiveObj(m_statusBtn[j], m_statusDisabled[j]);
					m_statusData[j].SetActive(false);
				}
			}
			// The item checked a few lines above supplies the index. CreateTargetMajinList wrote
			// that index as the position in m_majinList, not the position in the shown grid.
			m_targetMajinNo = getSelectedMajinNo();										// 対象魔人のMajinNo取得
			// The donor model plays through PlayBuiMajin, while OnMajinSelectConfirm played the
			// base through PlayBaseMajin; ExecMajinDirection releases both.
			m_majinModelCtrl.PlayBuiMajin(m_majinList[m_targetMajinNo], "2DUI");	// モデル表示
			m_statusInitLabel.gameObject.SetActive(false);
			// The status title shows the base's unit type followed by its name, while the model
			// shown is the donor's.
			m_statusMajinNameLabel.text = m_majinList[m_baseMajinNo].GetUnitType() + m_majinList[m_baseMajinNo].Name;
			// Set here so OnStatusData and OnRearrange accept input from now on.
			m_isSelectedPart = true;
			DispStatus();																// ステータス画面の表示
			m_expenseLabel.text = "1000";	// 消費金額
			// The fixed cost is compared with the yen text that init wrote. With 800 yen, 800
			// minus 1000 gives -200, so the red label shows 800, the normal label is hidden and
			// the rearrange pair is passed disabled-first.
			if(int.Parse(m_moneyLabel.text) - int.Parse(m_expenseLabel.text) < 0) {		// 組み換えコストが足りない場合
				m_moneyLabelRed.text = m_moneyLabel.text;
				m_moneyLabel.gameObject.SetActive(false);
				m_majinUtil.ChangeActiveObj(m_rearrangeBtnDisabled, m_rearrangeBtnEnabled); // 選択状態では押下不可
			} else {
				m_moneyLabelRed.text = string.Empty;
				m_moneyLabel.gameObject.SetActive(true);
				m_majinUtil.ChangeActiveObj(m_rearrangeBtnEnabled, m_rearrangeBtnDisabled); // 選択状態では押下可能
			}
		}
		// Reported on every list tap, whether it chooses the base or the donor.
		TutorialController.UpdatePoint( "MAJIN_BASE_MAJIN_SELECT_LISTITEM_TAP" );

		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}

	/// <summary>
	/// 魔人選択画面で決定を押した際のコールバック
	/// </summary>
	public void OnMajinSelectConfirm() {
		// When the list was opened for the donor, confirming only updates the tutorial point,
		// because the donor is taken on tap in OnMajinSelect.
		if(!m_isFromSelectedPart) {
			m_partSelectBtn.SetActive(true);
			// The status hint label is turned on only the first time a base is confirmed.
			if(!m_isSelectedMajin) {
				m_statusInitLabel.gameObject.SetActive(true);
				m_isSelectedMajin = true;
			}
			// All six part boxes are passed in (button, disabled) order here; OnMajinPartBtn later
			// limits them to the parts the base's type allows.
			for(int i=0; i < MAJIN_PART_MAX; i++) {
				m_majinUtil.ChangeActiveObj(m_partBoxSelectBtn[i], m_partBoxSelectDisabled[i]);	// 各部位のボタンを押下可能に
			}
			// The base index comes from the checked list item, and the preview model is played
			// from that entry.
			m_baseMajinNo = getSelectedMajinNo();
			m_majinModelCtrl.PlayBaseMajin( m_majinList[m_baseMajinNo], "2DUI" ); // モデル表示
		}
		TutorialController.UpdatePoint( "MAJIN_BASE_MAJIN_SELECT_CONFIRM_TAP" );
	}

	/// <summary>
	/// 魔人選択画面を閉じるコールバック
	/// </summary>
	public void OnMajinSelectClose() {
	}

	/// <summary>
	/// 部位選択ボックスの各部位に関するステータス情報表示
	/// </summary>
	/// <param name="boxPart">部位ボックスで選択した部位</param>
	/// <param name="majin">魔人</param>
	private void SetPartBoxSelectInfo(MajinUtil.eMajinPart boxPart, Majin majin) {
		// Clears any earlier info item at this box first, so opening the part box again does not
		// stack copies.
		DeletePartBoxSelectInfo((int)boxPart);
		// The box enum and GameDefine.EMajinPart are separate types, so the box part is converted
		// before it indexes MajinPartsArray. A null entry leaves the box empty.
		GameDefine.EMajinPart part = m_majinUtil.ConvertMajinPart(boxPart);
		MajinParts mp = majin.MajinPartsArray[(int)part];
		if(mp != null) {
			GameObject obj = Instantiate( m_partBoxSelectInfoPrf );
			// The prefab's own local position is read before reparenting and set again afterwards,
			// and scale is reset to one, so the item sits at the same offset inside each box
			// position.
			Vector3 pos = obj.transform.localPosition;
			obj.transform.parent = m_partBoxSelectInfoPos[(int)boxPart].transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = pos;
			MajinPartInfoItem mpinfo = obj.GetComponent<MajinPartInfoItem>();
			mpinfo.SetPartInfo(mp);
		}
	}

	/// <summary>
	/// 魔人のステータス情報を削除
	/// </summary>
	/// <param name="index">削除対象の部位Index</param>
	private void DeletePartBoxSelectInfo(int index) {
		// Destroys every child of one box position; Destroy removes the objects at the end of the
		// frame.
		foreach (Transform child in m_partBoxSelectInfoPos[index].transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// 組み替える部位選択画面に移るためのコールバック
	/// </summary>
	public void OnMajinPartBtn() {
		// Ignored until a base is confirmed, because m_baseMajinNo is only valid after that.
		if(!m_isSelectedMajin) {
			return;
		}
		// The base's body type decides which boxes can be used: LEG, BOOSTER and BODY for biped;
		// LEFTARM and RIGHTARM for four-legged; LEG, BOOSTER, BODY and WING for winged. Usable
		// boxes get fresh info items and the others are disabled and cleared. Any other type
		// leaves the boxes as they were.
		GameDefine.EMajinType majinType = m_majinList[m_baseMajinNo].Type;
		switch(majinType) {
			case GameDefine.EMajinType.eBiped:
				for(int i=0; i < MAJIN_PART_MAX; i++) {
					if(i==(int)MajinUtil.eMajinPart.LEG || i==(int)MajinUtil.eMajinPart.BOOSTER || i==(int)MajinUtil.eMajinPart.BODY) {
						m_majinUtil.ChangeActiveObj(m_partBoxSelectBtn[i], m_partBoxSelectDisabled[i]);
						SetPartBoxSelectInfo((MajinUtil.eMajinPart)i, m_majinList[m_baseMajinNo]);
					} else {
						m_majinUtil.ChangeActiveObj(m_partBoxSelectDisabled[i], m_partBoxSelectBtn[i]);
						DeletePartBoxSelectInfo(i);
					}
				}
				break;
			case GameDefine.EMajinType.e4Legged:
				for(int i=0; i < MAJIN_PART_MAX; i++) {
					if(i==(int)MajinUtil.eMajinPart.LEFTARM || i==(int)MajinUtil.eMajinPart.RIGHTARM) {
						m_majinUtil.ChangeActiveObj(m_partBoxSelectBtn[i], m_partBoxSelectDisabled[i]);
						SetPartBoxSelectInfo((MajinUtil.eMajinPart)i, m_majinList[m_baseMajinNo]);
					} else {
						m_majinUtil.ChangeActiveObj(m_partBoxSelectDisabled[i], m_partBoxSelectBtn[i]);
						DeletePartBoxSelectInfo(i);
					}
				}
				break;
			case GameDefine.EMajinType.eWinged:
				for(int i=0; i < MAJIN_PART_MAX; i++) {
					if(i==(int)MajinUtil.eMajinPart.LEG || i==(int)MajinUtil.eMajinPart.BOOSTER || i==(int)MajinUtil.eMajinPart.BODY || i== (int)MajinUtil.eMajinPart.WING) {
						m_majinUtil.ChangeActiveObj(m_partBoxSelectBtn[i], m_partBoxSelectDisabled[i]);
						SetPartBoxSelectInfo((MajinUtil.eMajinPart)i, m_majinList[m_baseMajinNo]);
					} else {
						m_majinUtil.ChangeActiveObj(m_partBoxSelectDisabled[i], m_partBoxSelectBtn[i]);
						DeletePartBoxSelectInfo(i);
					}
				}
				break;
			default:
				break;
		}
		// Reset so the next list tap counts as a base choice unless OnMajinPartConfirm sets the
		// flag again.
		m_isFromSelectedPart = false;	// Majin選択用の画面遷移なのでフラグをfalse
		m_SelectMajinPrefabRoot.transform.localPosition = new Vector3(0, 100, 0);							// 表示位置を上にスライド（閉じるボタン表示のため)
		m_SelectMajinPrefabRoot.GetComponent<UIPanel>().clipOffset = new Vector2(0, -130);					// スクロール部分のマスクを調整（閉じるボタン表示のため)
		TutorialController.UpdatePoint( "MAJIN_PARTS_MAJIN_SELECT_BUTTON_TAP" );
	}

	/// <summary>
	/// 魔人の部位選択画面で部位を選択してその次の魔人選択画面に遷移
	/// </summary>
	/// <param name="obj">選択した部位のボタンオブジェクト</param>
	public void OnMajinPartConfirm(GameObject obj) {
		if(!m_isSelectedMajin) {
			return;
		}
		// From here on, list taps choose the donor. The confirm pair is passed disabled-first
		// because the donor is taken on tap, not through confirm.
		m_isFromSelectedPart = true;
		m_majinUtil.ChangeActiveObj(m_majinBoxConfirmDisabled, m_majinBoxConfirmBtn);	// 魔人選択画面に移るので決定ボタンを押下できないように
		// The part comes from the last character of the button name, counted from one: a name
		// ending in "3" gives MajinUtil.eMajinPart index 2. A name that does not end in a digit
		// makes int.Parse throw.
		int num = obj.name.Length;
		// 魔人選択イベントでひっくり返る部位のため、元に戻して取得
		MajinUtil.eMajinPart selectedPart = (MajinUtil.eMajinPart)(int.Parse(obj.name.Substring(num-1,1))-1);
		m_selectPart = m_majinUtil.ConvertMajinPart(selectedPart);
		// Needs m_selectPart set first, because the donor list keeps only majins that have that
		// part.
		CreateTargetMajinList();
		// The part name in the status title is copied from the button's child named "Label".
		m_statusMajinPartLabel.text = obj.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text;
		TutorialController.UpdatePoint( "MAJIN_PARTS_MAJIN_SELECT_CONFIRM_TAP" );
	}

	// 部位選択画面でキャンセルを押した際のコールバック
	public void OnMajinPartClose() {
		m_isFromSelectedPart = false;		// 同じ魔人が対象に表示されない対応のためのフラグをfalse
	}

	// 戻るボタンのコールバック
	public void OnBack() {
		Scenes.Change(ESceneID.eMAJIN_TOP);
	}

	// ステータス情報の切り替え
	public void OnStatusData(GameObject obj) {
		// Works only once both base and donor are chosen. A button name ending in 1, 2 or 3 shows
		// tab 0, 1 or 2; any other digit hides all three tabs.
		if(!m_isSelectedMajin || !m_isSelectedPart) {
			return;
		}
		int num = obj.name.Length;
		int no = int.Parse(obj.name.Substring(num-1,1));

		for(int i=0; i<STATUS_KIND_NUM; i++) {
			if(i==(no-1)) {
				m_majinUtil.ChangeActiveObj(m_statusDisabled[i], m_statusBtn[i]);
				m_statusData[i].SetActive(true);
			} else {
				m_majinUtil.ChangeActiveObj(m_statusBtn[i], m_statusDisabled[i]);
				m_statusData[i].SetActive(false);
			}
		}
	}

	// 魔人組み替え
	public void OnRearrange() {
		// The tutorial point is reported even when the tap is ignored.
		TutorialController.UpdatePoint( "MAJIN_REARRANGE_TAP" );
		if(!m_isSelectedMajin || !m_isSelectedPart) {
			return;
		}
		// Only opens the confirmation popup; the swap itself happens in OnPopup1Ok.
		m_popup1Root.SetActive(true);
	}

	/// <summary>
	/// 部位を組み替える実行
	/// </summary>
	public void OnPopup1Ok() {
		TutorialController.UpdatePoint( "MAJIN_REARRANGE_POPUP_OK" );
		m_popup1Root.SetActive(false);

		// The donor's part for m_selectPart is attached to the base majin. The donor is removed
		// later, at the end of ExecMajinDirection.
		MajinParts mpts = m_majinList[m_targetMajinNo].GetMajinPart(m_selectPart);
		m_majinList[m_baseMajinNo].AttachPart(mpts);

		// 素材ゲットをユーザーデータを追加
		UserInfo.SItemInfo itemInfo_1 = new UserInfo.SItemInfo(
				6291489,// 木属性素材
				4
				);
		UserInfo.SItemInfo itemInfo_2 = new UserInfo.SItemInfo(
				6291462,// 土属性素材
				2
				);
		UserInfo.SItemInfo itemInfo_3 = new UserInfo.SItemInfo(
				6291457,// 火属性素材
				1
				);
		UserInfo.SItemInfo itemInfo_4 = new UserInfo.SItemInfo(
				6291477,// 金属性素材
				2
				);
		// Four fixed item entries, with the ids and counts above, are added to the user's item
		// list.
		GameStateManager.UserData.m_itemInfoList.Add(itemInfo_1);
		GameStateManager.UserData.m_itemInfoList.Add(itemInfo_2);
		GameStateManager.UserData.m_itemInfoList.Add(itemInfo_3);
		GameStateManager.UserData.m_itemInfoList.Add(itemInfo_4);

		// init resets the screen before the coroutine starts. The coroutine still reads
		// m_baseMajinNo and m_targetMajinNo, which init leaves unchanged.
		init();
		StartCoroutine(ExecMajinDirection());
	}

	/// <summary>
	/// 魔人の演出を行う
	/// </summary>
	private IEnumerator ExecMajinDirection() {

		// Both preview models are released before the effect plays.
		m_majinModelCtrl.ReleaseBaseMajin();
		m_majinModelCtrl.ReleaseBuiMajin();

		Sound_Manager.SE.PlaySE( ESEKind.eEXP_UP );

		// 素材組み換え演出用のオブジェクト作成
		var obj = Instantiate(m_prfMajinDirection) as GameObject;
		var direction = obj.GetComponent<MajinDirection>();	// 演出用スクリプトを取得

		// The time before the completion popup is cWaitDirection01 plus cWaitDirection02, 1.5 +
		// 5.0 = 6.5 seconds of scaled time.
		yield return new WaitForSeconds(cWaitDirection01);

		// 素材を組み替え
		direction.PlayMajinParts(m_majinList[m_baseMajinNo]);
		Sound_Manager.SE.PlaySE( ESEKind.eOWN_PHASE );

		// 素材を組み終わったら素材組み換え演出用のオブジェクト削除
		yield return new WaitForSeconds(cWaitDirection02);
		Destroy(obj);

		// The donor is removed by its index in the deck list. RemoveMajin takes a list, so the
		// single index is wrapped in one.
		List<int> majinIndexList = new List<int>();
		majinIndexList.Add(m_targetMajinNo);
		GameStateManager.UserData.m_deckBuilder.RemoveMajin(majinIndexList);	// 素材の魔人は削除

		m_popup2Root.SetActive(true);		// 完了ポップアップ「素材ゲット！」
	}

	/// <summary>
	/// 組み合わせる際の確認ポップアップのキャンセルボタンのコールバック
	/// </summary>
	public void OnPopup1Ng() {
		m_popup1Root.SetActive(false);
	}

	/// <summary>
	/// 組合せ後の部位ポップアップのOKボタンのコールバック
	/// </summary>
	public void OnPopup2Ok() {
		TutorialController.UpdatePoint( "MAJIN_REARRANGE_POPUP_OK" );
		m_popup2Root.SetActive(false);
	}

	// 必要情報のリセット
	private void init() {
		// Resets the 3D view, the part button, the status tabs, the labels and the rearrange
		// button. m_moneyLabel gets the current yen so that OnMajinSelect can compare it with the
		// cost. Flags and majin indices are not touched.
		m_majinParts3D.SetActive(false);
		m_partSelectBtn.SetActive(false);
		for(int i=0; i<STATUS_KIND_NUM; i++) {										// 魔人の部位情報を表示を初期化
			m_majinUtil.ChangeActiveObj(m_statusDisabled[i], m_statusBtn[i]);
			m_statusData[i].SetActive(false);
		}
		m_statusInitLabel.gameObject.SetActive(true);
		m_majinUtil.ChangeActiveObj(m_rearrangeBtnDisabled, m_rearrangeBtnEnabled); // ポップアップの組み換え操作ボタンを押下不可に
		m_statusMajinNameLabel.text = string.Empty;									// ステータス画面のベースMajin名の初期化
		m_moneyLabel.text = BRARIVELApp.InventoryData.Yen.ToString();
		m_moneyLabelRed.text = string.Empty;
		// Expense starts at "0"; OnMajinSelect replaces it with the fixed cost once a donor is
		// chosen.
		m_expenseLabel.text = "0";
	}

	/// <summary>
	/// 選択した魔人(m_majinListの魔人のNO)を取得する
	/// </summary>
	/// <returns>選択した魔人NO</returns>
	private int getSelectedMajinNo() {
		// Returns the index parsed from the first tagged item whose check mark is active, or -1
		// when no item is checked.
		GameObject[] listItems = GameObject.FindGameObjectsWithTag(MAJIN_LIST_TAG);
		foreach (GameObject item in listItems) {
			if(item.transform.FindChild(CHECK_MARK).gameObject.activeSelf) {
				return int.Parse(item.name.Substring(MAJIN_NO_START_POS));
			}
		}
		return -1;
	}

	/// <summary>
	/// 作成したリストアイテムを全て削除
	/// </summary>
	private void DestroyMajinList() {
		// Clears both the base and the donor lists, since both use the same tag.
		GameObject[] listItems = GameObject.FindGameObjectsWithTag(MAJIN_LIST_TAG);
		foreach(GameObject item in listItems) {
			Destroy(item);
		}
	}

	/// <summary>
	/// 基準Majinのリストを作成
	/// </summary>
	void CreateBaseMajinList()
	{
		// Old items are removed first; the whole deck then fills a three-column grid.
		DestroyMajinList();

		m_majinList = GameStateManager.UserData.m_deckBuilder.majinList;
		for( int i = 0 ; i < m_majinList.Count ; ++i )
		{
			// プレハブから生成
			GameObject majinListItem = Instantiate( m_SelectMajinPrefab );
			majinListItem.transform.parent = m_SelectMajinPrefabRoot.transform;

			// リスト表示位置
			int row = (i / 3) * -150;
			if((i%3)==1) {
				majinListItem.transform.localPosition = new Vector3(0, row, 0);
			} else if((i%3)==2) {
				majinListItem.transform.localPosition = new Vector3(150, row, 0);
			} else {
				majinListItem.transform.localPosition = new Vector3(-150, row, 0);
			}
			majinListItem.transform.localScale = Vector3.one;

			// タグをセット（全削除で必要）
			majinListItem.tag = MAJIN_LIST_TAG;

			// オブジェクト名を一意に変更
			majinListItem.name = LISTITEM09 + i.ToString("D3");

			MajinListItem mlist = majinListItem.GetComponent<MajinListItem>();
			Majin majin = m_majinList[i];
			// The icon sprite name uses the book id with three digits. The rarity sprite uses
			// rarity plus one with two digits, so rarity 2 gives "icon_rarity_03".
			string iconName = MAJIN_ICON_NAME + majin.BookId.ToString("D3");
			string rarityName = MAJIN_RARITY_NAME + (majin.Rarity+1).ToString("D2");
			mlist.Set( majin.Name, majin.Lv, iconName, rarityName );

			// ドラッグスクロール
			UIDragScrollView dragScrollView = majinListItem.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = m_SelectMajinPrefabRoot.GetComponent<UIScrollView>();

			majinListItem.transform.FindChild(CHECK_MARK).gameObject.SetActive(false);		// 選択初期状態では選択マーク非表示
			majinListItem.transform.FindChild(BASE_MARK).gameObject.SetActive(false);		// 基準は無い
			majinListItem.GetComponent<BoxCollider>().enabled = true;

			// リストアイテム単位タップ時のコールバック
			EventDelegate onClick = new EventDelegate(this, "OnMajinSelect");
			EventDelegate.Parameter param = onClick.parameters[0];
			param.obj = majinListItem;	// 引数
			UIButton button = majinListItem.GetComponent<UIButton>();
			button.onClick.Add(onClick);
		}
	}

	/// <summary>
	/// 組み換え対象Majinのリストを作成
	/// </summary>
	private void CreateTargetMajinList()
	{
		// Builds the donor list. A majin is kept only if it has the base's type, a book id
		// different from the base's (so the base itself is skipped) and a non-null part for
		// m_selectPart.
		DestroyMajinList();
		int no = 0;	// タグが付けられたオブジェクトの数
		for (int i = 0; i < m_majinList.Count; i++) {
			Majin majin = m_majinList[i];
			// majinの形状が違ったら組み合わせできない
			if(majin.Type != m_majinList[m_baseMajinNo].Type) {
				continue;
			}
			// 同じMajinBookIDの場合は組み合わせできない
			if(m_baseMajinNo >= 0) {
				if(majin.BookId == m_majinList[m_baseMajinNo].BookId) {
					continue;
				}
			}
			// 部位が無いとMajinは組み合わせできない
			if(majin.GetMajinPart(m_selectPart) == null) {
				continue;
			}
			// プレハブから生成
			var majinListItem = Instantiate(m_SelectMajinPrefab) as GameObject;
			majinListItem.transform.parent = m_SelectMajinPrefabRoot.transform;

			// リスト表示位置
			int row = (no / 3) * -150;
			if((no%3)==1) {
				majinListItem.transform.localPosition = new Vector3(0, row, 0);
			} else if((no%3)==2) {
				majinListItem.transform.localPosition = new Vector3(150, row, 0);
			} else {
				majinListItem.transform.localPosition = new Vector3(-150, row, 0);
			}
			majinListItem.transform.localScale = Vector3.one;

			// タグをセット（全削除で必要）
			majinListItem.tag = MAJIN_LIST_TAG;

			// オブジェクト名を一意に変更
			majinListItem.name = LISTITEM09 + i.ToString("D3");
			no++;

			MajinListItem mlist = majinListItem.GetComponent<MajinListItem>();
			string iconName = MAJIN_ICON_NAME + majin.BookId.ToString("D3");
			string rarityName = MAJIN_RARITY_NAME + (majin.Rarity+1).ToString("D2");
			mlist.Set( majin.Name, majin.Lv, iconName, rarityName );

			// ドラッグスクロール
			UIDragScrollView dragScrollView = majinListItem.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = m_SelectMajinPrefabRoot.GetComponent<UIScrollView>();

			majinListItem.transform.FindChild(BASE_MARK).gameObject.SetActive(false);		// 基準は無い
			majinListItem.GetComponent<BoxCollider>().enabled = true;
			majinListItem.transform.FindChild(CHECK_MARK).gameObject.SetActive(false);		// 選択初期状態では選択マーク非表示

			// リストアイテム単位タップ時のコールバック
			EventDelegate onClick = new EventDelegate(this, "OnMajinSelect");
			EventDelegate.Parameter param = onClick.parameters[0];
			param.obj = majinListItem;	// 引数
			UIButton button = majinListItem.GetComponent<UIButton>();
			button.onClick.Add(onClick);
		}
	}

	// ステータス画面の表示
	private void DispStatus() {
		// Fills the content of the three tabs: the stat comparison, the part-owner rows and the
		// fixed material list.
		DispStatusCapacity();
		DispStatusParts();
		DispStatusMaterial();
	}

	// 魔人のステータス情報を集めて表示
	private void DispStatusCapacity() {
		// Both the base's part and the donor's part must exist. If either is null the method
		// returns, and the earlier slot values stay on screen.
		Majin base_majin = m_majinList[m_baseMajinNo];
		MajinParts base_mparts = base_majin.GetMajinPart(m_selectPart);
		if(base_mparts==null) {
			return;
		}
		Majin target_majin = m_majinList[m_targetMajinNo];
		MajinParts target_mparts = target_majin.GetMajinPart(m_selectPart);
		if(target_mparts==null) {
			return;
		}
		// Each stat shows the base majin's total plus the difference between the donor's part and
		// the base's part. With base HP 500, base part HP 120 and donor part HP 150, diff is 30,
		// so the slot shows 530 with a +30 change. An index with no matching case shows 0 and no
		// change.
		for(int i=0; i<STATUS_CAPACITY_MAX; i++) {
			int amount = 0;	// 最終的に表示する値
			int diff = 0;	// ベースとの差異値
			switch((MajinUtil.eStatusCapacity)i) {
				case MajinUtil.eStatusCapacity.LEVEL:
					amount = base_majin.Lv;
					diff = target_mparts.Lv - base_mparts.Lv;
					break;
				case MajinUtil.eStatusCapacity.COST:
					amount = base_majin.Cost;
					diff = target_mparts.Cost - base_mparts.Cost;
					break;
				case MajinUtil.eStatusCapacity.RARITY:
					amount = base_majin.Rarity;
					diff = target_mparts.Rarity - base_mparts.Rarity;
					break;
				case MajinUtil.eStatusCapacity.HP:
					amount = base_majin.MaxHP;
					diff = target_mparts.MaxHP - base_mparts.MaxHP;
					break;
				case MajinUtil.eStatusCapacity.ATTACK:
					amount = base_majin.Power;
					diff = target_mparts.Power - base_mparts.Power;
					break;
				case MajinUtil.eStatusCapacity.WEIGHT:
					amount = base_majin.Weight;
					diff = target_mparts.MaxWeight - base_mparts.Weight;
					break;
				case MajinUtil.eStatusCapacity.ARMOR:
					amount = base_majin.Armor;
					diff = target_mparts.Armor - base_mparts.Armor;
					break;
				case MajinUtil.eStatusCapacity.IMMUNITY:
					amount = base_majin.Immunity;
					diff = target_mparts.Immunity - base_mparts.Immunity;
					break;
				case MajinUtil.eStatusCapacity.NERVES:
					amount = base_majin.Neurotransmission;
					diff = target_mparts.Neurotransmission - base_mparts.Neurotransmission;
					break;
				case MajinUtil.eStatusCapacity.EXCISE:
					amount = base_majin.MoveRange;
					diff = target_mparts.MoveRange - base_mparts.MoveRange;
					break;
				case MajinUtil.eStatusCapacity.SPEED:
					amount = base_majin.Speed;
					diff = target_mparts.Speed - base_mparts.Speed;
					break;
				case MajinUtil.eStatusCapacity.CORRECTING_AIMING:
					amount = base_majin.Sighting;
					diff = target_mparts.Sighting - base_mparts.Sighting;
					break;
				case MajinUtil.eStatusCapacity.COUNTER:
					amount = base_majin.CounterRate;
					diff = target_mparts.CounterRate - base_mparts.CounterRate;
					break;
				case MajinUtil.eStatusCapacity.ATTR_GREEN:
					amount = base_majin.GetElementAttack(GameDefine.EFiveElements.eTree);
					diff = target_mparts.GetElementAttack(GameDefine.EFiveElements.eTree) - base_mparts.GetElementAttack(GameDefine.EFiveElements.eTree);
					break;
				case MajinUtil.eStatusCapacity.ATTR_FIRE:
					amount = base_majin.GetElementAttack(GameDefine.EFiveElements.eFire);
					diff = target_mparts.GetElementAttack(GameDefine.EFiveElements.eFire) - base_mparts.GetElementAttack(GameDefine.EFiveElements.eFire);
					break;
				case MajinUtil.eStatusCapacity.ATTR_SOIL:
					amount = base_majin.GetElementAttack(GameDefine.EFiveElements.eSoil);
					diff = target_mparts.GetElementAttack(GameDefine.EFiveElements.eSoil) - base_mparts.GetElementAttack(GameDefine.EFiveElements.eSoil);
					break;
				case MajinUtil.eStatusCapacity.ATTR_GOLD:
					amount = base_majin.GetElementAttack(GameDefine.EFiveElements.eGold);
					diff = target_mparts.GetElementAttack(GameDefine.EFiveElements.eGold) - base_mparts.GetElementAttack(GameDefine.EFiveElements.eGold);
					break;
				case MajinUtil.eStatusCapacity.ATTR_WATER:
					amount = base_majin.GetElementAttack(GameDefine.EFiveElements.eWater);
					diff = target_mparts.GetElementAttack(GameDefine.EFiveElements.eWater) - base_mparts.GetElementAttack(GameDefine.EFiveElements.eWater);
					break;
			}
			SetStatusCapacity((MajinUtil.eStatusCapacity)i, amount + diff, diff);
		}
	}

	// ステータスのキャパ表示
	private void SetStatusCapacity(MajinUtil.eStatusCapacity status, int amount, int diff) {
		// Each slot needs children named score and score_adjust plus the three arrows and three
		// gauges. The normal gauge is always shown at width 60.
		Transform parent = m_statusCapacity[(int)status].transform;
		parent.FindChild(SCORE).GetComponent<UILabel>().text = amount.ToString();	// ステータス数値
		parent.FindChild(SCORE_ADJUST).GetComponent<UILabel>().text = m_majinUtil.GetDispDiff(diff); // ステータス増減数値

		GameObject arrowUp = parent.FindChild(ARROW_UP).gameObject;
		GameObject arrowDown = parent.FindChild(ARROW_DOWN).gameObject;
		GameObject arrowDummy = parent.FindChild(ARROW_DUMMY).gameObject;
		GameObject gageUp = parent.FindChild(GAGE_UP).gameObject;
		GameObject gageDown = parent.FindChild(GAGE_DOWN).gameObject;
		GameObject gageNormal = parent.FindChild(GAGE_NORMAL).gameObject;

		gageNormal.SetActive(true);
		gageNormal.GetComponent<UISprite>().width = 60;

		// A positive diff shows the up arrow and a 10-wide up gauge at x 280. A negative diff
		// shows the down arrow and a 10-wide down gauge at x 270. Zero shows only the dummy arrow
		// and hides both colored gauges.
		if(diff > 0) {	// 上がる
			m_majinUtil.ChangeActiveObj(arrowUp, arrowDown);
			arrowDummy.SetActive(false);
			m_majinUtil.ChangeActiveObj(gageUp, gageDown);
			gageUp.GetComponent<UISprite>().width = 10;
			gageUp.transform.localPosition = new Vector3(280, 0, 0);
		} else if(diff < 0) {	// 下がる
			m_majinUtil.ChangeActiveObj(arrowDown, arrowUp);
			arrowDummy.SetActive(false);
			m_majinUtil.ChangeActiveObj(gageDown, gageUp);
			gageDown.GetComponent<UISprite>().width = 10;
			gageDown.transform.localPosition = new Vector3(270, 0, 0);
		} else {
			arrowUp.SetActive(false);
			arrowDown.SetActive(false);
			arrowDummy.SetActive(true);
			gageUp.SetActive(false);
			gageDown.SetActive(false);
		}
	}

	/// <summary>
	/// ステータスの部位情報を表示をセットする
	/// 足踏み系：両腕、ブースター、胴、頭（７部分）
	/// 四足系：左右の腕、胴、頭（５部分）
	/// 飛系：ブースター、足、胴、翼、頭（６部分）
	/// </summary>
	private void DispStatusParts() {
		// Rows shown for each type: LEG, BOOSTER, BODY and HEAD for biped; LEFTARM, RIGHTARM and
		// HEAD for four-legged; LEG, BOOSTER, BODY, WING and HEAD for winged. A shown row names
		// the donor if it is the selected part, and the base otherwise.
		GameDefine.EMajinType majinType = m_majinList[m_baseMajinNo].Type;
		string baseMajinName = m_majinList[m_baseMajinNo].Name;
		string targetMajinName = m_majinList[m_targetMajinNo].Name;
		// Counts the shown rows so they stack at y = 140 - 50 * no; the third shown row sits at y
		// 40.
		int no = 0;
		switch(majinType) {
			case GameDefine.EMajinType.eBiped:					// 足踏み系
				for(int i=0; i<STATUS_PART_MAX; i++) {
					if(i==(int)MajinUtil.eStatusMajinPart.LEG || i==(int)MajinUtil.eStatusMajinPart.BOOSTER || i==(int)MajinUtil.eStatusMajinPart.BODY || i==(int)MajinUtil.eStatusMajinPart.HEAD) {
						if(i==(int)m_majinUtil.ConvertStatusMajinPart(m_selectPart)) {
							m_statusPartLabel[i].text = targetMajinName;
						} else {
							m_statusPartLabel[i].text = baseMajinName;
						}
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.transform.localPosition = new Vector3(-95, 140-50*no);
						no++;
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.SetActive(true);
					} else {
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.SetActive(false);
					}
				}
				break;
			case GameDefine.EMajinType.e4Legged:				// 四足系
				for(int i=0; i<STATUS_PART_MAX; i++) {
					if(i==(int)MajinUtil.eStatusMajinPart.LEFTARM || i==(int)MajinUtil.eStatusMajinPart.RIGHTARM || i== (int)MajinUtil.eStatusMajinPart.HEAD) {
						if(i==(int)m_majinUtil.ConvertStatusMajinPart(m_selectPart)) {
							m_statusPartLabel[i].text = targetMajinName;
						} else {
							m_statusPartLabel[i].text = baseMajinName;
						}
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.transform.localPosition = new Vector3(-95, 140-50*no);
						no++;
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.SetActive(true);
					} else {
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.SetActive(false);
					}
				}
				break;
			case GameDefine.EMajinType.eWinged:				// 飛系
				for(int i=0; i<STATUS_PART_MAX; i++) {
					if(i==(int)MajinUtil.eStatusMajinPart.LEG || i==(int)MajinUtil.eStatusMajinPart.BOOSTER || i==(int)MajinUtil.eStatusMajinPart.BODY || i==(int)MajinUtil.eStatusMajinPart.WING || i==(int)MajinUtil.eStatusMajinPart.HEAD) {
						if(i==(int)m_majinUtil.ConvertStatusMajinPart(m_selectPart)) {
							m_statusPartLabel[i].text = targetMajinName;
						} else {
							m_statusPartLabel[i].text = baseMajinName;
						}
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.transform.localPosition = new Vector3(-95, 140-50*no);
						no++;
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.SetActive(true);
					} else {
						m_statusPartLabel[i].gameObject.transform.parent.gameObject.SetActive(false);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// ステータスの材料情報を表示をセットする
	/// </summary>
	private void DispStatusMaterial() {
		// 必ず表示ON/OFFに関わらず先に素材のオブジェクトを削除
		m_statusData[(int)MajinUtil.eMajinData.COMPOUNT_MATERIAL].SetActive(true);
		// The material tab is switched on first because GetComponentsInChildren without
		// includeInactive skips inactive objects, and it is switched off again after clearing. The
		// root's own Transform is also returned, and only objects named LISTITEM16_ROOT are kept.
		var childrens = m_gainMaterialPrefabRoot.GetComponentsInChildren<Transform>();
		foreach (var child in childrens) {
			if(child.gameObject.name != LISTITEM16_ROOT) {
				Destroy(child.gameObject);
			}
		}
		m_statusData[(int)MajinUtil.eMajinData.COMPOUNT_MATERIAL].SetActive(false);

		// Four rows are built 40 units apart going down (y 0, -40, -80, -120) and named
		// listitem_16_00 to listitem_16_03. Each row's content is fixed by its index, and index 3
		// falls into the default case.
		for(int i=0; i<4; i++) {
			// プレハブから生成
			var material = Instantiate(m_gainMaterialPrefab) as GameObject;
			material.transform.parent = m_gainMaterialPrefabRoot.transform;

			// リスト表示位置
			material.transform.localPosition = new Vector3(0.0f, i*-40.0f, 0.0f);
			material.transform.localScale = Vector3.one;

			// オブジェクトの名前
			material.name = LISTITEM16 + i.ToString("D2");

			GameObject lv = material.transform.FindChild(MATERIAL_LV).gameObject;
			GameObject element_icon = material.transform.FindChild(MATERIAL_ICON_ELEMENT).gameObject;
			GameObject element_label = material.transform.FindChild(MATERIAL_ELEMENT_LABEL).gameObject;
			GameObject num = material.transform.FindChild(MATERIAL_NUM).gameObject;

			switch(i) {
				case 0:
					lv.GetComponent<UILabel>().text = "Lv.2";
					element_icon.GetComponent<UISprite>().spriteName = "icon_mat_04_02";
					element_label.GetComponent<UILabel>().text = "（水）";
					num.GetComponent<UILabel>().text = "x4";
					break;
				case 1:
					lv.GetComponent<UILabel>().text = "Lv.2";
					element_icon.GetComponent<UISprite>().spriteName = "icon_mat_01_02";
					element_label.GetComponent<UILabel>().text = "（火）";
					num.GetComponent<UILabel>().text = "x2";
					break;
				case 2:
					lv.GetComponent<UILabel>().text = "Lv.2";
					element_icon.GetComponent<UISprite>().spriteName = "icon_mat_00_02";
					element_label.GetComponent<UILabel>().text = "（木）";
					num.GetComponent<UILabel>().text = "x1";
					break;
				default:
					lv.GetComponent<UILabel>().text = "Lv.1";
					element_icon.GetComponent<UISprite>().spriteName = "icon_mat_03_01";
					element_label.GetComponent<UILabel>().text = "（金）";
					num.GetComponent<UILabel>().text = "x2";
					break;
			}
		}
	}
}
