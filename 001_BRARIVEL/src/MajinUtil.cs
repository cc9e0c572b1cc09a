using UnityEngine;

/// <summary>
/// Shared conversion and display helpers for the creature screens.
/// </summary>
public class MajinUtil
{
	// マジンのパーツ
	public enum eMajinPart{
		/// <summary>
		/// These values start at the front leg, while eStatusMajinPart puts eBody at 0. Convert
		/// between them with the methods below, not with casts.
		/// </summary>
		eFrontLeg = 0,		// 前足
		eRearLeg,			// 後ろ足
		eLeg,				// 足
		eRightArm,			// 右腕
		eLeftArm,			// 左腕
		eWing,				// 羽
		// Names of the rearrange and reinforcement screens; parts the model lacks are -1 and match no box.
		LEG = eLeg, LEGS = eLeg, LEFTARM = eLeftArm, LWEAPONS = eLeftArm, RIGHTARM = eRightArm, RWEAPONS = eRightArm,
		WING = eWing, WINGS = eWing, BODY = -1, HEAD = -1, BOOSTER = -1,
	};
	
	// 装着ボタンのセットパターン
	public enum eSelectBtnSet{
		SET1 = 0,
		SET2,
		SET3,
	};
	
	// 状態の上げる、下げるを判定
	public enum eStatusArrow{
		UP = 0,
		DOWN,
		NONE,
	};
	
	// マジン状態
	public enum eStatusCapacity{
		LEVEL = 0,	// Lv
		COST,		// コスト
		RARITY,		// レアリティ
		HP,			// HP
		ATTACK,		// 功撃力
		WEIGHT,		// 重量
		ARMOR,		// 鎧
		IMMUNITY,	// 免疫
		NERVES,		// 神経
		EXCISE,		// 除去
		SPEED,		// 速度
		CORRECTING_AIMING,	// 照準
		COUNTER,			// 反撃
		ATTR_GREEN,	// 属性（緑）
		ATTR_FIRE,	// 属性（火）
		ATTR_SOIL,	// 属性（土）
		ATTR_GOLD,	// 属性（金）
		ATTR_WATER,	// 属性（水）
	};

	// マジン部品
	public enum eStatusMajinPart{
		eBody = 0,		// 胴
		eFrontLeg,		// 前足
		eRearLeg,		// 後ろ足
		eLeg,			// 足
		eRightArm,		// 右腕
		eLeftArm,		// 左腕
		eWing,			// 羽
		BODY = eBody, LEG = eLeg, LEFTARM = eLeftArm, RIGHTARM = eRightArm, WING = eWing, HEAD = -1, BOOSTER = -1,
	};

	// ステータスの種類（基本、組み換え情報, 合成素材）
	public enum eMajinData{
		COMPOUNT_MATERIAL = 2,
	};

	// マジン状態
	public enum eStatusPartCapacity{
		LEVEL = 0,	// Lv
		COST,		// コスト
		RARITY,		// レアリティ
		HP,			// HP
		WEIGHT,		// 重量
		ARMOR,		// 鎧
		IMMUNITY,	// 免疫
		NERVES,		// 神経
		EXCISE,		// 除去
		SPEED,		// 速度
		COUNTER,			// 反撃
		ATTACK,		// 功撃力
		ELEMENT_ATTACK,		// 属性攻撃
		RANGE,		// 射程
		CORRECTING_AIMING,	// 照準
	};
	
	/// <summary>
	/// The first object is shown and the second is hidden, so the argument order matters.
	/// </summary>
	public void ChangeActiveObj( GameObject active, GameObject disabled )
	{
		active.SetActive( true );
		disabled.SetActive( false );
	}
	
	// パーツタイプの変換
	public GameDefine.EMajinPart ConvertMajinPart( eMajinPart part )
	{
		switch( part )
		{
		case eMajinPart.eFrontLeg:
			return GameDefine.EMajinPart.eFrontFoot;
		case eMajinPart.eRearLeg:
			return GameDefine.EMajinPart.eHindFoot;
		case eMajinPart.eLeg:
			return GameDefine.EMajinPart.eLeg;
		case eMajinPart.eLeftArm:
			return GameDefine.EMajinPart.eLeftArm;
		case eMajinPart.eRightArm:
			return GameDefine.EMajinPart.eRightArm;
		case eMajinPart.eWing:
			return GameDefine.EMajinPart.eWing;
		default:
			// Any value not listed above maps to cNum.
			return GameDefine.EMajinPart.cNum;
		}
	}
	
	// マジンパーツステータス用パーツタイプの変換
	public eStatusMajinPart ConvertStatusMajinPart( GameDefine.EMajinPart part )
	{
		switch( part )
		{
		case GameDefine.EMajinPart.eBody:
			return eStatusMajinPart.eBody;
		case GameDefine.EMajinPart.eFrontFoot:
			return eStatusMajinPart.eFrontLeg;
		case GameDefine.EMajinPart.eHindFoot:
			return eStatusMajinPart.eRearLeg;
		case GameDefine.EMajinPart.eLeg:
			return eStatusMajinPart.eLeg;
		case GameDefine.EMajinPart.eRightArm:
			return eStatusMajinPart.eRightArm;
		case GameDefine.EMajinPart.eLeftArm:
			return eStatusMajinPart.eLeftArm;
		case GameDefine.EMajinPart.eWing:
			return eStatusMajinPart.eWing;
		default:
			// Unlisted values fall back to eBody.
			return eStatusMajinPart.eBody;
		}
	}
	
	// 変動値取得
	public string GetDispDiff( int diff )
	{
		// For example, 3 gives "(+3)", -2 gives "(-2)", and 0 gives an empty string.
		if( diff == 0 )
		{
			return string.Empty;
		}
		else if(  diff > 0 )
		{
			return "(+" + diff + ")";
		}
		else
		{
			return "(" + diff + ")";
		}
	}
	
}
