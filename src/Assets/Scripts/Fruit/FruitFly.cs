/*
 * Shows a product's sprite at its native size and tweens this object to the warehouse button, then
 * plays the storage sound and destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FruitFly : MonoBehaviour
{
    //产品飞向仓库按钮，n用于错开飞行时间
    public void StartFly(string productName, int n)
    {
        Image img = GetComponent<Image>();
        img.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs("Products/" + productName);
        img.SetNativeSize();

        Transform warehouse = Singleton<GameManage>.Instance.UIMainWindow.transform.Find("WarehouseBtn");
        // With n 0 the flight takes 0.5 s and with n 3 it takes 0.8 s, so later items land later.
        transform.DOMove(warehouse.position, 0.5f + 0.1f * n).OnComplete(() =>
        {
            Singleton<SoundManage>.Instance.PlaySound("into_storage_sfx");
            Destroy(gameObject);
        });
    }
}
