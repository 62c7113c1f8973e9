using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Builds the stage from CSV rows, groups the spawned objects into StageSets by x, then places
/// coins, the goal and the background.
/// </summary>
public class StageGroup : MonoBehaviour {

    /// <summary>
    /// Upper bound only; fewer coins spawn if the CSV lists fewer Coin rows.
    /// </summary>
    const int MAX_COIN_COUNT = 10;

    /// <summary>
    /// Column indexes into a split CSV row: type, x, y, z, rotation.
    /// </summary>
    const int type = 0;	//生成物体の型
    const int x = 1;
    const int y = 2;
    const int z = 3;
    const int r = 4;

    Camera mainCam;
    Transform mainCamTransform;

    public Transform skySeaObj;

    public bool isLoadText;

    public Material blockMaterial,fieldMaterial;
    public Texture[] areaBlockTextureList;
    public Texture[] areaFieldTextureList;
    public Mesh goalEndBlockMesh; 

    bool isBackStageCreate = false;

    public UILabel debugDataID;

    void Awake() {

        // Order matters: stageSetGrouping buckets the children that stageLoad has just parented.
        stageLoad();
        stageSetGrouping();

        mainCamTransform = Camera.main.transform;
    }

    // 基本ステージ背景を設定
    void setBackField(int areaIndex,int stageIndex) {
        Instantiate(Resources.Load("GameField/BackFieldSet00"), Vector3.zero, Quaternion.Euler(Vector3.zero));
    }

    // ##で指定された背景を設置
    void setBackField(int backType) {

        // Two-digit suffix: backType 7 loads BackFieldSet07, 12 loads BackFieldSet12; a missing
        // prefab falls back to 00.
        Object obj = Resources.Load("GameField/BackFieldSet" + (backType/10).ToString() + (backType%10).ToString());

        if(obj != null) {
            Instantiate(obj, Vector3.zero, Quaternion.Euler(Vector3.zero));

        } else {
            Instantiate(Resources.Load("GameField/BackFieldSet00"), Vector3.zero, Quaternion.Euler(Vector3.zero));
        }
    }

    // バトル用ステージCSVロード(作成)
    void stageLoad() {

        int modeType  = MainGame_Master.modeType;
        int areaIndex = MainGame_Master.getAreaIndex();
        int stageIndex= MainGame_Master.getStageIndex();

        // areaIndex must be within both texture arrays.
        blockMaterial.mainTexture = areaBlockTextureList[areaIndex];
        fieldMaterial.mainTexture = areaFieldTextureList[areaIndex];

        // リソース開放
        areaBlockTextureList = null;
        areaFieldTextureList = null;


        // string型にエリア、ステージを格納
        string id = ((areaIndex + 1) /10).ToString() + ((areaIndex + 1) %10).ToString() + (( stageIndex +1 )/10).ToString() + ((stageIndex + 1) %10).ToString() ;
        string text;

        // modeType 0 or 1 reads bundled data, 2 and up reads the CSV folder; odd values mean hard
        // mode.
        if ( modeType/2 == 0 ) {
            // 通常プレイ時はResource内CSVを使用
            text = stageData(id);

        } else {
            // ごこくモード時はStreamingAssetsからStageCSVを読み込み
            string path = SystemEvent.getDirectoryPath("CSV") + id + ".csv";
             
            if (SystemEvent.isFileExixts(path)) {
                var file = SystemEvent.getFile(path).OpenText();
                text = file.ReadToEnd();
                file.Close();

            } else {
                // A missing external file falls back to bundled stage 0000.
                text = stageData("0000");
            }
        }

        // 改行コードが" \n"と" \r"で環境によって2種類存在
        // StringSplitOptions.RemoveEmptyEntriesだと"\n"の後ろに半角空白が残るのでエラーの原因！
        char[] sp = new char[]{'\r','\n'}; 
        string[] b = text.Split(sp);

        string[] c;

        var list = new Dictionary<string, GameObject>();// 生成オブジェクトリストクリア

        float goalSpotX = 0f;
        float goalSpotY = 0f;
        bool isHardMode = (modeType % 2) ==1;
        List<Vector3> coinSet = new List<Vector3>();

        MeshFilter goalBlock = new MeshFilter();

        for (int st = 0; st < b.Length; st++) {

            // 空行（"\r\n"の間、末尾の改行）は飛ばす
            if (b[st].Length < 2) {
                continue;
            }

            // 先頭//はデバッグ用ID
            if (b[st].Substring(0, 2) == "//") {
                // デバック用ID名を取得
                debugDataID.text = b[st].Substring(2);
                continue;
            }

            // 先頭##は背景指定
            if (b[st].Substring(0, 2) == "##") {
                this.setBackField( int.Parse( b[st].Substring(2).Trim() ) );
                isBackStageCreate = true;

                continue;
            }

            // Rows reaching here have at least 2 characters, so the Substring(0, 2) checks never
            // throw; object rows need type, x, y, z and, except Coin, rotation.
            c = b[st].Split(","[0]);

            string tex = c[type];
            // Rows prefixed with H appear only in hard mode, with the H and the surrounding spaces
            // removed.
            if (tex[0] == 'H') {
                if (isHardMode) {
                    tex = tex.Remove(0, 1).Trim();
                } else {
                    continue;
                }
            }

            // ボカン専用ブロック
            if ( stageIndex == 15 && tex == "Bokan" ) {
                // Stage index 15 swaps in the BBokan prefab.
                tex = 'B' + tex;
            }

            // Each prefab is loaded once and reused for every row of that type.
            if (!list.ContainsKey(tex)) {
                list.Add(tex, (GameObject)Resources.Load("GameField/" + tex));
            }

            // コインだけは特別にリストに保存
            if ( tex == "Coin") {
                // Coins are only collected here; a random subset is spawned after the loop.
                coinSet.Add(new Vector3(float.Parse(c[x], CultureInfo.InvariantCulture), float.Parse(c[y], CultureInfo.InvariantCulture), float.Parse(c[z], CultureInfo.InvariantCulture)));

            } else {
                Transform obj = ((GameObject)Instantiate(list[tex], new Vector3(float.Parse(c[x], CultureInfo.InvariantCulture), float.Parse(c[y], CultureInfo.InvariantCulture), float.Parse(c[z], CultureInfo.InvariantCulture)), Quaternion.Euler(new Vector3(0,0, float.Parse(c[r], CultureInfo.InvariantCulture))))).transform;
                obj.parent = transform;

                // ゴールエリアの終端(※整数)を探していく
                bool spotX=false;
                bool spotY=false;
                // Keeps the rightmost object and, on a tie in x, the highest; nothing left of x =
                // 0 counts, since goalSpotX starts at 0.
                if( goalSpotX <= obj.position.x) {
                    spotX = true;
                    if( goalSpotX < obj.position.x) {
                        spotY = true;
                        goalSpotX = obj.position.x;
                        goalSpotY = obj.position.y;

                    } else if(goalSpotY < obj.position.y) {
                        goalSpotY = obj.position.y;
                        spotY=true;
                    }
                }

                // 条件を満たしていたら
                if( spotX && spotY) {
                    goalBlock = obj.GetComponent<MeshFilter>();
                }
            }

        }



        // ゴールエリアが半月型ブロックだったら
        if( goalBlock != null ) {
            goalBlock.mesh = goalEndBlockMesh;
        }

        // ランダムにコイン生成
        for(int i = 0; i < MAX_COIN_COUNT; i++) {

            if(coinSet.Count != 0) {
                // Drawing without replacement: removing the picked entry keeps two coins from
                // landing on one spot.
                int  picup = Random.Range(0,coinSet.Count);
                Transform obj = ((GameObject)Instantiate(Resources.Load("GameField/Coin"),coinSet[picup], Quaternion.Euler(Vector3.zero))).transform;
                obj.parent = transform;

                coinSet.RemoveAt(picup);
            }
        }


        // The goal sits at the rightmost, highest object found above.
        Instantiate(Resources.Load("GameField/GoalArea"), new Vector3(goalSpotX, goalSpotY, 0), Quaternion.Euler(Vector3.zero));

        // バックステージが指定されてない場合に標準で設置
        if( !isBackStageCreate ) {
            this.setBackField(0);
        }

        list = null;
    }

