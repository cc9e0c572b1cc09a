/*
 * Plays the majin parts-swap animation on a 2D UI layer. Init starts a coroutine that shows the
 * base model, then zooms and moves the camera. SetParts checks that both the old and new part
 * models exist, and PlayImpl then instantiates a composition prefab and parents the two part
 * models under its attach and detach nodes. The camera is restored and didEnd is called after 4 s.
 * PlayImpl keeps input locked and destroys the whole screen object after its own 5 s wait, so
 * didEnd fires about a second before teardown.
 */
using UnityEngine;
using System.Collections;
using static GameDefine;

public class MajinEvolution_Screen_Play : UIBase
{
    /// <summary>
    // データ
    /// </summary>
    //================================================================================

    private GameObject m_textureBoadObj;
    /// <summary>
    /// Holds the camera's local position from before the zoom, so EffectEnd can put it back.
    /// </summary>
    private Vector3 m_cameraPos;

    private GameObject m_base;
    private string m_disusedPartsName;
    private MajinParts m_attach;
    private MajinParts m_detach;
    /// <summary>
    /// Set by the first instance to run Awake; later instances destroy themselves.
    /// </summary>
    public static MajinEvolution_Screen_Play SharedInstance;
    /// <summary>
    /// メソッド
    /// </summary>
    //================================================================================
    public MajinEvolution_Screen_Play()
    {
    }

    public void Init( Majin baseMajin, MajinParts attachParts, System.Action didEnd)
    {
        StartCoroutine(PlayEffectProc(baseMajin, attachParts, didEnd));
    }
    /// <summary>
    /// The timeline is: base model plus sound, a 2.1 s wait, the zoom, a 0.5 s wait, the camera
    /// move, the part check and swap animation, a second sound, a 4 s wait, then the camera restore
    /// and didEnd.
    /// </summary>
    private IEnumerator PlayEffectProc(Majin baseMajin, MajinParts attachParts, System.Action didEnd)
    {
        MajinModelCtrl modelCtrl1 = this.GetScript<MajinModelCtrl>("PartsCtrl");
        modelCtrl1.PlayMajinParts(baseMajin, "2DUI");

        //========================================================
        // サウンド
        Sound_Manager.SE.PlaySE(ESEKind.eEXP_UP, false, 0.0f);
        //========================================================

        yield return new WaitForSeconds(2.1f - 0);

        InitializeCamera();

        yield return new WaitForSeconds(0.5f);

        InitializeEffect();

        // The joint is taken from the base model's composition joint for the attached part's slot
        // and becomes the parent for the composition prefab.
        Transform target = modelCtrl1.GetCompositionJoint(attachParts.Part);

        // The swap animation runs only when SetParts passes. The sounds, camera moves and didEnd
        // still run when it fails.
        bool ret = SetParts( attachParts, baseMajin.GetMajinPart(attachParts.Part), target.gameObject );
        if (ret == true)
        {
            PlayAnim(modelCtrl1);
        }

        //========================================================
        // サウンド
        Sound_Manager.SE.PlaySE(ESEKind.eOWN_PHASE, false, 0.0f);
        //========================================================

        yield return new WaitForSeconds(4.0f);

        EffectEnd();

        didEnd.Invoke();
    }

    /// <summary>
    /// Saves the camera position before anything moves it, then tweens the orthographic size to
    /// 0.55 over 0.4 s.
    /// </summary>
    private void InitializeCamera()
    {
        //カメラ設定
        UICamera camara = this.GetScript<UICamera>("Camera");
        m_cameraPos = camara.transform.localPosition;
        TweenOrthoSize.Begin(camara.gameObject, 0.4f, 0.55f);
    }

    private void InitializeEffect()
    {
        UICamera camara = this.GetScript<UICamera>("Camera");
        // Keeps the saved z and puts the camera at x 0, y 40.
        camara.transform.localPosition = new Vector3(0, 40.0f, m_cameraPos.z);
    }

    private void EffectEnd()
    {
        UICamera camara = this.GetScript<UICamera>("Camera");
        // Undoes both InitializeCamera and InitializeEffect: it restores the saved position and
        // tweens the size back to 1.0.
        camara.transform.localPosition = m_cameraPos;
        TweenOrthoSize.Begin(camara.gameObject, 0.4f, 1.0f);
    }


    /// <summary>
    /// Stores the parent and both parts in fields, because the PlayImpl coroutine reads them later.
    /// It returns true only when type and part slot match and a model resource loads for both.
    /// </summary>
    private bool SetParts( MajinParts atatchParts, MajinParts detachParts, GameObject b)
    {
        m_base     = b;
        m_attach   = atatchParts;
        m_detach   = detachParts;

        if (m_attach.Type != m_detach.Type || m_attach.Part != m_detach.Part )
        {
            return false;
        }
        if (!CheckParts(m_detach))
        {
            return false;
        }
        if (!CheckParts(m_attach))
        {
            return false;
        }

        return true;
    }

