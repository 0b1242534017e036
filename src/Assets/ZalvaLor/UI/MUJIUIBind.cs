/*
 * Points the page system's synchronous UI loader at Resources.Load, once per run, guarded by a
 * static flag.
 */
using UnityEngine;

namespace ZalvaLor.UI
{
    public class MUJIUIBind : MonoBehaviour
    {
        public static void Bind()
        {
            if (!isBind)
            {
                isBind = true;
                MUJIUIPage.delegateSyncLoadUI = Resources.Load;
            }
        }

        private static bool isBind = false;
    }
}
