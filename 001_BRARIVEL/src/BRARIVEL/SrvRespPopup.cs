/*
 * Shows a popup message requested by the server, with one or more buttons. Awake disables back-key
 * handling and opens an input-unlock block, and OnDestroy reverses both, so the popup's lifetime
 * brackets that state. Init fills the label and sets up the first button template it finds,
 * cloning it for any further buttons. A tap on any button destroys the popup and then forwards
 * that button's data to the caller's delegate.
 */
using UnityEngine;
using System;

namespace BRARIVEL {
namespace Net {
	/// <summary>
	/// サーバーから受け取ったポップアップ表示要求に応じて
	/// ネット切断再接続等ボタン押下で処理を行うUIプレハブのスクリプト
	/// </summary>
	public class ServerResponsePopup : MonoBehaviour
	{
		[SerializeField] private UIGrid buttonRoot;
		[SerializeField] private UILabel messageLabel;
		
		public ServerResponsePopup()
		{
		}
		
		void OnDestroy()
		{
			LockInputManager.SharedInstance.UnlockBlockEnd();
			BackkeyManager.IsEnabled = true;
		}
		
		void Awake()
		{
			BackkeyManager.IsEnabled = false;
			LockInputManager.SharedInstance.UnlockBlockBegin();
		}
		
		public void Init( ResPopup.Info popupInfo , System.Action<ResPopup.Button> onTapDelegate )
		{	
			SrvRespPopupButton firstButton = null;
			
			// ボタン処理
			System.Action<ResPopup.Button> onTapButton = (ResPopup.Button btn) => {
				
				// Unity defers Destroy to the end of the frame, so the delegate below still runs
				// while this object is intact.
				GameObject.Destroy(this.gameObject);
				
				if(onTapDelegate != null) {
					onTapDelegate(btn);
				}
			};
			
			// 雛形を作成
			if(buttonRoot != null) firstButton = buttonRoot.GetComponentInChildren<SrvRespPopupButton>();
			
			// Falls back to searching the whole popup when buttonRoot is unassigned or holds no
			// button template.
			if(firstButton == null) {
				firstButton = this.GetComponentInChildren<SrvRespPopupButton>();
			}
			
			if(firstButton != null)
			{
				if(popupInfo.BUTTON == null)
				{
					// When the server sends no BUTTON array, a single localized close button is
					// shown.
					firstButton.Init("Btn_00", new ResPopup.Button(Localization.Get("NET_ERR_BUTTON_CLOSE"), NetSysDefine.ClosingAction.DISP, String.Empty), onTapButton);
				}
				else
				{
					// 0を初期化
					firstButton.Init("Btn_00", popupInfo.BUTTON[0], onTapButton);
					
					// ボタン数増やす
					for(int buttonIndex = 1; buttonIndex < popupInfo.BUTTON.Length; ++buttonIndex)
					{
						var button = GameObject.Instantiate(firstButton.gameObject);
						// Names use two-digit numbering, so the button at index 2 becomes Btn_02.
						button.GetComponent<SrvRespPopupButton>().Init("Btn_" + buttonIndex.ToString("00"),
						                                               popupInfo.BUTTON[buttonIndex],
						                                               onTapButton);
						button.transform.SetParentWithKeepPosRotScale(buttonRoot.transform);
					}
					
					// Two buttons get 300-unit cells and three get 250; any other count keeps the
					// grid's configured width.
					if(popupInfo.BUTTON.Length == 2) {
						buttonRoot.cellWidth = 300;
					} else if(popupInfo.BUTTON.Length == 3) {
						buttonRoot.cellWidth = 250;
					}
					
					buttonRoot.repositionNow = true;
				}
			}
			
			messageLabel.text = popupInfo.MESSAGE;
		}
	}

    public class SrvRespPopupButton : MonoBehaviour
    {
        ResPopup.Button buttonInfo;
        Action<ResPopup.Button> onTapDelegate;

        public void Init(string name, ResPopup.Button button, Action<ResPopup.Button> onTapDelegate) 
        {
            this.gameObject.name = name;
            this.buttonInfo = button;
            this.onTapDelegate = onTapDelegate;

            var btn = this.GetComponentInChildren<UIButton>();
            EventDelegate.Add(btn.onClick, OnTap);
            var label = this.gameObject.GetComponentInChildren<UILabel>();
            if(label != null)
            {
                label.text = button.NAME;
            }
        }

        void OnTap()
        {
            if(onTapDelegate != null)
                onTapDelegate(this.buttonInfo);
        }
    }
}}
