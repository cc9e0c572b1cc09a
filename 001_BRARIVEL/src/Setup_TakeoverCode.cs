/*
 * Runs the data-transfer dialog. Init shows the player's SearchCode, binds the back and input
 * buttons, and hides the output window when setupFlag is false. The input button sends the typed
 * code in a transfer request with input locked. On success the scene changes to "reboot", and on
 * failure the dialog stays open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;

/// @file Setup_TakeoverCode.cs
/// @brief データ引継ぎクラス
///  
/// データ引継ぎクラス
/// 
/// @date 2015/5/16

public class Setup_TakeoverCode : UIBase
{
    /// <summary>
    /// プレイヤー引継ぎ処理の初期化を行います
    /// </summary>
    /// <param name="setupFlag">セットアップフラグ</param>
	public void Init(bool setupFlag = true)
	{
		EventDelegate.Set(GetScript<UIButton>("Btn_back").onClick, DidTapBack);
		EventDelegate.Set(GetScript<UIButton>("window_input_set/Btn_input").onClick, DidTapInput);
		GetScript<UILabel>("Label_input").text = BRARIVELApp.UserData.SearchCode;

		// The default setupFlag of true shows the window and its two children, and false hides all
		// three.
		GetScript<Transform>("window_output_set/Lab_code_txt").gameObject.SetActive(setupFlag);
		GetScript<Transform>("window_output_set/Btn_input").gameObject.SetActive(setupFlag);
		GetScript<Transform>("window_output_set").gameObject.SetActive(setupFlag);
	}

    /// <summary>
    /// 引継ぎ用パスコードの入力するボタンを押される処理
    /// </summary>
	private void DidTapInput()
	{
		StartCoroutine(Transfer(GetScript<UIInput>("Lab_code_txt").value));
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}
    /// <summary>
    /// 引継ぎ確認画面に遷移
    /// </summary>
    /// <param name="input">送信する文字列</param>
    /// <returns></returns>
	private IEnumerator Transfer(string input)
	{
		LockInputManager.SharedInstance.IsLock = true;
		IEnumerator coroutine = APIHelper.ReqUserTransfer(input);
		yield return StartCoroutine(coroutine);
		LockInputManager.SharedInstance.IsLock = false;
		// A failed request leaves the player on this dialog. Only a success leaves for the
		// "reboot" scene.
		if ((bool)coroutine.Current != true)
		{
			yield break;
		}
		Scenes.Change("reboot");
	}

    /// <summary>
    /// 設定画面に戻る
    /// </summary>
	private void DidTapBack()
	{
        Destroy(this.gameObject);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
}
