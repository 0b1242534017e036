/*
 * Holds one public float per object and has no behaviour of its own.
 */
using UnityEngine;

//分享图中的一个物体，PosY 用来排序（ShareManage）
public class ShareFrame : MonoBehaviour
{
    public float PosY;
}
