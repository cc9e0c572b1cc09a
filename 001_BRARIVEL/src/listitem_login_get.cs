/*
 * Shows one login bonus reward, built from a Normal, Complete or Extra entry by three matching
 * Init overloads. Each Init stops the anime animation and, when the entry and its CONTAINER are
 * present, fills the rarity frame, count and icon from a RewardData. Play then runs the animation
 * forward and calls back when it finishes; SetClose shows sprite_already.
 */
using UnityEngine;
using System;

public class listitem_login_get : UIBase
{
    public listitem_login_get() { }

    public void Init(BRARIVEL.Net.ResLoginbonus.Normal nor)
    {
        // Disabling the animation and its autoplay keeps the cell still until Play.
        GetScript<Animation>("anime").enabled = false;
        GetScript<Animation>("anime").playAutomatically = false;

        // A null entry or CONTAINER leaves the frame, count and icon unset.
        if (nor != null && nor.CONTAINER != null)
        {
            RewardData data = new RewardData(nor);
            GetScript<UISprite>("sprite_Rarity").spriteName = data.AssetFrameTxtName;
            GetScript<UILabel>("PGM_lab_number").text = data.Count.ToString();
            GetScript<CommonIcon>("CommonIcon").GetComponent<CommonIcon>().Init(data);
        }
    }

    public void Init(BRARIVEL.Net.ResLoginbonus.Complete nor)
    {
        GetScript<Animation>("anime").enabled = false;
        GetScript<Animation>("anime").playAutomatically = false;

        if (nor != null && nor.CONTAINER != null)
        {
            RewardData data = new RewardData(nor);
            GetScript<UISprite>("sprite_Rarity").spriteName = data.AssetFrameTxtName;
            GetScript<UILabel>("PGM_lab_number").text = data.Count.ToString();
            GetScript<CommonIcon>("CommonIcon").GetComponent<CommonIcon>().Init(data);
        }
    }

    public void Init(BRARIVEL.Net.ResLoginbonus.Extra nor)
    {
        GetScript<Animation>("anime").enabled = false;
        GetScript<Animation>("anime").playAutomatically = false;

        if (nor != null && nor.CONTAINER != null)
        {
            RewardData data = new RewardData(nor);
            GetScript<UISprite>("sprite_Rarity").spriteName = data.AssetFrameTxtName;
            GetScript<UILabel>("PGM_lab_number").text = data.Count.ToString();
            GetScript<CommonIcon>("CommonIcon").GetComponent<CommonIcon>().Init(data);
        }
    }

    public void Play(Action act)
    {
        // The animation is re-enabled here because Init disabled it.
        GetScript<Animation>("anime").enabled = true;

        var anim = ActiveAnimation.Play(GetScript<Animation>("anime"), AnimationOrTween.Direction.Forward);

        // When ActiveAnimation.Play returns null, act is never called.
        if (anim != null)
        {
            EventDelegate.Set(anim.onFinished, () => { act(); });
        }

    }


    public void SetOpen()
    {
    }

    public void SetClose()
    {
        GetScript<Animation>("anime").enabled = false;
        GetScript<Transform>("sprite_already").gameObject.SetActive(true);
    }
}
