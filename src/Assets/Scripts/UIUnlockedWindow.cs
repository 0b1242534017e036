/*
 * Shows what the player's current grade unlocks by filling four panels with fruit, factory,
 * product and decoration sprites, and resizes the window to fit. Awake records the prefab's
 * starting sizes and positions and wires the buttons. Each Refresh calls ShowUnlockedWindow, which
 * first rebuilds the four name lists from GameBaseData through PopulateUnlockList, then loads
 * sprites and picks a layout from how many lists are non-empty. AdjustItemPos then shows, hides
 * and spreads the items of one panel, and in the product panel it also draws the factory behind
 * each product. The vertical offsets of Panel3 and Panel4 carry over between openings in
 * originalP3Y, originalP4Y and the two delta fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalvaLor.UI;
using LitJson;

public class UIUnlockedWindow : MUJIUIPage {

    /// <summary>
    /// Bg size as read in Awake. Every layout sets Bg's sizeDelta to this base plus an extra
    /// height, so the growth does not pile up over repeated openings.
    /// </summary>
    float originalX;
    float originalY;
    float originalCanvasX;
    float originalCanvasY;
    /// <summary>
    /// Panel3's Awake x. It is also used as Panel4's x whenever a layout moves Panel4.
    /// </summary>
    float originalP3X;
    float originalP3Y;
    float originalP4Y;
    /// <summary>
    /// Awake position of Panel1/Item1. AdjustItemPos uses this as the x origin for the items of
    /// every panel, not just Panel1.
    /// </summary>
    float originalItemX;
    float originalItemY;
    /// <summary>
    /// Awake position of Panel3/Item1/fact1. It is restored on the factory icons when two or fewer
    /// products unlock.
    /// </summary>
    float factOriginalX;
    float factOriginalY;

    /// <summary>
    /// Names unlocked at the shown grade, one list per category. PopulateUnlockList clears and
    /// refills these lists on each refresh.
    /// </summary>
    List<string> fruitList = new List<string> { };
    List<string> factoryList = new List<string> { };
    List<string> productList = new List<string> { };
    List<string> decoList = new List<string> { };
    /// <summary>
    /// Holds the four lists in a fixed order: fruit, factory, product, decoration. Index t
    /// therefore maps to Panel t+1.
    /// </summary>
    List<List<string>> unlockedList = new List<List<string>> { };
    private Text _InfoTxt;

    /// <summary>
    /// Offsets applied to originalP3Y and originalP4Y by the previous opening, starting at 0. After
    /// each layout, originalP3Y - deltaP3Y equals the Awake y again. For example, with a base of
    /// 100, a two-category layout stores 420 with a delta of 320.
    /// </summary>
    int deltaP3Y;
    int deltaP4Y;
    /// <summary>
    /// Number of the four categories that have at least one unlock, from 0 to 4. ShowUnlockedWindow
    /// picks its layout from this value.
    /// </summary>
    int listCount;

    public UIUnlockedWindow() : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UIUnlockedWindow";
    }

    /// <summary>
    /// Runs before the first Refresh. The sizes and positions read here are the base for every
    /// later layout. If any of the named children is missing, Find returns null and the following
    /// member access throws.
    /// </summary>
    public override void Awake(GameObject go)
    {
        RectTransform rt = transform.Find("Bg").GetComponent<RectTransform>();
        originalX = rt.sizeDelta.x;
        originalY = rt.sizeDelta.y;

        RectTransform rtcanvas = transform.Find("Bg/canvas").GetComponent<RectTransform>();
        originalCanvasX = rtcanvas.sizeDelta.x;
        originalCanvasY = rtcanvas.sizeDelta.y;

        deltaP3Y = 0;
        deltaP4Y = 0;

        originalItemX = transform.Find("Bg/Panel1/Item1").localPosition.x;
        originalItemY = transform.Find("Bg/Panel1/Item1").localPosition.y;

        originalP3X = transform.Find("Bg/Panel3").localPosition.x;
        originalP3Y = transform.Find("Bg/Panel3").localPosition.y;

        originalP4Y = transform.Find("Bg/Panel4").localPosition.y;

        // Item1/fact1 serves as the reference position for the factory icon drawn under each
        // product.
        Transform fact = transform.Find("Bg/Panel3/Item" + 1 + "/fact" + 1);
        factOriginalX = fact.localPosition.x;
        factOriginalY = fact.localPosition.y;

        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIUnlockedWindow>();
        });

        // The OK button and the mask both close the page and, only at grade 5, ask the main window
        // for its rating popup. The close button only closes.
        transform.Find("Bg/OKBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIUnlockedWindow>();
            if (Singleton<GameData>.Instance.UserGrade == 5)
            {
                Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().PopupRateWindow();
            }
        });

        _InfoTxt = transform.Find("Bg/InfoTxt").GetComponent<Text>();

        // The button label comes from GameBaseData's "ok" string.
        transform.Find("Bg/OKBtn/OKTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("ok");

        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIUnlockedWindow>();
            if (Singleton<GameData>.Instance.UserGrade == 5)
            {
                Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().PopupRateWindow();
            }
        });

        // Added here so that Refresh can find and play the animation on the same object.
        go.AddComponent<UIWindowOpenAnimation>();
    }

    /// <summary>
    /// Rebuilds the contents for the current grade each time the page refreshes, then plays the
    /// opening animation. The animation component must already exist, which Awake ensures.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        ShowUnlockedWindow(Singleton<GameData>.Instance.UserGrade);

        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }

    /// <summary>
    /// Refresh does not touch this text, so a value set here stays until it is set again.
    /// </summary>
    public void SetInfoText(string info)
    {
        _InfoTxt.text = info;
    }

    /// <summary>
    /// Sets the level label, loads one sprite per unlocked name into Panel t+1 / Item i+1, and then
    /// sizes, shows and places the panels by listCount.
    /// </summary>
    void ShowUnlockedWindow(int grade)
    {
        transform.Find("Bg/levelstar/lvl").GetComponent<Text>().text = grade.ToString();

        // This call must come first, because both the sprite loop and the layout below read
        // unlockedList and listCount.
        PopulateUnlockList(grade);

        for (int t = 0; t < unlockedList.Count; t++)
        {
            for (int i = 0; i < unlockedList[t].Count; i++)
            {
                if (unlockedList[t][i] != null)
                {
                    Debug.Log("unlockedList[" + t + "][" + i + "]: " + unlockedList[t][i]);

                    // Every fruit writes to Panel1/Item1, so when several fruits unlock, the last
                    // one's sprite is the one that stays.
                    if (t == 0)
                    {
                        string fruitSpriteName = "Products/" + unlockedList[t][i];
                        transform.Find("Bg/Panel1/Item1").GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(fruitSpriteName);
                    }

                    if (t == 1)
                    {
                        // Factory sprites use the factory name with "_1" appended.
                        string panelSpriteName = "Products/" + unlockedList[t][i] + "_1";
                        transform.Find("Bg/Panel2/Item" + (i + 1)).GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(panelSpriteName);
                    }

                    if (t == 2)
                    {
                        string productSpriteName = "Products/" + unlockedList[t][i];
                        transform.Find("Bg/Panel3/Item" + (i + 1)).GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(productSpriteName);
                    }

                    if (t == 3)
                    {
                        // Among decorations, only Windmill_O also takes the "_1" suffix.
                        if (unlockedList[t][i] == "Windmill_O")
                        {
                            string decoSpriteName = "Products/" + unlockedList[t][i] + "_1";
                            transform.Find("Bg/Panel4/Item" + (i + 1)).GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(decoSpriteName);
                        }
                        else
                        {
                            string decoSpriteName = "Products/" + unlockedList[t][i];
                            transform.Find("Bg/Panel4/Item" + (i + 1)).GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(decoSpriteName);
                        }
                    }

                    // Resizes each image to its sprite's pixel size. The scales set further down
                    // are applied on top of that size.
                    transform.Find("Bg/Panel" + (t + 1) + "/Item" + (i + 1)).GetComponent<Image>().SetNativeSize();
                }
            }
        }

        // Two categories: Panel1 is shown with its "new" marker. If the product and decoration
        // lists are both empty, only Bg, the canvas and Panel1 change, and the other panels keep
        // their previous state.
        if (listCount == 2)
        {
            transform.Find("Bg/Panel1/new").gameObject.SetActive(true);
            transform.Find("Bg/Panel1/Item1/Text").gameObject.SetActive(false);
            transform.Find("Bg/Panel1/Item1").GetComponent<Image>().SetNativeSize();
            transform.Find("Bg/Panel1/Item1").localScale = new Vector3(1.2f, 1.2f, 1.2f);

            // Subtracts the shift stored by a previous opening, so the panels are placed relative
            // to their Awake y. The new deltas are added back at the end of this branch.
            originalP3Y = originalP3Y - deltaP3Y;
            originalP4Y = originalP4Y - deltaP4Y;

            RectTransform rtbg = transform.Find("Bg").GetComponent<RectTransform>();
            // Bg and canvas grow by 320. For example, an Awake height of 600 becomes 920.
            deltaP3Y = 320;
            deltaP4Y = 580;
            rtbg.sizeDelta = new Vector2(originalX, originalY + deltaP3Y);

            RectTransform rtcanvas = transform.Find("Bg/canvas").GetComponent<RectTransform>();
            rtcanvas.sizeDelta = new Vector2(originalCanvasX, originalCanvasY + deltaP3Y);

            if (unlockedList[2].Count > 0)
            {
                transform.Find("Bg/Panel2").gameObject.SetActive(false);
                transform.Find("Bg/Panel3").gameObject.SetActive(true);
                transform.Find("Bg/Panel4").gameObject.SetActive(false);

                Transform panel = transform.Find("Bg/Panel3");
                // Panel3 is placed 450 above its Awake y.
                panel.localPosition = new Vector3(originalP3X, originalP3Y + 450f, panel.localPosition.z);

                AdjustItemPos(1);
                AdjustItemPos(3);
            }
            else if (unlockedList[3].Count > 0)
            {
                transform.Find("Bg/Panel2").gameObject.SetActive(false);
                transform.Find("Bg/Panel3").gameObject.SetActive(false);
                transform.Find("Bg/Panel4").gameObject.SetActive(true);

                for (int i = 0; i < unlockedList[3].Count; i++)
                {
                    // Scarecrow_O and Flowers_O are drawn at 0.9 scale, and every other decoration
                    // at 0.6.
                    if (unlockedList[3][i] == "Scarecrow_O" || unlockedList[3][i] == "Flowers_O")
                    {
                        transform.Find("Bg/Panel" + (3 + 1) + "/Item" + (i + 1)).localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    }
                    else
                    {
                        transform.Find("Bg/Panel" + (3 + 1) + "/Item" + (i + 1)).localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    }
                }

                Transform panel = transform.Find("Bg/Panel4");
                // Panel4 is placed 690 (390 + 300) above its Awake y, on Panel3's x.
                panel.localPosition = new Vector3(originalP3X, originalP4Y + 390f + 300f, panel.localPosition.z);
                AdjustItemPos(1);
                AdjustItemPos(4);
            }

            // Stores base plus delta so the next opening can subtract the delta and recover the
            // base, for example 100 + 320 = 420.
            originalP3Y = originalP3Y + deltaP3Y;
            originalP4Y = originalP4Y + deltaP4Y;
        }

        else if (listCount == 3)
        {
            transform.Find("Bg/Panel1/new").gameObject.SetActive(true);
            transform.Find("Bg/Panel1/Item1/Text").gameObject.SetActive(false);
            transform.Find("Bg/Panel1/Item1").GetComponent<Image>().SetNativeSize();
            transform.Find("Bg/Panel1/Item1").localScale = new Vector3(1.1f, 1.1f, 1.1f);

            // Same undo as the two-category branch, but only Panel3 is involved here. originalP4Y
            // and deltaP4Y are left unchanged.
            originalP3Y = originalP3Y - deltaP3Y;
            // Bg grows by 600. Panel3 is then placed 300 above its Awake y, since 600 / 2 is
            // integer division.
            deltaP3Y = 600;

            RectTransform rtbg = transform.Find("Bg").GetComponent<RectTransform>();
            rtbg.sizeDelta = new Vector2(originalX, originalY + deltaP3Y);

            RectTransform rtcanvas = transform.Find("Bg/canvas").GetComponent<RectTransform>();
            rtcanvas.sizeDelta = new Vector2(originalCanvasX, originalCanvasY + deltaP3Y);

            // When factories are among the three categories, the factory and product panels are
            // shown and the decoration panel is hidden.
            if (unlockedList[1].Count > 0)
            {
                transform.Find("Bg/Panel2").gameObject.SetActive(true);
                transform.Find("Bg/Panel3").gameObject.SetActive(true);
                transform.Find("Bg/Panel4").gameObject.SetActive(false);

                Transform panel = transform.Find("Bg/Panel3");
                panel.localPosition = new Vector3(originalP3X, originalP3Y + deltaP3Y / 2, panel.localPosition.z);

                originalP3Y = originalP3Y + deltaP3Y;

                // Factory items are drawn at 0.6 scale and product items at 1.2.
                for (int i = 0; i < unlockedList[1].Count; i++)
                {
                    transform.Find("Bg/Panel" + (1 + 1) + "/Item" + (i + 1)).localScale = new Vector3(0.6f, 0.6f, 0.6f);
                }

                for (int i = 0; i < unlockedList[2].Count; i++)
                {
                    transform.Find("Bg/Panel" + (2 + 1) + "/Item" + (i + 1)).localScale = new Vector3(1.2f, 1.2f, 1.2f);
                }

                AdjustItemPos(1);
                AdjustItemPos(2);
                AdjustItemPos(3);
            }
            else
            {
                // No factories: the product and decoration panels are shown, and their positions
                // stay as earlier layouts left them.
                transform.Find("Bg/Panel2").gameObject.SetActive(false);
                transform.Find("Bg/Panel3").gameObject.SetActive(true);
                transform.Find("Bg/Panel4").gameObject.SetActive(true);

                // The delta is stored without moving Panel3, which keeps originalP3Y - deltaP3Y
                // equal to the base.
                originalP3Y = originalP3Y + deltaP3Y;

                AdjustItemPos(1);
                AdjustItemPos(3);
                AdjustItemPos(4);
            }
        }

        else if (listCount == 4)
        {
            transform.Find("Bg/Panel1/new").gameObject.SetActive(true);
            transform.Find("Bg/Panel1/Item1/Text").gameObject.SetActive(false);
            transform.Find("Bg/Panel1/Item1").GetComponent<Image>().SetNativeSize();
            transform.Find("Bg/Panel1/Item1").localScale = new Vector3(1.2f, 1.2f, 1.2f);

            RectTransform rtbg = transform.Find("Bg").GetComponent<RectTransform>();
            // Fixed growth of 180 * 4 + 60 = 780 for all four categories.
            rtbg.sizeDelta = new Vector2(originalX, originalY + 180 * 4 + 60);

            RectTransform rtcanvas = transform.Find("Bg/canvas").GetComponent<RectTransform>();
            rtcanvas.sizeDelta = new Vector2(originalCanvasX, originalCanvasY + 180 * 4 + 60);

            transform.Find("Bg/Panel2").gameObject.SetActive(true);
            transform.Find("Bg/Panel3").gameObject.SetActive(true);
            transform.Find("Bg/Panel4").gameObject.SetActive(true);

            Transform panel3 = transform.Find("Bg/Panel3");
            // Subtracting the stored deltas recovers the Awake positions, for example 420 - 320 =
            // 100 for Panel3.
            panel3.localPosition = new Vector3(originalP3X, originalP3Y - deltaP3Y, panel3.localPosition.z);
            Transform panel4 = transform.Find("Bg/Panel4");
            panel4.localPosition = new Vector3(originalP3X, originalP4Y - deltaP4Y, panel4.localPosition.z);

            AdjustItemPos(1);
            AdjustItemPos(2);
            AdjustItemPos(3);
            AdjustItemPos(4);
        }

        else
        {
            // Zero or one category: restores the base sizes and shows only Panel1, with its text
            // label and without the "new" marker.
            RectTransform rtbg = transform.Find("Bg").GetComponent<RectTransform>();
            rtbg.sizeDelta = new Vector2(originalX, originalY);

            RectTransform rtcanvas = transform.Find("Bg/canvas").GetComponent<RectTransform>();
            rtcanvas.sizeDelta = new Vector2(originalCanvasX, originalCanvasY);

            transform.Find("Bg/Panel2").gameObject.SetActive(false);
            transform.Find("Bg/Panel3").gameObject.SetActive(false);
            transform.Find("Bg/Panel4").gameObject.SetActive(false);

            transform.Find("Bg/Panel1/Item1").localScale = new Vector3(1.4f, 1.4f, 1.4f);
            transform.Find("Bg/Panel1/Item1").GetComponent<Image>().SetNativeSize();
            transform.Find("Bg/Panel1/new").gameObject.SetActive(false);
            transform.Find("Bg/Panel1/Item1/Text").gameObject.SetActive(true);
            AdjustItemPos(1);
        }
    }

    /// <summary>
    /// Lays out Panel row (1 to 4) from unlockedList[row - 1]. It shows the first Count items and
    /// hides the rest up to Item4, then sets their x positions by count. For row 3 it also fills in
    /// the factory icons.
    /// </summary>
    void AdjustItemPos(int row)
    {
        int i = row - 1;
        for (int t = 0; t < unlockedList[i].Count; t++)
        {
            transform.Find("Bg/Panel" + row + "/Item" + (t + 1)).gameObject.SetActive(true);
        }

        // Hides Item(Count+1) through Item4, for example Item3 and Item4 when two names unlock.
        // The i > 0 test skips Panel1, so Panel1's items are never hidden here.
        for (int t = 0; t < 4 - unlockedList[i].Count; t++)
        {
            if (unlockedList[i].Count + t < 4 && i > 0)
            {
                transform.Find("Bg/Panel" + row + "/Item" + (unlockedList[i].Count + t + 1)).gameObject.SetActive(false);
            }
        }

        // With two items, they sit 150 left and 150 right of the base x.
        if (unlockedList[i].Count == 2)
        {
            Transform item1 = transform.Find("Bg/Panel" + row + "/Item" + 1);
            item1.localPosition = new Vector3(originalItemX - 150f, item1.localPosition.y, item1.localPosition.z);

            Transform item2 = transform.Find("Bg/Panel" + row + "/Item" + 2);
            item2.localPosition = new Vector3(originalItemX + 150f, item2.localPosition.y, item2.localPosition.z);
        }

        else if (unlockedList[i].Count == 3)
        {
            // With three items, they sit at -150, +78 and +300 from the base x. With four items,
            // positions are left as they are.
            Transform item1 = transform.Find("Bg/Panel" + row + "/Item" + 1);
            item1.localPosition = new Vector3(originalItemX - 150f, item1.localPosition.y, item1.localPosition.z);

            Transform item2 = transform.Find("Bg/Panel" + row + "/Item" + 2);
            item2.localPosition = new Vector3(originalItemX + 78, item2.localPosition.y, item2.localPosition.z);

            Transform item3 = transform.Find("Bg/Panel" + row + "/Item" + 3);
            item3.localPosition = new Vector3(originalItemX + 300, item3.localPosition.y, item3.localPosition.z);
        }

        else if (unlockedList[i].Count == 4)
        {

        }

        else
        {
            // With zero or one item, Item1 shifts 150 left if the factory, product or decoration
            // list holds more than one entry, and otherwise stays on the base x. The fruit list is
            // not part of this test. For example, if two products unlock, a lone fruit sits at
            // originalItemX - 150.
            Transform item1 = transform.Find("Bg/Panel" + row + "/Item" + 1);
            if (unlockedList[2].Count > 1 || unlockedList[3].Count > 1 || unlockedList[1].Count > 1)
            {
                item1.localPosition = new Vector3(originalItemX - 150f, item1.localPosition.y, item1.localPosition.z);
            }
            else
            {
                item1.localPosition = new Vector3(originalItemX, item1.localPosition.y, item1.localPosition.z);
            }
        }

        // Product row only: for each unlocked product, finds every factory whose productData names
        // it and shows that factory's "_1" sprite in Item k+1/fact k+1.
        if (row == 3)
        {
            for (int t = 0; t < GameBaseData.FactoryBaseData.Count; t++)
            {
                JsonData factoryJson = GameBaseData.FactoryBaseData[t];
                for (int j = 0; j < factoryJson["productData"].Count; j++)
                {
                    JsonData productJson = factoryJson["productData"][j];

                    for (int k = 0; k < unlockedList[2].Count; k++)
                    {
                        // If a product is listed under more than one factory, each match redraws
                        // the icon, and the last match is the one that stays.
                        if (unlockedList[2][k] == productJson["productName"].ToString()) {
                            string sourceSpriteName = "Products/" + factoryJson["name"] + "_1";

                            Transform factImg = transform.Find("Bg/Panel3/Item" + (k + 1) + "/fact" + (k + 1));
                            Transform item3 = transform.Find("Bg/Panel3/Item" + (k + 1));
                            factImg.GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(sourceSpriteName);
                            factImg.GetComponent<Image>().SetNativeSize();

                            // With more than two products, the item rises to base y + 10 and the
                            // icon moves to x 0, 80 below its base. Otherwise the item sits at
                            // base y - 15 and the icon returns to its Awake position.
                            if (unlockedList[2].Count > 2)
                            {
                                item3.localPosition = new Vector3(item3.localPosition.x, originalItemY + 10f, item3.localPosition.z);
                                factImg.localPosition = new Vector3(0, factOriginalY - 80f, factImg.localPosition.z);
                            }
                            else
                            {
                                item3.localPosition = new Vector3(item3.localPosition.x, originalItemY - 15f, item3.localPosition.z);
                                factImg.localPosition = new Vector3(factOriginalX, factOriginalY, factImg.localPosition.z);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects every entry whose unlockLevel equals the grade exactly. int.Parse throws
    /// FormatException if any unlockLevel is not an integer string.
    /// </summary>
    void PopulateUnlockList(int grade)
    {
        // The lists are cleared rather than replaced, so unlockedList holds the same four list
        // objects again once they are re-added below.
        listCount = 0;
        unlockedList.Clear();

        fruitList.Clear();
        factoryList.Clear();
        productList.Clear();
        decoList.Clear();

        // Factories and their products come from the same table, but each has its own unlockLevel,
        // so a product can unlock at a different grade than its factory.
        for (int i = 0; i < GameBaseData.FactoryBaseData.Count; i++)
        {
            JsonData factoryJson = GameBaseData.FactoryBaseData[i];
            int unlockLevel = int.Parse(factoryJson["unlockLevel"].ToString());
            if (unlockLevel == grade)
            {
                factoryList.Add(factoryJson["name"].ToString());
            }

            for (int j = 0; j < factoryJson["productData"].Count; j++)
            {
                JsonData productJson = factoryJson["productData"][j];
                int productUnlockLevel = int.Parse(productJson["unlockLevel"].ToString());
                if (productUnlockLevel == grade)
                {
                    productList.Add(productJson["productName"].ToString());
                }
            }
        }

        for (int t = 0; t < GameBaseData.FruitBaseData.Count; t++)
        {
            JsonData fruitJson = GameBaseData.FruitBaseData[t];
            int unlockLevel = int.Parse(fruitJson["unlockLevel"].ToString());
            if (unlockLevel == grade)
            {
                fruitList.Add(fruitJson["productName"].ToString());
            }
        }

        for (int t = 0; t < GameBaseData.OrnamentBaseData.Count; t++)
        {
            JsonData decoJson = GameBaseData.OrnamentBaseData[t];
            int unlockLevel = int.Parse(decoJson["unlockLevel"].ToString());
            if (unlockLevel == grade)
            {
                decoList.Add(decoJson["name"].ToString());
            }
        }

        // For example, a grade that unlocks one fruit and two products gives listCount 2.
        if (fruitList.Count > 0)
        {
            listCount++;
        }
        if (factoryList.Count > 0)
        {
            listCount++;
        }
        if (productList.Count > 0)
        {
            listCount++;
        }
        if (decoList.Count > 0) {
            listCount++;
        }

        // This order is relied on by ShowUnlockedWindow and AdjustItemPos, which map indices 0 to
        // 3 onto Panel1 to Panel4.
        unlockedList.Add(fruitList);
        unlockedList.Add(factoryList);
        unlockedList.Add(productList);
        unlockedList.Add(decoList);
    }
}
