/*
 * Presents one weapon to UI and battle code by combining its master record, looked up by CN in the
 * master data cache, with an optional inventory record. The inventory record carries per-copy data
 * such as ID, custody, junk and the repair timestamp. Init performs the lookup, resolves the
 * weapon family and attack range data, and builds a shortened name; most getters then read the
 * master record and fall back to fixed defaults when it is missing. Prices, selling rewards and
 * development costs come from searching the vend, price and recipe caches for particular item CNs.
 * Ownership and newness flags consult the cached library response and server time.
 */
namespace BRARIVEL
{
    using System;
    using BRARIVEL.Net;
    using BRARIVEL.Net.Classes;
    using BRARIVEL.Net.Master;
    using System.Collections.Generic;

    public class WeaponData
    {
        /// <summary>
        /// Copied from the inventory record's CUSTODY in that constructor; stays 0 on the other
        /// paths.
        /// </summary>
        public int Custody;
        protected MstWeapon.List m_mstData;
        /// <summary>
        /// Inventory record for an owned copy. It is null for weapons built from a CN or a master
        /// record, which makes ID, JunkData, the repair getters and IsRepairing take their
        /// defaults.
        /// </summary>
        private BRARIVEL.Net.ResInventory.Weapon.List m_resData;
        protected Family m_family;
        /// <summary>
        /// Range data resolved from ATK_RANGE_PATH and read by AttackRange.
        /// </summary>
        private AttackData m_attackData;

        public WeaponData(int cn)
        {
            this.Init(cn);
        }

        /// <summary>
        /// Keeps the inventory record and its custody, then runs the same master lookup as the CN
        /// constructor using the record's CN.
        /// </summary>
        public WeaponData(BRARIVEL.Net.ResInventory.Weapon.List data)
        {
            this.m_resData = data;
            this.Custody = this.m_resData.CUSTODY;
            this.Init(data.CN);
        }

        public WeaponData()
        {
        }

        /// <summary>
        /// Uses the given master record directly instead of looking it up and skips Init, so
        /// ShortName is not computed on this path.
        /// </summary>
        public WeaponData(MstWeapon.List data)
        {
            this.CN = data.CN;
            this.m_mstData = data;
            if (this.m_mstData != null)
            {
                this.m_family = Array.Find<Family>(MasterDataManager.SharedInstance.Cache.WEAPON.FAMILY, f => (f.CN == data.FAMILY));
                this.m_attackData = AttackManager.GetAttackDataFromName(this.m_mstData.ATK_RANGE_PATH);
            }
        }

        public int CN { get; protected set; }

        public string Name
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

        public string ShortName { get; private set; }

