/*
 * Acts as the adventure UI's hub, holding the talk window, log window, clock, back texture, icon
 * root, UI camera and several prefabs; many public methods pass straight through to those
 * components. It also builds some objects itself. It places NPC icons under m_iconRoot at a UI
 * camera position, keeps one place banner at a time in m_place, and creates chapter start and end
 * panels under m_baseRoot. It also runs a fade overlay through a TweenAlpha. Opening the log hides
 * the talk window and closing it shows the window again; Start hooks the log's close button to
 * that closing step. Script commands reach it through Manager.m_UIMng.
 */
using UnityEngine;

namespace Adv2 {
    /// <summary>
    /// 阘绊蛄
    /// </summary>
    /// <remarks>
    /// 鍨帹n练なV。
    /// </remarks>
    public class AdvUIManager : MonoBehaviour
    {
        public AdvTalkWindow m_TalkWindow;			                // 輒呵咰帴南籿喟盒
        public AdvLogManager m_logWindow;					        // 輧ヵ鉢磬秭籿喟盒

        public AdvClock m_clock;
        /// <summary>
        /// At most one place banner exists; a non-null value means one is open or still closing.
        /// </summary>
        private AdvPlace m_place;

        public AdvBackTexture m_backTexture;		                // BackTexture

        public GameObject m_iconRoot;
        public GameObject m_iconPrefab;
        public GameObject m_iconEnemyPrefab;
        public Camera m_uiCamera;
        public GameObject m_toonBack;		                        // toon
        /// <summary>
        /// 8 ソフ赾 UI じる癬惦
        /// </summary>
        public GameObject m_FadeLay;

        public GameObject m_baseRoot;
        
        public GameObject m_prfPlace;
        public GameObject m_prfChapter;
        public GameObject m_prfEndChapter;

        //斆閉瑞ゾ
        public AdvMenu m_advMenu;

        /// <summary>
        /// This is an inspector toggle: setting it to true while playing runs a single fade from
        /// alpha 1 to 0 over one second, then resets the toggle.
        /// </summary>
        [SerializeField] private bool m_dbgCreateFade = false;

        //========================================================================//
        // ＾硈
        private void Start() {
            // Registered here so that the log's own close button also brings the talk window back.
            AddTapLogCloseBtnEvent(CloseLogWindow);

            // 释竟
            m_TalkWindow.gameObject.SetActive(true);
            m_logWindow.gameObject.SetActive(false);
        }

        private void Update() {
            if (m_dbgCreateFade) {
                m_dbgCreateFade = false;
                FadeLayUI(1f, 0f, 1f);
            }
        }

        /// <summary>
        /// npc憉曛 UI 膘抗 icon 瑕计猶
        /// </summary>
        /// <param name="npc">npc憉曛</param>
        /// <param name="isEnemy">琌絅 icon 瑕计猶</param>
        /// <param name="pos">摸ゅ旑瞀</param>
        /// <returns></returns>
        public AdvIcon CreateIcon(GameObject npc, Vector3 pos, bool isEnemy = false) {
            //微 icon
            GameObject icon = Instantiate(isEnemy ? m_iconEnemyPrefab : m_iconPrefab) as GameObject;
            // The prefab's scale is saved and put back after parenting, because assigning
            // transform.parent keeps the world scale, which would otherwise change the local scale
            // under the root.
            Vector3 scale = icon.transform.localScale;
            //置肌猶
            icon.transform.parent = m_iconRoot.transform;
            icon.transform.localScale = scale;
            // This is a world position, worked out from a viewport position.
            icon.transform.position = GetPositionOnUICamera(pos, isEnemy);

            AdvIcon advIcon = icon.GetComponent<AdvIcon>();
            // npc must carry an AdvNpc component, which the icon keeps as its owner.
            advIcon.Npc = npc.GetComponent<AdvNpc>();

            return advIcon;
        }

