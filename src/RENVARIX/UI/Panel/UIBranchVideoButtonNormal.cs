/*
 * Provides a branch button that shows or hides tipRewind, when one is assigned, without resizing.
 */
using UnityEngine;

namespace RENVARIX.UI.Panel
{
    public class UIBranchVideoButtonNormal : UIBranchVideoButtonBase
    {
        public override void SwitchRewindTip(bool flag)
        {
            if (tipRewind)
            {
                tipRewind.SetActive(flag);
            }
        }
    }
}