    //ﾘｿｰｽからタイトル名参照でステージ情報ロード
    string stageData(string stageNum) {
        // Unknown ids fall back to stage 0000.
        TextAsset stageData = (TextAsset)Resources.Load("StageData/" + stageNum);

        if (stageData == null) {
            stageData = (TextAsset)Resources.Load("StageData/0000");
        }

        return stageData.text;
    }

    // 各StageのStageSetプレハブにステージオブジェクトを格納、生成
    void stageSetGrouping() {

        // Width of one StageSet along x; a child at x = 27 goes to set 2.
        float setSpan = 13f;

        // シーン上に存在する表示物の数だけまわす
        var list = new List<StageSet>();
        // Reparenting is deferred to setObj, so childCount and the child indexes stay stable
        // during this loop.
        for(int i = 0; i < transform.childCount; i++) {

            Transform obj = transform.GetChild(i);

            // Only active children are grouped; inactive ones stay directly under this object.
            if( obj.gameObject.activeSelf ) {
                // ステージ上配置物の出現位置が何エリアにあたるか
                int areaIndex = (int)(obj.position.x / setSpan);

                //　StageSetリストのサイズから足りない分を生成
                for(int j = list.Count; j <= areaIndex; j++) {
                    var stageSet = (GameObject)Instantiate( Resources.Load("GameField/StageSet00"), new Vector3(setSpan * j,0f,0f), Quaternion.Euler(Vector3.zero));
                    StageSet set = stageSet.GetComponent<StageSet>();
                    set.init(setSpan);

                    list.Add( set );
                }

                // ステージ配置物をStageSetリストへ格納
                list[areaIndex].addObj(obj);
            }
        }

        // 表示物を格納したStageSetをアクティブに変更
        foreach(StageSet set in list) {
            set.setObj();
            set.transform.parent = transform;

        }
    }

    // stageIndex 毎で管理されているStageSetを生成
    void createStageSet(int setIndex) {
    }

    // Use this for initialization
    void Start() {

        // Activates every direct child, including the StageSets; each StageSet's inner set stays
        // off until its trigger fires.
        foreach( Transform c in transform) {
            c.gameObject.SetActive(true);
        }
    }
	
	// Update is called once per frame
	void Update () {

        // SEAが近づいてくる遠近感を演出するため、常にカメラXから離れない位置に主調
        skySeaObj.position = new Vector3( mainCamTransform.position.x , skySeaObj.position.y, skySeaObj.position.z);
	}
}
