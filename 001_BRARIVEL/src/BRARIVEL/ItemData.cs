/*
 * Wraps one item entry for display. Init looks up the item's master record by CN and caches a
 * shortened name. Most getters then read that record and fall back to empty strings or zero when
 * the lookup found nothing. Initold is a separate path: it fills ItemID and ItemInfo from a
 * parameter table and leaves the master record unset. SetAssetData and SetAssetFrameData load the
 * icon atlas asynchronously and assign sprite names from the virtual asset properties, which
 * subclasses can override.
 */
namespace BRARIVEL
{
    using BRARIVEL.Net.Classes;
    using BRARIVEL.Net.Master;
    using System.Collections.Generic;
    using UnityEngine;

    public class ItemData 
    {
        /// <summary>
        /// Value of the master TYPE field that IsMapType compares against.
        /// </summary>
        public static int MAP_TYPE = 901;
        /// <summary>
        /// Bit mask used by IsItem; any id that shares at least one of its set bits counts as an
        /// item.
        /// </summary>
        public static int ITEM_ID = 0x600000;
        private MstItem.List m_mstData;
        /// <summary>
        /// Filled only by Initold and exposed through ItemInfo; Init leaves it untouched.
        /// </summary>
        private BRARIVEL.Net.tm_item_info_list m_itemInfo;

        public ItemData()
        {
        }

        /// <summary>
        /// Count defaults to 1, so new ItemData(cn) represents a single unit.
        /// </summary>
        public ItemData(int cn, int count = 1)
        {
            this.Init(cn, count);
        }

        public ItemData(CollectCount item)
        {
            this.Init(item.CN, item.COUNT);
        }

        /// <summary>
        /// Goes through Initold, so CN stays 0 and m_mstData stays null. GetDate is assigned after
        /// Initold because Initold resets it to 0.
        /// </summary>
        public ItemData(UserInfo.Item item)
        {
            this.Initold(item.templateID, 1);
            this.GetDate = item.acquisition;
        }

        public virtual long ID { get; protected set; }
        public virtual int CN { get; protected set; }
        public virtual int Count { get; protected set; }
        public int AliasCN
        {
            get
            {
                return this.m_mstData.ALIAS_CN;
            }
        }

        public virtual string Name
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                return this.m_mstData.NAME.RemoveTag();
            }
        }

        public bool IsMapType
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return false;
                }
                return (this.m_mstData.TYPE == MAP_TYPE);
            }
        }

        public string ShortName { get; private set; }

        public virtual string Furigana
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the raw master name with its tags, whereas Name strips them with RemoveTag.
        /// </summary>
        public virtual string NameWithRubi
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                return this.m_mstData.NAME;
            }
        }

        /// <summary>
        /// CN 0x7533 and 0x7534 each get their own unit string; every other CN falls back to the
        /// default one.
        /// </summary>
        public virtual string Unit
        {
            get
            {
                if (this.CN == 0x7533)
                {
                    return "功";
                }
                if (this.CN == 0x7534)
                {
                    return "圓";
                }
                return "個";
            }
        }

        public virtual string Detail
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                return this.m_mstData.DETAIL;
            }
        }

        public virtual MstRarity.List Rarity
        {
            get
            {
                return null;
            }
        }

        public virtual string AssetIconPath
        {
            get
            {
                return "Icon/Item/";
            }
        }

        public virtual string AssetIconName
        {
            get
            {
                return this.m_mstData.ICON_PATH;
            }
        }

        /// <summary>
        /// Loads the atlas at AssetIconPath through AssetBundleManager; on error the sprite is left
        /// as it was. AssetIconName is read when the callback runs, so a subclass override is used.
        /// </summary>
        public void SetAssetData(UISprite ui)
        {
            AssetBundleManager.GetAsset(this.AssetIconPath, (asset, isError) => {
                if (isError)
                {
                    return;
                }
                UIAtlas atlas = (asset as GameObject).GetComponent<UIAtlas>();
                ui.atlas = atlas;
                ui.spriteName = this.AssetIconName;
            }, true);
        }

        /// <summary>
        /// Loads the same way as SetAssetData but assigns AssetFrameName, which is empty in this
        /// class.
        /// </summary>
        public void SetAssetFrameData(UISprite ui)
        {
            AssetBundleManager.GetAsset(this.AssetIconPath, (asset, isError) => {
                if (isError)
                {
                    return;
                }
                UIAtlas atlas = (asset as GameObject).GetComponent<UIAtlas>();
                ui.atlas = atlas;
                ui.spriteName = this.AssetFrameName;
            }, true);
        }

        public virtual string AssetFrameName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Rarity is null here, so this returns empty unless a subclass supplies a rarity; with
        /// one, CN 5 gives icon_rarity_txt_005.
        /// </summary>
        public virtual string RaritySpriteName
        {
            get
            {
                if (this.Rarity != null)
                {
                    return ("icon_rarity_txt_" + this.Rarity.CN.ToString("D3"));
                }
                return string.Empty;
            }
        }

        public virtual int VendCN
        {
            get
            {
                if (this.m_mstData != null)
                {
                    return this.m_mstData.VEND;
                }
                return 0;
            }
        }

        public virtual int Alert
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 0;
                }
                return this.m_mstData.ALERT;
            }
        }

        /// <summary>
        /// ItemList uses this to merge entries of the same CN. There is no bounds check, so a
        /// negative count subtracts.
        /// </summary>
        public void AddCount(int count)
        {
            this.Count += count;
        }

        /// <summary>
        /// CN and Count are set before the master lookup, and ShortName is derived from Name
        /// afterwards, so ShortName is empty when the lookup returns null.
        /// </summary>
        public void Init(int cn, int count)
        {
            this.CN = cn;
            this.Count = count;
            this.m_mstData = MasterDataManager.SharedInstance.Cache.ITEM.GetListDataFromCN(this.CN);

            string shortStr = this.Name;
            // A name longer than 7 characters keeps its first 6 plus an ellipsis, giving 7
            // characters, so a 10-character name becomes 6 characters and …. A name of exactly 7
            // is kept whole.
            if(shortStr.Length > 7)
            {
                this.ShortName = shortStr.Remove(6, shortStr.Length - 6) + "…";
            }
            else
            {
                this.ShortName = shortStr;
            }
        }

        public string SpriteName
        {
            get
            {
                return string.Empty;
            }
        }

        public int ItemID { get; private set; }




        /// <summary>
        /// 0 when there is no master record, otherwise 3; subclasses may override.
        /// </summary>
        public virtual int  Kind
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 0;
                }
                return 3;
            }
        }

        public int GetDate { get; private set; }




        /// <summary>
        /// Bitwise test against ITEM_ID: 0x200000 &amp; 0x600000 is nonzero, so it returns true,
        /// while 0x100000 &amp; 0x600000 is 0, so it returns false.
        /// </summary>
        public static bool IsItem(int id)
        {
            return ((ITEM_ID & id) != 0);
        }

        public BRARIVEL.Net.tm_item_info_list ItemInfo
        {
            get
            {
                return this.m_itemInfo;
            }
        }

        /// <summary>
        /// Alternative initializer keyed by a template ID from the parameter table rather than by
        /// master CN. It does not touch CN, m_mstData or ShortName, so the master-backed getters
        /// take their empty branches.
        /// </summary>
        public void Initold(int itemID,int count)
        {
            this.ItemID = itemID;
            this.Count = count;
            this.GetDate = 0;
            m_itemInfo = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_item_info>().GetDataFromID(itemID);
        }
    }
}
