/*
 * A central singleton. Start brings the game up in order: UI binding, base data, saved game data
 * and volumes. It then subscribes to GameData changes, shows the main window and starts a loop
 * that runs once a second for the double reward and double build timers. The class also caches
 * sprites and prefabs and creates fruit, factory and ornament objects from prefabs. It hands out
 * persistent ids and plays rising "+" effects on the main window. The double timers are deadlines
 * kept in GameData: this class sets them, reports the time left through two delegates and turns
 * the flag off at zero.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZalvaLor.UI;

//游戏管理：启动游戏，加载资源，创建水果、厂房、装饰物，双倍奖励/建造倒计时
public class GameManage : Singleton<GameManage>
{
    //双倍奖励、双倍建造的持续时间（秒）
    public const int DoubleDuration = 30 * 60;

    /// <summary>
    /// Listeners receive the seconds left, clamped to 0 or more. Both delegates are null-checked
    /// before use, so subscribing is optional.
    /// </summary>
    public delegate void OnDoubleProcessChangeEvent(int dt);
    public OnDoubleProcessChangeEvent OnDoubleRwardProcessChange;
    public OnDoubleProcessChangeEvent OnDoubleBuildProcessChange;

    //主界面的GameObject（UIMainWindow.Awake 设置）
    public GameObject UIMainWindow;

    /// <summary>
    /// The cache is keyed by path. A failed load also stores null, so the same path is not loaded
    /// again.
    /// </summary>
    private Dictionary<string, Sprite> _spriteDic = new Dictionary<string, Sprite>();
    private GameObject _fruitFlyPrefab;
    private Material _blackGaryMaterial;

    public GameObject FruitFlyPrefab
    {
        get
        {
            if (_fruitFlyPrefab == null)
            {
                _fruitFlyPrefab = Resources.Load<GameObject>("Prefabs/FruitFly");
            }
            return _fruitFlyPrefab;
        }
    }

    public Material BlackGaryMaterial
    {
        get
        {
            if (_blackGaryMaterial == null)
            {
                _blackGaryMaterial = new Material(Shader.Find("UI/Default"));
            }
            return _blackGaryMaterial;
        }
    }

    void Start()
    {
        MUJIUIBind.Bind();
        // Base data is loaded before the save, and volumes are applied only after the save has
        // provided them.
        GameBaseData.initBaseData();
        Singleton<GameData>.Instance.initData();
        Singleton<SoundManage>.Instance.UpdateBGMusicVolume(Singleton<GameData>.Instance.MusicVolume);
        Singleton<SoundManage>.Instance.UpdateSoundVolume(Singleton<GameData>.Instance.SoundVolume);
        Singleton<GameData>.Instance.OnGameDataChange += onGameDataChange;
        MUJIUIPage.ShowPage<UIMainWindow>();
        StartCoroutine(doubleProcess());
    }

    public T GetUIWindow<T>() where T : MUJIUIPage
    {
        return MUJIUIPage.GetPage<T>();
    }

    public string LoadJson(string path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        // A TextAsset must exist at this path.
        return textAsset.text;
    }

    public AudioClip LoadAudio(string path)
    {
        return Resources.Load<AudioClip>(path);
    }

    public Sprite LoadSpriteByPrefabs(string path)
    {
        if (!_spriteDic.ContainsKey(path))
        {
            _spriteDic[path] = Resources.Load<Sprite>(path);
        }
        return _spriteDic[path];
    }

    public void PreLoadSpriteByPrefabs(string path)
    {
        LoadSpriteByPrefabs(path);
    }

    //新的水果、厂房、装饰物、订单ID，保存在PlayerPrefs里，重启后不重复
    public int newFruitID()
    {
        // A counter kept in PlayerPrefs: a stored 41 returns 42 and stores 42, so a fresh install
        // starts at 1.
        int id = PlayerPrefs.GetInt("newFruitID", 0) + 1;
        PlayerPrefs.SetInt("newFruitID", id);
        return id;
    }

    public GameObject NewFruitOBJ(string name, int level, int occ)
    {
        return newFrameOBJ("Prefabs/FruitOBJ", name, level, occ);
    }

    public GameObject NewFactoryOBJ(string name, int level, int occ)
    {
        return newFrameOBJ("Prefabs/FactoryOBJ", name, level, occ);
    }

    public GameObject NewOrnamentOBJ(string name, int occ)
    {
        // Ornaments are always created at level 1.
        return newFrameOBJ("Prefabs/OrnamentOBJ", name, 1, occ);
    }

    private GameObject newFrameOBJ(string prefabPath, string name, int level, int occ)
    {
        GameObject obj = Object.Instantiate(Resources.Load<GameObject>(prefabPath));
        obj.GetComponent<FruitFrame>().SetNameAndLevel(name, level, occ);
        return obj;
    }

    //加上独立的Canvas，使其显示在引导遮罩之上
    public void AddCanvas(Transform t, int order)
    {
        // An existing Canvas or raycaster is reused, so repeated calls add no duplicates. The
        // raycaster keeps the raised element clickable under its own canvas.
        Canvas canvas = t.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = t.gameObject.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingOrder = order;
        if (t.GetComponent<GraphicRaycaster>() == null)
        {
            t.gameObject.AddComponent<GraphicRaycaster>();
        }
    }

    public void RemoveCanvas(Transform t)
    {
        // The raycaster is removed before the Canvas because a GraphicRaycaster requires a Canvas
        // on the same object.
        GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
        if (raycaster != null)
        {
            DestroyImmediate(raycaster);
        }
        Canvas canvas = t.GetComponent<Canvas>();
        if (canvas != null)
        {
            DestroyImmediate(canvas);
        }
    }

    public void PlayAddCoinEffect(Vector3 pos, int coin)
    {
        playAddEffect("AddCoinEffect", pos, "+" + coin);
    }

    public void PlayAddDiamondEffect(Vector3 pos)
    {
        playAddEffect("AddDiamondEffect", pos, "+");
    }

    //从pos升起的"+"字样，结束后销毁
    private void playAddEffect(string name, Vector3 pos, string str)
    {
        GameObject go = new GameObject(name);
        // The effect is parented without keeping its world position, and then placed at pos.
        go.transform.SetParent(UIMainWindow.transform, false);
        go.transform.position = pos;
        go.AddComponent<Text>().text = str;
        // The text rises 100 units over 1 s at constant speed, and then the object is destroyed.
        go.transform.DOMove(pos + new Vector3(0, 100f, 0), 1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(go);
        });
    }

    //双倍开启时设置截止时间（恢复的双倍保留原来的截止时间）
    private void onGameDataChange(DataType type)
    {
        int now = TimeHelper.GetTotalSecond();
        if (type == DataType.DoubleReward && Singleton<GameData>.Instance.DoubleReward)
        {
            // The deadline is reset only when it has passed, so a double restored from the save
            // keeps its time. For example, at now = 4000 a deadline of 5000 stays, while a
            // deadline of 0 becomes 5800.
            if (Singleton<GameData>.Instance.DoubleRewardDeadline <= now)
            {
                Singleton<GameData>.Instance.DoubleRewardDeadline = now + DoubleDuration;
            }
            // The update is reported at once, so listeners don't wait up to a second for the first
            // value.
            updateDoubleReward();
        }
        else if (type == DataType.DoubleBuild && Singleton<GameData>.Instance.DoubleBuild)
        {
            if (Singleton<GameData>.Instance.DoubleBuildDeadline <= now)
            {
                Singleton<GameData>.Instance.DoubleBuildDeadline = now + DoubleDuration;
            }
            updateDoubleBuild();
        }
    }

    //每秒通知双倍剩余时间
    private IEnumerator doubleProcess()
    {
        while (true)
        {
            updateDoubleReward();
            updateDoubleBuild();
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void updateDoubleReward()
    {
        if (!Singleton<GameData>.Instance.DoubleReward)
        {
            return;
        }
        int left = Singleton<GameData>.Instance.DoubleRewardDeadline - TimeHelper.GetTotalSecond();
        if (left < 0)
        {
            left = 0;
        }
        if (OnDoubleRwardProcessChange != null)
        {
            OnDoubleRwardProcessChange(left);
        }
        // The clamped 0 is sent once, then the flag and deadline are cleared, so later ticks
        // return early.
        if (left == 0)
        {
            Singleton<GameData>.Instance.DoubleRewardDeadline = 0;
            Singleton<GameData>.Instance.DoubleReward = false;
        }
    }

    private void updateDoubleBuild()
    {
        if (!Singleton<GameData>.Instance.DoubleBuild)
        {
            return;
        }
        int left = Singleton<GameData>.Instance.DoubleBuildDeadline - TimeHelper.GetTotalSecond();
        if (left < 0)
        {
            left = 0;
        }
        if (OnDoubleBuildProcessChange != null)
        {
            OnDoubleBuildProcessChange(left);
        }
        // The same end-of-timer handling applies to double build: the 0 is sent once, then the
        // flag and deadline are cleared.
        if (left == 0)
        {
            Singleton<GameData>.Instance.DoubleBuildDeadline = 0;
            Singleton<GameData>.Instance.DoubleBuild = false;
        }
    }
}
