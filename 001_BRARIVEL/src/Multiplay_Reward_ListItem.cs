/*
 * Fills one reward row from a Multiplay_RewardData: the labels are set at once, and the icon
 * texture is copied in when its asset bundle load reports back.
 */
using UnityEngine;

public class Multiplay_Reward_ListItem : UIBase {

    [SerializeField]
    public UITexture m_icon;

    [SerializeField]
    public UILabel m_name;

    [SerializeField]
    public UILabel m_detail;

    [SerializeField]
    public UILabel m_num;

    public void Init(Multiplay_RewardData rwdData)
    {
        // アイコンはって
        AssetBundleManager.GetAsset(rwdData.iconAssetPath + rwdData.iconSpriteName, (asset, isError) =>
        {
            if (asset == null || isError == true)
            {
                return;
            }

            UITexture uiTex = (asset as GameObject).GetComponent<UITexture>();
            GetScript<UITexture>("icon").mainTexture = uiTex.mainTexture;

        }, true);
        m_name.text = rwdData.itemName;
        m_detail.text = rwdData.itemDetail;
        m_num.text = rwdData.itemNum.ToString();
        
        // The etc label under the amount is always hidden.
        UILabel etcLabel = GetScript<UILabel>("Lab_03_amount/etc");
        etcLabel.gameObject.SetActive(false);
    }
}
