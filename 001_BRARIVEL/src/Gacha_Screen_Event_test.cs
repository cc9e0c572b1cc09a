/*
 * A debug viewer for the gacha event animation: arrow keys pick a demon number, the label shows
 * whether master data has it, and Return plays the event scene for that demon. m_chk records
 * whether the current number exists, and m_dbg marks a playback in progress. Init starts a play
 * only when m_chk is set and m_dbg is clear, so plays never overlap. ScenePlay loads the icon and
 * the rarity frame, plays the animation and shows the demon model during it.
 */
using System.Collections;
using UnityEngine;

public class Gacha_Screen_Event_test : UIBase
{
	private Majin[] m_majin;

	private GameObject m_render;

	private GameObject m_rarity;

	private GameObject m_skip;

	public bool m_dbg;

	public bool m_inited;

	public int m_num;

	public bool m_chk;

	public UILabel m_numText;

	public Animation m_anim;

	public GameObject m_icon;

	public UISprite m_icon_L;

	public UILabel m_typeText;

	public UILabel m_iconName;

	private System.Action m_didEnd;

	/// <summary>
	/// Indexed by the demon's MODEL value, so it covers the values 0 to 13.
	/// </summary>
	public static readonly string[] scTypeText = new string[14]
	{
		string.Empty,
		"イ式",
		"ロ式",
		"零式",
		"零式・改",
		"量式",
		"鹵獲型",
		"損種",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};

	private void Update()
	{
		// Nothing responds to keys until m_inited is set.
		if (!this.m_inited)
		{
			return;
		}
		bool flag = false;
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			this.m_num--;
			flag = true;
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			this.m_num++;
			flag = true;
		}
		else if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			this.m_num += 100;
			flag = true;
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			this.m_num -= 100;
			flag = true;
		}
		else if (Input.GetKeyDown(KeyCode.Return))
		{
			Init();
		}
		if (flag)
		{
			// The lookup runs only when the number has changed, not on Return.
			BRARIVEL.Net.Master.MstDemon.List listDataFromCN = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetListDataFromCN(this.m_num);
			if (listDataFromCN == null)
			{
				this.m_numText.text = this.m_num + " 存在しない";
				this.m_typeText.enabled = false;
				this.m_iconName.enabled = false;
				this.m_chk = false;
			}
			else
			{
				this.m_numText.text = this.m_num + " " + listDataFromCN.NAME;
				this.m_typeText.enabled = true;
				this.m_iconName.enabled = true;
				this.m_typeText.text = scTypeText[listDataFromCN.MODEL];
				this.m_iconName.text = listDataFromCN.ICON_PATH;
				this.m_chk = true;
			}
		}
	}

	private void Start()
	{
		this.m_numText.text = " ";
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Init()
	{
		if (!this.m_dbg && this.m_chk)
		{
			this.m_dbg = true;
			StartCoroutine(ScenePlay());
		}
	}

	private IEnumerator ScenePlay()
	{
		if (!this.m_inited)
		{
			this.m_dbg = false;
			yield return null;
		}
		BRARIVEL.DemonData demon = new BRARIVEL.DemonData(this.m_num, 1);
		BRARIVEL.Net.Master.MstDemon.List data = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetListDataFromCN(this.m_num);
		if (data != null)
		{
			LoadIcon("Icon/Majin/MajinIcon", data.ICON_PATH, this.m_icon);
			// Rarity is padded to three digits; for example, 5 gives icon_rarity_b_005.
			this.m_icon_L.spriteName = "icon_rarity_b_" + data.RARITY.ToString("d3");
		}
		this.GetScript<Animation>("anime_00").Play("GachaEvent_01");
		// The model object is switched off here, and the loop waits until it is active again
		// before the parts are played on it.
		this.GetScript<MajinModelCtrl>("PartsCtrl").gameObject.SetActive(false);
		while (!this.GetScript<MajinModelCtrl>("PartsCtrl").gameObject.activeSelf)
		{
			yield return null;
		}
		this.GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(demon, "HOLOGRAPHY", true, true);
		// Every transform under the model, inactive ones included, is moved to layer 13.
		Transform[] componentsInChildren = this.GetScript<MajinModelCtrl>("PartsCtrl").GetComponentsInChildren<Transform>(true);
		Transform[] array = componentsInChildren;
		foreach (Transform transform in array)
		{
			transform.gameObject.layer = 13;
		}
		while (this.GetScript<Animation>("anime_00").isPlaying)
		{
			yield return null;
		}
		// After the animation ends, every particle system under this object except
		// fx_majin_smoke_01 is switched off.
		ParticleSystem[] componentsInChildren2 = base.transform.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem particleSystem in componentsInChildren2)
		{
			if (!(particleSystem.name == "fx_majin_smoke_01"))
			{
				particleSystem.gameObject.SetActive(false);
			}
		}
		this.m_dbg = false;
	}

	protected void LoadIcon(string path, string name, GameObject icon)
	{
		// The bundle holds a TextureAssets set, and the icon's texture is picked from it by name.
		AssetBundleManager.GetAsset(path, delegate(UnityEngine.Object asset, bool isError)
		{
			if (!isError)
			{
				TextureAssets component = (asset as GameObject).GetComponent<TextureAssets>();
				icon.GetComponent<UITexture>().mainTexture = component.GetTexture(name);
			}
		}, true);
	}
}
