/*
 * A Live2D sample component that runs both in the editor and in play mode. Start initialises
 * Live2D and the motion queue and calls Init. Init loads the model, an idle motion and the
 * numbered textures, then starts Load. Load builds the model, assigns the textures, computes the
 * canvas matrix, loads the motion, frees unused assets and only then enables display.
 * OnRenderObject draws while a model exists and disp is true. In play mode it also restarts a
 * finished motion when looping is on, and applies motion parameters when animUpdate is set.
 * PlayAnimation and OnClick restart the single loaded motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using live2d;

/// <summary>
/// With ExecuteInEditMode, Start and OnRenderObject also run in the editor, which is why rendering
/// checks Application.isPlaying.
/// </summary>
[ExecuteInEditMode]
public class live2D_test : MonoBehaviour
{
	private Live2DModelUnity live2DModel;
	private Live2DMotion motion;
	private MotionQueueManager motionMgr;
	/// <summary>
	/// The orthographic canvas-to-local matrix that Load computes. It is combined with the
	/// transform on every render.
	/// </summary>
	private Matrix4x4 live2DCanvasPos;

	public bool disp = false;
    public bool Disp
	{
        get { return disp; }
        set { disp = value; }
    }

    public int charaID=0;
    public int CharaID
	{
        get { return charaID; }
    }

    public int variationID;
    public int VariationID
	{
        get { return variationID; }
    }

    public bool IsAnimationFinished
	{
        get { return motionMgr.isFinished(); }
    }

    public bool animLoop = false;
    public bool AnimationLoop
	{
        get { return animLoop; }
        set { animLoop = value; }
    }

    public bool animUpdate;
    public bool AnimationUpdate
	{
        get { return animUpdate; }
        set { animUpdate = value; }
    }

    public int animID = 0;
    
    //-----------------------------------//
    //          フレームワーク            //
    //-----------------------------------//
    void Start()
	{
		Live2D.init();
		
		motionMgr= new MotionQueueManager();
		
		// These setters overwrite the inspector values of animLoop and animUpdate when the
		// component starts.
		AnimationLoop = false;
		AnimationUpdate = true;

		Init();
	}
	
	// ランタイム
	void OnRenderObject()
	{
		// disp stays false until Load finishes, so nothing is drawn during loading.
		if(live2DModel==null || !disp)return;  //モデルがなかったら終了
		
		// The local-to-world matrix is applied after the canvas mapping, so moving or scaling the
		// GameObject moves or scales the model.
		live2DModel.setMatrix(  transform.localToWorldMatrix*live2DCanvasPos);
		
		// In edit mode the motion queue is skipped, and the model is only updated and drawn.
		if(!Application.isPlaying) //Playing以外の時（編集モードの時）
		{
			live2DModel.update();  // animation

			live2DModel.draw();
			return;
		}
		
		// A finished motion is restarted only when looping is on; otherwise the model keeps its
		// last pose.
		if(IsAnimationFinished && AnimationLoop)
		{
            motionMgr.startMotion(motion, false);
		}
		
		// パラメータ更新
		if(animUpdate)motionMgr.updateParam(live2DModel);
		
		// animation
		live2DModel.update();
		
		live2DModel.draw();
		
	}

    //-----------------------------------//
    //             他クラス呼出用          //
    //-----------------------------------//

    /// <summary>
    /// メモリ解放
    /// </summary>
    public IEnumerator UnusedAssets()
    {
        long before = System.GC.GetTotalMemory(false);

        // Collecting, waiting for finalizers and collecting again frees objects that finalizers
        // released before Unity unloads unused assets.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        AsyncOperation async = Resources.UnloadUnusedAssets();
        yield return async;

        System.GC.Collect();

        long after = System.GC.GetTotalMemory(false);

        // This converts the byte difference to megabytes. For example, 2097152 freed bytes gives
        // 2.0.
        float mb = ((before - after) / 1048576.0f);
    }

    /// <summary>
    /// アニメーション制御
    /// </summary>
    public void PlayAnimation( int motID = 0 , bool loop = false)
    {
        // This always starts the single motion loaded in Load.
        AnimationLoop = loop;
        motionMgr.startMotion(motion, false);
    }

	//-----------------------------------//
	//             初期化処理             //
	//-----------------------------------//

	//初期化処理
	public void Init()
	{
        //モデルファイル
        TextAsset haruMoc = Resources.Load("Live2D/Sample/haru.moc") as TextAsset;

        //アニメーションファイル
        TextAsset idle00 = Resources.Load("Live2D/Sample/idle_00.mtn", typeof(TextAsset)) as TextAsset;


        List<Texture2D> texture_list = new List<Texture2D>();
        // There is no loop condition: textures are read from 00 upward until the first missing
        // file. If texture_00 and texture_01 exist but texture_02 does not, two textures are used.
        for (int i = 0; ; i++ )
        {
            Texture2D tex = Resources.Load("Live2D/Sample/haru.1024/texture_" + i.ToString("D2"), typeof(Texture2D)) as Texture2D;
            if (null == tex)
                break;
            texture_list.Add(tex);
        }

        StartCoroutine(Load(haruMoc, texture_list.ToArray(), idle00));
    }

    private IEnumerator Load(TextAsset moc, Texture2D[] texList, TextAsset mot)
    {
        // Display is turned off first, so OnRenderObject skips the model while it is being
        // replaced.
        disp = false;

        mocFile = moc;
        textureFiles = texList;
        motionFile = mot;

        //ロード
        live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);
        // Each texture slot i matches its file number, so the texture order must match the model's
        // slots.
        for (int i = 0; i < texList.Length; i++)
        {
            this.live2DModel.setTexture(i, texList[i]);
        }

        //3D上での位置指定変換行列
        float modelWidth = live2DModel.getCanvasWidth();
        // The Y bounds run from width down to 0, so canvas Y grows downward. Width is used for
        // both axes, which makes the canvas square, with depth from -50 to 50.
        live2DCanvasPos = Matrix4x4.Ortho(0, modelWidth,
                                          modelWidth, 0,
                                          -50.0f, 50.0f);

        //アニメーションファイル
        motion = Live2DMotion.loadMotion(motionFile.bytes);

        //アンロード
        yield return this.StartCoroutine(UnusedAssets());

        // Display is enabled only after the model, textures, matrix and motion are all set.
        disp = true;
    }
    /// <summary>
    /// Public copies of the assets that Load used, filled in by Load.
    /// </summary>
    public TextAsset mocFile;
    public Texture2D[] textureFiles;
    public TextAsset motionFile;
    public void OnClick()
    {
        // A click plays the motion once without looping.
        PlayAnimation(0);
    }

}
