/*
 * Drives one entry in the build shop. RefreshInfo reads a building's JSON record (name, occLand,
 * unlockLevel, price) into fields, fills the name, icon and price texts, then calls
 * SwitchLockState to show either the buy panel or the locked panel for the player's grade. A press
 * on the build button runs BuildTouch, which checks for enough empty land, charges the price and
 * then calls Build to place the object. RefreshInfo must run before any press, because the fields
 * it sets drive both the lock test and building.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using ZalvaLor.UI;
using System.Collections.Generic;


public class UIBuildingItem : MonoBehaviour {
    private string _buildingName;
    private int _price;
    private Button _buildBtn;
    private int _occ;      // occupied land count
    private int _lockLevel;  // lock user grade
    /// <summary>
    /// Last record passed to RefreshInfo. The parameterless overload reuses it, and it stays null
    /// until the first call.
    /// </summary>
    private JsonData _buildingData;
    private bool _isOrnament;
    private Transform _unlockPanel;
    private Transform _lockPanel;
    public Material GrayMaterial;

    void Awake()
    {
        // Both the Button click and the UISamsungTouch callback route to BuildTouch, so either
        // input path checks land and charges the same way.
        _buildBtn = transform.Find("Bg/UnlockPanel/BuildBtn").GetComponent<Button>();
        _buildBtn.onClick.AddListener(() =>
        {
            BuildTouch();
        });
        _buildBtn.GetComponent<UISamsungTouch>().SetTouchCallback(() =>
        {
            BuildTouch();
        });
    }
    void Start()
    {
    }

    void Update()
    {
    }

    public void RefreshInfo(JsonData buildingData, bool isOrnament = false)
    {
        _buildingData = buildingData;
        _isOrnament = isOrnament;
        // The panels are looked up here rather than in Awake, so SwitchLockState works only after
        // RefreshInfo has run at least once.
        _unlockPanel = transform.Find("Bg/UnlockPanel");
        _lockPanel = transform.Find("Bg/LockPanel");
        // LitJson's explicit int casts expect integer values for occLand, unlockLevel and price.
        _occ = (int)buildingData["occLand"];
        _lockLevel = (int)buildingData["unlockLevel"];
        _buildingName = buildingData["name"].ToString();
        transform.Find("Bg/BuildingNameTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey(_buildingName);
        string _iconPath = string.Empty;
        // Non-ornament icons use the sprite with the _1 suffix, so name X gives Products/X_1.
        // Ornaments use the bare name, except Windmill_O, which also takes the suffix.
        if (!_isOrnament)
        {
            _iconPath = "Products/" + _buildingName + "_1";
        }
        else
        {
            _iconPath = "Products/" + _buildingName;
            if (_buildingName == "Windmill_O")
            {
                _iconPath = "Products/" + _buildingName + "_1";
            }
            // This ornament branch with one occupied cell is the only place that sets the icon's
            // scale and position.
            if (_occ == 1)
            {
                transform.Find("Bg/BuildingIcon").localScale = new Vector3(0.8f, 0.8f, 1f);
                transform.Find("Bg/BuildingIcon").localPosition = new Vector3(0f, -30f, 0f);
            }
        }
        transform.Find("Bg/BuildingIcon").GetComponent<Image>().sprite = GameManage.Instance.LoadSpriteByPrefabs(_iconPath);
        transform.Find("Bg/BuildingIcon").GetComponent<Image>().SetNativeSize();
        // The lock panel's mask image gets the same sprite as the main icon.
        transform.Find("Bg/LockPanel/BuildingIconMask").GetComponent<Image>().sprite = GameManage.Instance.LoadSpriteByPrefabs(_iconPath);
        transform.Find("Bg/LockPanel/BuildingIconMask").GetComponent<Image>().SetNativeSize();
        _price = (int)buildingData["price"];
        transform.Find("Bg/UnlockPanel/BuildBtn/CoinCountTxt").GetComponent<Text>().text = _price.ToString();
        transform.Find("Bg/LockPanel/GradeTxt").GetComponent<Text>().text = _lockLevel.ToString();
        SwitchLockState();
    }

    public void RefreshInfo(bool isOrnament = false)
    {
        if (_buildingData == null)
        {
            return;
        }
        RefreshInfo(_buildingData, isOrnament);
    }

    // Switch Panel, lock or unlock
    public void SwitchLockState()
    {
        // The item is locked while the grade is below unlockLevel. Grade 4 with unlockLevel 5
        // gives the gray material and the lock panel; at grade 5 the material is cleared and the
        // build panel shows.
        if (GameData.Instance.UserGrade < _lockLevel)
        {
            transform.Find("Bg/BuildingIcon").GetComponent<Image>().material = GrayMaterial;
            _unlockPanel.gameObject.SetActive(false);
            _lockPanel.gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Bg/BuildingIcon").GetComponent<Image>().material = null;
            _unlockPanel.gameObject.SetActive(true);
            _lockPanel.gameObject.SetActive(false);
        }
    }

    public void Build()
    {
        // Asks LandData for empty frames that fit _occ cells. Null means there is no room, and the
        // buildingNoEmpty notice is shown instead. Build itself never charges coins; BuildTouch
        // does that first.
        List<LandFrame> landFrame = LandData.Instance.GetEmptyLandFrame(_occ);
        if (landFrame != null)
        {
            if (!_isOrnament)
            {
                // Factories are created at level 1, parented under the main window's fruit list,
                // placed at the combined location of the chosen frames, initialized, and then
                // registered on those frames.
                Transform go = GameManage.Instance.NewFactoryOBJ(_buildingName, 1, _occ).transform;
                Transform panel = GameManage.Instance.GetUIWindow<UIMainWindow>().UIFruitList;
                go.SetParent(panel);
                // SetParent keeps world scale by default, so localScale is forced back to 1 after
                // reparenting.
                go.localScale = new Vector3(1f, 1f, 1f);
                (go as RectTransform).anchoredPosition = LandData.Instance.GetComplexLocation(landFrame);
                FruitFrame frame = go.GetComponent<FruitFrame>();
                frame.InitData();
                LandData.Instance.MoveToLandComplex(landFrame, frame);
            }
            else
            {
                // Ornaments follow the same placement steps, but they come from NewOrnamentOBJ,
                // which takes no level argument.
                Transform go = GameManage.Instance.NewOrnamentOBJ(_buildingName, _occ).transform;
                Transform panel = GameManage.Instance.GetUIWindow<UIMainWindow>().UIFruitList;
                go.SetParent(panel);
                go.localScale = new Vector3(1f, 1f, 1f);
                (go as RectTransform).anchoredPosition = LandData.Instance.GetComplexLocation(landFrame);
                FruitFrame frame = go.GetComponent<FruitFrame>();
                frame.InitData();
                LandData.Instance.MoveToLandComplex(landFrame, frame);
            }
        }
        else
        {
            MUJIUIPage.ShowPage<UINoticeWindow>();
            UINoticeWindow notice = GameManage.Instance.GetUIWindow<UINoticeWindow>();
            notice.SetInfoText(GameBaseData.GetStringByKey("buildingNoEmpty"));
        }
    }

    /// <summary>
    /// Land is checked before any spending, so a full map shows the notice without charging. If
    /// UseCoin returns true, the item builds at once and the shop closes. If it returns false,
    /// nothing is built here; the callback given to UseCoin ignores its ispay flag and builds and
    /// closes whenever it is invoked.
    /// </summary>
    private void BuildTouch()
    {
        List<LandFrame> landFrame = LandData.Instance.GetEmptyLandFrame(_occ);
        if (landFrame != null)
        {
            if (GameData.Instance.UseCoin(_price, (bool ispay) =>
            {
                Build();
                MUJIUIPage.ClosePage<UIBuildingWindow>();
            }))
            {
                Build();
                MUJIUIPage.ClosePage<UIBuildingWindow>();
            }
            else
            {

                return;
            }
        }
        else
        {
            MUJIUIPage.ShowPage<UINoticeWindow>();
            UINoticeWindow notice = GameManage.Instance.GetUIWindow<UINoticeWindow>();
            notice.SetInfoText(GameBaseData.GetStringByKey("buildingNoEmpty"));
        }
    }
}