        public string Detail
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                // Turns each literal two-character backslash-n sequence in the master text into a
                // real line break.
                return this.m_mstData.DETAIL.Replace("\\n", "\n");
            }
        }

        public string SkillTypeName
        {
            get
            {
                // Only the first skill decides the result: SKILL_CN 0x193 gives search, and
                // anything else gives attack.
                var skill = this.Skills[0];
                if (skill.SKILL_CN == 0x193)
                {
                    return "search";
                }
                return "attack";
            }
        }

        public string Furigana
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                return this.m_mstData.KANA;
            }
        }

        public string NameWithRuby
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                // Builds ruby markup with the kana as the attribute, in the form
                // <rubi=KANA>NAME</rubi>.
                return ("<rubi=" + this.Furigana + ">" + this.Name + "</rubi>");
            }
        }

        public string RarityFrameText
        {
            get
            {
                // Appends the rarity CN without padding, so CN 5 gives icon_rarity_txt_5;
                // AssetRarityName pads the same CN to three digits.
                return ("icon_rarity_txt_" + this.Rarity.CN);
            }
        }

        public string AimText
        {
            get
            {
                string prefix = "AIM_WEAPON_";
                // Each key's suffix after the prefix is parsed as an upper bound on Aim. The first
                // key whose bound is at least Aim wins, so the result depends on the order in
                // which GetAll returns keys. With AIM_WEAPON_30 then AIM_WEAPON_60 and Aim 45, the
                // first fails and the second is used. A non-numeric suffix makes int.Parse throw,
                // and an Aim above every bound gives an empty string.
                string[] keys = Localization.GetAll(prefix);
                foreach (var key in keys)
                {
                    var aimStr = key.Replace(prefix, string.Empty);
                    var aimMax = int.Parse(aimStr);

                    if (this.Aim <= aimMax)
                    {
                        return Localization.Get(key);
                    }
                }
                return string.Empty;
            }
        }

        public Net.Master.MstRarity.List Rarity
        {
            get
            {
                // Without master data the lookup uses rarity CN 100. The result is null when no
                // rarity record has the chosen CN, and the search repeats on every access.
                int rare = 1;
                if (this.m_mstData == null)
                    rare = 100;
                else
                    rare = this.m_mstData.RARITY;

                return Array.Find<Net.Master.MstRarity.List>(
                    MasterDataManager.SharedInstance.Cache.RARITY.LIST,
                   (i) => (i.CN == rare));
            }
        }

        public int Lv
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.DEV_GRADE;
            }
        }

        public string LevelText
        {
            get
            {
                // Level 0 has no label; otherwise the key is padded to three digits, so Lv 2 looks
                // up WEAPON_LEVEL_002.
                if (this.Lv == 0)
                {
                    return string.Empty;
                }
                return Localization.Get("WEAPON_LEVEL_" + this.Lv.ToString("d3"));
            }
        }

        /// <summary>
        /// Without an inventory record the ID is 1.
        /// </summary>
        public int ID
        {
            get
            {
                if (this.m_resData == null)
                {
                    return 1;
                }
                return this.m_resData.ID;
            }
        }

        public int Cost
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.COST;
            }
        }

        public Skill[] Skills
        {
            get {
                if (this.m_mstData == null)
                {
                    return null;
                }

                // Builds a fresh array on each access, with one slot per master skill reference in
                // the same order. A slot is null when the weapon skill cache has no entry with
                // that CN.
                Skill[] ret = new Skill[this.m_mstData.SKILL.Length];
                for (int i = 0; i < this.m_mstData.SKILL.Length; i++)
                {
                    var skillData = Array.Find<Skill>(
                        MasterDataManager.SharedInstance.Cache.WEAPON.SKILL,
                        data => data.SKILL_CN == this.m_mstData.SKILL[i].CN);
                    ret[i] = skillData;
                }
                return ret;
            }
        }

        public JunkData JunkData
        {
            get
            {
                // EQUIP_JUNK 0 counts as nothing equipped; otherwise a new JunkData is created on
                // each access.
                if ((this.m_resData == null) || (this.m_resData.EQUIP_JUNK == 0))
                {
                    return null;
                }
                return new JunkData(this.m_resData.EQUIP_JUNK);
            }
        }

        public string RepairEndTime
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return string.Empty;
                }
                // REPAIR is treated as seconds, which the TimeSpan constructor normalizes, so 3725
                // prints as 01:02:05 and 90000 as 1.01:00:00.
                TimeSpan span = new TimeSpan(0, 0, this.m_mstData.REPAIR);
                return span.ToString();
            }
        }

        public string RepairCurrentTime
        {
            get
            {
                if (this.m_resData == null)
                {
                    return string.Empty;
                }
                return this.m_resData.REPAIR;
            }
        }

        public string RepairTimeText
        {
            get
            {
                // Remaining repair time is the inventory timestamp minus server time; once that is
                // negative the repair is over and the text is empty. Otherwise the span is added
                // to DateTime zero only to format it, so 1 h 2 min 5 s remaining shows 01:02:05.
                if (!string.IsNullOrEmpty(this.RepairCurrentTime))
                {
                    DateTimeOffset timestamp = DateTimeOffset.Parse(this.RepairCurrentTime);
                    TimeSpan span = timestamp.Subtract(NetworkManager.ServerTime);
                    if (span < TimeSpan.Zero)
                    {
                        return string.Empty;
                    }
                    return new DateTime(0L).Add(span).ToString("HH:mm:ss");
                }
                return string.Empty;
            }
        }

        public int Category
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.CATEGORY;
            }
        }

        public int AttackElement
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.ATK_ELEMENTAL;
            }
        }

        public int AttackElementPower
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.ATK_ELEMENTAL_POWER;
            }
        }

        public int DeffenceElement
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.DEF_ELEMENTAL;
            }
        }

        public string AssetElementName
        {
            get
            {
                // Element 0 uses the 06 icon; other values are padded to two digits, so element 3
                // gives icon_element_03.
                if (this.AttackElement == 0)
                {
                    return string.Format("icon_element_{0}", "06");
                }
                return string.Format("icon_element_{0}", this.AttackElement.ToString("d2"));
            }
        }

        public int Power
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.ATK;
            }
        }

        public int Armor
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.DEF;
            }
        }

        public int Aim
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.AIM;
            }
        }

        public int MaxHP
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.HP;
            }
        }

        /// <summary>
        /// Reads ATK_ELEMENTAL_POWER, the same field as AttackElementPower; MaxArmor likewise reads
        /// DEF_ELEMENTAL_POWER.
        /// </summary>
        public int MaxPower
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.ATK_ELEMENTAL_POWER;
            }
        }

        public int MaxArmor
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 1;
                }
                return this.m_mstData.DEF_ELEMENTAL_POWER;
            }
        }

        public int MaxHitProb
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// The four move-type getters share one mapping of their master code: 1 gives
        /// ThroughWeapon, 2 gives OnWeapon, and any other value, including 0, gives
        /// DontThroughWeapon. Missing master data yields OnWeapon. This one reads GRO_ENEMY.
        /// </summary>
        public GameDefine.EWeaponMoveType EnemyGrandMoveType
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                if (this.m_mstData.GRO_ENEMY == 1)
                {
                    return GameDefine.EWeaponMoveType.ThroughWeapon;
                }
                if (this.m_mstData.GRO_ENEMY == 2)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                return GameDefine.EWeaponMoveType.DontThroughWeapon;
            }
        }

        public int AtkEffectType
        {
            get
            {
                // The first pass compares ATK_EFFECT_PATH with the 12 names in
                // cWeaponsAtkEffectTypeName and returns the 1-based position, so a match at array
                // index 2 returns 3.
                for (int index = 1; index < 13; index++)
                {
                    if (this.m_mstData.ATK_EFFECT_PATH == GameDefine.cWeaponsAtkEffectTypeName[index - 1])
                    {
                        return index;
                    }
                }

                // If no name matched, the path is parsed as a number and returned when it lies in
                // 1..12. So "7" returns 7, while "20" falls through to the default 1. A path that
                // is neither a listed name nor numeric makes int.Parse throw.
                for (int index = 1; index < 13; index++)
                {
                    int res = int.Parse(this.m_mstData.ATK_EFFECT_PATH);
                    if (res == index)
                    {
                        return index;
                    }
                }

                return 1;
            }
        }

        /// <summary>
        /// Same mapping as EnemyGrandMoveType, read from AIR_ALLY.
        /// </summary>
        public GameDefine.EWeaponMoveType AllySkyMoveType
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                if (this.m_mstData.AIR_ALLY == 1)
                {
                    return GameDefine.EWeaponMoveType.ThroughWeapon;
                }
                if (this.m_mstData.AIR_ALLY == 2)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                return GameDefine.EWeaponMoveType.DontThroughWeapon;
            }
        }

        /// <summary>
        /// Same mapping, read from GRO_ALLY.
        /// </summary>
        public GameDefine.EWeaponMoveType AllyGrandMoveType
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                if (this.m_mstData.GRO_ALLY == 1)
                {
                    return GameDefine.EWeaponMoveType.ThroughWeapon;
                }
                if (this.m_mstData.GRO_ALLY == 2)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                return GameDefine.EWeaponMoveType.DontThroughWeapon;
            }
        }

        /// <summary>
        /// Same mapping, read from AIR_ENEMY.
        /// </summary>
        public GameDefine.EWeaponMoveType EnemySkyMoveType
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                if (this.m_mstData.AIR_ENEMY == 1)
                {
                    return GameDefine.EWeaponMoveType.ThroughWeapon;
                }
                if (this.m_mstData.AIR_ENEMY == 2)
                {
                    return GameDefine.EWeaponMoveType.OnWeapon;
                }
                return GameDefine.EWeaponMoveType.DontThroughWeapon;
            }
        }

        public int PriceForSell
        {
            get
            {
                BRARIVEL.Net.Master.MstVend cache = MasterDataManager.SharedInstance.Cache.VEND;
                if (cache == null)
                {
                    return 0;
                }
                if (this.m_mstData == null)
                {
                    return 0;
                }
                // Looks up the vend reward list for this weapon's VEND CN and returns the Count of
                // its entry with CN 0x7534; ItemForSell does the same for CN 0x7535. A missing
                // cache, master record or entry each give 0.
                ItemData[] itemListFromCN = MasterDataManager.SharedInstance.Cache.VEND.GetItemListFromCN(this.m_mstData.VEND);
                ItemData data2 = Array.Find<ItemData>(itemListFromCN, (i) => (i.CN == 0x7534));
                if (data2 == null)
                {
                    return 0;
                }
                return data2.Count;
            }
        }

        public int ItemForSell
        {
            get
            {
                BRARIVEL.Net.Master.MstVend cache = MasterDataManager.SharedInstance.Cache.VEND;
                if (cache == null)
                {
                    return 0;
                }
                if (this.m_mstData == null)
                {
                    return 0;
                }
                ItemData[] itemListFromCN = MasterDataManager.SharedInstance.Cache.VEND.GetItemListFromCN(this.m_mstData.VEND);
                ItemData data2 = Array.Find<ItemData>(itemListFromCN, (i) => (i.CN == 0x7535));
                if (data2 == null)
                {
                    return 0;
                }
                return data2.Count;
            }
        }

        public virtual int PriceForBuy
        {
            get
            {
                BRARIVEL.Net.Master.MstPrice cache = MasterDataManager.SharedInstance.Cache.PRICE;
                if (cache == null)
                {
                    return 0;
                }
                if (this.m_mstData == null)
                {
                    return 0;
                }
                // The price list is chosen by PRICE_CN, and the buy price is the COUNT of its
                // entry with CN 0x7534. ItemForBuy and SephiraForBuy read CN 0x7535 and 0x7531 the
                // same way, and every missing link returns 0.
                MstPrice.List listFromCN = MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN(this.m_mstData.PRICE_CN);
                if (listFromCN == null)
                {
                    return 0;
                }
                BRARIVEL.Net.Master.MstPrice.Item item = Array.Find<BRARIVEL.Net.Master.MstPrice.Item>(listFromCN.ITEM, (i) => (i.CN == 0x7534));
                if (item == null)
                {
                    return 0;
                }
                return item.COUNT;
            }
        }

        public int ItemForBuy
        {
            get
            {
                BRARIVEL.Net.Master.MstPrice cache = MasterDataManager.SharedInstance.Cache.PRICE;
                if (cache == null)
                {
                    return 0;
                }
                if (this.m_mstData == null)
                {
                    return 0;
                }
                MstPrice.List listFromCN = MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN(this.m_mstData.PRICE_CN);
                if (listFromCN == null)
                {
                    return 0;
                }
                BRARIVEL.Net.Master.MstPrice.Item item = Array.Find<BRARIVEL.Net.Master.MstPrice.Item>(listFromCN.ITEM, (i) => (i.CN == 0x7535));
                if (item == null)
                {
                    return 0;
                }
                return item.COUNT;
            }
        }

        /// <summary>
        /// Finds the first recipe whose ADV_WEAPON_CN is this weapon, then the material in its NEED
        /// list with the requested item CN. It returns null at whichever step finds nothing, and
        /// the develop getters turn that null into 0.
        /// </summary>
        private BRARIVEL.Net.Master.MstWeapon.Material GetMaterial(int cn)
        {
            MstWeapon.Recipe[] recipes = MasterDataManager.SharedInstance.Cache.WEAPON.RECIPE;
            if (recipes == null)
            {
                return null;
            }
            if (this.m_mstData == null)
            {
                return null;
            }
            MstWeapon.Recipe recipe = Array.Find<MstWeapon.Recipe>(recipes, (i) => (i.ADV_WEAPON_CN == this.CN));
            if (recipe == null)
            {
                return null;
            }
            MstWeapon.Material[] need = recipe.NEED;
            if (need == null)
            {
                return null;
            }
            return Array.Find<MstWeapon.Material>(need, (i) => (i.ITEM_CN == cn));
        }

        public virtual int PriceForDevelop
        {
            get
            {
                MstWeapon.Material material = this.GetMaterial(0x7534);
                if (material == null)
                {
                    return 0;
                }
                return material.ITEM_COUNT;
            }
        }

        public int ItemForDevelop
        {
            get
            {
                MstWeapon.Material material = this.GetMaterial(0x7535);
                if (material == null)
                {
                    return 0;
                }
                return material.ITEM_COUNT;
            }
        }

        public int SephiraForDevelop
        {
            get
            {
                // The develop costs use item CNs 0x7534, 0x7535 and 0x7531, the same ones the buy
                // prices search for.
                MstWeapon.Material material = this.GetMaterial(0x7531);
                if (material == null)
                {
                    return 0;
                }
                return material.ITEM_COUNT;
            }
        }

        public int SephiraForBuy
        {
            get
            {
                BRARIVEL.Net.Master.MstPrice cache = MasterDataManager.SharedInstance.Cache.PRICE;
                if (cache == null)
                {
                    return 0;
                }
                if (this.m_mstData == null)
                {
                    return 0;
                }
                MstPrice.List listFromCN = MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN(this.m_mstData.PRICE_CN);
                if (listFromCN == null)
                {
                    return 0;
                }
                BRARIVEL.Net.Master.MstPrice.Item item = Array.Find<BRARIVEL.Net.Master.MstPrice.Item>(listFromCN.ITEM, (i) => (i.CN == 0x7531));
                if (item == null)
                {
                    return 0;
                }
                return item.COUNT;
            }
        }

        public int RepairValue
        {
            get
            {
                BRARIVEL.Net.Master.MstPrice cache = MasterDataManager.SharedInstance.Cache.PRICE;
                if (cache == null)
                {
                    return 0;
                }
                // Reads only the first entry of the repair price list. RepairItemCN returns that
                // entry's CN, so together the two give the repair amount and the item it is paid
                // in.
                MstPrice.List listFromCN = MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN(this.m_mstData.REPAIR_PRICE_CN);
                return listFromCN.ITEM[0].COUNT;
            }
        }

        public int RepairItemCN
        {
            get
            {
                BRARIVEL.Net.Master.MstPrice cache = MasterDataManager.SharedInstance.Cache.PRICE;
                if (cache == null)
                {
                    return 0;
                }
                MstPrice.List listFromCN = MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN(this.m_mstData.REPAIR_PRICE_CN);
                return listFromCN.ITEM[0].CN;
            }
        }

        public SNodePos[] AttackRange
        {
            get
            {
                // Copies the range list into a new array on each access.
                return this.m_attackData.RangeList.ToArray();
            }
        }

        public string AssetIconPath
        {
            get
            {
                return "Icon/Weapon/";
            }
        }

        public string AssetIconName
        {
            get
            {
                return this.m_mstData.ICON_PATH;
            }
        }

        public string AssetFrameName
        {
            get
            {
                Net.Master.MstRarity.List rarity = this.Rarity;
                if (rarity != null)
                {
                    // The rarity CN is padded to three digits, so CN 5 gives icon_rarity_005; the
                    // result is empty when no rarity record was found.
                    return ("icon_rarity_" + rarity.CN.ToString("d3"));
                }
                return string.Empty;
            }
        }

        public string AssetRarityName
        {
            get
            {
                return ("icon_rarity_txt_" + this.Rarity.CN.ToString("d3"));
            }
        }

        public string AssetLevelName
        {
            get
            {
                // The level is padded to two digits, so Lv 1 gives icon_devlv_01.
                return ("icon_devlv_" + this.Lv.ToString("d2"));
            }
        }

        public char Unit
        {
            get
            {
                // Category 1 uses one counter character, categories 2 and 3 share another, and all
                // others fall back to the default.
                if (this.Category == 1)
                {
                    return '挺';
                }
                if ((this.Category == 2) || (this.Category == 3))
                {
                    return '門';
                }
                return '個';
            }
        }

        public int MaxRange
        {
            get
            {
                if (this.m_mstData == null)
                {
                    return 0;
                }
                return this.m_mstData.MAX_RANGE;
            }
        }

        public bool IsRepairing
        {
            get
            {
                if (this.m_resData == null)
                {
                    return false;
                }
                // The weapon is repairing while the REPAIR timestamp is not yet behind server
                // time. A timestamp exactly equal to server time gives a zero span, which still
                // counts as repairing.
                if (this.m_resData.REPAIR == null)
                {
                    return false;
                }
                DateTimeOffset timestamp = DateTimeOffset.Parse(this.m_resData.REPAIR);
                TimeSpan span = timestamp.Subtract(NetworkManager.ServerTime);
                if (span < TimeSpan.Zero)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsOwn
        {
            get
            {
                if ((NetworkManager.ResponseCache.LIBRARY == null) || (NetworkManager.ResponseCache.LIBRARY.WEAPON == null))
                {
                    return false;
                }
                // The weapon is owned when the cached library lists its CN with COUNT of at least
                // 1; without a library response the answer is false.
                BRARIVEL.Net.ResLibrary.Weapon item = Array.Find<BRARIVEL.Net.ResLibrary.Weapon>(NetworkManager.ResponseCache.LIBRARY.WEAPON, (i) => ((i.CN == this.CN) && (i.COUNT >= 1)));
                if (item == null)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsDeveloped
        {
            get
            {
                if ((NetworkManager.ResponseCache.LIBRARY == null) || (NetworkManager.ResponseCache.LIBRARY.WEAPON == null))
                {
                    return false;
                }
                // Same library search as IsOwn, keyed on DEVELOPED instead of COUNT.
                BRARIVEL.Net.ResLibrary.Weapon item = Array.Find<BRARIVEL.Net.ResLibrary.Weapon>(NetworkManager.ResponseCache.LIBRARY.WEAPON, (i) => ((i.CN == this.CN) && (i.DEVELOPED >= 1)));
                if (item == null)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsNew
        {
            get
            {
                // With no stored start time, every weapon counts as new.
                string getTime = BRARIVELApp.LocalQuestData.GetStartTime();
                if(string.IsNullOrEmpty(getTime))
                {
                    return true;
                }

                string start = null;
                // The acquisition time comes from the inventory GET field and falls back to the
                // library FIRST field; when neither exists, the weapon is treated as new.
                if(this.m_resData == null || this.m_resData.GET == null)
                {
                    var weapon = Array.Find<BRARIVEL.Net.ResLibrary.Weapon>(NetworkManager.ResponseCache.LIBRARY.WEAPON, (tmp) => (this.CN == tmp.CN));
                    if((weapon == null) || (weapon.FIRST == null))
                    {
                        return true;
                    }
                    start = weapon.FIRST;
                }
                else
                {
                    start = this.m_resData.GET;
                }

                DateTimeOffset serverDate = DateTimeOffset.Parse(start);
                // The weapon is new when acquired at or after the stored start time. With a start
                // of 10:00, acquisition at 10:05 gives +5 minutes and true, while acquisition at
                // 09:55 gives a negative span and false.
                TimeSpan timeDif = serverDate.Subtract(DateTimeOffset.Parse(getTime));
                if (timeDif < TimeSpan.Zero)
                {
                    return false;
                }
                return true;
            }
            
        }

        public string TypeName
        {
            get
            {
                // The category is padded to two digits, so category 3 looks up WEAPON_TYPE_03.
                return Localization.Get("WEAPON_TYPE_" + this.Category.ToString("d2"));
            }
        }

        public float[] DiagramParam
        {
            get
            {
                // Normalizes HP, Armor and Power, in that order, against level-defined maxima, so
                // MaxHP 500 with WeaponDiagram_HP 1000 gives 0.5. Because this is float division,
                // a zero maximum yields Infinity or NaN instead of an exception.
                return new float[] {
                    ((float)this.MaxHP) / ((float)LevelDefineManager.GetInt("WeaponDiagram_HP")),
                    ((float)this.Armor) / ((float)LevelDefineManager.GetInt("WeaponDiagram_DEF")),
                    ((float) this.Power) / ((float) LevelDefineManager.GetInt("WeaponDiagram_ATK")) };
            }
        }

        /// <summary>
        /// Shared by the CN and inventory constructors. Family and attack data are resolved only
        /// when the master lookup succeeds, and AttackRange depends on them.
        /// </summary>
        protected void Init(int cn)
        {
            this.CN = cn;
            MstWeapon.List listDataFromCN = MasterDataManager.SharedInstance.Cache.WEAPON.GetListDataFromCN(this.CN);
            this.m_mstData = listDataFromCN;
            if (this.m_mstData != null)
            {
                this.m_family = Array.Find<Family>(MasterDataManager.SharedInstance.Cache.WEAPON.FAMILY, (f) => (f.CN == this.m_mstData.FAMILY));
                this.m_attackData = AttackManager.GetAttackDataFromName(this.m_mstData.ATK_RANGE_PATH);
            }

            var shortStr = this.Name;
            // Before truncating, removes each of the four listed characters wherever it follows an
            // ASCII space or an ideographic space (U+3000).
            shortStr = shortStr.Replace(" 甲", string.Empty);
            shortStr = shortStr.Replace(" 乙", string.Empty);
            shortStr = shortStr.Replace(" 丙", string.Empty);
            shortStr = shortStr.Replace(" 丁", string.Empty);
            shortStr = shortStr.Replace("\u3000甲", string.Empty);
            shortStr = shortStr.Replace("\u3000乙", string.Empty);
            shortStr = shortStr.Replace("\u3000丙", string.Empty);
            shortStr = shortStr.Replace("\u3000丁", string.Empty);

            // Same truncation rule as ItemData: a name over 7 characters keeps 6 plus an ellipsis,
            // so a 10-character name after stripping becomes 7 characters. An empty Name from a
            // failed lookup gives an empty ShortName.
            if(shortStr.Length > 7)
            {
                this.ShortName = shortStr.Remove(6, shortStr.Length - 6) + "…";
            }
            else
            {
                this.ShortName = shortStr;
            }
        }
    }
}
