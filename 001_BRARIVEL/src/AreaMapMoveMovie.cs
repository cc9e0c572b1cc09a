/*
 * Plays the area-move train animation. Awake hides both the arrival and departure objects. Init
 * then picks a train type from the location master data, activates the matching object, and gives
 * it a callback that forwards to the caller's onFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL.Net.Master;

public class AreaMapMoveMovie : MonoBehaviour
{
    public GameObject m_InAnimation = null;
    public GameObject m_OutAnimation = null;

    private AreaMapMoveMovieParts.ETrainType m_TrainType;

    private System.Action m_onFinish;

    void Awake()
    {
        m_InAnimation.SetActive(false);
        m_OutAnimation.SetActive(false);
    }

    /// <summary>
    /// 初期化、アニメーション再生
    /// </summary>
    public void Init(bool inAnim, System.Action onFinish)
    {
        m_onFinish = onFinish;
 
        // Arrival looks up the current AreaID, and departure the pending NextAreaID. In both cases
        // the first location entry with that CN and TYPE 101 or 102 sets the train type.
        if(inAnim == true)
        {
            //路線アニメタイプ決定
			MstLocation locationData = MasterDataManager.SharedInstance.Cache.LOCATION;
			if(locationData != null)
			{
				if(locationData.LIST != null)
				{
					// With no matching entry or no master data, m_TrainType keeps its previous
					// value, which is the enum's zero value on a new instance.
					foreach(MstLocation.List data in locationData.LIST)
					{
						if(data.TYPE == 101)
						{
							if(data.CN == GameStateManager.Mission.AreaID)
							{
								m_TrainType = AreaMapMoveMovieParts.ETrainType.eTeito;
								break;
							}
						}
						else if(data.TYPE == 102)
						{
							if(data.CN == GameStateManager.Mission.AreaID)
							{
								m_TrainType = AreaMapMoveMovieParts.ETrainType.eMansyu;
								break;
							}
						}
					}
				}
			}

            PlayAnimation(m_InAnimation);
        }
        else
        {
            //路線アニメタイプ決定
			MstLocation locationData = MasterDataManager.SharedInstance.Cache.LOCATION;
			if(locationData != null)
			{
				if(locationData.LIST != null)
				{
					foreach(MstLocation.List data in locationData.LIST)
					{
						if(data.TYPE == 101)
						{
							if(data.CN == GameStateManager.Mission.NextAreaID)
							{
								m_TrainType = AreaMapMoveMovieParts.ETrainType.eTeito;
								break;
							}
						}
						else if(data.TYPE == 102)
						{
							if(data.CN == GameStateManager.Mission.NextAreaID)
							{
								m_TrainType = AreaMapMoveMovieParts.ETrainType.eMansyu;
								break;
							}
						}
					}
				}
			}

            PlayAnimation(m_OutAnimation);
        }
    }

    private void PlayAnimation(GameObject obj)
    {
        obj.SetActive(true);
        
        //初期化
        AreaMapMoveMovieParts parts = obj.GetComponent<AreaMapMoveMovieParts>();
        // Without an AreaMapMoveMovieParts on the object, the animation object is shown but
        // onFinish is never called.
        if (parts != null)
        {
            parts.Init(m_TrainType, () =>
                {
                    //コールバック
                    if (m_onFinish != null)
                    {
                        m_onFinish();
                    }
                });
        }	
    }
}
