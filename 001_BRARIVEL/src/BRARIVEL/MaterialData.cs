/*
 * Wraps one material item for display, along with its experience and element values, by resolving
 * its master row from CN. Both constructors end in Init, which stores CN and looks up the master
 * entry. Most properties return empty strings or 0 when that lookup found nothing. Only the
 * response constructor keeps the server record, giving ID and the GET time that IsNew compares
 * with the local quest start time.
 */
using System;

namespace BRARIVEL
{
    /// <summary>
    /// 素材クラス
    /// </summary>
    public class MaterialData : ItemData
    {
        /// <summary>
        /// 作成したマスタークラス
        /// </summary>
        private BRARIVEL.Net.ResInventory.Material.List m_resData = null;
        /// <summary>
        /// Null when the CN has no master material entry; most properties check this before reading
        /// it.
        /// </summary>
        private BRARIVEL.Net.Master.MstMaterial.List m_mstData = null;

        /// <summary>
        /// Without a server record, ID stays 0 and IsNew always reports false.
        /// </summary>
        public MaterialData(int cn)
        {            
            Init(cn);
        }

        public MaterialData(BRARIVEL.Net.ResInventory.Material.List item)
        {
            // Keeps the response entry so IsNew can read its GET time later.
            m_resData = item;
            ID = item.ID;

            Init(item.CN);
        }

        /// <summary>
        /// 個体ID
        /// </summary>
        public override long ID
        {
            get;
            protected set;
        }
        /// <summary>
        /// 基底ID
        /// </summary>
        public override int CN
        {
            get;
            protected set;
        }
        /// <summary>
        /// アイテム名(タグ除去済み)
        /// </summary>
        public override string Name
        {
            get
            {
                return m_mstData == null ? string.Empty : m_mstData.NAME.RemoveTag();
            }
        }
        /// <summary>
        /// フリガナ
        /// </summary>
        public override string Furigana
        {
            get
            {
                return m_mstData == null ? string.Empty : m_mstData.KANA;
            }
        }
        /// <summary>
        /// 名前(ルビ付き)
        /// </summary>
        public override string NameWithRubi
        {
            get
            {
                return m_mstData == null ? string.Empty : m_mstData.NAME;
            }
        }
        /// <summary>
        /// 単位
        /// </summary>
        public override string Unit
        {
            get
            {
                return m_mstData == null ? string.Empty : "個";
            }
        }
        /// <summary>
        /// 説明分
        /// </summary>
        public override string Detail
        {
            get
            {
                return m_mstData == null ? string.Empty : m_mstData.DETAIL;
            }
        }
        /// <summary>
        /// レアリティ ※レアリティが無い場合は、強制的にSSSレアリティを返す
        /// </summary>
        public override BRARIVEL.Net.Master.MstRarity.List Rarity
        {
            get
            {
                // Falls back to the SSS rarity value when no master entry exists, and otherwise
                // uses the master RARITY.
                int checkRarity = 1;
                if (m_mstData == null)
                {
                    // SSSレアリティを返す
                    checkRarity = (int)DemonData.RarityType.SSS;
                }
                else
                {
                    checkRarity = m_mstData.RARITY;
                }

                // Null when no rarity row in the cached list has the chosen CN.
                var rarityData = Array.Find(BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.RARITY.LIST, i => i.CN == checkRarity);
                return rarityData;
            }
        }
        /// <summary>
        /// 経験値量
        /// </summary>
        public int Exp
        {
            get
            {
                // 0 when the CN had no master entry.
                return m_mstData == null ? 0: m_mstData.EXP;
            }
        }
        /// <summary>
        /// 素材属性
        /// </summary>
        public int Elements
        {
            get
            {
                // Also drives AssetElementName below; it is 0 without a master entry.
                return m_mstData == null ? 0 : m_mstData.ELEMENTAL;
            }
        }

        /// <summary>
        /// Path to Icon.
        /// </summary>
        public override string AssetIconPath
        {
            get
            {
                return "Icon/Material/";
            }
        }
        /// <summary>
        /// Name of Icon.
        /// </summary>
        public override string AssetIconName
        {
            get
            {
                return m_mstData == null ? string.Empty : m_mstData.ICON_PATH;
            }
        }

        /// <summary>
        /// Name of Frame.
        /// </summary>
        public override string AssetFrameName
        {
            // Unlike the text sprite name below, the CN is not zero-padded here, e.g. rarity 2
            // gives "icon_rarity_2".
            get
            {
                // レアリティを元にレアリティ枠のアセット名を返す
                return "icon_rarity_" + this.Rarity.CN;
            }
        }

        /// <summary>
        /// Name of rarity sprite.
        /// </summary>
        public override string RaritySpriteName
        {
            get
            {
                return "icon_rarity_txt_" + this.Rarity.CN.ToString("D3");
            }
        }

        /// <summary>
        /// Name of element sprite.
        /// </summary>
        public string AssetElementName
        {
            get
            {
                // Padded to two digits, e.g. element 3 gives "icon_element_03", and a missing
                // master entry gives "icon_element_00".
                return string.Format("icon_element_{0}", this.Elements.ToString("d2"));
            }
        }

        /// <summary>
        /// Gets the ベンダCN.
        /// </summary>
		public override int VendCN
        {
            get
            {
                if (m_mstData != null)
                {
                    return m_mstData.VEND;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the new flag.
        /// </summary>
        public bool IsNew
        {
            get
            {
				// No recorded quest start time means nothing counts as new.
				var startTime = BRARIVELApp.LocalQuestData.GetStartTime();
				if (string.IsNullOrEmpty (startTime))
				{
					//クエスト開始時刻がない場合は非new扱い
					return false;
				}

				if (m_resData == null)
				{
					//個体情報が無い場合は非new扱い
					return false;
				}
				// A GET time equal to the start time gives a zero difference and counts as new;
				// unparsable strings make DateTimeOffset.Parse throw FormatException.
				var idTime = DateTimeOffset.Parse(m_resData.GET);
				var idDiff = idTime.Subtract(DateTimeOffset.Parse(startTime));
				if (idDiff < TimeSpan.Zero)
				{
					//ID情報の作成時間が、クエスト開始時刻より古い場合
					return false;		
				}
                return true;
            }
        }

        public override int Alert
        {
            get
            {
                if (m_mstData == null) return 0;
                return m_mstData.ALERT;
            }
        }


        public void Init(int cn)
        {
            this.CN = cn;
            // Reads the CN just stored above; a CN with no entry leaves m_mstData null.
            m_mstData = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.MATERIAL.GetListDataFromCN(CN);
        }
    }
}
