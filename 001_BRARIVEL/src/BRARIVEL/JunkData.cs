/*
 * Wraps one junk item for display by resolving its master row from CN, and may also keep the
 * server record it came from. Every constructor ends in Init, which stores CN, looks up the master
 * entry and, only when one is found, its type row. The display properties read these and mostly
 * fall back to empty strings or 0 when no master entry matched. Only the response constructor
 * keeps the server record, which supplies ID and the acquisition time that IsNew checks.
 */
using System;

namespace BRARIVEL
{
    /// <summary>
    /// 用品クラス
    /// </summary>
    public class JunkData : ItemData
    {
        /// <summary>
        /// 作成したマスタークラス
        /// </summary>
        private BRARIVEL.Net.ResInventory.Junk.List m_resData = null;
        /// <summary>
        /// Null when the CN has no master junk entry; most properties test for this case.
        /// </summary>
        private BRARIVEL.Net.Master.MstJunk.List m_mstData = null;
        /// <summary>
        /// Set only when the master entry exists, so TypeName is empty otherwise.
        /// </summary>
        private BRARIVEL.Net.Master.MstJunk.Type junkType;

        public JunkData(int cn)
        {
            Init(cn);
        }
        /// <summary>
        /// Count is assigned before Init, and Init does not change it.
        /// </summary>
        public JunkData(int cn, int count)
        {
            Count = count;
            Init(cn);
        }

        /// <summary>
        /// Only this constructor stores the server record, so instances built from a CN alone keep
        /// ID 0 and are never new.
        /// </summary>
        public JunkData(BRARIVEL.Net.ResInventory.Junk.List item)
        {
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
                // Tags are stripped here, while NameWithRubi returns the same master name
                // unchanged.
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
                // The unit is a fixed string whenever a master entry exists.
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
                // Without a master entry, the SSS rarity value is used; otherwise the master
                // RARITY is used.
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

                // Array.Find returns null when no rarity row has that CN.
                var rarityData = Array.Find(BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.RARITY.LIST, i => i.CN == checkRarity);
                return rarityData;
            }
        }

        /// <summary>
        /// Path to Icon.
        /// </summary>
        public override string AssetIconPath
        {
            get
            {
                return "Icon/Junk/";
            }
        }
        /// <summary>
        /// Name of Icon.
        /// </summary>
        public override string AssetIconName
        {
            get
            {
                return m_mstData.ICON_PATH;
            }
        }

        /// <summary>
        /// Name of Frame.
		/// </summary>
        public override string AssetFrameName
        {
            get
            {
                // レアリティを元にレアリティ枠のアセット名を返す
                var t = this.Rarity.CN;
                // The rarity CN is padded to three digits, e.g. 2 gives "icon_rarity_002".
                return string.Format("icon_rarity_{0}", t.ToString("d3"));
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
        /// Gets the kind.
        /// </summary>
		public override int Kind
        {
			get
            {
				if (m_mstData != null)
                {
					return m_mstData.TYPE;
				}
				return 0;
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
        public override int Alert
        {
            get
            {
                if (m_mstData != null) return m_mstData.ALERT;
                return 0;
            }
        }
        public string TypeName
        {
            get
            {
                if(junkType!=null) return junkType.NAME;
                return string.Empty;
            }
        }

		/// <summary>
		/// Gets the new flag.
		/// </summary>
		public bool IsNew
		{
			get
			{
				// New means the server's GET time is at or after the locally stored quest start
				// time, and equal times count as new.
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
				// Both strings go through DateTimeOffset.Parse, so culture format rules apply and
				// a malformed string throws FormatException.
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


        /// <summary>
        /// クラスを初期化する
        /// </summary>
        /// <param name="cn"></param>
        public void Init(int cn)
        {
            // CN is set first because the master lookup reads it.
            this.CN = cn;
            m_mstData = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.JUNK.GetListDataFromCN(CN);
            if (m_mstData != null) {
                // The type row comes from MasterDataManager.Master, while the junk row above comes
                // from the SharedInstance cache.
                junkType= BRARIVEL.Net.Master.MasterDataManager.Master.JUNK.GetType(m_mstData.TYPE);
            }
        }

    }
}