    void PlayAnim(MajinPartsCtrl ctrl)
    {
        // The coroutine is started by its name string, so renaming PlayImpl means updating this
        // string too.
        StartCoroutine("PlayImpl");
    }

    IEnumerator PlayImpl()
    {
        // Input stays locked for the whole 5 s animation and is released only after the objects
        // are destroyed.
        LockInputManager.SharedInstance.IsLock = true;

        GameObject obj            = null;
        GameObject attachObj      = null;
        GameObject detattachObj   = null;
        bool       isLeg          = false;

        // Each majin type picks a composition prefab for the part slot and places the new and old
        // part models under its attach_parts_node and detach_parts_node.
        if (m_attach.Type == GameDefine.EMajinType.eHumanoid)
        {
            bool isLeft  = (m_attach.Part == GameDefine.EMajinPart.eLeftArm);
            bool isRight = (m_attach.Part == GameDefine.EMajinPart.eRightArm);
                 isLeg   = (m_attach.Part == GameDefine.EMajinPart.eLeg);
            
            if (isLeft) { obj = InstantiatePrefab(m_base, "majin_composition_hum_L_arm"); }
            else if (isRight) { obj = InstantiatePrefab(m_base, "majin_composition_hum_R_arm"); }
            else if (isLeg) { obj = InstantiatePrefab(m_base, "majin_composition_hum_leg"); }

            // The added UIBase is used only to look up the prefab's named child nodes with
            // GetScript.
            var ui = obj.AddComponent<UIBase>();

            attachObj = GetPartsModel(m_attach);

            var rft = obj.AddComponent<RenderFrontThanNGUI>();
                rft.isChild = true; //子
                rft.rQueue = 1000;  //NGUI以前で描画

            var target = ui.GetScript<Transform>("attach_parts_node");
            // Each model is moved to the local position of the first Animation found under its
            // node, inactive ones included.
            var anims = target.GetComponentsInChildren<Animation>(true);

            attachObj.transform.parent = target;
            attachObj.transform.localPosition = anims[0].transform.localPosition;

            // Only BookId 9 and 7 are tipped -90° about X; every other id, 1 included, keeps zero
            // rotation.
            if (m_attach.BookId == 1)
            {
                attachObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else if (m_attach.BookId == 9 || m_attach.BookId == 7)
            {
                attachObj.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            }
            else
            {
                attachObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            attachObj.transform.localScale = Vector3.one;

            detattachObj = GetPartsModel(m_detach);

            // This name is later matched against the children of PartsCtrl to hide the part being
            // replaced.
            m_disusedPartsName = detattachObj.name;

            target = ui.GetScript<Transform>("detach_parts_node");
            anims = target.GetComponentsInChildren<Animation>(true);

            detattachObj.transform.parent = target;
            detattachObj.transform.localPosition = anims[0].transform.localPosition;

            // For BookId 1, any object under this screen named majin_001_hum_L_arm_weapon is
            // destroyed and the old part keeps zero rotation. Every other id is tipped -90° about
            // X.
            if (m_detach.BookId == 1)
            {
                foreach (Transform tr in this.GetComponentsInChildren<Transform>())
                {
                    if (tr.gameObject.name.Equals("majin_001_hum_L_arm_weapon"))
                    {
                        Destroy(tr.gameObject);
                    }
                }
                detattachObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                detattachObj.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            }
            detattachObj.transform.localScale = Vector3.one;
        }
        else if (m_attach.Type == GameDefine.EMajinType.e4Legged)
        {
            bool isFront = (m_attach.Part == GameDefine.EMajinPart.eFrontFoot);
            bool isHind = (m_attach.Part == GameDefine.EMajinPart.eHindFoot);

            if (isFront) { obj = InstantiatePrefab(m_base, "majin_composition_dog_F_leg"); }
            else if (isHind) { obj = InstantiatePrefab(m_base, "majin_composition_dog_B_leg"); }

            var ui = obj.AddComponent<UIBase>();

            attachObj = GetPartsModel(m_attach);

            var rft = obj.AddComponent<RenderFrontThanNGUI>();
                rft.isChild = true; //子
                rft.rQueue = 1000;  //NGUI以前で描画

            var target = ui.GetScript<Transform>("attach_parts_node");

            attachObj.transform.parent = target;
            attachObj.transform.localPosition = Vector3.zero;
            attachObj.transform.localScale = Vector3.one;

            detattachObj = GetPartsModel(m_detach);
            m_disusedPartsName = detattachObj.name;

            target = ui.GetScript<Transform>("detach_parts_node");

            detattachObj.transform.parent = target;
            detattachObj.transform.localPosition = Vector3.zero;
            detattachObj.transform.localScale = Vector3.one;
        }
        else if (m_attach.Type == GameDefine.EMajinType.eWinged)
        {
            bool isWing  = (m_attach.Part == GameDefine.EMajinPart.eWing);
            bool isLeft  = (m_attach.Part == GameDefine.EMajinPart.eLeftArm);
            bool isRight = (m_attach.Part == GameDefine.EMajinPart.eRightArm);
                 isLeg   = (m_attach.Part == GameDefine.EMajinPart.eLeg);

            if (isWing)       { obj = InstantiatePrefab(m_base, "majin_composition_flight_wing"); }
            else if (isLeft)  { obj = InstantiatePrefab(m_base, "majin_composition_flight_L_arm"); }
            else if (isRight) { obj = InstantiatePrefab(m_base, "majin_composition_flight_R_arm"); }
            else if (isLeg)   { obj = InstantiatePrefab(m_base, "majin_composition_flight_leg"); }

            // Particle sizes and speeds in the winged prefab are shrunk before use; the other two
            // types skip this.
            SetEffectInfo(obj.transform);

            var ui = obj.AddComponent<UIBase>();

            attachObj = GetPartsModel(m_attach);

            var rft = obj.AddComponent<RenderFrontThanNGUI>();
                rft.isChild = true; //子
                rft.rQueue = 1000;	//NGUI以前で描画

            var target = ui.GetScript<Transform>("attach_parts_node");
            var anims = target.GetComponentsInChildren<Animation>(true);

            attachObj.transform.parent = target;
            attachObj.transform.localPosition = anims[0].transform.localPosition;
            // Winged parts copy the rotation of the first Animation as well as its position.
            attachObj.transform.localRotation = anims[0].transform.localRotation;
            attachObj.transform.localScale = Vector3.one;

            detattachObj = GetPartsModel(m_detach);
            m_disusedPartsName = detattachObj.name;

            target = ui.GetScript<Transform>("detach_parts_node");
            anims = target.GetComponentsInChildren<Animation>(true);

            detattachObj.transform.parent = target;
            detattachObj.transform.localPosition = anims[0].transform.localPosition;
            detattachObj.transform.localRotation = anims[0].transform.localRotation;
            detattachObj.transform.localScale = Vector3.one;
        }

        //オブジェクト生成
        if (obj != null)
        {
            // Moves the prefab and every descendant onto the 2DUI layer, the same layer the base
            // model was played on.
            GameObjectUtil.SetLayerRecursively(obj, LayerMask.NameToLayer("2DUI"));

            //入れ替えるテクスチャを隠す
            foreach (Transform parts in this.GetScript<MajinModelCtrl>("PartsCtrl").transform)
            {
                if (parts.gameObject.name == m_disusedPartsName)
                {
                    // A leg part is not deactivated. Its child objects are moved to the BG layer
                    // instead, and the parent object stays active.
                    if (isLeg)
                    {
                        //テクスチャがねっくになってるので
                        foreach( Transform tex in parts.gameObject.transform )
                        { 
                            tex.gameObject.layer = LayerMask.NameToLayer("BG");
                        }
                    }
                    else
                    {
                        parts.gameObject.SetActive(false);

                    }
                }
            }
        }

        // The composition plays for a fixed 5 s before cleanup, with no check for the animation's
        // real length.
        yield return new WaitForSeconds(5.0f);

        //削除
        if (obj != null)
        {
            Destroy(obj);
        }
        if (attachObj != null)
        {
            Destroy(attachObj);
        }
        if (detattachObj != null)
        {
            Destroy(detattachObj);
        }

        LockInputManager.SharedInstance.IsLock = false;

        // Destroying the screen object also ends this component, so no further effect can run on
        // it.
        Destroy(gameObject);
    }

    /// <summary>
    /// Loads by BookId, type and part slot; a null resource means that part has no model.
    /// </summary>
    private bool CheckParts(MajinParts parts)
    {
        Object resource = ModelPartsResource.LoadResource(parts.BookId, (int)parts.Type, (int)parts.Part);
        if( resource != null )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a new instance of the loaded model, or null when no resource exists for that id,
    /// type and slot.
    /// </summary>
    private GameObject GetPartsModel(MajinParts parts)
    {
        Object resource = ModelPartsResource.LoadResource(parts.BookId, (int)parts.Type, (int)parts.Part);
        if (resource != null)
        {
            return Instantiate(resource) as GameObject;
        }

        return null;
    }


    /// <summary>
    /// Walks the node and all its descendants and divides each ParticleSystem's start size and
    /// speed by 320, so a start size of 32 becomes 0.1.
    /// </summary>
    private void SetEffectInfo(Transform trParent)
    {
        if (null == trParent) { return; }

        ParticleSystem pParticle = trParent.gameObject.GetComponent<ParticleSystem>();
        if (pParticle)
        {
            pParticle.startSize     /= 320.0f;
            pParticle.startSpeed    /= 320.0f;
        }

        foreach (Transform trChild in trParent)
        {
            SetEffectInfo(trChild);
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    //================================================================================
    void Awake()
    {
        // The first instance wins. A later one destroys its own object and leaves SharedInstance
        // unchanged.
        if (SharedInstance != null)
        {
            Destroy(gameObject);
            return;
        }

        SharedInstance = this;
    }

}
