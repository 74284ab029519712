/*
 * Empty component marked to run in edit mode; it defines no behaviour.
 */
using UnityEngine;

namespace Tools.ForEditor
{
    [ExecuteInEditMode]
    public class ScreenSizeChecker : MonoBehaviour
    {
    }
}
