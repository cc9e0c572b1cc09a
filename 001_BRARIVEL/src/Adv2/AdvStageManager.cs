/*
 * Saves the editable stage scene to a bytes resource and rebuilds the scene from it, with
 * AdvStageData as the in-memory form. WriteBinaryFile reads the local transforms of the children
 * of m_ObjectRoot, the event cameras listed by m_locMng, the exit marker, the model camera, the
 * background texture name and the model light, then writes the serialized block under the
 * Resources folder. ReadBinaryFile is a coroutine that loads the same resource and parses it. It
 * then instantiates each placed prefab and event camera, and finally applies the header and light
 * to the existing scene objects. Prefabs loaded for placed objects stay cached by name in
 * m_objResouceList across reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using mission;
using UnityEngine;

namespace Adv2
{
    public class AdvStageManager : MonoBehaviour
    {
        public GameObject m_ObjectRoot;
        public GameObject m_Exit;
        public GameObject m_ModelCamera;
        public GameObject m_ModelLight; // ライト情報を見るためのボールみたいなやつ
        public AdvBG m_BGMng;
        public AdvLocManager m_locMng;

        /// <summary>
        /// Holds the last written or read layout; both file methods overwrite its lists.
        /// </summary>
        private AdvStageData m_stageData = new AdvStageData();

        /// <summary>
        /// Prefab cache keyed by prefab name, so a name that repeats in a stage is loaded once;
        /// failed loads are not added and are tried again on the next occurrence.
        /// </summary>
        private Dictionary<string, Object> m_objResouceList = new Dictionary<string, Object>();

        //------------------------------------------------------------------------------------
        private string GetFileName(int areaID, int stageID)
        {
            // Builds the Resources-relative name without extension, padding the area to four
            // digits and the stage to three: area 12, stage 3 gives Adv2/StageData/0012_003.
            string fileName = "Adv2/StageData/";
            fileName += areaID.ToString("D4") + "_" + stageID.ToString("D3");

            return fileName;
        }

        //------------------------------------------------------------------------------------
        public void WriteBinaryFile(int areaID, int stageID)
        {
            ////////////////////////////////////////////////////////////////
            // 配置オブジェクト
            m_stageData.LocObjList.Clear();
            int wkCnt = 0;
            // Every direct child of the object root becomes one record, and its GameObject name is
            // stored as the prefab name, which ReadBinaryFile later loads from under Stage/.
            foreach (Transform child in m_ObjectRoot.transform)
            {
                SLocObj info = new SLocObj();
                info.prfName = child.gameObject.name;
                info.pos = child.localPosition;
                info.rotation = child.localRotation;
                m_stageData.LocObjList.Add(info);
                wkCnt++;
            }

            ////////////////////////////////////////////////////////////////
            // イベントカメラ
            m_stageData.CameraList.Clear();
            foreach (AdvEventCamera cam in m_locMng.m_listEvCamera)
            {
                SEvCamera info = new SEvCamera();
                info.position = cam.gameObject.transform.localPosition;
                info.rotation = cam.gameObject.transform.localRotation;
                // Field of view and clip planes come from the Camera component on the event camera
                // object; bgName keeps only the texture name, which the loader turns back into a
                // path.
                info.fov = cam.gameObject.GetComponent<Camera>().fieldOfView;
                info.fFar = cam.gameObject.GetComponent<Camera>().farClipPlane;
                info.fNear = cam.gameObject.GetComponent<Camera>().nearClipPlane;
                info.bgName = cam.BGTexture.name;
                m_stageData.CameraList.Add(info);
            }

            ////////////////////////////////////////////////////////////////
            // ヘッダー
            SStageHeader header;
            header = new SStageHeader();
            header.exitPos = m_Exit.transform.localPosition;
            // The exit and model camera rotations are stored as Euler angles, while placed objects
            // and event cameras keep quaternions; the loader turns the header angles back with
            // Quaternion.Euler.
            header.exitDir = m_Exit.transform.localEulerAngles;
            header.cameraPos = m_ModelCamera.transform.localPosition;
            header.cameraDir = m_ModelCamera.transform.localEulerAngles;
            Camera camInfo = m_ModelCamera.GetComponent<Camera>();
            header.cameraFov = camInfo.fieldOfView;
            header.cameraNear = camInfo.nearClipPlane;
            header.cameraFar = camInfo.farClipPlane;
            header.bgTexture = m_BGMng.TexBG.name;
            m_stageData.Header = header;

            ////////////////////////////////////////////////////////////////
            // ライト
            Light lightInfo = m_ModelLight.GetComponent<Light>();
            if(lightInfo == null)
                return;
            SLight light = new SLight();
            light.position = m_ModelLight.transform.localPosition;
            light.rotation = m_ModelLight.transform.localRotation;
            light.color = lightInfo.color;
            m_stageData.Light = light;

            ////////////////////////////////////////////////////////////////
            // ファイルの書き出し
            MemoryStream ms = new MemoryStream();
            // The path is relative to the working directory and lands under Assets/Resources,
            // where the resource name used by ReadBinaryFile points; the extension is
            // GameDefine.cBytesFileExt.
            string path = "Assets/Resources/" + GetFileName(areaID, stageID) + GameDefine.cBytesFileExt;
            m_stageData.WriteBinaryData(ms);
            File.WriteAllBytes(path, ms.ToArray());
        }

        //------------------------------------------------------------------------------------
        public IEnumerator ReadBinaryFile(int areaID, int stageID)
        {
            // Stays an empty asset if loading fails, and the load then stops.
            TextAsset raw = new TextAsset();
            // The loaded asset is expected to be a GameObject with a TextAssetData component whose
            // TextData holds the bytes; on an error the callback leaves raw as it was.
            yield return StartCoroutine(ResourceManager.LoadAssetData(GetFileName(areaID, stageID), (assetObj, isError) =>
            {
                if (isError)
                {
                    return;
                }
                GameObject gameObject = assetObj as GameObject;
                raw = gameObject.GetComponent<TextAssetData>().TextData;
            }));
            // A missing asset or zero-length data ends the coroutine before any scene object is
            // touched.
            if (raw == null || raw.bytes == null || raw.bytes.Length == 0)
            {
                yield break;
            }
            int offset = 0;
            // Parsing starts at 0, so the returned size also equals the end offset.
            offset = m_stageData.ReadBinalyData(raw.bytes, offset);

            // 配置オブジェクト
            foreach (SLocObj info in m_stageData.LocObjList)
            {
                Object requestObj = null;
                // The cache is checked first; otherwise the coroutine waits for a load under
                // Stage/, so objects are created one at a time in list order.
                if (m_objResouceList.ContainsKey(info.prfName))
                {
                    requestObj = m_objResouceList[info.prfName];
                }
                else
                {
                    yield return StartCoroutine(ResourceManager.LoadAssetData("Stage/" + info.prfName, (assetObj, isError) =>
                    {
                        // this == null uses Unity's overloaded comparison, which is true once this
                        // component has been destroyed, so a result that arrives after that is not
                        // cached.
                        if (isError || this == null)
                        {
                            return;
                        }
                        m_objResouceList.Add(info.prfName, assetObj);
                        requestObj = assetObj;
                    }));
                }
                // Objects whose prefab failed to load are skipped.
                if (requestObj == null)
                {
                    continue;
                }
                GameObject obj = Instantiate(requestObj) as GameObject;
                // The local position and rotation are set after parenting, so the saved local pose
                // is what ends up applied.
                obj.transform.SetParent(m_ObjectRoot.transform);
                obj.transform.localPosition = info.pos;
                obj.transform.localRotation = info.rotation;
            }

            // イベントカメラ
            m_locMng.m_listEvCamera.Clear();
            GameObject evCameraPrefab = null;
            // The event camera prefab is loaded once and reused for every record; if it fails, the
            // loop below stops on its first pass and no cameras are created.
            yield return StartCoroutine(ResourceManager.LoadAssetData("ADV/Prefab/EventCamera", (assetObj, isError) =>
            {
                if (isError)
                {
                    return;
                }
                evCameraPrefab = assetObj as GameObject;
            }));
            foreach (SEvCamera info in m_stageData.CameraList)
            {
                if (evCameraPrefab == null)
                {
                    break;
                }
                GameObject obj = Instantiate(evCameraPrefab) as GameObject;
                obj.transform.SetParent(m_locMng.transform);
                obj.transform.localPosition = info.position;
                obj.transform.localRotation = info.rotation;
                Camera cam = obj.GetComponent<Camera>();
                cam.fieldOfView = info.fov;
                cam.farClipPlane = info.fFar;
                cam.nearClipPlane = info.fNear;
                m_locMng.m_listEvCamera.Add(obj.GetComponent<AdvEventCamera>());

                string tabName = AdvUtility.GetBGTabName(info.bgName);
                // The texture path depends on whether assets come from asset bundles; in both
                // branches the texture is assigned to the camera's AdvEventCamera, and each load
                // is awaited before the next camera is made.
                if (OptionUtility.IsLoadAssetBundle())
                {
                    yield return StartCoroutine(ResourceManager.LoadAssetData(AdvUtility.GetBGTexPath(tabName, info.bgName), (assetObj, isError) =>
                    {
                        if (isError)
                        {
                            return;
                        }
                        cam.GetComponent<AdvEventCamera>().BGTexture = assetObj as Texture2D;
                        cam.GetComponent<AdvEventCamera>().BGTexture.wrapMode = TextureWrapMode.Clamp;
                    }));
                }
                else
                {
                    yield return StartCoroutine(ResourceManager.LoadAssetData(AdvUtility.GetBGDirPath(tabName, info.bgName), (assetObj, isError) =>
                    {
                        if (isError)
                        {
                            return;
                        }
                        Texture2D bgTex = (Texture2D)assetObj;
                        // The texture is renamed to the saved name so that a later WriteBinaryFile
                        // stores the same bgName again.
                        bgTex.name = info.bgName;
                        cam.GetComponent<AdvEventCamera>().BGTexture = bgTex;
                    }));
                }

            }

            // Header values are applied only after all placed objects and cameras are built; the
            // background is switched by texture name with both flags false.
            m_BGMng.ChangeBackGround(m_stageData.Header.bgTexture, false, false);
            m_Exit.transform.localPosition = m_stageData.Header.exitPos;
            m_Exit.transform.localRotation = Quaternion.Euler(m_stageData.Header.exitDir);
            m_ModelCamera.transform.localPosition = m_stageData.Header.cameraPos;
            m_ModelCamera.transform.localRotation = Quaternion.Euler(m_stageData.Header.cameraDir);
            m_ModelCamera.GetComponent<Camera>().fieldOfView = m_stageData.Header.cameraFov;
            m_ModelCamera.GetComponent<Camera>().nearClipPlane = m_stageData.Header.cameraNear;
            m_ModelCamera.GetComponent<Camera>().farClipPlane = m_stageData.Header.cameraFar;

            // ライト
            if (m_ModelLight && m_ModelLight.GetComponent<Light>())
            {
                // This runs only when the model light object exists and has a Light component;
                // otherwise the parsed light record goes unused.
                m_ModelLight.transform.localPosition = m_stageData.Light.position;
                m_ModelLight.transform.localRotation = m_stageData.Light.rotation;
                m_ModelLight.GetComponent<Light>().color = m_stageData.Light.color;
            }
        }
    }
}
