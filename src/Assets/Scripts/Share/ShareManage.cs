/*
 * Builds a snapshot of the player's farm for sharing. It lays out a 27-column grid of land tiles,
 * marks the owned ones, puts fruit and factory sprites on their tiles and hands back a cropped
 * sprite. CreateShareImage does all the placement and fills _LandList and _ownedLandColumns. It
 * then starts MakeImage, which reads those columns again to crop the captured texture. Both
 * methods compute the same pixel span from the owned columns, so the caption, the logo and the
 * crop stay lined up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class ShareManage : Singleton<ShareManage>
{
    public Transform SpriteItem;
    public Camera ShareCamera;
    public RenderTexture ShareRander;

    Action<Sprite> _callback;

    /// <summary>
    /// Tile transforms by land key, where key = column * LandData.RowCount + row, matching the loop
    /// order in CreateShareImage.
    /// </summary>
    private Dictionary<int, Transform> _LandList = new Dictionary<int, Transform>();
    /// <summary>
    /// Fruit and factory frames, later sorted by height to set draw order.
    /// </summary>
    private List<ShareFrame> _ShareList = new List<ShareFrame>();
    /// <summary>
    /// Distinct columns holding at least one owned tile. They are in ascending order because the
    /// outer loop walks the columns from left to right.
    /// </summary>
    private List<int> _ownedLandColumns = new List<int>();

    // Use this for initialization
    void Awake()
    {
        // Every new instance registers itself, replacing any earlier one, and survives scene
        // loads.
        Singleton<ShareManage>.instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CreateShareImage(Action<Sprite> callback)
    {
        // Removes the previous snapshot's sprites and lists so repeated calls start from an empty
        // grid.
        foreach (Transform child in transform.Find("LandPanel")) Destroy(child.gameObject);
        foreach (Transform child in transform.Find("FruitPanel")) Destroy(child.gameObject);
        _ShareList.Clear();
        _ownedLandColumns.Clear();
        Dictionary<int, UserDataObj> ULands = Singleton<GameData>.Instance.LoadUserLandData();

        int key = 0;
        // Keys run column by column: with a RowCount of 5, column 2 row 3 gets key 2 * 5 + 3 = 13.
        for (int i = 0; i < 27; i++)
        {
            for (int j = 0; j < LandData.RowCount; j++)
            {
                Transform tobj = GameObject.Instantiate(SpriteItem);
                tobj.SetParent(transform.Find("LandPanel"));
                tobj.localScale = Vector3.one;
                tobj.gameObject.SetActive(true);

                // Tiles sit 1.88 units apart, starting at x = -24.44 and y = 0.5, with rows going
                // downward.
                tobj.localPosition = new Vector3(-24.44f + i * 1.88f, 0.5f - j * 1.88f, 0);
                _LandList[key] = tobj;

                // An owned tile gets one of three owned-land sprites, since an integer Range
                // excludes the upper bound 4. A null ULands leaves every tile unowned.
                if (ULands != null && ULands.ContainsKey(key))
                {
                    int index = UnityEngine.Random.Range(1, 4);
                    string sName = "UIImage/ownLand_" + index.ToString();
                    SpriteRenderer spr = tobj.GetComponent<SpriteRenderer>();
                    Sprite spri = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(sName);
                    spr.sprite = spri;
                    if (!_ownedLandColumns.Contains(i))
                    {
                        _ownedLandColumns.Add(i);
                    }
                }
                else
                {
                    // An unowned tile gets one of sixteen plain land sprites.
                    int index = UnityEngine.Random.Range(1, 17);
                    string sName = "UIImage/land_" + index.ToString();
                    SpriteRenderer spr = tobj.GetComponent<SpriteRenderer>();
                    Sprite spri = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(sName);
                    spr.sprite = spri;
                }
                key++;
            }
        }

        // The span of owned columns in pixels is 150 per column plus 400 on each side. For
        // example, first owned column 5 with 3 owned columns gives totalPixel = 1250, start1 = 350
        // and posit = 350 + 625 - 2048 = -1073, so the caption and logo move to x = -10.73.
        // Reading index 0 requires at least one owned column.
        int pianyi = 400;
        int lieshu = _ownedLandColumns.Count;
        int totalPixel = pianyi + 150 * lieshu + pianyi;
        int start1 = _ownedLandColumns[0] * 150 - pianyi;
        float posit = start1 + totalPixel / 2 - 2048;
        transform.Find("StaticPanel/word").localPosition = new Vector3(posit/100, -10.2f, 0);
        transform.Find("StaticPanel/logo").localPosition = new Vector3(posit / 100, 4.52f, 0);


        // A fruit's base data gives how many tiles it occupies. One tile puts the sprite at that
        // tile's position, two put it at their midpoint, and any other value places nothing.
        Dictionary<int, UserDataObj> Ufruits = Singleton<GameData>.Instance.UserFruitOBJList;
    if (Ufruits.Count > 0)
        {
            List<int> Flist = new List<int>(Ufruits.Keys);

            for (int i = 0; i < Ufruits.Count; i++)
            {
                UserDataObj obj = Ufruits[Flist[i]];

                int gid = obj.GetInt("fid", 0);
                string name = obj.GetString("name", string.Empty);
                int level = obj.GetInt("level", 0);

                int occLand = (int)GameBaseData.GetFruitBaseDataByName(name)["occLand"];
                // The belonging lands are looked up in _LandList, which holds every key from 0 to
                // 27 * RowCount - 1.
                List<LandFrame> lands = Singleton<LandData>.Instance.GetBelongLandsComplex(gid);
                if (occLand == 1)
                {
                    int gid1 = lands[0].key;
                    Transform landObj = _LandList[gid1];
                    Transform tobj = GameObject.Instantiate(SpriteItem);
                    tobj.SetParent(transform.Find("FruitPanel"));
                    tobj.localScale = Vector3.one;
                    tobj.gameObject.SetActive(true);

                    tobj.localPosition = landObj.localPosition;
                    string sName1 = "Products/" + name + "_" + level.ToString();
                    SpriteRenderer spr = tobj.GetComponent<SpriteRenderer>();
                    Sprite spri = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(sName1);
                    spr.sprite = spri;
                    ShareFrame sframe1 = tobj.GetComponent<ShareFrame>();
                    sframe1.PosY = tobj.localPosition.y;
                    _ShareList.Add(sframe1);
                }
                else if (occLand == 2)
                {
                    int gid1 = lands[0].key;
                    int gid2 = lands[1].key;
                    Transform landObj1 = _LandList[gid1];
                    Transform landObj2 = _LandList[gid2];

                    // Midpoint of the two tiles, taking z from the first.
                    Vector3 pos1 = new Vector3((landObj1.position.x + landObj2.position.x) / 2, (landObj1.position.y + landObj2.position.y) / 2, landObj1.position.z);
                    Transform tobj = GameObject.Instantiate(SpriteItem);
                    tobj.SetParent(transform.Find("FruitPanel"));
                    tobj.localScale = Vector3.one;
                    tobj.gameObject.SetActive(true);

                    tobj.localPosition = pos1;
                    string sName1 = "Products/" + name + "_" + level.ToString();
                    SpriteRenderer spr = tobj.GetComponent<SpriteRenderer>();
                    Sprite spri = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(sName1);
                    spr.sprite = spri;
                    ShareFrame sframe1 = tobj.GetComponent<ShareFrame>();
                    sframe1.PosY = tobj.localPosition.y;
                    _ShareList.Add(sframe1);
                }
            }
        }

        Dictionary<int, UserDataObj> Ufactorys = Singleton<GameData>.Instance.UserFactoryOBJList;
        if (Ufactorys.Count > 0)
        {
            List<int> Flist = new List<int>(Ufactorys.Keys);

            for (int i = 0; i < Ufactorys.Count; i++)
            {
                UserDataObj obj = Ufactorys[Flist[i]];

                int gid = obj.GetInt("fid", 0);
                string name = obj.GetString("name", string.Empty);
                int level = obj.GetInt("level", 0);
                int occLand = obj.GetInt("occLand", 0);

                // A factory always takes four tiles. Its sprite goes at the midpoint of the two
                // pair midpoints, which is the centre of the four.
                List<LandFrame> lands = Singleton<LandData>.Instance.GetBelongLandsComplex(gid);
                int gid1 = lands[0].key;
                int gid2 = lands[1].key;
                int gid3 = lands[2].key;
                int gid4 = lands[3].key;
                Transform landObj1 = _LandList[gid1];
                Transform landObj2 = _LandList[gid2];
                Transform landObj3 = _LandList[gid3];
                Transform landObj4 = _LandList[gid4];
                                
                Vector3 pos1 = new Vector3((landObj1.position.x + landObj2.position.x) / 2, (landObj1.position.y + landObj2.position.y) / 2, landObj1.position.z);
                Vector3 pos2 = new Vector3((landObj3.position.x + landObj4.position.x) / 2, (landObj3.position.y + landObj4.position.y) / 2, landObj3.position.z);
                Vector3 pos = new Vector3((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2, pos1.z);

                Transform tobj = GameObject.Instantiate(SpriteItem);
                tobj.SetParent(transform.Find("FruitPanel"));
                tobj.localScale = Vector3.one;
                tobj.gameObject.SetActive(true);

                tobj.localPosition = pos;
                string sName1 = "Products/" + name + "_" + level.ToString();
                SpriteRenderer spr = tobj.GetComponent<SpriteRenderer>();
                Sprite spri = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(sName1);
                spr.sprite = spri;
                ShareFrame sframe1 = tobj.GetComponent<ShareFrame>();
                sframe1.PosY = tobj.localPosition.y;
                _ShareList.Add(sframe1);
            }
        }

        // Sorting by PosY, highest first, gives higher sprites the lower sortingOrder, so lower
        // sprites draw over them.
        _ShareList.Sort(delegate (ShareFrame x, ShareFrame y)
        {
            return y.PosY.CompareTo(x.PosY);
        });


        for (int i = 0; i < _ShareList.Count; i++)
        {
            _ShareList[i].transform.GetComponent< SpriteRenderer>().sortingOrder = i;
        }


        // A later call replaces the stored callback before an earlier coroutine fires.
        _callback = callback;
        StartCoroutine(MakeImage());        
    }

    IEnumerator MakeImage()
    {
        // The wait lets the newly placed sprites be rendered into ShareRander before its pixels
        // are read.
        yield return new WaitForSeconds(0.1f);
        int pianyi = 400;
        
        // The active render texture is saved and restored so that ReadPixels leaves the target
        // unchanged for other rendering.
        RenderTexture currentActiveRT = RenderTexture.active;

        int lieshu = _ownedLandColumns.Count;
        int totalPixel = pianyi + 150 * lieshu + pianyi;
        int start1 = _ownedLandColumns[0] * 150 - pianyi;
        int width = ShareRander.width;
        int height = ShareRander.height;
        // end1 is computed from the unclamped start1, and then start1 is clamped at 0. For
        // example, one owned column at column 1 gives start1 = -250 and totalPixel = 950, so end1
        // = 700 and the crop runs from 0 to 700.
        int end1 = Math.Min(start1 + totalPixel, width);
        start1 = Math.Max(start1, 0);
        // The whole render texture is read; only the horizontal span is cropped, and the full
        // height is kept.
        Texture2D tex2d = new Texture2D(width, height, TextureFormat.ARGB32, false);

        RenderTexture.active = ShareRander;
        tex2d.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex2d.Apply();
        RenderTexture.active = currentActiveRT;

        // The pivot is at the bottom-left corner.
        Sprite s = Sprite.Create(tex2d, new Rect(start1, 0, end1 - start1, ShareRander.height), Vector2.zero);

        _callback(s);
    }
}