        /// <summary>
        /// npc 憉曛 icon 矴
        /// </summary>
        public void ClearIcon() {
            //icon 矴
            foreach (Transform child in m_iconRoot.transform) {
                if (child.gameObject != null) {
					// Destroy takes effect at the end of the frame, so the loop can keep walking
					// the children it is removing.
					Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// 狦癬ノ : icon Werewolf 苳衡(岈 UI camera) 弄猶
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="isEnemy"></param>
        /// <returns></returns>
        public Vector3 GetPositionOnUICamera(Vector3 pos, bool isEnemy) {
            // A depth of 2 places the point 2 units in front of the UI camera, with x and y read
            // as viewport coordinates from 0 to 1. Enemy icons are then lifted 0.25 in world Y,
            // and other icons 0.15.
            pos.z = 2.0f;
            Vector3 onUICameraPos = m_uiCamera.ViewportToWorldPoint(pos) + new Vector3(0f, (isEnemy) ? 0.25f : 0.15f, 0f);

            return onUICameraPos;
        }

        public void RepositionIcon(AdvNpc npc) {
            var cameraHeight = CameraResize.cBaseCameraHeight;
            // Half of the 640 base height gives a limit of 320, used as the top and bottom edges
            // in the icon's local coordinates. Both of the NPC's icons are adjusted, and a null
            // icon is skipped.
            cameraHeight *= 0.5f; //卞碭计

            RepositionIcon(npc.Icon, cameraHeight);
            RepositionIcon(npc.IconIsEnemy, cameraHeight);
        }

        /// <summary>
        /// Icon 妡
        /// </summary>
        /// <param name="icon"></param>
        /// <param name="cameraHeight"></param>
        private void RepositionIcon(AdvIcon icon, float cameraHeight) {
            if (icon != null) {
                var pos = icon.transform.localPosition;
                // Half the collider's height is treated as the icon's half extent above and below
                // its position.
                var baseWorldY = icon.GetComponent<BoxCollider>().size.y * 0.5f; //匹binder
                var topY = pos.y + baseWorldY;
                var buttomY = pos.y - baseWorldY;
                // Only an icon that straddles the top edge is moved, down so that its top lies on
                // the edge. For example, with limit 320, y 300 and half height 40, the top is 340
                // and the bottom 260, so y becomes 280. An icon lying wholly beyond an edge is
                // left alone.
                if (topY > cameraHeight && buttomY < cameraHeight) {
                    pos.y -= (topY - cameraHeight);
                } else if (buttomY < -cameraHeight && topY > -cameraHeight) {
                    // An icon crossing the bottom edge is moved up by (-cameraHeight - buttomY)
                    // so that its bottom lies on the bottom edge.
                    pos.y += (-cameraHeight - buttomY);
                }

                icon.transform.localPosition = pos;
            }
        }

        // 輒呵咰帴南籿喟盒傷輧伎籽弆
        public void AddOnTapTalWindow(EventDelegate item) {
            m_TalkWindow.AddOnTapTalWindow(item);
        }

        // 輧ヵ鉢匸輧
        public void AddOnTapLogBtn(EventDelegate item) {
            m_TalkWindow.AddOnTapLogBtn(item);
        }

        // 輧ヵ虫乏
        public void AddOnTapSkipBtn(EventDelegate item) {
            m_TalkWindow.AddOnTapSkipBtn(item);
        }

        /// <summary>
        /// 輧ヵ鉢輒呵咰帴南籿喟盒綣閬
        /// </summary>
        public void AddTapLogCloseBtnEvent(System.Action item) {
            m_logWindow.AddTapCloseBtnEvent(item);
        }

        /// <summary>
        /// 扆弆
        /// </summary>
        public void AddTapClockBtnEvent(EventDelegate item) {
            m_clock.AddTapEvent(item);
        }

        /// <summary>
        /// 輧ヵ鉢旋覼榲
        /// </summary>
        public void OpenLogWindow() {
            //癬惦橾遉
            if (MonoSingleton<FadeManager>.instance.IsFade()) {
                return;
            }

            // The talk window stays hidden while the log is shown; CloseLogWindow reverses both
            // steps.
            m_TalkWindow.gameObject.SetActive(false);
            m_logWindow.LogOpen();
        }

        /// <summary>
        /// 輧ヵ鉢傷罿
        /// </summary>
        public void CloseLogWindow() {
            m_TalkWindow.gameObject.SetActive(true);
            m_logWindow.LogClose();
        }
        /// <summary>
        /// 猶佹鍠盒岠叉
        /// </summary>
        public bool IsOpenLogWindow() {
            return m_logWindow.isLogDraw;
        }

        /// <summary>
        /// 輧ヵ鉢籽弆
        /// </summary>
        public void AddLog(string log_str, ParamVoScript paramVO = null) {
            m_logWindow.SetLog(log_str, paramVO);
        }

        /// <summary>
        /// 扚黼
        /// </summary>
        /// <param name="idx">嶹～≡</param>
        /// <param name="word">膘抗輧伎</param>
        /// <param name="target">孀勓佃拝</param>
        /// <param name="eventName">葷祥梓絏</param>
        public void SetSelection(int idx, string word, MonoBehaviour target, string eventName) {
            m_TalkWindow.SetSelection(idx, word, target, eventName);
        }

        /// <summary>
        /// 扚黼（閬潛）
        /// </summary>
        public void SetSelectActive(bool active) {
            m_TalkWindow.SetSelectActive(active);
        }

        /// <summary>
        /// 阿相低閬潛
        /// </summary>
        /// <param name="active">閬潛</param>
        public void SetAnchorsActive(bool active) {
            m_TalkWindow.SetAnchorsActive(active);
        }

        /// <summary>
        /// 扆弆閬潛
        /// </summary>
        /// <param name="active"></param>
        public void SetClockActive(bool active) {
            m_clock.gameObject.SetActive(active);
        }

        /// <summary>
        /// UI瓥恖蜊弮柕釭郔徼猶
        /// </summary>
        /// <param name="name">柕釭郔徼兵偶</param>
        /// <param name="rubi">柕釭郔徼兵偶腔鞬趕</param>
        public void OpenPlace(string name, string rubi) {
            // The call is ignored while a banner still exists, so a second request before
            // DeletePlace runs has no effect.
            if (m_place != null) {
                return;
            }

            var go = Instantiate(m_prfPlace) as GameObject;
            go.transform.parent = m_baseRoot.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            m_place = go.GetComponent<AdvPlace>();
            // rubi is accepted but not passed on to the banner.
            m_place.Open(name);
        }

        /// <summary>
        /// UI瓥恖蜊弮柕釭郔徼籽弆
        /// </summary>
        public void ClosePlace() {
            if (m_place == null) {
                return;
            }

            // The banner gets this object and the name of DeletePlace, the method that destroys
            // the banner and clears m_place; until that happens OpenPlace stays blocked.
            m_place.Close(gameObject, "DeletePlace");
        }

        public void DeletePlace() {
            if (m_place != null) {
                Destroy(m_place.gameObject);
                m_place = null;
            }
        }
        /// <summary>
        /// 扆弆埥
        /// </summary>
        /// <param name="time">扆弆埥</param>
        public void SetTime(MissionInfo.STime time) {
            m_clock.SetTime(time);
        }

        /// <summary>
        /// 憩俙 UI 腔 Lay 膘抗 Fade 遑
        /// </summary>
        public TweenAlpha FadeLayUI(float from, float to, float duration) {
            // The overlay is activated first so the tween is visible. ResetToBeginning followed by
            // PlayForward restarts from 'from' even if an earlier fade was cut off. The tween is
            // returned so the caller can watch it.
            m_FadeLay.SetActive(true);

            TweenAlpha tween = m_FadeLay.GetComponent<TweenAlpha>();
            tween.from = from;
            tween.to = to;
            tween.duration = duration;
            tween.ResetToBeginning();
            tween.PlayForward();

            return tween;
        }
        public void CreateBackTexture(int id) {
            m_backTexture.Create(id);
        }
        public TweenAlpha FadeInBackTexture(int id, float fadeTime) {
            return m_backTexture.FadeIn(id,fadeTime);
        }
        public TweenAlpha FadeOutBackTexture(float fadeTime) {
            return m_backTexture.FadeOut(fadeTime);
        }
        public void ReleaseBackTexture() {
            m_backTexture.Release();
        }
        public GameObject CreateChapterUI() {
            return OnCreateChapterUI(false);
        }

        public GameObject CreateChapterEndUI() {
            return OnCreateChapterUI(true);
        }

        private GameObject OnCreateChapterUI(bool isEnd) {
            var go = Instantiate(isEnd ? m_prfEndChapter : m_prfChapter) as GameObject;
            // After parenting, local position, scale and rotation are reset, so the panel sits at
            // the root's origin with its own size, whatever the world scale kept by parenting.
            go.transform.parent = m_baseRoot.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;

            return go;
        }
    }
} // Adv
