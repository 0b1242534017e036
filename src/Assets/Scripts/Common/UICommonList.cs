/*
 * Clones the item template under the template's own parent and names the copy by its index.
 */
using UnityEngine;

//通用列表：item 是列表项模板（未激活），复制出的列表项放在模板的父节点（content）下
public class UICommonList : MonoBehaviour
{
    public GameObject item;

    //创建第 index 个列表项，由调用者填充和摆放
    public Transform CreateItem(int index)
    {
        GameObject go = Object.Instantiate<GameObject>(item);
        go.transform.SetParent(item.transform.parent, false);
        // Template Item with index 3 gives Item3.
        go.name = item.name + index;
        go.SetActive(true);
        return go.transform;
    }
}
