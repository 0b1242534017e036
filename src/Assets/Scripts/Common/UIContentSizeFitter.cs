/*
 * Keeps the order items in a list and, after each add, remove or reorder, places them left to
 * right Spacing apart and resizes this content to fit. PushforwardItem moves the collectable items
 * to the front.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Extension
{
    //订单列表排版：从左到右依次排列订单，并调整content的宽度
    public class UIContentSizeFitter : MonoBehaviour
    {
        //每个订单占的宽度
        public float Spacing = 270f;

        private List<UIOrderItem> _items = new List<UIOrderItem>();

        public void AddItem(UIOrderItem item)
        {
            // Adding the same item twice keeps two entries, and it takes two slots.
            _items.Add(item);
            layout();
        }

        public void RemoveItem(UIOrderItem item)
        {
            _items.Remove(item);
            layout();
        }

        //可以交付的订单排到前面
        public void PushforwardItem()
        {
            List<UIOrderItem> canCollect = new List<UIOrderItem>();
            List<UIOrderItem> others = new List<UIOrderItem>();
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].CanCollect)
                {
                    canCollect.Add(_items[i]);
                }
                else
                {
                    others.Add(_items[i]);
                }
            }
            // Both groups keep their earlier relative order.
            _items = canCollect;
            _items.AddRange(others);
            layout();
        }

        private void layout()
        {
            // Three items at 270 sit at x 0, 270 and 540, and the content becomes 810 wide with
            // its height kept.
            for (int i = 0; i < _items.Count; i++)
            {
                (_items[i].transform as RectTransform).anchoredPosition = new Vector2(Spacing * i, 0);
            }
            RectTransform content = transform as RectTransform;
            content.sizeDelta = new Vector2(Spacing * _items.Count, content.sizeDelta.y);
        }
    }
}
