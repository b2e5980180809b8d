/*
 * Provides a compact branch button. It shows its rewind tip at the normalRect size (400×180 by
 * default) and shrinks to minRect (400×140) when the tip is hidden. Without a tipRewind it changes
 * nothing.
 */
using UnityEngine;

namespace RENVARIX.UI.Panel
{
    public class UIBranchVideoButtonMin : UIBranchVideoButtonBase
    {
        public Vector2 normalRect = new Vector2(400, 180);
        public Vector2 minRect = new Vector2(400, 140);
        
        public override void SwitchRewindTip(bool flag)
        {
            if (!tipRewind)
            {
                return;
            }
            tipRewind.SetActive(flag);
            if (flag)
            {
                UIExtern.SetRectSize(GetComponent<RectTransform>(),normalRect.x , normalRect.y);
            }
            else
            {
                UIExtern.SetRectSize(GetComponent<RectTransform>(),minRect.x , minRect.y);
            }
        }
    }
}
