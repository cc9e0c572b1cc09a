/*
 * Keeps the demon, demon-parts-evolution and weapon arrays taken from a ResLibrary response and
 * answers lookups on them by CN. UpdateFrom must run before any lookup, because each lookup passes
 * its array to Array.Find, which throws when the array is still null.
 * IsDemonPartsEvolutionRegister also consults the master data cache, so it mixes server data with
 * master data.
 */
using System;

using BRARIVEL;
using BRARIVEL.Net.Master;

namespace BRARIVEL
{
	public class LibraryData
	{
		public	LibraryData()
		{

		}

		public BRARIVEL.Net.ResLibrary.Demon[]					DEMON{ get; private set; }
		public BRARIVEL.Net.ResLibrary.DemonPartsEvolution[]	DEMON_PARTS_EVOLUTION { get; private set; }
		public BRARIVEL.Net.ResLibrary.Weapon[]					WEAPON{ get; private set; }
		
		/// <summary>
		/// Only non-null arrays replace what is stored, so a response that leaves a section out
		/// keeps the earlier array; the stored arrays are the same references as the response's.
		/// </summary>
		public void UpdateFrom( BRARIVEL.Net.ResLibrary data )
		{
		
			if( null != data.DEMON )
			{
				this.DEMON = data.DEMON;
			}

			if( null != data.DEMON_PARTS_EVOLUTION )
			{
				this.DEMON_PARTS_EVOLUTION = data.DEMON_PARTS_EVOLUTION;
			}

			if( null != data.WEAPON )
			{
				this.WEAPON = data.WEAPON;
			}

		}

		/// <summary>
		/// CNから悪魔の情報を探し出す
		/// </summary>
		public BRARIVEL.Net.ResLibrary.Demon GetDemonDataFromCN( int cn )
		{
	
			// Array.Find returns the first demon whose CN matches, or null when none does.
			BRARIVEL.Net.ResLibrary.Demon temp = System.Array.Find(this.DEMON,
			                               delegate(BRARIVEL.Net.ResLibrary.Demon i) {
				return i.CN == cn;
			});

			if( null == temp )
				return null;

			return temp;
	
		}

		/// <summary>
		/// 該当CNが進化マスターに存在しているか確認する
		/// </summary>
		public bool IsDemonPartsEvolutionRegister( int cn )
		{

			// パーツとCNが一致した時、進化として返す
			MstDemon.Parts rootCN = MasterDataManager.SharedInstance.Cache.DEMON.GetRootPartsDataFromCN( cn );
			// A CN that is the root of its own parts chain in the master cache counts as
			// registered even if DEMON_PARTS_EVOLUTION has no entry for it.
			if( rootCN.CN == cn )
			{
				return true;
			}

			if( null != GetDemonPartsEvolutionDataFromCN( cn ) )
				return true;

			return false;

		}

		// 指定したパーツデータを返す
		public BRARIVEL.Net.ResLibrary.DemonPartsEvolution GetDemonPartsEvolutionDataFromCN( int cn )
		{

			// Matches on DEMON_PARTS_CN and returns the first hit or null.
			BRARIVEL.Net.ResLibrary.DemonPartsEvolution temp = System.Array.Find(this.DEMON_PARTS_EVOLUTION,
			                                             delegate(BRARIVEL.Net.ResLibrary.DemonPartsEvolution i) {
				return i.DEMON_PARTS_CN == cn;
			});

			if( null == temp )
				return null;

			return temp;

		}

	}
}
