/*
 * Keeps the player's saved state in memory and mirrors it to PlayerPrefs as JSON text built with
 * LitJson. Base stats and flags sit in one JSON object wrapped by UserDataObj, and every base-data
 * setter writes that whole object back at once. Fruits, factories, ornaments and orders sit in
 * int-keyed dictionaries, each saved as a JSON array under its own PlayerPrefs key; product counts
 * are saved as a name-to-count JSON object, and achievements as a flat object of string flags.
 * initData has to run before any property is read, and changes are announced through the two
 * public delegate fields.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Reached through Singleton&lt;GameData&gt;.Instance, the same way initData reads its own
/// GuideFront flag.
/// </summary>
public class GameData : Singleton<GameData>
{
    /// <summary>
    /// Handlers receive which kind of value changed; the setters raise it only after the new value
    /// has been written to PlayerPrefs.
    /// </summary>
    public delegate void OnGameDataChangeEvent(DataType type);
    /// <summary>
    /// A public delegate field, so assigning it with = replaces every earlier handler, while +=
    /// adds one.
    /// </summary>
    public OnGameDataChangeEvent OnGameDataChange;


    /// <summary>
    /// Raised only by UpdateUserAchievementData, the first time a fruit-and-level key is recorded,
    /// and only when the caller passes isTrigger.
    /// </summary>
    public delegate void OnNewFruitDiscoveryEvent(FruitOBJ obj);
    /// <summary>
    /// Receives the FruitOBJ whose name and level were just recorded.
    /// </summary>
    public OnNewFruitDiscoveryEvent OnNewFruitDiscovery;

    /// <summary>
    /// Fruit records keyed by FruitID; each value wraps the JsonData that is later written into the
    /// "fruitData" array.
    /// </summary>
    private Dictionary<int, UserDataObj> _userFruitOBJList = new Dictionary<int, UserDataObj>();
    /// <summary>
    /// Factory records keyed by FruitID, saved under "factoryData".
    /// </summary>
    private Dictionary<int, UserDataObj> _userFactoryOBJList = new Dictionary<int, UserDataObj>();
    /// <summary>
    /// Ornament records keyed by FruitID, saved under "ornamentData".
    /// </summary>
    private Dictionary<int, UserDataObj> _userOrnamentOBJList = new Dictionary<int, UserDataObj>();
    /// <summary>
    /// Order records keyed by OrderID; AddOrderOBJData and LoadUserOrderOBJData rebuild it in
    /// ascending key order.
    /// </summary>
    private Dictionary<int, UserDataObj> _userOrderOBJList = new Dictionary<int, UserDataObj>();
    /// <summary>
    /// Product name to count; it is written to "storageData" only by SaveFruitProduct and
    /// ConsumeFruitProduct, not by AddFruitProduct.
    /// </summary>
    private Dictionary<string, int> _userStorageData = new Dictionary<string, int>();

    /// <summary>
    /// Null until LoadUserBaseData runs, so every base-data property throws a
    /// NullReferenceException if it is read before initData.
    /// </summary>
    private UserDataObj _userBaseData;
    /// <summary>
    /// Keys take the form Name_level with the value "true"; a missing key means the entry has not
    /// been reached yet.
    /// </summary>
    private UserDataObj _userAchievemenData;

    /// <summary>
    /// Hands out the live dictionary rather than a copy, so a caller's edits reach disk only when
    /// SaveUserFruitOBJData runs.
    /// </summary>
    public Dictionary<int, UserDataObj> UserFruitOBJList
    {
        get { return _userFruitOBJList; }
    }

    /// <summary>
    /// Live dictionary; changes made through it are saved only when SaveUserFactoryOBJData runs.
    /// </summary>
    public Dictionary<int, UserDataObj> UserFactoryOBJList
    {
        get { return _userFactoryOBJList; }
    }

    /// <summary>
    /// Live dictionary; changes made through it are saved only when SaveUserOrnamentOBJData runs.
    /// </summary>
    public Dictionary<int, UserDataObj> UserOrnamentOBJList
    {
        get { return _userOrnamentOBJList; }
    }

    /// <summary>
    /// Live dictionary; its enumeration order is what SaveUserOrderOBJData writes out.
    /// </summary>
    public Dictionary<int, UserDataObj> UserOrderOBJList
    {
        get { return _userOrderOBJList; }
    }

    /// <summary>
    /// Live product counts; they are not saved until SaveFruitProduct or ConsumeFruitProduct runs.
    /// </summary>
    public Dictionary<string, int> UserStorageData
    {
        get { return _userStorageData; }
    }

    public int MusicVolume
    {
        // Falls back to 1 only when the stored object has no "musicVolume" key.
        get { return _userBaseData.GetInt("musicVolume", 1); }
        set
        {
            _userBaseData.SetInt("musicVolume", value);
            // Pushes the new level to the sound manager before saving; no change event is raised
            // for volume.
            Singleton<SoundManage>.Instance.UpdateBGMusicVolume(value);
            SaveUserBaseData();
        }
    }

    public int SoundVolume
    {
        get { return _userBaseData.GetInt("soundVolume", 1); }
        set
        {
            _userBaseData.SetInt("soundVolume", value);
            // Pushes the new level to the sound manager; like MusicVolume, it raises no change
            // event.
            Singleton<SoundManage>.Instance.UpdateSoundVolume(value);
            SaveUserBaseData();
        }
    }

    public int UserGrade
    {
        get { return _userBaseData.GetInt("grade", 1); }
        set
        {
            _userBaseData.SetInt("grade", value);
            // Saved before the event fires, so handlers that reload from PlayerPrefs see the new
            // grade.
            SaveUserBaseData();
            if (OnGameDataChange != null)
            {
                OnGameDataChange(DataType.Grade);
            }
            
        }
    }

    public int UserCoin
    {
        // The fallback of 20 applies only when the stored base object lacks a "coin" key.
        get { return _userBaseData.GetInt("coin", 20); }
        set
        {
            _userBaseData.SetInt("coin", value);
            // Saved before the Coins event, so a handler sees the stored value; nothing here keeps
            // the balance from going negative.
            SaveUserBaseData();
            if (OnGameDataChange != null)
            {
                OnGameDataChange(DataType.Coins);
            }
        }
    }

    public int UserDiamond
    {
        get { return _userBaseData.GetInt("diamond", 0); }
        set
        {
            // Written straight through; UseDiamond is the path that checks the balance first.
            _userBaseData.SetInt("diamond", value);
            SaveUserBaseData();
            if (OnGameDataChange != null)
            {
                OnGameDataChange(DataType.Diamonds);
            }
        }
    }

    public int Exp
    {
        get { return _userBaseData.GetInt("exp", 0); }
        set
        {
            // AddExp goes through this setter, so each experience gain saves and raises Exp before
            // any grade change.
            _userBaseData.SetInt("exp", value);
            SaveUserBaseData();
            if (OnGameDataChange != null)
            {
                OnGameDataChange(DataType.Exp);
            }             
        }
    }
    public bool GuideFront
    {
        // When this is false, initData wipes every PlayerPrefs key at start-up.
        get { return _userBaseData.GetBool("guideFront", false); }
        set
        {
            _userBaseData.SetBool("guideFront", value);
            SaveUserBaseData();
        }
    }
    public bool DoubleReward
    {
        get { return _userBaseData.GetBool("doubleReward", false); }
        set
        {
            // Setting it raises the DoubleReward event; the matching deadline is stored separately
            // with no event.
            _userBaseData.SetBool("doubleReward", value);
            SaveUserBaseData();
            if (OnGameDataChange != null)
            {
                OnGameDataChange(DataType.DoubleReward);
            }
        }
    }
    public bool DoubleBuild
    {
        get { return _userBaseData.GetBool("doubleBuild", false); }
        set
        {
            // Setting it raises the DoubleBuild event; DoubleBuildDeadline changes on its own and
            // stays silent.
            _userBaseData.SetBool("doubleBuild", value);
            SaveUserBaseData();
            if (OnGameDataChange != null)
            {
                OnGameDataChange(DataType.DoubleBuild);
            }
        }
    }
    public int DoubleRewardDeadline
    {
        // Returns 0 when no deadline has been stored.
        get { return _userBaseData.GetInt("doubleRewardDeadline", 0); }
        set
        {
            _userBaseData.SetInt("doubleRewardDeadline", value);
            SaveUserBaseData();
        }
    }
    public int DoubleBuildDeadline
    {
        // Returns 0 when no deadline has been stored.
        get { return _userBaseData.GetInt("doubleBuildDeadline", 0); }
        set
        {
            _userBaseData.SetInt("doubleBuildDeadline", value);
            SaveUserBaseData();
        }
    }

    void Start()
    {


    }

    void Update()
    {

    }

    /// <summary>
    /// Each collection loader fills its dictionary with Dictionary.Add, so a second call while the
    /// dictionaries still hold entries throws on the first id that is already there.
    /// </summary>
    public void initData()
    {
        // Loaded first only so that GuideFront can be read.
        LoadUserBaseData();
        if (!Singleton<GameData>.Instance.GuideFront)
        {
            // Erases every saved key, including the base data that was just loaded, so the loads
            // that follow find nothing and start empty.
            PlayerPrefs.DeleteAll();
        }
        LoadUserFruitOBJData();
        LoadUserFactoryOBJData();
        LoadUserOrnamentOBJData();
        LoadFruitProduct();
        LoadUserOrderOBJData();
        // Loaded again because the first copy may have been erased; with no key present, this
        // rebuilds the defaults and saves them.
        LoadUserBaseData();
        LoadAchievementData();
    }

    public void LoadAchievementData()
    {
        // The missing-key branch writes an empty object right away, so the next start takes the
        // first branch.
        if(PlayerPrefs.HasKey("userAchievementData"))
        {
            string userAchievementData = PlayerPrefs.GetString("userAchievementData");
            JsonData data = JsonMapper.ToObject(userAchievementData);
            _userAchievemenData = new UserDataObj(data);
        }
        else
        {
            JsonData obj = JsonMapper.ToObject("{}");
            _userAchievemenData = new UserDataObj(obj);
            SaveUserAchievementData();
        }
    }

    public void SaveUserAchievementData()
    {
        // The whole achievement object is serialised again on every save.
        string userAchievementJson = JsonMapper.ToJson(_userAchievemenData.JsonData);
        Debug.Log("SaveUserAchievementData:" + userAchievementJson);
        PlayerPrefs.SetString("userAchievementData", userAchievementJson);
    }

    public void UpdateUserAchievementData(FruitOBJ obj, int level,bool isTrigger=false)
    {
        // A FruitOBJ named Pear at level 3 gives the key "Pear_3".
        string key = obj.Name + "_" + level.ToString();
        // Only the first unlock writes and saves anything; later calls with the same key do
        // nothing and raise no event.
        if(_userAchievemenData.GetString(key, string.Empty) == string.Empty)
        {
            _userAchievemenData.SetString(key, "true");
            SaveUserAchievementData();
            // isTrigger defaults to false, so callers that only restore state can record the key
            // without the discovery event.
            if (isTrigger && OnNewFruitDiscovery != null)
            {
                OnNewFruitDiscovery(obj);
            }
        }
    }

    public bool CheckUserAchievementFinish(string key)
    {
        // Any non-empty stored string counts as finished; the key must use the same Name_level
        // form that UpdateUserAchievementData builds.
        if (_userAchievemenData.GetString(key, string.Empty) == string.Empty)
            return false;
        return true;
    }


    public void LoadUserBaseData()
    {
        if (PlayerPrefs.HasKey("userBaseData") )
        {
            string userBaseData = PlayerPrefs.GetString("userBaseData");
            JsonData data = JsonMapper.ToObject(userBaseData);
            _userBaseData = new UserDataObj(data);
        }
        else
        {
            // Wraps whatever JsonData GameBaseData.UserDefaultBaseData returns without copying it,
            // then saves it so the key exists from then on.
            _userBaseData = new UserDataObj(GameBaseData.UserDefaultBaseData);
            SaveUserBaseData();
        }
    }

    public void SaveUserBaseData()
    {
        // Writes the whole base object each time, so each single-field setter rewrites every base
        // field.
        string userBaseJson = JsonMapper.ToJson(_userBaseData.JsonData);
        PlayerPrefs.SetString("userBaseData", userBaseJson);
    }

    public void UpdateFruitOBJData(FruitOBJ fObj, bool isAutoSave = false)
    {
        int fruitID = fObj.FruitID;
        // The indexer throws KeyNotFoundException when the id is unknown; AddFruitOBJData is the
        // entry point that checks first.
        UserDataObj data = _userFruitOBJList[fruitID];
        // The fields are written into the stored JsonData in place, so the assignment after them
        // puts back the same reference.
        data.SetInt("fid", fObj.FruitID);
        data.SetInt("occLand", fObj.OccupiedLand);
        data.SetString("name", fObj.Name);
        data.SetInt("level", fObj.Level);
        data.SetInt("buildFinishedTime", fObj.BuildFinishedTime);
        data.SetBool("isBuildFinished", fObj.IsBuildFinished);
        data.SetInt("productionFinishTime", fObj.ProductionFinishTime);
        _userFruitOBJList[fruitID] = data;
        // Unlike the factory, order and ornament updates, this one saves only when asked;
        // AddFruitOBJData relies on its own save after the call.
        if (isAutoSave)
            SaveUserFruitOBJData();
    }

    public void AddFruitOBJData(FruitOBJ fObj)
    {
        int fruitID = fObj.FruitID;
        // An id that already exists is treated as an update, so adding the same FruitID twice
        // never throws.
        if (_userFruitOBJList.ContainsKey(fruitID))
            UpdateFruitOBJData( fObj );
        else
        {
            // A new JsonData becomes an object once SetInt assigns the first key through the
            // indexer.
            JsonData data = new JsonData();
            UserDataObj obj = new UserDataObj(data);
            obj.SetInt("fid", fObj.FruitID);
            obj.SetInt("occLand", fObj.OccupiedLand);
            obj.SetString("name", fObj.Name);
            obj.SetInt("level", fObj.Level);
            obj.SetInt("buildFinishedTime", fObj.BuildFinishedTime);
            obj.SetBool("isBuildFinished", fObj.IsBuildFinished);
            obj.SetInt("productionFinishTime", fObj.ProductionFinishTime);
            _userFruitOBJList.Add(fruitID, obj);   
        }
        SaveUserFruitOBJData();
    }

    public void DeleteFruitOBJData( FruitOBJ fObj)
    {
        int fruitID = fObj.FruitID;
        if (!_userFruitOBJList.ContainsKey(fruitID))
        {           
            return;
        }
        _userFruitOBJList.Remove(fruitID);
        SaveUserFruitOBJData();  
    }

    public void SaveUserFruitOBJData()
    {
        JsonData objs = new JsonData();
        // The keys are copied into a list first so that each record can be fetched by position.
        List<int> keys = new List<int>(_userFruitOBJList.Keys);
        for ( int i = 0; i < _userFruitOBJList.Count; i++ )
        {            
            UserDataObj dataObj = _userFruitOBJList[ keys[i] ];
            // The array follows the dictionary's enumeration order; the ids are read back from
            // "fid", so the order does not matter on load.
            objs.Add(dataObj.JsonData);
        }

        string saveJSON = JsonMapper.ToJson(objs);
        PlayerPrefs.SetString("fruitData", saveJSON);
    }

    public void LoadUserFruitOBJData()
    {
        if( PlayerPrefs.HasKey("fruitData") )
        {
            string savedJSON = PlayerPrefs.GetString("fruitData");
            // An empty saved string is treated as no fruit at all.
            if( savedJSON == string.Empty )
            {
                return;
            }

            JsonData allObjects = JsonMapper.ToObject(savedJSON);
            
            for ( int i = 0; i < allObjects.Count ; i++ )
            {
                JsonData objData = allObjects[i];
                UserDataObj obj = new UserDataObj(objData);
                // Records with no "fid" field go in under id 99, and a second record with the same
                // id makes Add throw.
                int fid = obj.GetInt( "fid", 99 );
                _userFruitOBJList.Add( fid, obj );
            }

        }
    }

    public void SaveUserLandData()
    {
        JsonData objs = new JsonData();
        // Land state is read from LandData rather than kept in this class.
        List<int> keys = new List<int>(Singleton<LandData>.Instance.LandList.Keys);
        for ( int i = 0; i < Singleton<LandData>.Instance.LandList.Count; i++ )
        {
            LandFrame lf = Singleton<LandData>.Instance.LandList[ keys[i] ];
            // Only owned land is written; other land types are left out of the saved array.
            if( lf.LandType == LandType.Owned )
            {
                if (lf.CurrentFrame != null)
                {                 
                    JsonData landData = new JsonData();
                    UserDataObj dataObj = new UserDataObj(landData);
                    // For example, owned land 5 holding a fruit with FruitID 12 is saved as lkey
                    // 5, curFrame 12.
                    dataObj.SetInt("lkey", lf.key);
                    dataObj.SetInt("curFrame", lf.CurrentFrame.FruitID);
                    objs.Add(dataObj.JsonData);
                }
                else
                {
                    JsonData landData = new JsonData();
                    UserDataObj dataObj = new UserDataObj(landData);
                    dataObj.SetInt("lkey", lf.key);
                    // A curFrame of -1 marks owned land that holds nothing.
                    dataObj.SetInt("curFrame", -1);
                    objs.Add(dataObj.JsonData);
                }
            }
        }


        string saveJSON = JsonMapper.ToJson(objs);
        PlayerPrefs.SetString("landData", saveJSON);
    }

    /// <summary>
    /// Returns a new dictionary keyed by land key and keeps nothing itself; the caller applies it
    /// to the land objects.
    /// </summary>
    public Dictionary<int, UserDataObj> LoadUserLandData()
    {
        if (PlayerPrefs.HasKey("landData"))
        {
            string savedJSON = PlayerPrefs.GetString("landData");
            Debug.Log("LoadUserLandData :" + savedJSON);
            JsonData allObjects = JsonMapper.ToObject(savedJSON);
            Dictionary<int, UserDataObj> tempDict =  new Dictionary<int, UserDataObj>();
            for (int i = 0; i < allObjects.Count; i++)
            {
                JsonData objData = allObjects[i];
                UserDataObj obj = new UserDataObj(objData);
                // A record without "lkey" falls under key 0, and a repeated key makes Add throw.
                int lkey = obj.GetInt("lkey", 0);
                tempDict.Add(lkey, obj);
            }
            return tempDict;
        }
        else
        {
            // With no save yet, every land listed in GameBaseData.DefaultLands starts empty with
            // curFrame -1, and nothing is written to PlayerPrefs here.
            Dictionary<int, UserDataObj> tempDict = new Dictionary<int, UserDataObj>();
            for (int i = 0 ; i < GameBaseData.DefaultLands.Length ; i++ )
            {
                int lkey = GameBaseData.DefaultLands[i];
                JsonData obj = new JsonData();
                UserDataObj dataObj = new UserDataObj(obj);
                dataObj.SetInt("lkey", lkey);
                dataObj.SetInt("curFrame", -1);
                tempDict.Add(lkey, dataObj);
            }           
            return tempDict;
        }
    }


    public void UpdateFactoryOBJData(FactoryOBJ fObj)
    {
        int fruitID = fObj.FruitID;
        // Throws KeyNotFoundException for an unknown id; AddFactoryOBJData checks before calling.
        UserDataObj data = _userFactoryOBJList[fruitID];
        data.SetInt("fid", fObj.FruitID);
        data.SetInt("occLand", fObj.OccupiedLand);
        data.SetString("name", fObj.Name);
        data.SetInt("level", fObj.Level);
        data.SetInt("buildFinishedTime", fObj.BuildFinishedTime);
        data.SetBool("isBuildFinished", fObj.IsBuildFinished);
        data.SetInt("productionFinishTime", fObj.ProductionFinishTime);
        // Besides the fruit fields, factories also store the names of the product in progress and
        // the finished product, plus a reward count.
        data.SetString("productingName", fObj.ProductingName);
        data.SetString("productedName", fObj.ProductedName);
        data.SetInt("curOrderCount", fObj.CurOrderRewardCount);
        _userFactoryOBJList[fruitID] = data;
        // Factory updates always save at once, unlike UpdateFruitOBJData.
        SaveUserFactoryOBJData();     
      
    }

    public void AddFactoryOBJData(FactoryOBJ fObj)
    {
        int fruitID = fObj.FruitID;
        // An existing id goes through UpdateFactoryOBJData, which saves, and the save after the
        // branch then writes the same data again.
        if (_userFactoryOBJList.ContainsKey(fruitID))
            UpdateFactoryOBJData(fObj);
        else
        {
            JsonData data = new JsonData();
            UserDataObj obj = new UserDataObj(data);
            obj.SetInt("fid", fObj.FruitID);
            obj.SetInt("occLand", fObj.OccupiedLand);
            obj.SetString("name", fObj.Name);
            obj.SetInt("level", fObj.Level);
            obj.SetInt("buildFinishedTime", fObj.BuildFinishedTime);
            obj.SetBool("isBuildFinished", fObj.IsBuildFinished);
            obj.SetInt("productionFinishTime", fObj.ProductionFinishTime);
            obj.SetString("productingName", fObj.ProductingName);
            obj.SetString("productedName", fObj.ProductedName);
            obj.SetInt("curOrderCount", fObj.CurOrderRewardCount);
            _userFactoryOBJList.Add(fruitID, obj);     
        }
        SaveUserFactoryOBJData();
    }

    public void DeleteFactoryOBJData(FactoryOBJ fObj)
    {
        int fruitID = fObj.FruitID;
        if (!_userFactoryOBJList.ContainsKey(fruitID))
        {
            return;
        }
        _userFactoryOBJList.Remove(fruitID);
        SaveUserFactoryOBJData();     
    }

    public void SaveUserFactoryOBJData()
    {
        JsonData objs = new JsonData();
        List<int> keys = new List<int>(_userFactoryOBJList.Keys);
        for ( int i = 0; i < _userFactoryOBJList.Count; i++ )
        {
            UserDataObj dataObj = _userFactoryOBJList[ keys[i] ];
            objs.Add(dataObj.JsonData);
        }
        
        string saveJSON = JsonMapper.ToJson(objs);
        PlayerPrefs.SetString("factoryData", saveJSON);
    }

    public void LoadUserFactoryOBJData()
    {
        if( PlayerPrefs.HasKey("factoryData") )
        {
            string savedJSON = PlayerPrefs.GetString("factoryData");
            if( savedJSON == string.Empty )
            {
                return;
            }
            JsonData allObjects = JsonMapper.ToObject(savedJSON);
            for ( int i = 0; i < allObjects.Count ; i++ )
            {
                JsonData objData = allObjects[i];
                UserDataObj obj = new UserDataObj(objData);
                // Records without "fid" fall under id 0, and a second one with the same id makes
                // Add throw.
                int fid = obj.GetInt( "fid", 0 );
                _userFactoryOBJList.Add( fid, obj );
            }
            
        }
        
    }

    /// <summary>
    /// Only changes memory and raises Products; the counts reach disk only when SaveFruitProduct or
    /// ConsumeFruitProduct runs.
    /// </summary>
    public void AddFruitProduct(string name, int amount)
    {
        if (!_userStorageData.ContainsKey(name))
        {
            // A name seen for the first time starts at the given amount; a negative amount is
            // stored as it is.
            _userStorageData[name] = amount;
        }
        else
        {
            int currentAmount = _userStorageData[name];
            currentAmount += amount;
            _userStorageData[name] = currentAmount;
        }

        if (OnGameDataChange != null)
        {
            OnGameDataChange(DataType.Products);
        }
      
       
    }

    /// <summary>
    /// Writes a JSON object from product name to count, for example {"pear":3}.
    /// </summary>
    public void SaveFruitProduct()
    {


        List<string> keys = new List<string>(_userStorageData.Keys);
        JsonData objs = new JsonData();
        for (int i = 0; i < _userStorageData.Count; i++)
        {
            int productCount = _userStorageData[keys[i]];
            objs[keys[i]] = productCount;
        }

        string saveJSON = JsonMapper.ToJson(objs);
        PlayerPrefs.SetString("storageData", saveJSON);
    }

    /// <summary>
    /// Returns false and changes nothing when the name is unknown or the amount held is too small;
    /// with 5 held, asking for 3 leaves 2, and asking for 6 returns false.
    /// </summary>
    public bool ConsumeFruitProduct(string name, int amount)
    {
        if (!_userStorageData.ContainsKey(name))
        {
            return false;
        }
        int currentAmount = _userStorageData[name];
        if (currentAmount < amount)
        {
            return false;
        }
        currentAmount -= amount;
        // Both branches store the same value, so a product used up to 0 stays in the dictionary
        // with count 0 and GetFruitProduct still returns 0 for it.
        if (currentAmount <= 0)
        {
            _userStorageData[name] = currentAmount;
        }
        else
        {
            _userStorageData[name] = currentAmount;
        }

        // Repeats what SaveFruitProduct does, so every successful use also saves every product
        // count.
        List<string> keys = new List<string>(_userStorageData.Keys);
        JsonData objs = new JsonData();
        for (int i = 0; i < _userStorageData.Count; i++)
        {
            int productCount = _userStorageData[keys[i]];
            objs[keys[i]] = productCount;
        }

        string saveJSON = JsonMapper.ToJson(objs);
        PlayerPrefs.SetString("storageData", saveJSON);
        if (OnGameDataChange != null)
        {
            OnGameDataChange(DataType.Products);
        }
        
        return true;
    }

    public int GetFruitProduct(string name)
    {
        // An unknown name reads as 0, the same as one used up to zero.
        if (!_userStorageData.ContainsKey(name))
        {
            return 0;
        }
        return _userStorageData[name];
    }

    public void LoadFruitProduct()
    {
        if (PlayerPrefs.HasKey("storageData"))
        {
            string savedJSON = PlayerPrefs.GetString("storageData");
            JsonData allObjects = JsonMapper.ToObject(savedJSON);
            // Walks the property names of the saved JSON object; each value is cast to int, and a
            // name already in the dictionary makes Add throw.
            var keyEnumerator = allObjects.Keys.GetEnumerator();
            keyEnumerator.Reset();
            while (keyEnumerator.MoveNext())
            {
                string productKey = keyEnumerator.Current;
                int amount = (int)allObjects[productKey];
                _userStorageData.Add(productKey, amount);
            }
        }
    }



    public void UpdateOrderOBJData(UIOrderItem orderItem)
    {
        int orderID = orderItem.OrderID;
        // Throws KeyNotFoundException for an unknown OrderID; AddOrderOBJData checks before
        // calling.
        UserDataObj data = _userOrderOBJList[orderID];
        data.SetInt("oid", orderItem.OrderID);
        // Each order holds up to three item slots, A, B and C, each stored as an item number plus
        // a count.
        data.SetInt("AID", orderItem.ANumber);
        data.SetInt("ACount", orderItem.ACount);
        data.SetInt("BID", orderItem.BNumber);
        data.SetInt("BCount", orderItem.BCount);
        data.SetInt("CID", orderItem.CNumber);
        data.SetInt("CCount", orderItem.CCount);
        data.SetInt("price", orderItem.Price);
        data.SetInt("exp", orderItem.Exp);
        data.SetInt("waitFinishedTime", orderItem.WaitingFinishTime);
        data.SetBool("isWaiting", orderItem.IsWaiting);
        data.SetString("Des", orderItem.Des);
        _userOrderOBJList[orderID] = data;
        SaveUserOrderOBJData();   
    }

    public void AddOrderOBJData(UIOrderItem orderItem)
    {
        int orderID = orderItem.OrderID;
        // An existing OrderID is treated as an update and does not re-sort.
        if (_userOrderOBJList.ContainsKey(orderID))
            UpdateOrderOBJData(orderItem);
        else
        {
            JsonData data = new JsonData();

            //解析相关数据到UserDataObj
            UserDataObj obj = new UserDataObj(data);
            obj.SetInt("oid", orderItem.OrderID);
            obj.SetInt("AID", orderItem.ANumber);
            obj.SetInt("ACount", orderItem.ACount);
            obj.SetInt("BID", orderItem.BNumber);
            obj.SetInt("BCount", orderItem.BCount);
            obj.SetInt("CID", orderItem.CNumber);
            obj.SetInt("CCount", orderItem.CCount);
            obj.SetInt("CCount", orderItem.CCount);
            obj.SetInt("price", orderItem.Price);
            obj.SetInt("exp", orderItem.Exp);
            obj.SetInt("waitFinishedTime", orderItem.WaitingFinishTime);
            obj.SetBool("isWaiting", orderItem.IsWaiting);
            obj.SetString("Des", orderItem.Des);

            _userOrderOBJList.Add(orderID, obj);

            //字典排序
            List<KeyValuePair<int, UserDataObj>> arrayList = new List<KeyValuePair<int, UserDataObj>>(_userOrderOBJList);
            // Sorts the entries by OrderID in ascending order.
            arrayList.Sort(delegate(KeyValuePair<int, UserDataObj> s1, KeyValuePair<int, UserDataObj> s2)
            {
                return s1.Key.CompareTo(s2.Key);
            });
            // The dictionary is emptied and refilled in sorted order; this relies on Dictionary
            // enumerating entries in insertion order after Clear, which then gives an ascending
            // saved array.
            _userOrderOBJList.Clear();
            for (int k = 0; k < arrayList.Count; k++)
            {
             
                _userOrderOBJList.Add(arrayList[k].Key, arrayList[k].Value);
            }   
        }
        SaveUserOrderOBJData();

    }

    public void DeleteOrderOBJData(UIOrderItem orderItem)
    {
        int orderID = orderItem.OrderID;
        // An unknown OrderID is ignored, and nothing is saved.
        if (!_userOrderOBJList.ContainsKey(orderID))
        {
            return;
        }
        _userOrderOBJList.Remove(orderID);
        SaveUserOrderOBJData();       
    }

    public void SaveUserOrderOBJData()
    {
        JsonData objs = new JsonData();
        List<int> keys = new List<int>(_userOrderOBJList.Keys);
        for ( int i = 0; i < _userOrderOBJList.Count; i++ )
        {
            UserDataObj dataObj = _userOrderOBJList[ keys[i] ];
            objs.Add(dataObj.JsonData);
        }
        
        string saveJSON = JsonMapper.ToJson(objs);
        // Logs the full serialised order list on every save.
        Debug.Log("SaveUserOrderOBJData:" + saveJSON);
        PlayerPrefs.SetString("orderData", saveJSON);
    }

    public void LoadUserOrderOBJData()
    {
        if( PlayerPrefs.HasKey("orderData") )
        {
            string savedJSON = PlayerPrefs.GetString("orderData");
            // An empty saved string means no orders were kept.
            if( savedJSON == string.Empty )
            {
                return;
            }
            
            JsonData allObjects = JsonMapper.ToObject(savedJSON);
            
            for ( int i = 0; i < allObjects.Count; i++ )
            {
                JsonData objData = allObjects[i];
                UserDataObj obj = new UserDataObj(objData);
                // A record without "oid" falls under id 9999, and a second one with the same id
                // makes Add throw.
                int oid = obj.GetInt( "oid", 9999 );
                _userOrderOBJList.Add( oid, obj );
            }

            //字典排序
            List<KeyValuePair<int, UserDataObj>> arrayList = new List<KeyValuePair<int, UserDataObj>>(_userOrderOBJList);
            // Loaded orders go through the same ascending OrderID rebuild as a newly added order.
            arrayList.Sort(delegate(KeyValuePair<int, UserDataObj> s1, KeyValuePair<int, UserDataObj> s2)
            {
                return s1.Key.CompareTo(s2.Key);
            });
            _userOrderOBJList.Clear();
            for (int k = 0; k < arrayList.Count; k++)
            {

                _userOrderOBJList.Add(arrayList[k].Key, arrayList[k].Value);
            }   
        }
    }

    //添加经验
    public void AddExp(int exp)
    {
        // This step goes through the Exp setter, so the new total is saved and the Exp event fires
        // before the grade is worked out.
        Exp += exp;
        // The grade is looked up from the new experience total, not raised one step at a time.
        JsonData gData = GameBaseData.GetGradeDataByExp(Exp);
        int grade = (int) gData["grade"];
        // UserGrade is written only on an actual change, so the Grade event fires only when the
        // grade really moves.
        if (UserGrade != grade)
        {
            UserGrade = grade;
        }
    }

    //增加金币
    public void AddCoin(int coin)
    {
        // Goes through the UserCoin setter, so it saves and raises Coins; a negative argument
        // subtracts with no floor.
        UserCoin += coin;
    }

    public bool UseCoin(int coin,System.Action<bool> callback)
    {
        // With 20 coins and a cost of 50, this opens the conversion window showing the 30 still
        // needed and returns false without changing anything.
        if (UserCoin < coin)
        {
            ZalvaLor.UI.MUJIUIPage.ShowPage<UIDiamondToCoinWindow>();
            UIDiamondToCoinWindow diamondToCoinWindow =
                    Singleton<GameManage>.Instance.GetUIWindow<UIDiamondToCoinWindow>();
            // The callback goes only to the conversion window; on the success path below, it is
            // never called.
            diamondToCoinWindow.RefreshInfo(coin - UserCoin, callback);
            return false;
        }
       
        // Goes through the setter, so the reduced balance is saved and the Coins event fires
        // before true is returned.
        UserCoin = UserCoin - coin;
        return true;
    }

    //增加钻石
    public void AddDiamond(int diamond)
    {
        UserDiamond += diamond;
    }

    public bool UseDiamond(int diamond)
    {
        // A shortfall opens a notice window with the "lackofDiamondsText" string and returns
        // false, leaving the balance as it was.
        if (UserDiamond < diamond)
        {
            ZalvaLor.UI.MUJIUIPage.ShowPage<UINoDiamondNoticeWindow>();
            UINoDiamondNoticeWindow noDiamondNoticeWindow = Singleton<GameManage>.Instance.GetUIWindow<UINoDiamondNoticeWindow>();
            noDiamondNoticeWindow.SetInfoText(GameBaseData.GetStringByKey("lackofDiamondsText"));
            return false;
        }
       
        // Saved through the setter, which raises Diamonds, before true is returned.
        UserDiamond = UserDiamond - diamond;
        return true;
    }
      
    //增加等级
    public void AddGrade()
    {
        // The grade stops at 30: at 29 a call raises it to 30, and from 30 upward the call does
        // nothing.
        if (UserGrade >= 30)
        {
            return;
        }
        UserGrade += 1;
    }

    public void UpdateOrnamentOBJData(OrnamentOBJ OObj)
    {
        int fruitID = OObj.FruitID;
        // Throws KeyNotFoundException for an unknown id; ornaments store only id, occupied land
        // and name.
        UserDataObj data = _userOrnamentOBJList[fruitID];
        data.SetInt("fid", OObj.FruitID);
        data.SetInt("occLand", OObj.OccupiedLand);
        data.SetString("name", OObj.Name);
        _userOrnamentOBJList[fruitID] = data;
        SaveUserOrnamentOBJData();
    }

    public void AddOrnamentOBJData(OrnamentOBJ OObj)
    {
        int fruitID = OObj.FruitID;
        // An existing id goes through UpdateOrnamentOBJData, which saves, so the data is written
        // twice.
        if (_userOrnamentOBJList.ContainsKey(fruitID))
            UpdateOrnamentOBJData(OObj);
        else
        {
            JsonData data = new JsonData();
            UserDataObj obj = new UserDataObj(data);
            obj.SetInt("fid", OObj.FruitID);
            obj.SetInt("occLand", OObj.OccupiedLand);
            obj.SetString("name", OObj.Name);
            _userOrnamentOBJList.Add(fruitID, obj);
        }
        SaveUserOrnamentOBJData();
    }

    public void DeleteOrnamentOBJData(OrnamentOBJ OObj)
    {
        int fruitID = OObj.FruitID;
        // An unknown id is ignored, and nothing is saved.
        if (!_userOrnamentOBJList.ContainsKey(fruitID))
        {
            return;
        }
        _userOrnamentOBJList.Remove(fruitID);
        SaveUserOrnamentOBJData();    
    }
    
    public void SaveUserOrnamentOBJData()
    {
        // Saved as a JSON array in dictionary order; ids are read back from "fid".
        JsonData ornaments = new JsonData();
        List<int> keys = new List<int>(_userOrnamentOBJList.Keys);
        for ( int i = 0; i < _userOrnamentOBJList.Count; i++ )
        {
            UserDataObj dataObj = _userOrnamentOBJList[ keys[i] ];
            ornaments.Add(dataObj.JsonData);
        }

        string saveJSON = JsonMapper.ToJson(ornaments);
        PlayerPrefs.SetString("ornamentData", saveJSON);
    }

    public void LoadUserOrnamentOBJData()
    {
        if( PlayerPrefs.HasKey("ornamentData") )
        {
            string savedJSON = PlayerPrefs.GetString("ornamentData");
            // An empty saved string means no ornaments were kept.
            if( savedJSON == string.Empty )
            {
                return;
            }
            JsonData allObjects = JsonMapper.ToObject(savedJSON);
            for ( int i = 0; i < allObjects.Count; i++ )
            {
                JsonData objData = allObjects[i];
                UserDataObj obj = new UserDataObj(objData);
                // Records without "fid" fall under id 0, and a repeated id makes Add throw.
                int fid = obj.GetInt("fid", 0 );
                _userOrnamentOBJList.Add( fid, obj );
            }
        }
    }
}

/// <summary>
/// Gives typed access to a single LitJson object; it keeps the JsonData it was handed, so every Set
/// changes that same object and anything else holding it.
/// </summary>
public class UserDataObj
{
    private JsonData _jsonData;
    /// <summary>
    /// Returns the wrapped object itself; the Save methods serialise it directly.
    /// </summary>
    public JsonData JsonData
    {
        get
        {
            return _jsonData;
        }
    }

    public UserDataObj(JsonData data)
    {
        _jsonData = data;
    }
    
    /// <summary>
    /// A missing key returns the default, but a key that holds a value of another JSON type fails
    /// in the explicit cast instead.
    /// </summary>
    public int GetInt( string key, int defaultValue = 0 )
    {
        if( _jsonData.Keys.Contains( key ) )
        {
            return (int)_jsonData[key];
        }
        else
        {
            return defaultValue;
        }
    }
    
    /// <summary>
    /// No default is given for the fallback, so every caller must pass one.
    /// </summary>
    public bool GetBool( string key, bool defaultValue )
    {
        if( _jsonData.Keys.Contains( key ) )
        {
            return (bool)_jsonData[ key ];
        }
        else
        {
            return defaultValue;
        }
    }
    
    /// <summary>
    /// GameData's achievement checks pass string.Empty here, so a missing key and an empty stored
    /// string look the same.
    /// </summary>
    public string GetString( string key, string defaultValue )
    {
        if( _jsonData.Keys.Contains( key ) )
        {
            return (string)_jsonData[ key ];
        }
        else
        {
            return defaultValue;
        }
    }

    public void SetInt( string key , int value )
    {
        // Overwrites any existing value under the key, and on a new JsonData the first assignment
        // makes it a JSON object.
        _jsonData[key] = value;
    }
    
    public void SetBool( string key, bool value )
    {
        // Stored as a JSON boolean, which GetBool's cast expects.
        _jsonData[key] = value;        
    }
    
    public void SetString( string key, string value )
    {
        // Stored as a JSON string, which GetString's cast expects.
        _jsonData[key] = value;
    }


}
