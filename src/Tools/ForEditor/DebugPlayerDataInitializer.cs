/*
 * Component whose Start is empty, so adding it changes nothing.
 */
using UnityEngine;

namespace Tools.ForEditor
{
    public class DebugPlayerDataInitializer : MonoBehaviour
    {
        private void Start()
        {
        }
    }
}
