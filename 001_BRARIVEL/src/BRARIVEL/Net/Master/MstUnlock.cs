/*
 * Decides whether a CN's unlock conditions hold against cached quest progress and inventory.
 * Satisfy finds the Info entry with GetUnlock, then passes each of its six condition arrays
 * through SatisfyImpl, which evaluates every term with Check and folds the results into one flag.
 * Check reads NetworkManager.ResponseCache and BRARIVELApp.InventoryData, so the answer depends on
 * those being current when Satisfy runs.
 */
namespace BRARIVEL.Net.Master
{
	using System;


	public class MstUnlock : MasterDataMember
	{
		public string VER { get; set; }

		public MstUnlock.Info[] LIST { get; set; }

		/// <summary>
		/// Lowest cached quest CLEAR value that Check accepts.
		/// </summary>
		private static int CLEAR = 1;

		public MstUnlock.Info GetUnlock(int questNum)
		{
			foreach (MstUnlock.Info info in this.LIST) {
				if (info.CN == questNum) {
					return info;
				}
			}
			return null;
		}

		public bool Satisfy(int cn)
		{
			bool flag = true;
			MstUnlock.Info unlock = this.GetUnlock(cn);
			// No Info for cn means nothing to satisfy, so the answer is true.
			if (unlock == null) {
				return true;
			}
			// Info.OP 1 ANDs the categories and 2 ORs them, so the seed is false only for 2;
			// skipped empty categories mean an OP 2 entry with no terms gives false, an OP 1 entry
			// true.
			if (unlock.OP == 2) {
				flag = false;
			}
			this.SatisfyImpl(unlock.QUEST, unlock.OP, MstUnlock.EKind.QUEST, ref flag);
			this.SatisfyImpl(unlock.ITEM, unlock.OP, MstUnlock.EKind.ITEM, ref flag);
			this.SatisfyImpl(unlock.DEMON, unlock.OP, MstUnlock.EKind.DEMON, ref flag);
			this.SatisfyImpl(unlock.PARTS, unlock.OP, MstUnlock.EKind.PARTS, ref flag);
			this.SatisfyImpl(unlock.JUNK, unlock.OP, MstUnlock.EKind.JUNK, ref flag);
			this.SatisfyImpl(unlock.MATERIAL, unlock.OP, MstUnlock.EKind.MATERIAL, ref flag);
			return flag;
		}

		private void SatisfyImpl(MstUnlock.Terms[] terms, int op, MstUnlock.EKind k, ref bool res)
		{
			if ((terms != null) && (terms.Length != 0)) {
				// Terms fold strictly left to right with no precedence: the first seeds the result
				// and its own OP is ignored; later terms AND in on OP 1, OR in on OP 2, else are
				// skipped. For A, B(OP 2), C(OP 1) the result is (A or B) and C, and Check runs
				// for every term.
				bool flag = this.Check(terms [0].CN, k, 0);
				for (int i = 1; i < terms.Length; i++) {
					if (terms [i].OP == 1) {
						flag &= this.Check(terms [i].CN, k, 0);
					} else if (terms [i].OP == 2) {
						flag |= this.Check(terms [i].CN, k, 0);
					}
				}
				if (op == 1) {
					res &= flag;
				} else if (op == 2) {
					res |= flag;
				}
			}
		}

		/// <summary>
		/// Same folding as the Terms overload, but each term's COUNT is passed so ITEM checks can
		/// require a minimum quantity.
		/// </summary>
		private void SatisfyImpl(MstUnlock.TermsItem[] terms, int op, MstUnlock.EKind k, ref bool res)
		{
			if ((terms != null) && (terms.Length != 0)) {
				bool flag = this.Check(terms [0].CN, k, terms [0].COUNT);
				for (int i = 1; i < terms.Length; i++) {
					if (terms [i].OP == 1) {
						flag &= this.Check(terms [i].CN, k, terms [i].COUNT);
					} else if (terms [i].OP == 2) {
						flag |= this.Check(terms [i].CN, k, terms [i].COUNT);
					}
				}
				if (op == 1) {
					res &= flag;
				} else if (op == 2) {
					res |= flag;
				}
			}
		}

		/// <summary>
		/// A quest passes when cached with CLEAR of at least CLEAR, an item when held with Count of
		/// at least count; demons, parts, junk and materials pass on presence alone, ignoring
		/// count. A null source list, or any other kind, gives false.
		/// </summary>
		private bool Check(int cn, MstUnlock.EKind k, int count = 0)
		{
			switch (k) {
			case MstUnlock.EKind.QUEST:
				if (NetworkManager.ResponseCache.QUEST.LIST != null) {
					ResQuest.Quest quest = Array.Find<ResQuest.Quest>(NetworkManager.ResponseCache.QUEST.LIST, (ResQuest.Quest q) => {
						return q.CN == cn && q.CLEAR >= MstUnlock.CLEAR;
					});
					return quest != null;
				}
				break;

			case MstUnlock.EKind.ITEM:
				if (BRARIVELApp.InventoryData.ItemList != null) {
					var item = BRARIVELApp.InventoryData.ItemList.Find((ItemData q) => {
						return q.CN == cn && q.Count >= count;
					});
					return item != null;
				}
				break;

			case MstUnlock.EKind.DEMON:
				if (BRARIVELApp.InventoryData.DemonList != null) {
					var demon = BRARIVELApp.InventoryData.DemonList.Find((DemonData q) => {
						return q.CN == cn;
					});
					return demon != null;
				}
				break;

			case MstUnlock.EKind.PARTS:
				if (BRARIVELApp.InventoryData.DemonPartsList != null) {
					var parts = BRARIVELApp.InventoryData.DemonPartsList.Find((DemonPartsData q) => {
						return q.CN == cn;
					});
					return parts != null;
				}
				break;

			case MstUnlock.EKind.JUNK:
				if (BRARIVELApp.InventoryData.JunkList != null) {
					var junk = BRARIVELApp.InventoryData.JunkList.Find((JunkData q) => {
						return q.CN == cn;
					});
					return junk != null;
				}
				break;

			case MstUnlock.EKind.MATERIAL:
				if (BRARIVELApp.InventoryData.MaterialList != null) {
					var material = BRARIVELApp.InventoryData.MaterialList.Find((MaterialData q) => {
						return q.CN == cn;
					});
					return material != null;
				}
				break;
			}
			return false;
		}

		public class Info
		{
			public int CN { get; set; }

			public int OP { get; set; }

			public MstUnlock.Terms[] QUEST { get; set; }

			public MstUnlock.TermsItem[] ITEM { get; set; }

			public MstUnlock.Terms[] DEMON { get; set; }

			public MstUnlock.Terms[] PARTS { get; set; }

			public MstUnlock.Terms[] JUNK { get; set; }

			public MstUnlock.Terms[] MATERIAL { get; set; }
		}

		public class Terms
		{
			public int CN { get; set; }

			public int OP { get; set; }
		}

		public class TermsItem
		{
			public int CN { get; set; }

			public int COUNT { get; set; }

			public int OP { get; set; }
		}

		private enum EKind
		{
			QUEST,
			ITEM,
			DEMON,
			PARTS,
			JUNK,
			MATERIAL
		}
	}
}
